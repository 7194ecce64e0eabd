/*
 * A list of tree nodes that, on every add or insert, gives each child this collection's parent
 * node and drawing target. It also indexes children by the hash code of their Tag, so
 * FindByTagValue can find them quickly. Setting Drawable passes the new target to every current
 * child, and each child passes it on to its own Nodes, so it reaches the whole subtree. Remove and
 * RemoveAt drop the node from the index; Clear also detaches the parents and raises OnClear.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Tree
{
    public class NodesCollection<T> : List<T> where T : TreeNode
    {
        readonly T parentNode;
        internal IDrawable Drawable { 
            get => drawable; 
            set
            {
                this.drawable = value;

                for (var i=0; i < Count; i++)
                    this[i].Drawable = this.drawable;
            } 
        }
        internal IDrawable drawable;

        /// <summary>
        /// Keyed by Tag.GetHashCode(), not by the Tag itself. Two tags with equal hash codes share
        /// one slot, and the node added last wins. Changing a node's Tag after it was added does
        /// not update this index.
        /// </summary>
        private Dictionary<int, T> _cachedNodes = new Dictionary<int, T>();

        public NodesCollection(T parentNode)
        {
            this.parentNode = parentNode;
        }

        /// <summary>
        /// Add and Insert are not overrides. Calls made through a List&lt;TreeNode&gt; reference
        /// reach the base methods and skip parenting and indexing.
        /// </summary>
        public void Insert(int index, T item)
        {
            base.Insert(index, item);
            item.ParentNode = parentNode;
            item.Drawable = Drawable;

            if (item.Tag != null)
                _cachedNodes[item.Tag.GetHashCode()] = item;
        }

        public void Add(T item)
        {
            base.Add(item);
            item.ParentNode = parentNode;
            item.Drawable = Drawable;

            if (item.Tag != null)
                _cachedNodes[item.Tag.GetHashCode()] = item;
        }

        public void AddRange(IEnumerable<T> items)
        {
            base.AddRange(items);
            foreach (var item in items)
            {
                item.ParentNode = parentNode;
                item.Drawable = Drawable;

                if (item.Tag != null)
                    _cachedNodes[item.Tag.GetHashCode()] = item;
            }
        }

        public new bool Remove(T item)
        {
            var removed = base.Remove(item);
            if (removed)
                UncacheNode(item);
            return removed;
        }

        public new void RemoveAt(int index)
        {
            // The item is read before removal; an index out of range throws here, before anything
            // has changed.
            var item = this[index];
            base.RemoveAt(index);
            UncacheNode(item);
        }

        private void UncacheNode(T item)
        {
            if (item == null || item.Tag == null)
                return;

            var key = item.Tag.GetHashCode();
            // The entry is removed only if it still points to this node, so a later node that took
            // the same hash slot stays indexed.
            if (_cachedNodes.TryGetValue(key, out T cached) && cached == item)
                _cachedNodes.Remove(key);
        }

        /// <summary>
        /// Searches only this level's direct children, through the index alone; descendants are not
        /// searched.
        /// </summary>
        public T FindByTagValue(object tag)
        {
            if (tag == null)
                return default(T);

            if (_cachedNodes.TryGetValue(tag.GetHashCode(), out T node))
                return node;

            return default(T);
        }

        public new void Clear()
        {
            // Parents are cleared before the list is emptied. Drawable is left as it is on the
            // detached nodes.
            ForEach(n => n.ParentNode = null);
            _cachedNodes.Clear();
            base.Clear();
            OnClear?.Invoke();
        }

        public event Action OnClear;
    }
}
