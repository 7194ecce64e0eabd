namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    #region TreeNode: partial

    /// <summary>
    /// Item with an associated collection
    /// </summary>
    public interface IHaveNodes
    {
        /// <summary>
        /// Collection of nodes
        /// </summary>
        NodesCollection<TreeNode> Nodes { get; }
    }

    /// <summary>
    /// Sets how much of a tree node row is highlighted when the node is selected: only its text, or
    /// the whole row.
    /// </summary>
    public enum NodeSelectionType
    {
        /// <summary>
        /// Only node text highlighted
        /// </summary>
        Text,
        /// <summary>
        /// Whole node raw is highlighted
        /// </summary>
        All
    }

    /// <summary>
    /// Controls the expansion state of TreeNodes
    /// </summary>
    public enum NodeStateEnum
    {
        /// <summary>
        /// Set state of children to the value of parent. This will override extended state.
        /// </summary>
        All,


        /// <summary>
        /// All child nodes are shown collapsed.
        /// </summary>
        Collapsed,


        /// <summary>
        /// All child nodes are shown expanded.
        /// </summary>
        Expanded,


        /// <summary>
        /// Mixed is not a summary state and therefore not a valid value for ReinitChildren().
        /// It is however used by the tree-control.
        /// </summary>
        None
    }
    #endregion

	#region TreeScrolling

    /// <summary>
    /// Page scrolling type
    /// </summary>
    public enum ScrollingType
    {
        /// <summary>
        /// Scrolling up
        /// </summary>
        VerticalScrollUp,
        /// <summary>
        /// Scrolling down
        /// </summary>
        VerticalScrollDown,
        /// <summary>
        /// No scrolling
        /// </summary>
        None
    }
    #endregion	

	#region  TreeDragDrop

	/// <summary>
    /// Event handler for node drag-drop events.
    /// </summary>
    public delegate void TreeDragDropEventsHanlder(object sender,TreeDragDropEvents e);
    #endregion	

	#region TreeHitTestInfo

    /// <summary>
    /// Element type, with which mouse interacts
    /// </summary>
    public enum TreeHitTestInfoType
    {
        /// <summary>
        /// No element
        /// </summary>
        None,
        /// <summary>
        /// Collapser is tree node that can be expanded or collapsed
        /// </summary>
        Collapser,
        /// <summary>
        /// Text of node
        /// </summary>
        Text,
        /// <summary>
        /// CheckBox in the tree node
        /// </summary>
        CheckBox,
        
        /// <summary>
        /// Top vertical scroll button
        /// </summary>
        TopScrollButton,
        /// <summary>
        /// Bottom vertical scroll button
        /// </summary>
        BottomScrollButton,
        /// <summary>
        /// Active zone of vertical scroll button
        /// </summary>
        VerticalScrollActiveZone,
        /// <summary>
        /// Vertical scroll of the tree
        /// </summary>
        VerticalScroll,

        /// <summary>
        /// Resizing columns on tree
        /// </summary>
        ColumnResize,
        /// <summary>
        /// Moving columns on tree
        /// </summary>
        ColumnMoving
        
    }

    /// <summary>
    /// Moving type
    /// </summary>
    public enum TreeMovingType
    {
        /// <summary>
        /// No moving
        /// </summary>
        None,
        /// <summary>
        /// Vertical scrolling
        /// </summary>
		VerticalScroll,
        /// <summary>
        /// Node dragging
        /// </summary>
        NodeDrag,
        /// <summary>
        /// Changing the width of columns
        /// </summary>
        ColumnResize,
        /// <summary>
        /// Changing the order of columns
        /// </summary>
        ColumnMoving
    }

	#endregion

    /// <summary>
    /// Shows if single or multiple nodes can be selected
    /// </summary>
    public enum TreeSelectionMode
    {
        /// <summary>
        /// A maximum of 1 node can be selected at a time
        /// </summary>
        One,
        /// <summary>
        /// Multiple nodes can be selected
        /// </summary>
        Multi
    }

    /// <summary>Node mouse handler</summary>
    public delegate void TreeNodeMouseHandler(object sender, TreeNodeMouseEventArgs ev);
}
