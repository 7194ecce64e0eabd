/*
 * A node of the owner-drawn tree. It holds display data (text, font, images, glyph, check state,
 * counts) and the rectangles the tree fills in while drawing, and it owns a NodesCollection of
 * children whose parent is this node. Drawable is stored on that child collection, so setting it
 * on a node reaches the whole subtree. Nodes sort by SortIndex and then by Text. Small helper
 * types follow: a rename action with a confirm flag, a name comparer and mouse event arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    public class TreeNode : IHaveNodes, IComparable
    {
        static PrivateFontCollection privateFontCollection;

        TreeNode parentNode;
        public TreeNode ParentNode { get => parentNode; internal set => parentNode = value; }

        internal NodesCollection<TreeNode> _nodes;
        public NodesCollection<TreeNode> Nodes => _nodes;
        /// <summary>
        /// Kept on the child collection, whose setter pushes the value to every descendant.
        /// </summary>
        protected internal IDrawable Drawable { get => Nodes.Drawable; internal set => Nodes.Drawable = value; }

        internal bool IsInView;
        internal Rectangle NodeRectangle, ExpandRectangle, CheckBoxRectangle, ImageRectangle;

        /// <summary>
        /// The child collection indexes the node by this value's hash code when the node is added;
        /// changing it afterwards does not reindex.
        /// </summary>
        public object Tag;
        public string Command;

        public bool Collapsed, Selected;
        public Image Image, Image_checked, ImageExpanded;
        public bool CheckBoxVisible = false;
        internal int NormalNodeHeight, CheckBoxMargin;
        public CheckState CheckState = CheckState.Unchecked;
        
        public Font Font;
        internal SolidBrush FontBrush;

        public string Name;
        internal bool IsModified;
        public string NodeId;
        internal int NormalTextMargin;
        public string SymbolDescription;

        public bool DrawInstrumentsCount, DrawSymbolsDescription;
        internal bool IsHovered;
        
        private Brush _fontImageBrush;
        public Brush FontImageBrush
        {
            get => _fontImageBrush;
            set
            {
                _fontImageBrush = value;
            }
        }
        private Font _fontImageFont;
        public Font FontImageFont
        {
            get => _fontImageFont;
            set
            {
                _fontImageFont = value;
            }
        }
        private string _fontImageGlyph;
        public string FontImageGlyph
        {
            get => _fontImageGlyph;
            set
            {
                _fontImageGlyph = value;
            }
        }

        public virtual string Text
        {
            get { return this._Text; }
            set { this._Text = value; }
        }
        private string _Text;
        public Rectangle TextRectangle, InstrumentsCountRectangle, InstrumentDescriptionRect;

        public string ToolTipText;

        /// <summary>
        /// Where the tree last drew the node and its parts, and at which depth.
        /// </summary>
        public Rectangle Bounds, CollapserRect, ImageRect, CheckBoxRect;
        public int Level;

        /// <summary>
        /// The node draws no expand/collapse glyph and is not indented by its level.
        /// </summary>
        public bool HideCollapser;

        /// <summary>
        /// The node shows the collapser even while it has no children yet (they come later).
        /// </summary>
        public bool CanHaveChildren;

        /// <summary>
        /// Count shown after the text when DrawInstrumentsCount is set.
        /// </summary>
        public int InstrumentsCount;

        /// <summary>
        /// Text brush of the node; null draws it in the tree's colour.
        /// </summary>
        public Brush Color;

        public bool Visible = true;

        public TreeNode(string text = null)
        {
            _nodes = new NodesCollection<TreeNode>(this);

            Text = text;
            // Every node starts with the shared regular font until a caller replaces it.
            Font = Resources.Fonts.UbuntuRegular9;
        }

        public override string ToString()
        {
            return Text;
        }

        public bool Checked
        {
            // Any state other than Checked reads as false; setting false always gives Unchecked.
            get
            {
                return CheckState == CheckState.Checked;
            }
            set
            {
                CheckState = value ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        private bool? hasChildNodes;

        /// <summary>
        /// Whether the node has children to show. The tree sets it each time it lays out its nodes
        /// (true only when a direct child is visible); before that it tells whether there are any.
        /// </summary>
        public bool HasChildNodes
        {
            // Null means not set, so the child count decides. Once set, the value holds despite
            // later child changes until it is set again.
            get => hasChildNodes ?? _nodes.Count > 0;
            set => hasChildNodes = value;
        }

        /// <summary>
        /// The direct children that are shown.
        /// </summary>
        public IEnumerable<TreeNode> VisibleNodes => _nodes.Where(node => node.Visible);

        public virtual int CompareTo(object obj)
        {
            // A node with null or empty text sorts first whatever the other object is, even
            // another empty node.
            if (string.IsNullOrEmpty(Text))
                return -1;

            // A non-node argument compares as null, and int.CompareTo(null) is positive, so this
            // node then sorts after it. For SortIndex 1 against 2 the result is negative, and the
            // text is not compared.
            int indexCompare = SortIndex.CompareTo((obj as TreeNode)?.SortIndex);
            if (indexCompare != 0)
                return indexCompare;

            // Equal indices fall back to culture-sensitive text order, so "B" against "A" gives a
            // positive result.
            return Text.CompareTo((obj as TreeNode)?.Text);
        }

        /// <summary>
        /// Lower values sort first; every node starts at 0, so by default only text decides.
        /// </summary>
        public int SortIndex = 0;
    }

    public class TreeNodeAction
    {
        public TreeNode node;
        public bool askConfirm;

        public TreeNodeAction(TreeNode node, bool askConfirm)
        {
            this.node = node;
            this.askConfirm = askConfirm;
        }

        /// <summary>
        /// Defaults to asking for confirmation.
        /// </summary>
        public TreeNodeAction(TreeNode node)
            : this(node, true)
        {
        }
    }

    public class TreeNodeComparer : IComparer<TreeNode>
    {
        public int Compare(TreeNode A, TreeNode B)
        {
            // Also returns 0 when both are null. A single null node throws when ToString is called
            // on it.
            if (A == B)
            {
                return 0;
            }

            // Compares only the text, in culture-sensitive order; SortIndex is ignored here,
            // unlike in CompareTo.
            return string.Compare(A.ToString(), B.ToString());
        }
    }

    public class TreeNodeMouseEventArgs : EventArgs
    {
        public readonly TreeNode Node;
        public readonly BusinessLayer.Native.NativeMouseButtons Button;
        public readonly int Clicks;
        public readonly int Delta;
        public readonly int X;
        public readonly int Y;

        public TreeNodeMouseEventArgs(TreeNode node, BusinessLayer.Native.NativeMouseButtons button, int clicks, int delta, int x, int y)
        {
            this.Node = node;
            this.Button = button;
            this.Clicks = clicks;
            this.Delta = delta;
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Defaults to the left button with zero clicks, wheel delta and position.
        /// </summary>
        public TreeNodeMouseEventArgs(TreeNode node) : this(node, BusinessLayer.Native.NativeMouseButtons.Left, 0, 0, 0, 0)
        {
        }
    }
}
