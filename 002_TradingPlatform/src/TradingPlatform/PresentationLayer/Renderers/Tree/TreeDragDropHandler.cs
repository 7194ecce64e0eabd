/*
 * Declares the delegate for the rename event and the arguments of a drag-and-drop step: both
 * nodes, the target index, a Cancel flag and the old and new parent lists.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    public delegate void TreeRenameNodeHandler(object sender, TreeNodeAction action);


    public class TreeDragDropEvents : System.EventArgs
    {
        public TreeNode Node;
        public TreeNode DragNode;
        public int Index;
        public bool Cancel;
        public System.Collections.Generic.List<TreeNode> OldParentList;
        public System.Collections.Generic.List<TreeNode> NewParentList;
    }
}
