/*
 * A generic, owner-drawn tree renderer. It flattens a node hierarchy into rows, paints them with a
 * thin vertical scrollbar, and turns mouse and key input into selection, check-state, collapse and
 * scroll changes. Input handlers change node or tree state and set bg.IsDirty. The BufferedGraphic
 * later calls DrawTree, which rebuilds or reuses plainArray (the visible nodes in display order),
 * lays out rows from verticalScrollPos downward and paints them. Hit testing reads the rectangles
 * that layout stored on each node. Scroll positions are clamped against the counts saved by the
 * last paint, so work that needs fresh counts waits until a paint has finished. _nodes is never
 * assigned here, so a derived type must assign it and then call CallAfterCreated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.ScrollBar;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    /// <summary>
    /// TNode must derive from TreeNode. Child collections hold TreeNode, so recursion over children
    /// casts each child through object back to TNode.
    /// </summary>
    public abstract class AbstractTree<TNode> : Renderer, IDrawable where TNode : TreeNode
    {
        private const int TREE_MIN_DRAG_PIXELS = 25;

        #region Constants
        /// <summary>
        /// Layout metrics, all in pixels, used by UpdateNodeRects, DrawScrollBar and the empty-text
        /// placement in DrawTree.
        /// </summary>
        public const int PADDING_LEFT = 5;
        public const int COLLAPSER_WIDTH = 20;
        public const int CHECKBOX_WIDTH = 20;
        public const int SCROLL_WIDTH = 4;
        public const int ACTION_SIZE = 16;
        /// <summary>
        /// The text rectangle is one pixel taller than a row and starts 2 pixels above it, so text
        /// centred in it sits slightly above the row centre.
        /// </summary>
        public const int NODE_TEXT_HEIGHT = 25;
        /// <summary>
        /// Row pitch: each laid-out node advances curY by this amount. The visible row count is
        /// (height - PaddingTop) / NODE_HEIGHT, so a 300 px tall control with no top padding shows
        /// 12 rows.
        /// </summary>
        public const int NODE_HEIGHT = 24;
        /// <summary>
        /// Indent per tree level. A node at Level 2 starts at 2 * 10 - 3 = 17 px, and one with
        /// HideCollapser starts at 10 - 3 = 7 px whatever its level.
        /// </summary>
        public const int Level_PADDING = 10;
        #endregion Constants

        #region Internal nested classes
        public delegate void TreeNodeHandler(TNode node);

        /// <summary>
        /// reprepsent information about hitted callapser, node or empty space about hitted node
        /// </summary>
        public class TreeHitTestInfo
        {
            /// <summary>
            /// Null when the point hit the scrollbar or no node; the ClickType then tells which
            /// case applies.
            /// </summary>
            public TNode Node;
            public TreeHitTestInfoType ClickType;
        }
        #endregion Internal nested classes

        #region Public properties

        protected bool isQuickTreeTable;
        public bool IsQuickTreeTable
        {
            get
            {
                return isQuickTreeTable;
            }
        }

        /// <summary>
        /// Represent current scroll direction
        /// </summary>
        private ScrollingType ScrollDirection
        {
            get => _scrollingDirection;
            // Changing direction restarts _scrollSkipCounter, which InstanceOnAnimationTimerTick
            // compares with ScrollMinSkipCount before it scrolls.
            set
            {
                if (_scrollingDirection != value)
                    _scrollSkipCounter = 0;
                _scrollingDirection = value;
            }
        }
        private readonly ScrollAnimationRenderer scrollAnimationRenderer;

        /// <summary>
        /// get or sets control selection type
        /// </summary>
        public TreeSelectionMode SelectionType
        {
            get
            {
                return selectionType;
            }
            set
            {
                selectionType = value;
            }
        }

        /// <summary>
        /// suspend drawing graphics, usefull when many modifications to collection
        /// </summary>
        public bool SuspendDrawing
        {
            get
            {
                return suspendDrawing;
            }
            set
            {
                // Turning drawing back on schedules a full rebuild of plainArray and a scroll
                // re-clamp after the next paint, because node changes made while suspended were
                // never laid out.
                suspendDrawing = value;
                if (!suspendDrawing)
                {
                    needRecalcAllRects = true;
                    bg.AfterPaintCall = CheckCurrentScrollBar; //will paint duplicate currently
                    bg.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// get or sets selected tree node
        /// </summary>
        public TNode SelectedNode
        {
            get
            {
                // Returns the first entry in selection order. For a Shift range this is the anchor
                // node that was selected first, not the top row.
                if (selectedNodes.Count > 0)
                    return selectedNodes[0];
                return null;
            }
            set
            {
                // Replaces the whole selection, repaints and raises SelectionChanged. Assigning
                // null just clears the selection.
                SelectNode(value, true, true, true, true);
            }
        }

        /// <summary>
        /// get selected tree nodes
        /// </summary>
        public List<TNode> SelectedNodes
        {
            get
            {
                return selectedNodes;
            }
        }

        private int paddingTop = 0;
        /// <summary>
        /// gets or sets (protected) top padding
        /// </summary>
        public int PaddingTop
        {
            get
            {
                return paddingTop;
            }
            protected set
            {
                paddingTop = value;
            }
        }

        public List<TNode> AllNodes
        {
            get
            {
                // Builds a new list on every read. forDrawing false only lets the top-level call
                // step into collapsed roots; deeper levels are always added as for drawing, so a
                // collapsed child's descendants are left out. Listing a node also clears its
                // Bounds until the next paint lays it out again.
                return new List<TNode>(CreatePlainArray(false));
            }
        }
        #endregion Public properties

        #region Events

        /// <summary>
        /// event raised when node double clicked;
        /// </summary>
        public event TreeNodeMouseHandler NodeDoubleClick;

        /// <summary>
        /// raised when node selected state changed to true or false;
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// raised after node checkbox changes it's state
        /// </summary>
        public event TreeNodeMouseHandler NodeAfterCheckChanged;

        /// <summary>
        /// raised after collapse state changed
        /// </summary>
        public event TreeNodeMouseHandler NodeAfterCollapseChanged;

        /// <summary>
        /// raised after drag and drop operation completed
        /// </summary>
        public event TreeDragDropEventsHanlder AfterNodeDrop;

        /// <summary>
        /// raised before drag and drop operation started
        /// </summary>
        public event TreeDragDropEventsHanlder BeforeNodeDrop;

        /// <summary>
        /// raised when dragging node
        /// </summary>
        public event TreeDragDropEventsHanlder BeforeNodeStartDrag;

        /// <summary>
        /// raised when draggin the node
        /// </summary>
        public event TreeDragDropEventsHanlder NodeDropFeedback;

        #endregion Events

        /// <summary>
        /// Chooses which collapse changes NodeCollectionStateChanged records in NodeCollapsedState;
        /// None records nothing.
        /// </summary>
        public NodeStateEnum NodeState = NodeStateEnum.None;

        #region Private fields

        /// <summary>
        /// Holds the point (-10, -10).
        /// </summary>
        private Point ScrollTranslation = new Point(-10, -10);

        #region Visual properties

        #endregion Visual properties
        #region private members
        /// <summary>
        /// Current auto-scroll direction read by the animation timer; set through ScrollDirection
        /// so that the skip counter resets.
        /// </summary>
        private ScrollingType _scrollingDirection;
        private int _scrollSkipCounter;
        private const int ScrollMinSkipCount = 1000;
        private TreeSelectionMode selectionType;
        /// <summary>
        /// Root nodes of the tree. Every traversal in this class starts from this collection.
        /// </summary>
        protected NodesCollection<TNode> _nodes;

        //when selection tree, another method can be used when painting
        private readonly List<TNode> selectedNodes;
        #endregion private members
        private bool suspendDrawing;
        /// <summary>
        /// When true, the next RecalcAllNodeRects rebuilds plainArray from _nodes; when false it
        /// only lays out the existing rows again.
        /// </summary>
        private bool needRecalcAllRects = false;
        #region public members
        /// <summary>
        /// Text drawn centred (with a leading image) in place of rows when plainArray is empty.
        /// Nothing is drawn if it is null or empty.
        /// </summary>
        public string EmptyTableText;

        #endregion public members

        //some temporary variables
        private int startSelectIndex = -1;
        private int startSelectNewIndex = -1;
        private int paddingLeft;

        /// <summary>
        /// One-shot action that DrawTree runs after painting and then clears. Scroll re-clamping is
        /// placed here because CheckNewScrollPos needs the counts stored by the paint that just
        /// ran.
        /// </summary>
        private Action nonInAfterPaintBlockCheckbox;

        private readonly StringFormat formatStringLeftCenter;

        private readonly StringFormat formatStringCenterLeftTrimCharacters;

        public Bitmap ImgCollapsedNode, ImgCollapsedNode_Hover, ImgCollapsedNode_Clicked, ImgExpandedNode, ImgExpandedNode_Hover, ImgExpandedNode_Clicked, BackGroundImage;
        /// <summary>
        /// Scrollbar track. Its Width (16 when visible, 0 when hidden) is also subtracted from the
        /// row width passed to layout.
        /// </summary>
        private Rectangle vertScrollRect;
        /// <summary>
        /// Scrollbar thumb; its Y and Height come from the scroll position and the row counts in
        /// DrawScrollBar.
        /// </summary>
        private Rectangle vertScrollActiveRect;
        protected SolidBrush selectedNodeBackgroundBrush, nodeDefaultTextBrush, nodeSelectedTextBrush, nodeInstrumentDescriptionTextBrush;
        protected bool isVerticalScrollVisible = false;

        /// <summary>
        /// Index in plainArray of the first row drawn; kept between 0 and total rows minus visible
        /// rows by CheckNewScrollPos.
        /// </summary>
        private int verticalScrollPos = 0;
        protected int width;
        protected int height;
        protected Point lastMouseMove;

        /// <summary>
        /// Row totals saved at the end of DrawScrollBar. Clamping and the mouse-to-row mapping use
        /// these instead of the live counts, so they reflect the last paint.
        /// </summary>
        private int oldTotalNodesCount;
        private int oldLastVisibleNodesCount;
        /// <summary>
        /// Number of whole rows that fit below PaddingTop, recomputed on every layout.
        /// </summary>
        private int lastVisibleNodesCount;
        private int oldHeight;
        #endregion Private fields

        #region Protected members

        /// <summary>
        /// What the current left-button drag does (thumb drag, node drag, none). It is set on mouse
        /// down and reset on mouse up.
        /// </summary>
        protected TreeMovingType movingType;
        #endregion Protected members   
        /// <summary>
        /// When true, selecting or deselecting a node with visible children applies the same state
        /// to all its descendants.
        /// </summary>
        public bool RecursiveSelect;

        /// <summary>
        /// Flattened visible nodes in display order, so an index is a row number. It is rebuilt
        /// only when needRecalcAllRects is set; selection ranges, keyboard moves and
        /// EnsureDisplayed all index into it.
        /// </summary>
        protected List<TNode> plainArray;
        /// <summary>
        /// Off-screen buffer. Setting IsDirty asks it to call DrawTree again; Render hands out its
        /// current image.
        /// </summary>
        protected BufferedGraphic bg;

        public bool AllowNodeReorder;

        public bool AllowDropNodes;

        public bool DrawDragDropPosition;

        /// <summary>
        /// Remembered collapse state keyed by TreeNode.NodeId. It is filled per NodeState by
        /// NodeCollectionStateChanged and replayed by UpdateCollapsedNodes.
        /// </summary>
        public Dictionary<string, bool> NodeCollapsedState;

        // If true - we will recognize colapser and node clicks not by x and y 
        // position,  but by a whole row (left to right), like as in TreeTable.
        // It works faster.
        public bool RowLikeHitTest;

        /// <summary>
        /// Level given to root nodes when plainArray is built; children get one more per depth.
        /// </summary>
        public int StartNodeLevel;

        /// <summary>
        /// Text makes a node's Bounds only as wide as its content; any other value stretches it
        /// across the row.
        /// </summary>
        public NodeSelectionType NodeSelectionType;

        protected Point lastMouseDown;

        /// <summary>
        /// Vertical distance from the thumb top to the press point, kept during a thumb drag so the
        /// thumb does not jump under the cursor.
        /// </summary>
        int mouseVerticalDragingOffset;
        protected TreeHitTestInfo lastMouseMoveHitTest;
        protected TreeHitTestInfo lastMouseDownHitTest = null;

        private string currentTooltip;
        /// <summary>
        /// Node waiting to be scrolled into view. It is set when EnsureDisplayed runs before the
        /// node is in plainArray and retried at the end of DrawTree.
        /// </summary>
        private TNode nodeToEnsureDisplayed;
        public bool SuspendPaint;
        private bool isDraggingVerticalScrollDown;

        /// <summary>
        /// Shared format that centres text both ways; used for empty-table text when it does not
        /// fit beside its image.
        /// </summary>
        public static StringFormat StringFormatCenterCenter = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        private Font _font;
        private Color _backColor;
        private bool _allowDrop;
        #region Public methods
        public virtual Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
            }
        }
        public bool AllowDrop
        {
            get
            {
                return _allowDrop;
            }
            set
            {
                _allowDrop = value;
            }
        }

        /// <summary>
        /// Returns the handle of the image last painted into the buffer.
        /// </summary>
        public override IntPtr Render()
        {
            return bg.CurrentImage;
        }
        #endregion Public methods
        #region Constructor
        /// <summary>
        /// Order matters: bg must exist before OnThemeChanged, because that method marks the buffer
        /// dirty through RedrawBuffer. The buffer receives DrawTree as its paint callback.
        /// </summary>
        public AbstractTree(IRenderingNativeControl native) : base(native)
        {
            SubscribeEvents(native);
            ScrollDirection = ScrollingType.None;
            SelectionType = TreeSelectionMode.Multi;
            movingType = TreeMovingType.None;
            startSelectIndex = -1;
            startSelectNewIndex = -1;
            DrawDragDropPosition = true;
            RowLikeHitTest = true;
            StartNodeLevel = 1;
            NodeSelectionType = NodeSelectionType.Text;
            Font = Resources.Fonts.TableDefault;
            // The global animation tick drives auto-scrolling; Dispose removes this handler.
            ThemeManager.Instance.AnimationTimerTick += InstanceOnAnimationTimerTick;

            formatStringLeftCenter = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
            formatStringCenterLeftTrimCharacters = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
            bg = new BufferedGraphic(DrawTree, Refresh, native.DisposeImage, native.IsDisplayed, BufferedGraphicRequiredThreadType.LowPriority);

            plainArray = new List<TNode>();
            NodeCollapsedState = new Dictionary<string, bool>();
            selectedNodes = new List<TNode>();
            Localize();
            OnThemeChanged();
            scrollAnimationRenderer = new ScrollAnimationRenderer(Table_OnNeedAnimationRefreshRequest);
        }

        /// <summary>
        /// Hooks clearing of the root collection so the selection and plainArray are reset. It must
        /// be called after _nodes has been assigned, because it reads _nodes.
        /// </summary>
        protected void CallAfterCreated()
        {
            _nodes.OnClear += _nodes_OnClear;
        }



        /// <summary>
        /// draw tree nodes
        /// </summary>
        /// <param name="gr"></param>
        protected virtual void DrawTree(Graphics gr)
        {
            if (SuspendDrawing)
                return;
            // A local copy of the scroll position: layout and painting use one value for the whole
            // frame even if verticalScrollPos changes meanwhile, and layout may reset it to 0.
            int freezedVerticalScrollPos = verticalScrollPos;

            RecalcAllNodeRects(gr, ref freezedVerticalScrollPos);

            if (plainArray.Count == 0 && !string.IsNullOrEmpty(EmptyTableText))
            {
                // Centres the image, a 10 px gap and the text as one block: a 400 px wide control
                // with 150 px of text gives (400 - 150 - 16 - 10 - 16) / 2 = 104, so the image
                // sits at 104 and the text at 146. A result of 0 or less falls back to plain
                // centred text.
                int emptyX = (Bounds.Width - (int)(gr.MeasureString(EmptyTableText, Font).Width) - ACTION_SIZE - 10 - 16) / 2;//hardcode!!!
                if (emptyX > 0)
                {
                    gr.DrawImageUnscaled(ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent()), emptyX, Bounds.Height / 2 - ACTION_SIZE);
                    gr.DrawString(EmptyTableText, Font, new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor), emptyX + ACTION_SIZE + 10 + 16, Bounds.Height / 2 - Font.Height / 2);
                }
                else
                    gr.DrawString(EmptyTableText, Font, new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor), Bounds, StringFormatCenterCenter);
                return;
            }

            // The scrollbar is drawn before the rows, and the clip then keeps rows out of the
            // scrollbar strip at the right edge.
            DrawScrollBar(gr, freezedVerticalScrollPos);
            bool needClearClipping = false;
            if (isVerticalScrollVisible)
            {
                needClearClipping = true;
                gr.SetClip(new Rectangle(0, 0, width - SCROLL_WIDTH - 2, height - 3));
            }

            for (int i = freezedVerticalScrollPos; i < plainArray.Count; i++)
            {
                var node = plainArray[i];
                // Rows below the bottom edge, or rows that layout did not reach (their Bounds are
                // empty), end the loop, because later rows cannot be visible either.
                if (node.Bounds.Top > height || node.Bounds.IsEmpty)
                {
                    break;
                }

                DrawNode(gr, node, Font);
            }
            if (needClearClipping)
                gr.ResetClip();

            // Runs deferred scroll clamping only now, after DrawScrollBar has stored the row
            // counts of this frame.
            if (nonInAfterPaintBlockCheckbox != null)
            {
                nonInAfterPaintBlockCheckbox();
                nonInAfterPaintBlockCheckbox = null;
            }
            // A pending EnsureDisplayed is retried only once layout has produced a visible row
            // count; otherwise it would compute a scroll target with zero rows.
            if (nodeToEnsureDisplayed != null && lastVisibleNodesCount > 0)
            {
                EnsureDisplayed(nodeToEnsureDisplayed);
                nodeToEnsureDisplayed = null;
            }
        }

        /// <summary>
        /// Brings plainArray and the node rectangles up to date for the frame starting at
        /// freezedVerticalScrollPos. Exceptions are logged and the frame is painted with whatever
        /// state was reached.
        /// </summary>
        protected virtual void RecalcAllNodeRects(Graphics gr, ref int freezedVerticalScrollPos)
        {
            try
            {
                if (needRecalcAllRects)
                {
                    // A full rebuild can change the row count, so a re-clamp of the scroll
                    // position is queued to run after this paint.
                    plainArray = CreatePlainArray(true);
                    needRecalcAllRects = false;
                    nonInAfterPaintBlockCheckbox = CheckCurrentScrollBar; //will paint duplicate currently
                }
                else
                    //reset node bounds only, without changing plain array
                    foreach (var node in plainArray)
                        UpdateNodeBoundsLite(node);

                // For example, height 250 with no top padding gives 10 rows. The scrollbar then
                // shows only when more than 10 rows exist; otherwise the view snaps back to the
                // top.
                lastVisibleNodesCount = (height - PaddingTop) / NODE_HEIGHT;
                isVerticalScrollVisible = plainArray.Count > lastVisibleNodesCount;
                if (!isVerticalScrollVisible)
                {
                    verticalScrollPos = 0;
                    freezedVerticalScrollPos = 0;
                }

                //recalculate rects of all visible nodes
                int curY = PaddingTop;
                Font controlFont = this.Font;
                // Lays out from the first shown row down, including the first row whose top passes
                // the bottom edge, and stops there; rows further down keep empty bounds.
                for (int i = freezedVerticalScrollPos; i < plainArray.Count; i++)
                {
                    UpdateNodeRects(gr, plainArray[i], controlFont, ref curY, Bounds.Width - (isVerticalScrollVisible ? vertScrollRect.Width : 0));
                    if (plainArray[i].Bounds.Top > height)
                        break;
                }
            }
            catch (Exception ex)
            {
                BusinessLayer.Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Walks the roots in order and returns a new list of rows. When forDrawing is true,
        /// collapsed subtrees are left out and their bounds cleared.
        /// </summary>
        protected List<TNode> CreatePlainArray(bool forDrawing = true)
        {
            int currentLevel = StartNodeLevel;
            List<TNode> supposedPlainArray = new List<TNode>();
            for (int i = 0; i < _nodes.Count; i++)
            {
                AddNodeToList(_nodes[i], ref supposedPlainArray, ref currentLevel, forDrawing);
            }

            return supposedPlainArray;
        }

        /// <summary>
        /// add node and all child nodes to thep plain array for drawing
        /// </summary>
        /// <param name="node"></param>
        /// <param name="plainArray"></param>
        /// <param name="currentLevel"></param>
        private void AddNodeToList(TNode node, ref List<TNode> plainArray, ref int currentLevel, bool forDrawing = true)
        {
            if (!node.Visible)
            {
                if (forDrawing)
                    MakeActionForNodeChild(node, UpdateNodeBoundsLite);
                return;
            }
            // Level is assigned here during flattening, so it is only current for nodes that have
            // been listed at least once.
            node.Level = currentLevel;
            plainArray.Add(node);
            if (forDrawing && node.Collapsed)
            {
                MakeActionForNodeChild(node, UpdateNodeBoundsLite);
                return;
            }
            else
                UpdateNodeBoundsLite(node);

            currentLevel += 1;
            // HasChildNodes is recomputed on every pass: it becomes true only when at least one
            // direct child is visible. Collapsers, key navigation and check propagation all read
            // this flag.
            node.HasChildNodes = false;
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                // Children are always added in drawing mode, whatever forDrawing the caller
                // passed.
                AddNodeToList((TNode)(object)node.Nodes[i], ref plainArray, ref currentLevel, true);
                if (node.Nodes[i].Visible)
                    node.HasChildNodes = true;
            }
            currentLevel -= 1;
        }

        /// <summary>
        /// Positions and draws the scrollbar for scroll position vertPos, then stores the row
        /// counts that later clamping uses. Example: track height 300, 100 rows, 10 visible gives 3
        /// px per row, a 31 px thumb, and Y = 60 at position 20.
        /// </summary>
        private void DrawScrollBar(Graphics gr, int vertPos)
        {
            int totalNodesCount = plainArray.Count;
            if (isVerticalScrollVisible)
            {
                // The track starts 6 px from the right edge.
                vertScrollRect.X = width - SCROLL_WIDTH - 2;
                vertScrollRect.Y = 1;
                vertScrollRect.Width = ACTION_SIZE;
                vertScrollRect.Height = height - 3;

                vertScrollActiveRect.X = width - SCROLL_WIDTH - 2;
                vertScrollActiveRect.Width = 5;

                //calculate active zone of vertical scroll
                int fullVertHeight = vertScrollRect.Height;
                double heightOfOneElement = (double)fullVertHeight / totalNodesCount;
                double activeZoneHeightAsElements = (double)lastVisibleNodesCount * heightOfOneElement;
                // The thumb is never shorter than 17 px. For 1000 rows and 10 visible, the natural
                // 3 px thumb becomes 17 px and the per-row step becomes (300 - 17 + 3) / 1000 =
                // 0.286, so the last position 990 puts the thumb at Y 283, ending at the track's
                // 300 px bottom.
                if (activeZoneHeightAsElements < 17)
                {
                    vertScrollActiveRect.Height = 17; //min scroll rect height is 17px
                    heightOfOneElement = ((double)fullVertHeight - vertScrollActiveRect.Height + activeZoneHeightAsElements) / totalNodesCount;
                }
                else
                    vertScrollActiveRect.Height = (int)activeZoneHeightAsElements + 1;


                vertScrollActiveRect.Y = (int)(vertPos * heightOfOneElement);
                UtilsCommon.DrawRectangle(gr, vertScrollRect, 255);
                UtilsCommon.DrawRectangle(gr, vertScrollActiveRect, UtilsCommon.RectangleStyle.RoundedRectangle, true, scrollAnimationRenderer.CurrentScrollTransparency);
            }
            else
            {
                // Zero widths make the hidden scrollbar fail hit tests and leave the full width
                // for rows.
                vertScrollRect.Width = 0;
                vertScrollActiveRect.Width = 0;
            }

            oldTotalNodesCount = totalNodesCount;
            oldLastVisibleNodesCount = lastVisibleNodesCount;
        }

        /// <summary>
        /// Clears only Bounds. Since hit tests start from Bounds, an empty value is enough to make
        /// a node unclickable even though its other rectangles keep old values.
        /// </summary>
        private void UpdateNodeBoundsLite(TNode node)
        {
            node.Bounds = Rectangle.Empty;
        }

        /// <summary>
        /// request for tree redraw
        /// </summary>
        public void Refresher()
        {
        }

        /// <summary>
        /// Marks the buffer dirty and queues a scroll re-clamp to run after the next paint, without
        /// rebuilding plainArray.
        /// </summary>
        public void RedrawBuffer()
        {
            nonInAfterPaintBlockCheckbox = new Action(AutoCheckScrollBar); //will paint duplicate currently
            if (bg != null)
                bg.IsDirty = true;
        }

        /// <summary>
        /// Draw separate node
        /// </summary>
        protected virtual void DrawNode(Graphics gr, TNode node, Font controlFont)
        {
            int actualPaddingLeft = COLLAPSER_WIDTH;
            string collapserText = null;
            SolidBrush whitePen = new SolidBrush(Color.FromArgb(255, 83, 92, 101));

            // A chevron is drawn only when layout gave the node a collapser rectangle:
            // right-pointing when collapsed, down-pointing when expanded.
            if (node.CollapserRect != Rectangle.Empty)
            {
                if (node.Collapsed)
                {
                    collapserText = Resources.Icons.ChevronRight;
                }
                else
                {
                    collapserText = Resources.Icons.ChevronDown;
                }
            }
            else if (node.HideCollapser)
                actualPaddingLeft = 0;

            Font activeFont = node.Font ?? controlFont;
            int checkBoxLocalWidth = node.CheckBoxVisible ? CHECKBOX_WIDTH : 0;
            //need to highlight node if it's selected
            if (node.Selected)
            {
                // The highlight spans the row from paddingLeft to the control width, whatever
                // NodeSelectionType is.
                Rectangle selectedNodeArea = new Rectangle
                {
                    X = paddingLeft,
                    Y = node.Bounds.Y,
                    Width = width,
                    Height = node.Bounds.Height
                };

                gr.FillRectangle(selectedNodeBackgroundBrush, selectedNodeArea);
            }

            if (!string.IsNullOrEmpty(collapserText))
            {
                gr.DrawString(collapserText, Resources.Fonts.IconsFont10, whitePen, node.CollapserRect, formatStringLeftCenter);
            }

            if (!node.ImageRect.IsEmpty)
            {
                // Image_checked replaces Image while the node is selected. Either image is
                // vertically centred on the text rectangle using Image's size.
                if (node.Image_checked != null && node.Selected)
                {
                    gr.DrawImage(node.Image_checked, node.Bounds.X + actualPaddingLeft + checkBoxLocalWidth + 1, node.TextRectangle.Y + node.TextRectangle.Height / 2 - node.Image.Height / 2, node.Image.Width, node.Image.Height);
                }
                else if (node.Image != null)
                {
                    gr.DrawImage(node.Image, node.Bounds.X + actualPaddingLeft + checkBoxLocalWidth + 1, node.TextRectangle.Y + node.TextRectangle.Height / 2 - node.Image.Height / 2, node.Image.Width, node.Image.Height);
                }

                // The glyph can be drawn on top of an image, because it is tested separately from
                // the two image branches.
                if (!string.IsNullOrEmpty(node.FontImageGlyph) && node.FontImageFont != null && node.FontImageBrush != null)
                {
                    gr.DrawString(node.FontImageGlyph, node.FontImageFont, node.FontImageBrush, node.ImageRect, formatStringLeftCenter);
                }
            }

            DrawNodeText(gr, node, activeFont);
        }

        /// <summary>
        /// Draws the text, then the optional bracketed symbol description (trimmed with an
        /// ellipsis) and the bracketed instruments count. An unselected node uses its own Color
        /// brush when set; a selected one uses the accent brush.
        /// </summary>
        protected virtual void DrawNodeText(Graphics gr, TNode node, Font activeFont)
        {
            gr.DrawString(node.Text, activeFont,
                node.Selected == false ? node.Color ?? nodeDefaultTextBrush : nodeSelectedTextBrush,
                node.TextRectangle, formatStringLeftCenter);

            if (node.DrawSymbolsDescription && !string.IsNullOrEmpty(node.SymbolDescription))
            {
                // The description and the count use the control Font rather than activeFont, so a
                // node's own font changes only its main text.
                gr.DrawString(Resources.Symbols.OpenBracket + node.SymbolDescription + Resources.Symbols.ClosingBracket, Font, node.Selected
                    ? nodeSelectedTextBrush
                    : nodeInstrumentDescriptionTextBrush, node.InstrumentDescriptionRect, formatStringCenterLeftTrimCharacters);
            }

            if (node.DrawInstrumentsCount)
            {
                gr.DrawString(Resources.Symbols.OpenBracket + node.InstrumentsCount + Resources.Symbols.ClosingBracket, Font,
                node.Selected == false ? node.Color ?? nodeDefaultTextBrush : nodeSelectedTextBrush,
                node.InstrumentsCountRectangle, formatStringLeftCenter);
            }
        }

        /// <summary>
        /// Lays out one row at curY and advances curY by one row. Example at Level 2 with a
        /// collapser, no checkbox, a 16 px image and text measuring 80 px in Text mode: Bounds.X
        /// 17, collapser at 21, image at 37 with width 22, text at 59 with width 81, Bounds width
        /// 123.
        /// </summary>
        protected virtual void UpdateNodeRects(Graphics gr, TNode node, Font controlFont, ref int curY, int quickTreeWidth)
        {
            Font activeFont = node.Font ?? controlFont;
            int checkBoxLocalWidth = node.CheckBoxVisible ? CHECKBOX_WIDTH : 0;
            int actualPaddingLeft = COLLAPSER_WIDTH;

            // Subtracting 3 shifts every row slightly left of the collapser column.
            int leftPosition = node.HideCollapser ? Level_PADDING : node.Level * Level_PADDING;
            leftPosition = leftPosition - 3;

            // A collapser appears for a node with a visible child, or for one flagged
            // CanHaveChildren even if it is empty now.
            if (!node.HideCollapser && ((node.Nodes.Count > 0 && node.HasChildNodes) || node.CanHaveChildren))
            {
                //draw collapse image depending node collapsed state and node has childs
                node.CollapserRect.X = node.Level * Level_PADDING + 1;
                node.CollapserRect.Y = curY;
                node.CollapserRect.Width = COLLAPSER_WIDTH;
                node.CollapserRect.Height = NODE_HEIGHT;
            }
            else
            {
                node.CollapserRect = Rectangle.Empty;
                if (node.HideCollapser)
                    actualPaddingLeft = 0;
            }

            node.CheckBoxRect.X = leftPosition + actualPaddingLeft;
            node.CheckBoxRect.Y = curY + 1;
            node.CheckBoxRect.Width = checkBoxLocalWidth;
            node.CheckBoxRect.Height = 17;

            // The image slot is the image width plus 6 px. A font glyph gets its measured width
            // instead, and with neither the slot collapses to zero.
            int imageLocalWidth = node.Image != null ? node.Image.Width + 6 : 0;
            if (node.Image != null)
            {
                imageLocalWidth = node.Image.Width + 6;
            }
            else if (!string.IsNullOrEmpty(node.FontImageGlyph) && node.FontImageFont != null && node.FontImageBrush != null)
            {
                imageLocalWidth = (int)gr.MeasureString(node.FontImageGlyph, node.FontImageFont).Width;
            }

            if (imageLocalWidth > 0)
            {
                node.ImageRect.X = node.CheckBoxRect.Right;
                node.ImageRect.Y = curY + 2;
                node.ImageRect.Width = imageLocalWidth;
                node.ImageRect.Height = NODE_HEIGHT;
            }
            else
                node.ImageRect = Rectangle.Empty;

            int instrumentsCountRectangleWidth = node.DrawInstrumentsCount ?
                (int)gr.MeasureString(Resources.Symbols.OpenBracket + node.InstrumentsCount + Resources.Symbols.ClosingBracket, activeFont).Width + 2 :
                0;

            node.Bounds.X = leftPosition;
            node.Bounds.Y = curY;
            node.Bounds.Height = NODE_HEIGHT;
            //check, maybe text size less than width
            node.Bounds.Width = NodeSelectionType == NodeSelectionType.Text ? ((int)gr.MeasureString(node.Text, activeFont).Width + 1) + actualPaddingLeft + imageLocalWidth + checkBoxLocalWidth + instrumentsCountRectangleWidth : quickTreeWidth - 3;

            node.TextRectangle.X = leftPosition + actualPaddingLeft + imageLocalWidth + checkBoxLocalWidth;
            node.TextRectangle.Y = curY - 2;
            // The text rectangle is what remains of Bounds after the collapser, image, checkbox
            // and count slots.
            node.TextRectangle.Width = node.Bounds.Width - actualPaddingLeft - imageLocalWidth - checkBoxLocalWidth - instrumentsCountRectangleWidth;
            node.TextRectangle.Height = NODE_TEXT_HEIGHT;

            if (node.DrawSymbolsDescription)
            {
                node.InstrumentDescriptionRect.X = node.TextRectangle.Right;
                node.InstrumentDescriptionRect.Y = curY;
                // The description fills from the end of the text to 8 px short of the control's
                // right edge.
                node.InstrumentDescriptionRect.Width = width - node.TextRectangle.Right - 4 - 4;
                node.InstrumentDescriptionRect.Height = NODE_HEIGHT;
            }
            else
            {
                node.InstrumentDescriptionRect = Rectangle.Empty;
            }

            if (node.DrawInstrumentsCount)
            {
                // The count follows the description when there is one, otherwise it follows the
                // text directly.
                node.InstrumentsCountRectangle.X = node.DrawSymbolsDescription ? node.InstrumentDescriptionRect.Right : node.TextRectangle.Right;
                node.InstrumentsCountRectangle.Y = curY;
                node.InstrumentsCountRectangle.Width = instrumentsCountRectangleWidth;
                node.InstrumentsCountRectangle.Height = NODE_HEIGHT;
            }
            else
            {
                node.InstrumentsCountRectangle = Rectangle.Empty;
            }

            curY += NODE_HEIGHT;
        }

        /// <summary>
        /// Acts on the element under the press. In Multi mode only the left button does anything;
        /// in other modes any button does. The buffer is marked dirty at the end whatever was hit.
        /// </summary>
        protected virtual void OnMouseDown(NativeMouseEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left && SelectionType == TreeSelectionMode.Multi)
                return;

            lastMouseDown = e.Location;
            lastMouseDownHitTest = HitTest(e.X, e.Y, RowLikeHitTest);
            movingType = TreeMovingType.None;

            switch (lastMouseDownHitTest.ClickType)
            {
                case TreeHitTestInfoType.VerticalScroll:

                    {
                        // A click on the track maps y to a row proportionally: with 200 rows and
                        // height 400, y 100 gives row 50, which CheckNewScrollPos then clamps.
                        int newVerticalScrollPos = oldTotalNodesCount * e.Y / height;
                        if (CheckNewScrollPos(ref newVerticalScrollPos))
                        {
                            verticalScrollPos = newVerticalScrollPos;
                            bg.IsDirty = true;
                        }
                        break;
                    }
                // HitTest in this class never returns the column kinds; only an override can
                // produce them.
                case TreeHitTestInfoType.ColumnMoving:
                    movingType = TreeMovingType.ColumnMoving;
                    break;
                case TreeHitTestInfoType.ColumnResize:
                    movingType = TreeMovingType.ColumnResize;
                    break;
                case TreeHitTestInfoType.VerticalScrollActiveZone:
                    movingType = TreeMovingType.VerticalScroll;
                    // Capturing the mouse keeps move and up events coming while the thumb is
                    // dragged outside the control.
                    mouseVerticalDragingOffset = e.Y - vertScrollActiveRect.Y;
                    isDraggingVerticalScrollDown = true;
                    NativeControl.CaptureMouse();
                    break;
                case TreeHitTestInfoType.Collapser:
                    SetNodeCollapseStateRecursive(lastMouseDownHitTest.Node,
                        !lastMouseDownHitTest.Node.Collapsed, true);
                    break;
                case TreeHitTestInfoType.CheckBox:
                    SetNodeCheckState(lastMouseDownHitTest.Node,
                        lastMouseDownHitTest.Node.CheckState ==
                            CheckState.Checked
                            ? CheckState.Unchecked
                            : CheckState.Checked,
                        true);
                    break;
                case TreeHitTestInfoType.Text:
                    // A press on text only prepares a drag here; OnMouseMove decides whether it
                    // becomes one.
                    if (AllowDrop || AllowNodeReorder)
                    {
                        movingType = TreeMovingType.NodeDrag;
                    }

                    // Ctrl requires exactly Control (no other modifier) and toggles the node
                    // without touching the rest of the selection.
                    if (NativeControl.ModifierKeys == NativeModifierKeys.Control
                        && SelectionType == TreeSelectionMode.Multi)
                    {
                        SelectNode(lastMouseDownHitTest.Node,
                            !selectedNodes.Contains(lastMouseDownHitTest.Node),
                            false, true, true);
                    }
                    else if (NativeControl.ModifierKeys == NativeModifierKeys.Shift
                                && selectedNodes.Count > 0
                                && SelectionType == TreeSelectionMode.Multi)
                    {
                        // Shift selects every row between the anchor and the clicked row,
                        // inclusive. With the anchor at row 2 and a click on row 5, the loop
                        // selects 2, 3, 4 and 5 and stops at 6. A click on the anchor itself
                        // selects just the anchor.
                        int oldStartSelect = plainArray.IndexOf(selectedNodes[0]);
                        if (oldStartSelect != -1)
                        {
                            SelectNode(null, false, true, true, true);

                            int newStartSelect = plainArray.IndexOf(lastMouseDownHitTest.Node);

                            int step = newStartSelect > oldStartSelect ? 1 : -1;
                            newStartSelect += step;
                            while (newStartSelect != oldStartSelect)
                            {
                                if ((plainArray[oldStartSelect] != null) &&
                                    plainArray[oldStartSelect].Visible)
                                    SelectNode(plainArray[oldStartSelect], true,
                                        false, false, false);
                                oldStartSelect += step;
                            }

                            bg.IsDirty = true;
                            SelectionChanged?.Invoke(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        SelectNode(lastMouseDownHitTest.Node, true, true, true,
                            true);
                    }

                    break;
            }

            bg.IsDirty = true;
        }

        /// <summary>
        /// Handles scrollbar fading, thumb dragging, the start of a node drag, hover repaint and
        /// tooltips, in that order of priority.
        /// </summary>
        protected virtual void OnMouseMove(NativeMouseEventArgs e)
        {
            lastMouseMove = e.Location;
            // The thumb brightens fully under the cursor and fades back to half when the cursor
            // leaves it, unless a thumb drag is in progress.
            if (vertScrollActiveRect.Contains(e.Location))
                scrollAnimationRenderer.AnimateScrollShow(255);
            else if (scrollAnimationRenderer.CurrentScrollTransparency > 128 && !isDraggingVerticalScrollDown)
                scrollAnimationRenderer.AnimateScrollHide(128);

            if (e.Button == NativeMouseButtons.Left && movingType == TreeMovingType.VerticalScroll)
            {
                // Maps the thumb's new top to a row: with 200 rows, height 400 and the thumb
                // grabbed 10 px below its top, y 110 gives row 50.
                int newVerticalScrollPos = oldTotalNodesCount * (e.Y - mouseVerticalDragingOffset) / height;
                if (CheckNewScrollPos(ref newVerticalScrollPos))
                {
                    verticalScrollPos = newVerticalScrollPos;
                    bg.IsDirty = true;
                }
                return;
            }
            else if (e.Button == NativeMouseButtons.Left && movingType == TreeMovingType.NodeDrag)
            {
                // A drag starts only after the pointer has moved more than 3 px on either axis
                // from the press point. The event then fires once, because movingType is reset
                // right after.
                if ((Math.Abs(lastMouseMove.X - lastMouseDown.X) > 3) ||
                    (Math.Abs(lastMouseMove.Y - lastMouseDown.Y) > 3))
                {
                    // The press point is tested with exact rectangles, not row mode, so a drag
                    // only starts from the node's own area.
                    TreeHitTestInfo hitTest = HitTest(lastMouseDown.X, lastMouseDown.Y, false);
                    if (hitTest.Node != null
                        && BeforeNodeStartDrag != null)
                    {
                        var args = new TreeDragDropEvents
                        {
                            Node = hitTest.Node,
                            DragNode = hitTest.Node
                        };
                        BeforeNodeStartDrag(this, args);
                    }

                    movingType = TreeMovingType.None;
                    return;
                }
            }

            bool needRepaint = false;
            // Hover uses exact rectangles too; the frame is repainted only when the hovered node
            // or hit kind changes.
            TreeHitTestInfo newHitTest = HitTest(e.X, e.Y);
            if (lastMouseMoveHitTest == null ||
                lastMouseMoveHitTest.Node != newHitTest.Node ||
                lastMouseMoveHitTest.ClickType != newHitTest.ClickType)
                needRepaint = true;
            lastMouseMoveHitTest = newHitTest;

            if (needRepaint)
                bg.IsDirty = true;

            if (newHitTest.Node != null && !string.IsNullOrEmpty(newHitTest.Node.ToolTipText))
            {
                SetToolTip(newHitTest.Node.ToolTipText);
            }
            else
            {
                SetToolTip(string.Empty);
            }
        }

        /// <summary>
        /// The node hit by the current press; null once the button has been released.
        /// </summary>
        public TNode ClickedNode
        {
            get
            {
                TreeHitTestInfo curHitTest = lastMouseDownHitTest;
                return curHitTest?.Node;
            }
        }

        /// <summary>
        /// Forwards only changed texts to the native control, so hovering over one node does not
        /// reset its tooltip on every move.
        /// </summary>
        public void SetToolTip(string newToolTip)
        {
            if (newToolTip != currentTooltip)
            {
                NativeControl.ToolTip = newToolTip;
                currentTooltip = newToolTip;
            }
        }

        /// <summary>
        /// Ends any press: clears drag state and the pressed hit, and releases capture taken by a
        /// thumb drag.
        /// </summary>
        protected virtual void OnMouseUp(NativeMouseEventArgs e)
        {
            startSelectIndex = -1;
            startSelectNewIndex = -1;

            lastMouseDownHitTest = null;
            movingType = TreeMovingType.None;
            bg.IsDirty = true;
            isDraggingVerticalScrollDown = false;
            NativeControl.ReleaseMouseCapture();
        }

        /// <summary>
        /// Double-clicking a text area toggles collapse unless the node hides its collapser, then
        /// raises NodeDoubleClick. A double click on the collapser raises nothing, because
        /// OnMouseDown then toggles it from the second press.
        /// </summary>
        protected virtual void OnMouseDoubleClick(NativeMouseEventArgs e)
        {
            TreeHitTestInfo curHitTest = HitTest(e.X, e.Y, RowLikeHitTest);
            if (curHitTest.ClickType == TreeHitTestInfoType.Text && !curHitTest.Node.HideCollapser)
            {
                SetNodeCollapseStateRecursive(curHitTest.Node, !curHitTest.Node.Collapsed, true);
            }
            if (curHitTest.ClickType == TreeHitTestInfoType.Collapser)
                return;
            if (NodeDoubleClick != null && curHitTest.Node != null)
            {
                NodeDoubleClick(this, new TreeNodeMouseEventArgs(curHitTest.Node));
            }
        }

        public void CallOnMouseWheel(NativeMouseEventArgs e) => OnMouseWheel(e);

        /// <summary>
        /// Scrolls one row per 60 units of wheel delta: a 120 unit notch moves two rows, and a
        /// negative delta moves down. Deltas under 60 move nothing.
        /// </summary>
        protected virtual void OnMouseWheel(NativeMouseEventArgs e)
        {
            int verticalScrollPos = this.verticalScrollPos;
            if (e.Delta < 0)
                verticalScrollPos += Math.Abs(e.Delta / 60);
            else if (e.Delta > 0)
                verticalScrollPos -= Math.Abs(e.Delta / 60);
            if (CheckNewScrollPos(ref verticalScrollPos))
            {
                this.verticalScrollPos = verticalScrollPos;
                bg.IsDirty = true;
            }
        }

        /// <summary>
        /// Removes the node from its parent's children or from the roots, drops it from the
        /// selection and schedules a full rebuild. Nothing happens if it is found in neither place
        /// or if the parent's Nodes is not a List&lt;TNode&gt;.
        /// </summary>
        public void RemoveNode(TNode node)
        {
            List<TNode> currentList = null;

            TNode parentNode = FindParentNode(node);
            if (parentNode != null)
                currentList = parentNode.Nodes as List<TNode>;
            else
            {
                if (_nodes.Contains(node))
                    currentList = _nodes;
            }
            if (currentList != null)
            {
                node.Selected = false;
                currentList.Remove(node);
                if (selectedNodes.Contains(node))
                    selectedNodes.Remove(node);

                nonInAfterPaintBlockCheckbox = new Action(CheckCurrentScrollBar);
                needRecalcAllRects = true;
                bg.IsDirty = true;
            }
        }

        /// <summary>
        /// Tests the scrollbar first, then searches nodes depth-first from the roots. The result
        /// for empty space has a null Node and the default ClickType.
        /// </summary>
        public virtual TreeHitTestInfo HitTest(int x, int y, bool rowMode = false)
        {
            TreeHitTestInfo result = new TreeHitTestInfo();
            if (isVerticalScrollVisible &&
                vertScrollRect.Contains(x, y))
            {
                if (vertScrollActiveRect.Contains(x, y))
                    result.ClickType = TreeHitTestInfoType.VerticalScrollActiveZone;
                else
                    result.ClickType = TreeHitTestInfoType.VerticalScroll;
                return result;
            }

            for (int i = 0; i < _nodes.Count; i++)
            {
                // Collapsed or scrolled-off nodes have empty Bounds and cannot match, so this
                // search finds only painted rows.
                if (HitTestNodeAndSubnodes(_nodes[i], x, y, result, rowMode))
                {
                    return result;
                }
            }

            return result;
        }


        public void SetNodeCheckState(TNode node, CheckState state, bool recursive = false, bool refresh = true)
        {
            SetNodeCheckStateRecursive(node, state, refresh);
        }

        /// <summary>
        /// Applies one state to many nodes in three passes: set each node, push Checked states down
        /// into their subtrees, then recompute every ancestor bottom-up from the roots. Unlike
        /// SetNodeCheckState, it raises no events and does not repaint.
        /// </summary>
        public void SetNodesCheckState(List<TNode> nodes, CheckState state)
        {
            foreach (var node in nodes)
                node.CheckState = state;

            foreach (var node in nodes)
                ProccessChildsCheckState(node);
            //proccess all parents in advance
            foreach (var node in _nodes)
                ProccessParentsCheckState(node);
        }

        /// <summary>
        /// Only a Checked node forces its subtree to Checked. Other states recurse so that Checked
        /// descendants further down still propagate.
        /// </summary>
        private void ProccessChildsCheckState(TNode node)
        {
            if (node.HasChildNodes)
            {
                if (node.CheckState == CheckState.Checked)
                    SetNodeCheckStateRecursiveChild(node, node.CheckState);
                else
                    foreach (var childNode in node.Nodes)
                        ProccessChildsCheckState((TNode)(object)childNode);
            }
        }

        /// <summary>
        /// Children are handled before their parent, so each parent is computed from already
        /// updated child states.
        /// </summary>
        private void ProccessParentsCheckState(TNode node)
        {
            if (node.HasChildNodes)
            {
                foreach (var childNode in node.Nodes)
                    ProccessParentsCheckState((TNode)(object)childNode);
                if (node.HasChildNodes)
                    UpdateParentCheckState(node);
            }
        }

        /// <summary>
        /// Derives a parent's state from all its direct children, visible or not. Two Checked
        /// children give Checked; Checked plus Unchecked gives Indeterminate; any Indeterminate
        /// child gives Indeterminate. Nodes without a visible child are left as they are.
        /// </summary>
        private void UpdateParentCheckState(TNode node)
        {
            if (node == null)
                return;

            if (!node.HasChildNodes)
                return;

            bool hasCheckedNodes = false;
            bool hasUncheckedNodes = false;
            bool hasIndeterminateNodes = false;

            for (int i = 0; i < node.Nodes.Count; i++)
            {
                if (node.Nodes[i].CheckState == CheckState.Checked)
                    hasCheckedNodes = true;
                if (node.Nodes[i].CheckState == CheckState.Unchecked)
                    hasUncheckedNodes = true;
                if (node.Nodes[i].CheckState == CheckState.Indeterminate)
                    hasIndeterminateNodes = true;
            }

            if (hasCheckedNodes && !hasUncheckedNodes && !hasIndeterminateNodes)
            {
                node.CheckState = CheckState.Checked;
            }
            else if (hasUncheckedNodes && !hasCheckedNodes && !hasIndeterminateNodes)
            {
                node.CheckState = CheckState.Unchecked;
            }
            else
                node.CheckState = CheckState.Indeterminate;
        }


        /// <summary>
        /// Non-recursive calls change only the given node. Recursive calls change the node and
        /// every descendant without per-node repaint, and NodeAfterCollapseChanged still fires for
        /// each one.
        /// </summary>
        public void SetNodeCollapseState(TNode node, bool collapse, bool recursive = false, bool refresh = true)
        {
            if (recursive)
            {
                SetNodeCollapseStateRecursive(node, collapse, false);
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    SetNodeCollapseState((TNode)(object)node.Nodes[i], collapse, recursive, false);
                }
                needRecalcAllRects = true;
                bg.IsDirty = true;
            }
            else
            {
                SetNodeCollapseStateRecursive(node, collapse, refresh);
            }
        }


        /// <summary>
        /// Depth-first search for the node whose direct children contain the given node. Returns
        /// null for a root node or when no parent is found, and also when any exception occurs
        /// during the search. Each call walks from the roots, so repeated calls cost one tree walk
        /// each.
        /// </summary>
        public TNode FindParentNode(TNode node, List<TreeNode> searchInNodes = null)
        {
            if (searchInNodes == null)
                searchInNodes = _nodes.ConvertAll<TreeNode>((x) => x);
            try
            {
                for (int i = 0; i < searchInNodes.Count; i++)
                {
                    if (searchInNodes[i].Nodes.Count == 0)
                        continue;

                    if (searchInNodes[i].Nodes.Contains(node))
                        return searchInNodes[i] as TNode;
                    if (searchInNodes[i].Nodes.Count > 0)
                    {
                        TNode subResult = FindParentNode(node, searchInNodes[i].Nodes);
                        if (subResult != null)
                            return subResult;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Preorder search over VisibleNodes below the given node, excluding the node itself. A
        /// text match that fails the predicate does not stop the search into its children.
        /// </summary>
        public TreeNode FindNodeByText(TreeNode node, string str, Predicate<TreeNode> predicate = null)
        {
            foreach (TreeNode subNode in node.VisibleNodes)
            {
                if (subNode.Text == str)
                {
                    if (predicate == null || predicate(subNode))
                    {
                        return subNode;
                    }
                }

                var finded = FindNodeByText(subNode, str, predicate);
                if (finded != null)
                {
                    return finded;
                }
            }

            return null;
        }


        /// <summary>
        /// Scrolls just far enough to show the node. A node above the view becomes the top row; a
        /// node below becomes the bottom row, so with 10 visible rows and a node at row 35, the
        /// position becomes 26.
        /// </summary>
        public void EnsureDisplayed(TNode node)
        {
            if (plainArray.Count == 0 && _nodes.Count > 0)
            {
                //истина по какой-то причине одна из нод сохранилась, а дерево еще не отрисовалось до конца,
                //нужно подождать финального расчета того, какие ноды ему отображать
                nodeToEnsureDisplayed = node;
                return;
            }

            //quick check - maybe node already visible
            int nodeIndex = plainArray.IndexOf(node);
            if (nodeIndex == -1)
            {
                //истина по какой-то причине одна из нод сохранилась, но дерево также еще не отрисовалось до конца,
                //нужно подождать финального расчета того, какие ноды ему отображать (в дереве может быть 1000 нод, скролл слишком далеко)
                nodeToEnsureDisplayed = node;
                return;
            }
            // Already within the shown rows: nothing to do.
            if (nodeIndex >= verticalScrollPos && nodeIndex < verticalScrollPos + lastVisibleNodesCount)
                return;

            int newScrollPos = nodeIndex < verticalScrollPos ? nodeIndex : nodeIndex - (lastVisibleNodesCount - 1);

            if (CheckNewScrollPos(ref newScrollPos))
            {
                verticalScrollPos = newScrollPos;
                bg.IsDirty = true;
            }
        }

        /// <summary>
        /// Clearing the roots also clears the selection (raising SelectionChanged) and empties
        /// plainArray before the next rebuild.
        /// </summary>
        private void _nodes_OnClear()
        {
            if (selectedNodes.Count > 0)
                SelectNode(null, false, true, true, true);
            plainArray.Clear();
            needRecalcAllRects = true;
        }
        #endregion Public methods
        #region private/protected methods


        /// <summary>
        /// hit test given node and all child nodes
        /// </summary>
        /// <param name="checkingNode"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool HitTestNodeAndSubnodes(TNode checkingNode, int x, int y, TreeHitTestInfo result, bool rowMode = false)
        {
            //if row click mode is on, ignore X - row selection
            Rectangle hitTestRectangle = checkingNode.Bounds;
            if (rowMode)
            {
                hitTestRectangle.X = 0;
                hitTestRectangle.Width = width;
            }

            if (hitTestRectangle.Contains(x, y))
            {
                // The collapser is checked before the checkbox, and anything else inside the
                // bounds counts as text.
                if (checkingNode.CollapserRect.Contains(x, y))
                {
                    result.ClickType = TreeHitTestInfoType.Collapser;
                }
                else if (checkingNode.CheckBoxRect.Contains(x, y))
                {
                    result.ClickType = TreeHitTestInfoType.CheckBox;
                }
                else
                {
                    result.ClickType = TreeHitTestInfoType.Text;
                }

                result.Node = checkingNode;
                return true;
            }

            for (int i = 0; i < checkingNode.Nodes.Count; i++)
            {
                if (HitTestNodeAndSubnodes((TNode)(object)checkingNode.Nodes[i], x, y, result, rowMode))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tree navigation from the last selected node. Returns true and sets Handled for each key
        /// it consumes, even when nothing is selected; returns false for other keys or when
        /// IsDisableNavigationKey is true.
        /// </summary>
        public bool ProcessKeyDown(NativeKeyEventArgs keyData)
        {
            if (!IsDisableNavigationKey())
            {
                if (keyData.Key == NativeKey.Left || keyData.Key == NativeKey.Subtract)
                {
                    if (selectedNodes.Count > 0)
                    {
                        // Left collapses an expanded node that has visible children; otherwise it
                        // moves the selection to the parent. A root stays put.
                        if (selectedNodes[selectedNodes.Count - 1].HasChildNodes
                            && !selectedNodes[selectedNodes.Count - 1].Collapsed)
                        {
                            SetNodeCollapseStateRecursive(selectedNodes[selectedNodes.Count - 1], true, true);
                        }
                        else
                        {
                            //diselect current node, select parent
                            TNode parentNode = FindParentNode(selectedNodes[selectedNodes.Count - 1]);

                            if (parentNode != null)
                            {
                                SelectedNode = parentNode;
                            }
                        }
                    }
                    keyData.Handled = true;
                    return true;
                }

                if (keyData.Key == NativeKey.Right || keyData.Key == NativeKey.Add)
                {
                    if (selectedNodes.Count > 0)
                    {
                        TNode lastSelectedNode = selectedNodes[selectedNodes.Count - 1];
                        // Right expands a collapsed node; an expanded node with visible children
                        // selects its first child, which may be an invisible one.
                        if (lastSelectedNode.Collapsed)
                        {
                            SetNodeCollapseStateRecursive(lastSelectedNode, false, true);
                        }
                        else if (lastSelectedNode.HasChildNodes)
                        {
                            TreeNode child = lastSelectedNode.Nodes[0];
                            if (child != null)
                            {
                                SelectedNode = (TNode)(object)child;
                            }

                        }
                    }
                    keyData.Handled = true;
                    return true;
                }

                if (keyData.Key == NativeKey.Up)
                {
                    MoveSelection(true);
                    keyData.Handled = true;
                    return true;
                }

                if (keyData.Key == NativeKey.Down)
                {
                    MoveSelection(false);
                    keyData.Handled = true;
                    return true;
                }

                if (keyData.Key == NativeKey.Space)
                {
                    // Space toggles each selected node with a visible checkbox based on that
                    // node's own state, so mixed selections flip node by node.
                    foreach (var node in selectedNodes)
                    {
                        if (node != null && node.CheckBoxVisible)
                            SetNodeCheckState(node, node.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked, true);
                    }
                    keyData.Handled = true;
                    return true;
                }

                // HasFlag lets Ctrl+A work with other modifiers held too, while Ctrl-click
                // requires Control alone.
                if (NativeControl.ModifierKeys.HasFlag(NativeModifierKeys.Control) && keyData.Key == NativeKey.A && SelectionType == TreeSelectionMode.Multi)
                {
                    SelectAll();
                    keyData.Handled = true;
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Overrides return true to stop ProcessKeyDown from consuming navigation keys.
        /// </summary>
        protected virtual bool IsDisableNavigationKey()
        {
            return false;
        }

        /// <summary>
        /// Sets one node's collapse flag, records it in NodeCollapsedState and raises
        /// NodeAfterCollapseChanged even when refresh is false. With refresh set, it also schedules
        /// a rebuild plus scroll re-clamp.
        /// </summary>
        private void SetNodeCollapseStateRecursive(TNode node, bool collapse, bool refresh = true)
        {
            node.Collapsed = collapse;
            NodeCollectionStateChanged((TreeNode)node, collapse);
            if (refresh)
            {
                nonInAfterPaintBlockCheckbox = new Action(AutoCheckScrollBar);
                needRecalcAllRects = true;
                bg.IsDirty = true;
            }
            if (NodeAfterCollapseChanged != null)
            {
                NodeAfterCollapseChanged(this, new TreeNodeMouseEventArgs(node));
            }
        }

        /// <summary>
        /// Order matters: the node and its whole subtree get the new state first, so the ancestors
        /// recomputed next see the final child states. The event is raised only for the node that
        /// was changed directly.
        /// </summary>
        private void SetNodeCheckStateRecursive(TNode node, CheckState state, bool refresh = true)
        {
            node.CheckState = state;
            SetNodeCheckStateRecursiveChild(node, state);
            UpdateParentNodeCheckState(node);
            if (refresh)
            {
                bg.IsDirty = true;
            }
            if (NodeAfterCheckChanged != null)
            {
                NodeAfterCheckChanged(this, new TreeNodeMouseEventArgs(node));
            }
        }

        private void SetNodeCheckStateRecursiveChild(TNode node, CheckState state)
        {
            if (node.CheckState != state)
            {
                node.CheckState = state;
            }
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                SetNodeCheckStateRecursiveChild((TNode)(object)node.Nodes[i], state);
            }
        }

        /// <summary>
        /// Walks up one ancestor at a time, recomputing each from its children. Each step calls
        /// FindParentNode from the roots.
        /// </summary>
        private void UpdateParentNodeCheckState(TNode node)
        {
            TNode parentNode = FindParentNode(node);
            if (parentNode != null)
            {
                UpdateParentCheckState(parentNode);
                UpdateParentNodeCheckState(parentNode);
            }
        }

        /// <summary>
        /// Optionally clears the current selection, applies newState to node (null means clear
        /// only), then repaints and raises SelectionChanged as requested.
        /// </summary>
        private void SelectNode(TreeNode node, bool newState, bool clearOldSelection, bool refresh = true, bool raiseSelectionChanged = true)
        {
            if (clearOldSelection)
            {
                for (int i = 0; i < selectedNodes.Count; i++)
                {
                    selectedNodes[i].Selected = false;
                }
                selectedNodes.Clear();
            }

            DoSelect(node, newState);

            if (refresh)
            {
                bg.IsDirty = true;
            }
            if (raiseSelectionChanged)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drops repeated entries while keeping the order of first selection.
        /// </summary>
        public List<TNode> UniqueSelectedItems
        {
            get
            {
                var result = new List<TNode>();
                var temp = new HashSet<TNode>();

                foreach (var node in selectedNodes)
                {
                    if (!temp.Contains(node))
                        result.Add(node);
                    temp.Add(node);
                }

                return result;
            }
        }

        /// <summary>
        /// Appends or removes the node in selectedNodes; Remove drops only its first occurrence.
        /// With RecursiveSelect, the same state is applied to all direct children and their
        /// subtrees whenever the node has a visible child.
        /// </summary>
        private void DoSelect(TreeNode node, bool newState)
        {
            if (node == null)
                return;

            node.Selected = newState;
            if (newState)
                selectedNodes.Add((TNode)(object)node);
            else
                selectedNodes.Remove((TNode)(object)node);

            // doing it for all childs
            if (RecursiveSelect && node.HasChildNodes)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    DoSelect(childNode, newState);
                }
            }
        }



        /// <summary>
        /// Caches the new size and resizes the buffer only when both sides are positive. Exceptions
        /// during resize are swallowed.
        /// </summary>
        public override void OnResize()
        {
            try
            {
                width = Bounds.Width;
                height = Bounds.Height;
                if (width > 0 && height > 0)
                {
                    bg.Resize(width, height);
                    bg.IsDirty = true;
                }
                base.OnResize();

            }
            catch { }
        }

        #endregion private/protected methods

        #region vertical scroll methods
        /// <summary>
        /// Clamps a candidate top row to the range 0 to total minus visible, using the last painted
        /// counts, and reports whether it differs from the current position. With 100 rows and 10
        /// visible, 95 becomes 90 and -3 becomes 0; with fewer rows than fit, every value becomes
        /// 0.
        /// </summary>
        private bool CheckNewScrollPos(ref int newPos)
        {
            if (newPos + oldLastVisibleNodesCount >= oldTotalNodesCount)
                newPos = oldTotalNodesCount - oldLastVisibleNodesCount;
            if (newPos < 0)
                newPos = 0;
            if (verticalScrollPos != newPos)
                return true;
            return false;
        }

        /// <summary>
        /// Re-clamps the scroll position and repaints if it moved.
        /// </summary>
        public void AutoCheckScrollBar()
        {
            int newScrollTop = verticalScrollPos;
            if (CheckNewScrollPos(ref newScrollTop))
            {
                verticalScrollPos = newScrollTop;
                bg.IsDirty = true;
            }
        }
        /// <summary>
        /// Like AutoCheckScrollBar, but a moved position also forces plainArray to be rebuilt.
        /// </summary>
        public void CheckCurrentScrollBar()
        {
            int newScrollTop = verticalScrollPos;
            if (CheckNewScrollPos(ref newScrollTop))
            {
                verticalScrollPos = newScrollTop;
                needRecalcAllRects = true;
                bg.IsDirty = true;
            }
        }
        #endregion vertical scroll methods
        #region Tree operations        

        /// <summary>
        /// Only flags a rebuild without marking the buffer dirty, so it takes effect on the next
        /// paint that something else triggers.
        /// </summary>
        public void RecreatePlainUpdate()
        {
            needRecalcAllRects = true;
            Refresher();
        }

        /// <summary>
        /// Expands every root and all descendants without per-node repaint, then rebuilds once.
        /// NodeAfterCollapseChanged still fires per node.
        /// </summary>
        public void ExpandAll()
        {
            for (int i = 0; i < _nodes.Count; i++)
            {
                SetNodeCollapseState(_nodes[i], false, true, false);
            }
            needRecalcAllRects = true;
            bg.IsDirty = true;
        }

        public void CollapseAll()
        {
            for (int i = 0; i < _nodes.Count; i++)
            {
                SetNodeCollapseState(_nodes[i], true, true, false);
            }
            needRecalcAllRects = true;
            bg.IsDirty = true;
        }

        /// <summary>
        /// Selects the row after the given one and scrolls it into view. A node missing from
        /// plainArray gives index -1, so the first row is selected; on the last row nothing changes
        /// and false is returned.
        /// </summary>
        public bool SelectNextNode(TNode node)
        {
            int pos = plainArray.IndexOf(node);
            if (pos < plainArray.Count - 1)
            {
                TNode next = plainArray[++pos];
                SelectNode(next, true, true);
                EnsureDisplayed(next);
                bg.IsDirty = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the row before the given one. Returns false for the first row or a node not in
        /// plainArray.
        /// </summary>
        public bool SelectPrevNode(TNode node)
        {
            int pos = plainArray.IndexOf(node);
            if (pos > 0)
            {
                TNode prev = plainArray[--pos];
                SelectNode(prev, true, true);
                EnsureDisplayed(prev);
                bg.IsDirty = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// select all nodes in tree
        /// </summary>
        public void SelectAll()
        {
            try
            {
                SelectNode(null, false, true, true, true);
                for (int i = 0; i < plainArray.Count; i++)
                {
                    if (plainArray[i].Visible)
                        SelectNode(plainArray[i], true, false, false, false);
                }
                bg.IsDirty = true;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
            catch { }
        }
        /// <summary>
        /// Moves or extends the selection one visible row from its last entry; the anchor stays at
        /// index 0. With Shift held and moving back toward the anchor, the last entry is deselected
        /// instead: anchor at row 3, last at 6, Shift+Up deselects 6. Without Shift, the next row
        /// replaces the selection. No SelectionChanged is raised.
        /// </summary>
        public void SelectUpDown(bool up)
        {
            //move selection up or down, extend it when Shift pressed
            try
            {
                if (selectedNodes.Count > 0)
                {
                    int lowerPos = plainArray.IndexOf(selectedNodes[0]);
                    int upperPos = plainArray.IndexOf(selectedNodes[selectedNodes.Count - 1]);

                    //shrink selection when moving back towards its start
                    if (NativeControl.ModifierKeys == TradingPlatform.BusinessLayer.NativeModifierKeys.Shift)
                        if ((up && lowerPos < upperPos) || (!up && lowerPos > upperPos))
                            if (selectedNodes.Contains(plainArray[upperPos]))
                            {
                                SelectNode(plainArray[upperPos], false, false, false, false);
                                EnsureDisplayed(selectedNodes[selectedNodes.Count - 1]);
                                bg.IsDirty = true;
                                return;
                            }
                    //set to "upper" direction
                    upperPos += up ? -1 : 1;


                    // Skips invisible rows; at the top or bottom edge the loop ends without
                    // selecting anything.
                    while ((up && upperPos >= 0) || (!up && upperPos < plainArray.Count))
                    {
                        if ((plainArray[upperPos] != null) && plainArray[upperPos].Visible)
                        {
                            SelectNode(plainArray[upperPos], true, !(NativeControl.ModifierKeys == TradingPlatform.BusinessLayer.NativeModifierKeys.Shift), false, false);
                            break;
                        }
                        upperPos += up ? -1 : 1;
                    }
                    if (upperPos >= 0 && upperPos < plainArray.Count)
                        EnsureDisplayed(selectedNodes[selectedNodes.Count - 1]);

                    bg.IsDirty = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Does nothing when nothing is selected.
        /// </summary>
        public void MoveSelection(bool up)
        {
            //move selection with arr. up or down
            if (SelectedNode != null)
            {
                SelectUpDown(up);
            }
        }
        #endregion Tree operations
        /// <summary>
        /// Unsubscribing from the global animation tick matters because the theme manager would
        /// otherwise keep calling into this tree.
        /// </summary>
        public override void Dispose()
        {
            ThemeManager.Instance.AnimationTimerTick -= InstanceOnAnimationTimerTick;
            if (bg != null)
                bg.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Applies the action to the node and every descendant, visible or not, and recomputes
        /// HasChildNodes on the way, as AddNodeToList does.
        /// </summary>
        private void MakeActionForNodeChild(TNode node, TreeNodeHandler action)
        {
            action(node);
            node.HasChildNodes = false;
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                MakeActionForNodeChild((TNode)(object)node.Nodes[i], action);
                if (node.Nodes[i].Visible)
                    node.HasChildNodes = true;
            }
        }

        /// <summary>
        /// Reloads colours, bitmaps and brushes from the current theme, then repaints. The
        /// constructor calls it once, so these fields are set before the first paint.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            BackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            BackGroundImage = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent_40_18());
            ImgCollapsedNode = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent());
            ImgCollapsedNode_Hover = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent_2());
            ImgCollapsedNode_Clicked = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent());
            ImgExpandedNode = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent_3());
            ImgExpandedNode_Hover = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent_4());
            ImgExpandedNode_Clicked = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.transparent());

            selectedNodeBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
            nodeDefaultTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            nodeSelectedTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            nodeInstrumentDescriptionTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            RedrawBuffer();
        }

        public virtual void Localize()
        { }

        /// <summary>
        /// Records a collapse change for nodes with a NodeId. All stores the actual state.
        /// Collapsed stores true for collapsed nodes and drops the entry on expand. Expanded stores
        /// true for expanded nodes and drops it on collapse.
        /// </summary>
        private void NodeCollectionStateChanged(TreeNode node, bool isCollapsed)
        {
            if (node.NodeId == null)
                return;

            switch (NodeState)
            {
                case NodeStateEnum.None:
                    return;

                case NodeStateEnum.All:
                    if (NodeCollapsedState.ContainsKey(node.NodeId))
                        NodeCollapsedState[node.NodeId] = isCollapsed;
                    else
                        NodeCollapsedState.Add(node.NodeId, isCollapsed);
                    break;
                case NodeStateEnum.Collapsed:
                    if (isCollapsed)
                    {
                        if (NodeCollapsedState.ContainsKey(node.NodeId))
                            NodeCollapsedState[node.NodeId] = true;
                        else
                            NodeCollapsedState.Add(node.NodeId, true);
                    }
                    else
                    {
                        if (NodeCollapsedState.ContainsKey(node.NodeId))
                            NodeCollapsedState.Remove(node.NodeId);
                    }
                    break;
                case NodeStateEnum.Expanded:
                    if (!isCollapsed)
                    {
                        if (NodeCollapsedState.ContainsKey(node.NodeId))
                            NodeCollapsedState[node.NodeId] = true;
                        else
                            NodeCollapsedState.Add(node.NodeId, true);
                    }
                    else
                    {
                        if (NodeCollapsedState.ContainsKey(node.NodeId))
                            NodeCollapsedState.Remove(node.NodeId);
                    }
                    break;
            }
        }

        /// <summary>
        /// Children are handled before their parent. Only entries stored as true are applied with a
        /// refresh, as expand in Expanded mode and as collapse otherwise.
        /// </summary>
        public void UpdateCollapsedNodes(TreeNode node)
        {
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                UpdateCollapsedNodes(node.Nodes[i]);
            }

            // Entries holding false, which only the All mode writes, are skipped, so expanded
            // nodes are not touched here. Applying an entry goes through
            // SetNodeCollapseStateRecursive, which raises the collapse event and writes the same
            // entry again.
            if (node.NodeId != null && NodeCollapsedState.ContainsKey(node.NodeId) && NodeCollapsedState[node.NodeId])
            {
                SetNodeCollapseStateRecursive((TNode)(object)node, NodeState != NodeStateEnum.Expanded, true);
            }
        }

        /// <summary>
        /// Auto-scrolls one row per animation tick in ScrollDirection, but only once
        /// _scrollSkipCounter has reached ScrollMinSkipCount.
        /// </summary>
        private void InstanceOnAnimationTimerTick()
        {
            if (ScrollDirection == ScrollingType.None) return;
            if (_scrollSkipCounter < ScrollMinSkipCount) return;
            int newScrollTop = verticalScrollPos;

            if (ScrollDirection == ScrollingType.VerticalScrollUp)
            {
                //move to up
                newScrollTop -= 1;
            }

            if (ScrollDirection == ScrollingType.VerticalScrollDown)
            {
                newScrollTop += 1;
            }

            if (CheckNewScrollPos(ref newScrollTop))
            {
                verticalScrollPos = newScrollTop;
                bg.IsDirty = true;
            }
        }

        private class TreeNodeParent
        {
            public AbstractTree<TNode> currentTree;
            public TNode[] newNodes;

            public TreeNodeParent(AbstractTree<TNode> currentTree, TNode[] newNodes)
            {
                this.currentTree = currentTree;
                this.newNodes = newNodes;
            }
        }

        #region Subscribe to events
        /// <summary>
        /// Routes native mouse events to the virtual handlers; double clicks arrive as mouse-down
        /// events with two clicks.
        /// </summary>
        private void SubscribeEvents(IRenderingNativeControl nativeControl)
        {
            nativeControl.MouseDownNative += NativeControl_MouseDown;
            nativeControl.MouseMoveNative += NativeControl_MouseMove;
            nativeControl.MouseUpNative += NativeControl_MouseUp;
            nativeControl.MouseWheelNative += NativeControl_MouseWheel;
            nativeControl.MouseEnterNative += NativeControlOnMouseEnterNative;
            nativeControl.MouseLeaveNative += NativeControlOnMouseLeaveNative;
        }

        private void NativeControlOnMouseLeaveNative(NativeMouseEventArgs obj)
        {
            // Leaving the control fades the scrollbar out completely; entering shows it at half
            // opacity.
            scrollAnimationRenderer.AnimateScrollHide(0);
        }

        private void NativeControlOnMouseEnterNative(NativeMouseEventArgs obj)
        {
            scrollAnimationRenderer.AnimateScrollShow(128);
        }

        private void NativeControl_MouseWheel(NativeMouseEventArgs obj)
        {
            OnMouseWheel(obj);
        }

        private void NativeControl_MouseUp(NativeMouseEventArgs obj)
        {
            OnMouseUp(obj);
        }

        private void NativeControl_MouseMove(NativeMouseEventArgs obj)
        {
            OnMouseMove(obj);
        }

        private void NativeControl_MouseDown(NativeMouseEventArgs obj)
        {
            // A double click runs the double-click handler first and then the normal mouse-down
            // handling for the same press.
            if (obj.Clicks == 2)
                OnMouseDoubleClick(obj);
            OnMouseDown(obj);
        }
        /// <summary>
        /// Called by the scroll animation for each fade step, so every change in scrollbar opacity
        /// is repainted.
        /// </summary>
        private void Table_OnNeedAnimationRefreshRequest()
        {
            bg.IsDirty = true;
        }
        #endregion
    }
}
