/*
 * A tree control built on AbstractTree. It can draw a "no data" message behind the nodes and a
 * round apply button in the bottom-right corner. By default the button shows in multi-selection
 * mode while at least one node is selected. OnResize recomputes the button's bounds, mouse moves
 * update its hover state (which redraws the tree), and a press inside it raises ApplyButtonClick
 * instead of the normal mouse handling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection.Emit;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    public class Tree :AbstractTree<TreeNode>, IHaveNodes
    {
        private TreeHitTestInfo mouseDownInfo;
        public string NoDataMessage;
        public string NoDataComment;
        public Func<bool> ApplyButtonVisible;
        public Func<bool> NoDataVisible;

        private bool _applyButtonHowered;
        private Action _onApplyButtonClick;
        private Rectangle _applyButtonRect;
        private const int ApplyButtonSize = 20;

        private string tooltipText;

        public bool AllowRenaming = false;
        public bool AllowTranslateCmdKey = false;

        public Tree(IRenderingNativeControl native)
            : base(native)
        {
            // The root collection has no parent node, so top-level nodes get a null ParentNode.
            // Setting Drawable to this tree reaches every node added later.
            _nodes = new NodesCollection<TreeNode>(null) { Drawable = this };

            PaddingTop = 10;
            CallAfterCreated();

            // This is the default rule and can be replaced, but it must not be null, because
            // DrawApplyButton and IsInApplyButton call it without a check.
            ApplyButtonVisible = () => this.SelectionType == TreeSelectionMode.Multi && this.SelectedNodes.Count > 0;
        }

        public NodesCollection<TreeNode> Nodes => _nodes;

        protected override bool IsDisableNavigationKey() => IsRenamingNow;

        protected override void DrawTree(Graphics gr)
        {
            // While drawing is suspended, not even the background is cleared.
            if (this.SuspendDrawing)
                return;

            gr.Clear(BackColor);

            // The message is drawn before the nodes, so any nodes are painted over it. The apply
            // button is drawn last, so it sits on top.
            if (NoDataVisible != null && NoDataVisible())
                DrawNoData(gr, NoDataMessage, NoDataComment);

            base.DrawTree(gr);
            DrawApplyButton(gr);
        }

        void DrawApplyButton(Graphics gr)
        {
            if (!ApplyButtonVisible())
                return;
            
            // The smoothing mode is saved and restored so later drawing on the same Graphics is
            // not affected.
            var mode = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush sb = ApplyButtonHowered ? new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor) : new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            gr.FillEllipse(sb, _applyButtonRect);

            SolidBrush sb_w = new SolidBrush(Color.White);
            gr.DrawString("5", Resources.Fonts.IconsFont18, sb_w, _applyButtonRect.X + 5, _applyButtonRect.Y + 9);

            gr.SmoothingMode = mode;
        }

        public bool ApplyButtonHowered
        {
            get { return _applyButtonHowered; }
            set
            {
                // The tree redraws only when the hover state changes, not on every mouse move.
                if (value == _applyButtonHowered) 
                    return;

                _applyButtonHowered = value;
                RedrawBuffer();
            }
        }

        public event Action ApplyButtonClick
        {
            add { _onApplyButtonClick += value; }
            remove { _onApplyButtonClick -= value; }
        }

        /// <summary>
        /// Hit-tests a circle, not the square: a point is inside when its distance from the centre
        /// is at most ApplyButtonSize, which is the radius of the 40 px box. For a box at
        /// (100,200), the centre is (120,220). Point (134,234) is about 19.8 px away, so it is
        /// inside. Corner (139,239) is about 26.9 px away, so it is outside.
        /// </summary>
        private bool IsInApplyButton(Point location)
        {
            if (!ApplyButtonVisible())
                return false;

            Point center = new Point(_applyButtonRect.X + _applyButtonRect.Width / 2, _applyButtonRect.Y + _applyButtonRect.Height / 2);

            double length = Math.Sqrt(Math.Pow(location.X - center.X, 2) + Math.Pow(location.Y - center.Y, 2));

            return length <= ApplyButtonSize;
        }

        protected override void OnMouseMove(NativeMouseEventArgs e)
        {
            base.OnMouseMove(e);

            ApplyButtonHowered = IsInApplyButton(e.Location);

            // Uses the square bounds, so the square's corners show the tooltip without hovering
            // the button.
            if (_applyButtonRect.Contains(e.Location))
            {
                SetToolTip(tooltipText);
            }
        }

        protected override void OnMouseDown(NativeMouseEventArgs e)
        {
            // A press on the button never reaches the base handler, so the selection does not
            // change.
            if (IsInApplyButton(e.Location)) 
            {
                _onApplyButtonClick?.Invoke();
                return;
            }

            base.OnMouseDown(e);
        }

        public override void OnResize()
        {
            base.OnResize();
            var size = ApplyButtonSize * 2;
            // Keeps a 10 px margin from the bottom-right corner: with width 300 and height 200 the
            // box is (250,150,40,40). Until the first resize, the box is the empty default
            // rectangle.
            _applyButtonRect = new Rectangle(width - 10 - size, height - 10 - size, size, size);
        }

        #region Rename node inplace
        public bool IsRenamingNow
        {
            get
            {
                return false;
            }
        }

        public void RenameNode(TreeNode node)
        {
        }

        private void tboxLostFocus(object sender, EventArgs e)
        {
        }

        private void selectedNodeClicked_RenameNode(bool isFolder)
        {
        }
        #endregion

        public event TreeRenameNodeHandler OnRenameNode;

        public override void Localize()
        {
            base.Localize();
            // tooltipText stays null until Localize runs.
            tooltipText = loc._("Apply this theme to selected tabs");
        }
    }
}
