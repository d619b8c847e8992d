using System;
using System.Collections;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>TreeNode is the make-up of the object tree within Analyzer.
    /// Every node can have multiple children, a node may have a "next" sibling
    /// and a "prev" sibling, and every node may have a parent.
	///		m_next is the node with the same parent, that comes after this
	///		m_prev is the node with the same parent, that comes before this
	///</summary>
	public class TreeNode : SourceElement
	{
        #region private memebers
		private TreeNode m_next;
		private TreeNode m_prev;
		private TreeNode m_parent;
		private TreeNodeList m_childList;
        #endregion

        #region constructors, copy constructors & operators
        public TreeNode()
        {
            Init();
        }

        public TreeNode(TreeNode next, TreeNode prev, TreeNode parent, TreeNodeList childList)
        {
            m_next = next;
            m_prev = prev;
            m_parent = parent;
            m_childList = childList;
        }

        public TreeNode(TreeNode source) { CopyFrom(source); }

        public void CopyFrom(TreeNode source)
        {
        }
        #endregion

        #region core properties
        /// <summary>Next - The node with the same parent, that comes after us.</summary>
        public TreeNode Next
        {
            get { return m_next; }
            set { m_next = value; }
        }
        /// <summary>Prev - The node with the same parent, that comes before us.</summary>
        public TreeNode Prev
        {
            get { return m_prev; }
            set { m_prev = value; }
        }
        /// <summary>The node at the next level in "position".</summary>
        public TreeNode Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
        /// <summary>The node that represents the child nodes of this node.</summary>
        public TreeNodeList Children
        {
            get { return m_childList; }
            set { m_childList = value; }
        }

        /// <summary>the number of top level child nodes immediately underneath this one.</summary>
        public int ChildCount
        {
            get { return ((m_childList == null) ? 0 : m_childList.Count); }
        }

        /// <summary>"Orphan Check" - Used for our AssertValid to ensure we are not an orphan in the Document tree</summary>
        public bool IsOrphan
        {
            // True only when all three links are null; a root with children still counts as an
            // orphan.
            get
            {
                if (m_next == null && m_prev == null && m_parent == null)
                    return true;

                return false;
            }
        }

        /// <summary>Setter and getter property used for flattening</summary>
        public TreeNodeList FlattenList
        {
            // These state properties live on the shared document, so only one Flatten can run at a
            // time.
            get { return DocumentRoot.Document.FlattenList; }
            set { DocumentRoot.Document.FlattenList = value; }
        }

        /// <summary>Setter and getter property used for flattening</summary>
        public TreeNode FlattenRoot
        {
            get { return DocumentRoot.Document.FlattenRoot; }
            set { DocumentRoot.Document.FlattenRoot = value; }
        }

        /// <summary>Setter and getter property used for flattening</summary>
        public uint FlattenDepth
        {
            get { return DocumentRoot.Document.FlattenDepth; }
            set { DocumentRoot.Document.FlattenDepth = value; }
        }

        /// <summary>Setter and getter property used to set and return the source element type</summary>
        public virtual SourceElementType SourceElementType
        {
            get { return SourceElementType.UNKNOWN; }
            set { }
        }
        #endregion

        // ====================================================================
        // Core Logic Functionality:
        // ====================================================================

        // =============================================
        // + Core State and Utility Functions
        // =============================================
        /// <summary>performs clearing of the state</summary>
        void Init()
        {
            m_next = null;
            m_prev = null;
            m_parent = null;
            m_childList = null;
        }
		/// <summary>
		/// Unlinks siblings and parent but keeps the children, unlike InitForce.
		/// </summary>
		public void Clear()
		{
			m_next = null;
			m_prev = null;
			m_parent = null;
		}
		public void InitForce()
		{
			m_next = null;
			m_prev = null;
			m_parent = null;
			m_childList = null;
		}
		public void InitChildListForce()
		{
			m_childList = null;
		}
		public void Dispose( )
		{
		}

        /// <summary>
        /// Replaces the list, then sets the parent on each node of the new list and its siblings.
        /// </summary>
        public void SetChildren(TreeNodeList list, TreeNode parent)
        {
            m_childList = list;
            SetParentOfEachChild(parent);
        }

        // =============================================
        // + Attaching and Deattaching functionality
        // =============================================
        public TreeNode Orphanize()
        {
            // Remember from whence we came.
            int listPos = -1;
            if (m_parent != null)
            {
                // The index is found only when this node is itself in the parent's list, that is,
                // when it heads a chain.
                listPos = m_parent.Children.IndexOf(this);
            }

            // Remember our original next, it will be needed.
            TreeNode newNext = m_next;

            if (m_next != null)
            {
                m_next.Prev = m_prev;
            }
            if (m_prev != null)
            {
                m_prev.Next = m_next;
            }
            m_next = null;
            m_prev = null;

            if (listPos != -1)
            {
                if (newNext != null)
                {
                    // The next sibling takes this node's slot, so the rest of the chain stays
                    // reachable from the parent.
                    m_parent.m_childList[listPos] = newNext;
                }
                else
                {
                    // With no next sibling the slot is removed, and a list left with no entries
                    // becomes null, matching ChildCount 0.
                    if (m_parent.Children.Count == 1)
                    {
                        m_parent.Children = null;
                    }
                    else
                    {
                        m_parent.Children.RemoveAt(listPos);
                    }
                }
            }
            // Remove the parent property last, since we need it to
            // properly remove from the parent's list.
            m_parent = null;
            return this;
        }

        // =============================================
        // + Structure manipulation
        // =============================================
        public void SetPrev(TreeNode node)
        {
            if (node != null)
            {
                node.Orphanize();
                node.Prev = m_prev;
                node.Next = this;
                node.Parent = m_parent;
            }
            if (m_prev != null)
            {
                m_prev.Next = node;
            }
            m_prev = node;
        }

        public void SetNext(TreeNode node)
        {
            if (node != null)
            {
                node.Orphanize();
                node.Prev = this;
                node.Next = m_next;
                node.Parent = m_parent;
            }
            if (m_next != null)
            {
                m_next.Prev = node;
            }
            m_next = node;
        }

        /// <summary>
        /// Links only Next and Prev; unlike AddSibling it neither detaches node nor sets its
        /// parent.
        /// </summary>
        public void AddLast(TreeNode node)
        {
            TreeNode last = this;
            while (last.Next != null)
            {
                last = last.Next;
            }
            last.Next = node;
            node.Prev = last;
        }

        // Attaches the node after the last sibling, using SetNext.
        public void AddSibling(TreeNode node)
        {
            TreeNode last = this;
            while (last.Next != null)
            {
                last = last.Next;
            }
            last.SetNext(node);
        }

        public void AddChild(TreeNode node)
        {
            AddChild(node, null);
        }

        /// <summary>
        /// Takes node out of its old parent's list, or out of this node's list, before adding it,
        /// so it is never listed twice.
        /// </summary>
        public void AddChild(TreeNode node, TreeNode previousNode)
        {
            // When deleting a range we attempt to re-add the children of
            // the range as parents. However, since we have a seperate parent
            // root which we use to re-add, we have to overwrite the parent
            // only if we have not yet done so. We use the remove
            // functionality here to know.

            int positionInList;
            if ((node.Parent != null) && (node.Parent.Children != null))
            {
                positionInList = node.Parent.Children.IndexOf(node);
                if (-1 != positionInList)
                {
                    // Remove from the current parent.
                    node.Parent.Children.RemoveAt(positionInList);
                    // An emptied list is set to null so that ChildCount and GetChild report no
                    // children.
                    if (node.Parent.Children.IsEmpty)
                    {
                        node.Parent.Children = null;
                    }
                }
            }
            else if (this.Children != null)
            {
                positionInList = this.Children.IndexOf(node);
                if (-1 != positionInList)
                {
                    this.Children.RemoveAt(positionInList);
                }
            }

            if (m_childList == null)
            {
                m_childList = new TreeNodeList();
            }
            if (previousNode == null)
            {
                m_childList.Add(node);
            }
            else
            {
                // If previousNode is not found, IndexOf returns -1 and the node is inserted at
                // index 0.
                positionInList = m_childList.IndexOf(previousNode);
                this.Children.Insert(positionInList + 1, node);
            }

            // Follow the siblings, setting their parent.
            while (node != null)
            {
                node.m_parent = this;
                node = node.Next;
            }
        }

        public void AddToFirstChild(TreeNode node)
        {
            if (m_childList == null)
            {
                AddChild(node);
            }
            else
            {
                // Appends to the end of the first child's sibling chain, not as a new list entry.
                this.Children[0].AddSibling(node);
            }
        }

        public TreeNode GetAt()
        {
            return this;
        }

        public void RemoveFromParent()
        {
        }

        public TreeNode GetFirstSibling()
        {
            TreeNode current = this;
            while (current.Prev != null)
            {
                current = current.Prev;
            }
            return current;
        }

        public TreeNode GetChild(int index)
        {
            if (m_childList != null)
            {
                // index is not range-checked; an index outside the list throws.
                return m_childList[index];
            }
            return null;
        }

        public TreeNode GetLastSibling()
        {
            TreeNode node = this;
            while (node.Next != null)
            {
                node = node.Next;
            }
            return node;
        }

        public TreeNode GetSiblingAt(int position)
        {
            TreeNode node = this;
            if (position >= 0)
            {
                // A positive position walks Next and a negative one walks Prev. The result is null
                // when the chain ends first.
                for (int i = 0; (i < position) && (node != null); i++, node = node.Next) ;
            }
            else
            {
                for (int i = 0; (i < -position) && (node != null); i++, node = node.Prev) ;
            }
            return node;
        }

        public int GetSiblingCount()
        {
            int iCount = 1;
            TreeNode node = m_prev;
            while (node != null)
            {
                iCount++;
                node = node.Prev;
            }
            node = m_next;
            while (node != null)
            {
                iCount++;
                node = node.Next;
            }
            return (iCount);
        }

        /// <summary>Returns the position of this node among its siblings.</summary>
        public int GetPosition()
        {
            int iPos = 0;
            TreeNode node = this;
            while (node.Prev != null)
            {
                iPos++;
                node = node.Prev;
            }
            return (iPos);
        }

        public uint GetDepth()
        {
            return GetDepth(null);
        }

        public uint GetDepth(TreeNode root)
        {
            uint depth = 0;
            TreeNode node = this;
            // With root null this counts up to and including the topmost ancestor, so a parentless
            // node has depth 1. It throws if a non-null root is not an ancestor.
            while (root != node)
            {
                if (node == null)
                {
                    throw new GeneralAnalyzerException("TreeNode.GetDepth(): root not found amongst ancestors");
                }
                depth++;
                node = node.Parent;
            }
            return depth;
        }

        public TreeNode GetLeftmostDeepest()
        {
            TreeNode current = this;
            while (true)
            {
                if (0 == current.ChildCount) break;
                current = current.Children[0];
            }
            return current;
        }

        public TreeNode GetRightmostDeepest()
        {
            TreeNode current = this;
            while (true)
            {
                if (0 == current.ChildCount) break;
                // Takes the last list entry, then the end of its sibling chain, because that chain
                // may continue beyond the list.
                current = current.Children[current.ChildCount - 1];
                current = current.GetLastSibling();
            }
            return current;
        }

        /// <summary>This method was created to return the right most deepest node so we can traverse further.</summary>
        /// <returns>Returns TreeNode</returns>
        public TreeNode GetRightmostDeepestUntilSubInstrument()
        {
            TreeNode current = this;
            while (true)
            {
                // Added to check for element type.
                if ((0 == current.ChildCount) || (current.SourceElementType >= SourceElementType.TABLE))
                {
                    break;
                }
                current = current.Children[current.ChildCount - 1];
                current = current.GetLastSibling();
            }
            return (current);
        }

        public bool Traverse(PerformEnterAction enterAction, bool visitRootSiblings)
        {
            return Traverse(enterAction, visitRootSiblings, null);
        }

        /// <summary>
        /// Visits in preorder with an optional exit action afterwards. A false from either action
        /// stops the whole walk and returns false. Nodes in the child list are entered with sibling
        /// visiting on.
        /// </summary>
        public bool Traverse(PerformEnterAction enterAction, bool visitRootSiblings, PerformExitAction exitAction)
        {
            // Perform preorder functionality
            if (!enterAction(this))
                return false;

            // Perform our child's siblings
            if (m_childList != null)
            {
                foreach (TreeNode node in m_childList)
                {
                    if (!node.Traverse(enterAction, true, exitAction))
                        return false;
                }
            }

            // Perform post order functionality
            if ((exitAction != null) && !(exitAction(this)))
                return false;

            // Beginning of the chain, we must call all
            // sibling functions.
            if (visitRootSiblings && m_next != null)
            {
                return m_next.Traverse(enterAction, true, exitAction);
            }
            return true;
        }

        public void Flatten(TreeNodeList nodeList, bool includeThis)
        {
            this.Flatten(nodeList, includeThis, 0);
        }

        public void Flatten(TreeNodeList nodeList)
        {
            this.Flatten(nodeList, true, 0);
        }

        public void Flatten(TreeNodeList nodeList, bool includeThis, uint depth)
        {
            // The list is cleared first, so its earlier contents are lost.
            nodeList.Clear();
            if (includeThis)
            {
                nodeList.Add(this);
            }
            FlattenList = nodeList;
            FlattenRoot = this;
            FlattenDepth = depth;
            // Root siblings are skipped, so only this subtree is flattened.
            this.Traverse(new PerformEnterAction(FlattenVisit), false);
            FlattenList = null;
            // FlattenDepth is left as it was set and is not reset here.
            FlattenRoot = null;
        }

        /// <summary>Determines if the given node is a member of our hierarchy.</summary>
        /// <param name="desiredNode">The node to find</param>
        /// <returns>True if the node was found, False if the node was not found</returns>
        public bool ContainsNode(TreeNode desiredNode)
        {
            if (desiredNode == this)
                return true;
            if (m_childList == null)
                return false;

            // Checks child list entries, the siblings chained after each entry, and their subtrees.
            return (m_childList.Any(node =>
            {
                for (TreeNode n = node; n != null; n = n.Next)
                {
                    if (n.ContainsNode(desiredNode))
                        return true;
                }
                return false;
            }));
        }

        /// <summary>Verifies our structures integrity, starting with us,
        /// and moving outward from us.</summary>
        /// <returns></returns>
        public bool AssertValid()
        {
            TreeNode pNode = this;

            do
            {
                TreeNode pNext = pNode.Next;
                TreeNode pPrev = pNode.Prev;
                TreeNode pParent = pNode.Parent;
                TreeNodeList pChildList = pNode.Children;
                if (pChildList != null)
                {
                    foreach(TreeNode child in pChildList)
                    {
                        child.AssertValid();
                    }
                }
                if (pParent != null)
                    this.GetFirstSibling();

                pNode = pNode.Next;
            } while (pNode != null);
            return (true);
        }

        #region New helper methods to aid the transition..
        private bool FlattenVisit(TreeNode node)
        {
            if (!node.Equals(FlattenRoot))
            {
                // A depth of 0 means no limit; otherwise nodes more than FlattenDepth levels below
                // the root are skipped.
                if (FlattenDepth == 0 || node.GetDepth(FlattenRoot) <= FlattenDepth)
                {
                    FlattenList.Add(node);
                }
            }
            return (true);
        }
        #endregion

        /// <summary>For all child nodes, sets the parent.</summary>
        /// <param name="parentNode"></param>
        protected void SetParentOfEachChild(TreeNode parentNode)
        {
            if (m_childList != null)
            {
                foreach (TreeNode node in m_childList)
                {
                    for (TreeNode child = node; child != null; child = child.Next)
                    {
                        // Follows each entry's Next chain, because siblings beyond the list heads
                        // also belong to this parent.
                        child.Parent = parentNode;
                    }
                }
            }
        }

        /// <summary>Sets the next node without any further linking.</summary>
        /// <param name="nextNode"></param>
        protected void ForceNext(TreeNode nextNode)
        {
            m_next = nextNode;
        }

        protected void ForcePrev(TreeNode previousNode)
        {
            m_prev = previousNode;
        }

        /// <summary>Used by the Document during AssertValid() tree verication,
        /// does the logic to find out where our parellel lists are, so we can Assert on that as well.</summary>
        protected void GetParallelLists(ArrayList parallelLists)
        {
            // Test to see if we need to assert against one of our pointer
            // lists, ourselves.
            if (m_childList != null)
            {
                // Only lists with more than one entry are collected, but every chain is still
                // walked.
                if (Children.Count > 1)
                {
                    parallelLists.Add(Children);
                }
                int nChildCount = ChildCount;
                for (int i = 0; i < nChildCount; i++)
                {
                    for (TreeNode childNode = Children[i]; childNode != null; childNode = childNode.Next)
                    {
                        childNode.GetParallelLists(parallelLists);
                    }
                }
            }
        }

        public delegate bool PerformEnterAction(TreeNode node);
        public delegate bool PerformExitAction(TreeNode node);
    }
}
