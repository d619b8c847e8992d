using System;
using System.Collections;
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Common
{
    /// <summary>
    /// Allows for
    /// Templated Lists of objects that do not have to extend any other class.
    /// Lazy Loaded lists of objects
    /// Prepend to list methods
    /// Remove list of item from list
    /// Comparable using generic interface so can be passed also to a sort method
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LazyLoadList<T> : List<T>
    {
        /// <summary>
        /// List&lt;T&gt; is not synchronised. Code that shares one list across threads must lock
        /// SyncLock around every access.
        /// </summary>
        private readonly object _syncLock = new object();

        #region Constructors

        public LazyLoadList()
        {
            //nothing to init
        }

        public LazyLoadList(int capacity) : base(capacity)
        {
            //nothing to init
        }

        #endregion

        #region Properties

        public object SyncLock
        {
            get
            {
                return _syncLock;
            }
        }

        /// <summary>
        /// Indexed Item property.
        /// Getting an element out of bounds returns the default value instead of throwing.
        /// Setting an element out of bounds throws as with the base list.
        /// </summary>

        public T this[int index]
        {
            // This indexer hides List<T>'s indexer instead of overriding it. Calls made through a
            // List<T> or IList<T> reference reach the base indexer and throw on a bad index. A
            // default(T) result looks the same as a stored default such as null.
            get
            {
                try
                {
                    return base[index];
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Nothing found at this index
                    return default(T);
                }
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Unlike LINQ's Enumerable.ElementAt, which throws, this returns default(T) for a negative
        /// or too-large index, e.g. index 3 on a 3-item list.
        /// </summary>
        public T ElementAt(int index)
        {
            /* out-of-bounds returns null. It is up to caller to check for an out-of-bounds 
             * return value, i.e., by calling isEmpty() or comparing against null.
             */

            if (index < 0 || index >= Count)
                return default(T);

            return base[index];
        }

        /// <summary>
        /// -1 for an empty list. RemoveLast and LazyLoadStack.Pop test for that.
        /// </summary>
        public int UpperBound
        {
            get
            {
                return (Count - 1);
            }
        }


        public bool IsEmpty
        {
            get
            {
                return (Count == 0);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return (false);
            }
        }

        /// <summary>
        /// Head and Tail return default(T) on an empty list, which is ambiguous when the list
        /// stores defaults.
        /// </summary>
        public T Head
        {
            get
            {
                if (!IsEmpty)
                {
                    return base[0];
                }
                return default(T);
            }
        }

        public T Tail
        {
            get
            {
                if (!IsEmpty)
                {
                    return this[UpperBound];
                }
                return default(T);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Inserts newitem before item.
        /// Returns true if item was found and the insert took place, false otherwise.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newitem"></param>
        /// <returns></returns>
        public bool InsertBefore(T item, T newitem)
        {
            //1.  find where to insert
            int index = (IndexOf(item));
            // IndexOf uses EqualityComparer<T>.Default and finds only the first match. With
            // duplicates, the insert goes before the first occurrence.
            if (index != -1) // This will return -1 if not found !
            {

                Insert(index, newitem);
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Inserts newitem after item.
        /// Returns true if item was found and the insert took place, false otherwise.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newitem"></param>
        /// <returns></returns>
        public bool InsertAfter(T item, T newitem)
        {
            //1.  find where to insert
            int index = IndexOf(item);
            // Same first-occurrence rule: for [a,b,a], InsertAfter(a,x) gives [a,x,b,a].
            if (index != -1) // This will return -1 if not found !
            {
                // we can add after last index (i.e., an append) in C#, that is,
                // index can be equal to Count
                Insert(index + 1, newitem);
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Removes the last element of the list.
        /// Returns true if an element was removed, false if the list was empty.
        /// </summary>
        public bool RemoveLast()
        {
            // removes the last element in the list, no-op if list is empty
            if (UpperBound >= 0)
            {
                RemoveAt(UpperBound);
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Removes all nodes in list from this list that are in the node list passed as a parameter
        /// </summary>
        /// <param name="itemList"></param>
        public void Remove(LazyLoadList<T> itemList)
        {
            // Do not do anything if list is null
            if (itemList != null && itemList.Count > 0)
            {
                // Run through the entire list, removing nodes that are in the node list
                foreach (T item in itemList)
                    Remove(item);
            }
        }

        /// <summary>
        /// Adds item to Head of list
        /// </summary>
        /// <param name="item">The item that should be added to Head of list</param>
        public void AddHead(T item)
        {
            // Shifts every element up one place, so building a list by repeated AddHead costs
            // quadratic time.
            Insert(0, item);
        }

        /// <summary>
        /// Appends elements of the passed List to the end of this list
        /// </summary>
        /// <param name="list">List whose elements are to be appended</param>
        public void CopyFrom(List<T> list)
        {
            // Appends rather than replaces. AddRange throws ArgumentNullException for a null list.
            AddRange(list);
        }

        /// <summary>
        /// Appends elements of the passed LazyLoadList to end of this list
        /// </summary>
        /// <param name="list">LazyLoadList whose elements are to be appended</param>
        public void CopyFrom(LazyLoadList<T> list)
        {
            // Overload resolution picks this one for LazyLoadList arguments. It behaves the same
            // as the List<T> overload.
            AddRange(list);
        }

        /// <summary>
        /// Returns the current element and then moves to the next element.
        /// Passed by reference so can be used in list traversals
        /// </summary>
        /// <param name="index">Current index, and set to the next index</param>
        /// <returns></returns>
        public T MoveToNext(ref int index)
        {
            // index must lie within 0..UpperBound, or the base indexer throws; this includes the
            // -1 this method hands back at the end. With Count 3 and index 2, element 2 is
            // returned and index becomes -1.
            T GetElem = base[index];

            if (index == UpperBound)
            {
                //If the last element access index = -1
                //so that traversals stop
                index = -1;
                return GetElem;
            }

            index += 1;
            return GetElem;
        }

        /// <summary>
        /// Returns the current element and then moves to the previous element. 
        /// </summary>
        /// <param name="index">Current index, and set to the previous index</param>
        /// <returns></returns>
        public T MoveToPrev(ref int index)
        {
            // From index 0 this returns element 0 and leaves index at -1. Callers stop once index
            // is below 0, because a further call throws.
            T GetElem = base[index];

            index -= 1;
            return GetElem;

        }
        #endregion

        #region Sorting Algorithms

        /// <summary>
        /// Sorts the list in place using an iterative quicksort with a median-of-three pivot,
        /// falling back to insertion sort for small partitions.
        /// </summary>
        /// <param name="comparer">The comparer used to order the elements.</param>
        public void Qsort(IComparer<T> comparer)
        {
            // Some temp markers
            Stack<int> stack = new Stack<int>(Constants.MaxRecursionLevel * 2);
            int levelCount = 0;
            int beginLeft = 0;
            // Partition bounds are half-open: [beginLeft, endRight). An empty list or one of up to
            // MaxItemsForInsertionSort items goes straight to insertion sort, then the empty stack
            // ends the loop.
            int endRight = Count;
            int leftptr = 0;
            int rightptr = 0;

            while (true)
            {
                // Partitions of up to MaxItemsForInsertionSort items are handled by insertion sort.
                if ((endRight - beginLeft) > Constants.MaxItemsForInsertionSort)
                {
                    // Move the center element to the start of the partition
                    Swap((endRight - beginLeft) / 2 + beginLeft, beginLeft);

                    // Median of three: order the first, second and last elements so that
                    // the median ends up at the start of the partition as the pivot.
                    leftptr = beginLeft + 1;
                    rightptr = endRight - 1;

                    // The three compares, in this order, leave a[beginLeft+1] <= pivot at
                    // beginLeft <= a[endRight-1]. These two elements act as sentinels: the left
                    // scan cannot pass endRight-1 and the right scan cannot pass beginLeft+1, so
                    // the scans need no bounds checks.
                    if (comparer.Compare(this[leftptr], this[rightptr]) > 0)
                    {
                        Swap(leftptr, rightptr);
                    }

                    if (comparer.Compare(this[beginLeft], this[rightptr]) > 0)
                    {
                        Swap(beginLeft, rightptr);
                    }

                    if (comparer.Compare(this[leftptr], this[beginLeft]) > 0)
                    {
                        Swap(leftptr, beginLeft);
                    }


                    // Partition the rest of the elements around the pivot
                    while (true)
                    {
                        // Seek from the left for an item not lower than the pivot
                        do ++leftptr; while (comparer.Compare(this[leftptr], this[beginLeft]) < 0);

                        // Seek from the right for an item not greater than the pivot
                        do --rightptr; while (comparer.Compare(this[rightptr], this[beginLeft]) > 0);

                        // If the leftptr and rightptr have crossed, or met each other
                        if (leftptr > rightptr)
                            break;

                        // Items equal to the pivot stop both scans and get swapped. This keeps
                        // partitions balanced when many keys repeat.
                        Swap(leftptr, rightptr);
                    }
                    // Put the pivot into its final position
                    Swap(beginLeft, rightptr);

                    // Push the larger partition on the stack for later sorting
                    // and continue with the smaller one
                    if ((rightptr - beginLeft) > (endRight - leftptr))
                    {
                        // The left part is [beginLeft, rightptr) and the right part is [leftptr,
                        // endRight); the pivot at rightptr is in neither. Pushing the larger part
                        // keeps at most about log2(Count) pairs pending. Begin is pushed before
                        // end, and the pops below must read them in reverse.
                        stack.Push(beginLeft);
                        stack.Push(rightptr);
                        beginLeft = leftptr;
                    }
                    else
                    {
                        stack.Push(leftptr);
                        stack.Push(endRight);
                        endRight = rightptr;
                    }

                    // Increment the level count, since the level is recursing
                    levelCount++;
                }
                else // Items less than Constants.MaxItemsForInsertionSort 
                {
                    // Insertion sort of the current partition
                    rightptr = beginLeft;
                    // rightptr trails leftptr by one. Each pass sinks the next element left while
                    // its neighbour is strictly greater, so equal items keep their relative order.
                    leftptr = rightptr + 1;

                    while (leftptr < endRight)
                    {
                        while (comparer.Compare(this[rightptr], this[rightptr + 1]) > 0)
                        {
                            Swap(rightptr, rightptr + 1);

                            // Never moves an element below beginLeft, because positions before it
                            // belong to other partitions.
                            if (rightptr == beginLeft)
                                break;

                            rightptr--;
                        }

                        rightptr = leftptr;
                        leftptr++;
                    }

                    // If the stack is empty, we're done so break completely out of the while loop
                    if (stack.Count == 0)
                        break;

                    // Decrement this since the sort is unwinding back up
                    levelCount--;

                    // Pops in reverse of the push order: end first, then begin.
                    endRight = stack.Pop();
                    beginLeft = stack.Pop();
                }
            }
        }

        /// <summary>
        /// Uses this class's indexer, whose reads return default(T) rather than throwing, so both
        /// positions must be in range.
        /// </summary>
        private void Swap(int sourcePosition, int destinationPosition)
        {
            T tempItem = this[sourcePosition];
            this[sourcePosition] = this[destinationPosition];
            this[destinationPosition] = tempItem;
        }


        /// <summary>
        /// Builds a splay tree over the items using the given comparer.
        /// </summary>
        /// <param name="comparer"></param>
        public void sPlaySort(IComparer<T> comparer)
        {
            LazyLoadList<T>.BinaryTreeNode tempRoot, tempLeftChild, tempChild, subRoot;
            BinaryTreeNode limitSentinel, lookAhead;
            BinaryTreeNode[] tempNodeList;
            T priorValue, tempValue, tempData;
            int sortedCount, insertItem;

            // With fewer than two items there is nothing to order, and no nodes are built.
            if (Count < 2)
                return;

            // tempRoot is a header node for each insertion. Its Left collects the nodes greater
            // than the new item, through subRoot. Its Right collects the nodes not greater,
            // through tempLeftChild.
            tempRoot = new LazyLoadList<T>.BinaryTreeNode();
            tempLeftChild = null;
            tempChild = null;
            // Node i holds item i. Each insertion makes that node the new root.
            tempNodeList = new LazyLoadList<T>.BinaryTreeNode[Count];
            subRoot = null;
            limitSentinel = null;
            lookAhead = null;
            insertItem = 0;

            for (int index = insertItem; index < Count; index++)
                tempNodeList[index] = new LazyLoadList<T>.BinaryTreeNode();

            // The first item starts the tree
            insertItem = 0;
            tempNodeList[insertItem].Left = tempNodeList[insertItem].Right = limitSentinel = null;
            tempNodeList[insertItem].Data = this[insertItem];
            tempChild = tempNodeList[insertItem];

            // Begin to go through the set of items in the data structure
            for (insertItem = 1; insertItem < Count; insertItem++)
            {

                // Treat it as a node built through BST process, inserting with bubbling up method
                subRoot = tempLeftChild = tempRoot;

                // Only a strictly smaller item goes left. An earlier equal item therefore lands in
                // the new root's left subtree, before the new item in in-order.
                while (tempChild != null)
                {
                    // Take this and compare it
                    if (comparer.Compare(this[insertItem], tempChild.Data) < 0)
                    {
                        // Do a lookahead to save a recursion level
                        if ((lookAhead = tempChild.Left) == null)
                        {
                            subRoot = subRoot.Left = tempChild;
                            break;
                        }
                        else if (comparer.Compare(this[insertItem], lookAhead.Data) < 0)
                        {
                            // Two left steps in a row rotate before linking, which shortens the
                            // path as a splay step does.
                            tempChild.Left = lookAhead.Right;
                            lookAhead.Right = tempChild;
                            subRoot = subRoot.Left = lookAhead;
                            tempChild = lookAhead.Left;
                        }
                        else // Not in reference to subTree Root for next node!
                        {
                            subRoot = subRoot.Left = tempChild;
                            tempLeftChild = tempLeftChild.Right = lookAhead;
                            tempChild = lookAhead.Right;
                        }
                    }
                    else
                    {
                        // Save a recursion level with a lookahead as above case
                        if ((lookAhead = tempChild.Right) == null)
                        {
                            // A leaf! Don't bubble any further, just link the node and get out of loop
                            tempLeftChild = tempLeftChild.Right = tempChild;
                            break;
                        }
                        else if (comparer.Compare(this[insertItem], lookAhead.Data) < 0)
                        {
                            tempLeftChild = tempLeftChild.Right = tempChild;
                            subRoot = subRoot.Left = lookAhead;
                            tempChild = lookAhead.Left;
                        }
                        else // Within next node of insertion
                        {
                            // Mirror of the double-left rotation, for two right steps.
                            tempChild.Right = lookAhead.Left;
                            lookAhead.Left = tempChild;
                            tempLeftChild = tempLeftChild.Right = lookAhead;
                            tempChild = lookAhead.Right;
                        }
                    }
                }
                // Closes both collected trees. The new node takes the not-greater nodes as its
                // left subtree and the greater ones as its right.
                subRoot.Left = tempLeftChild.Right = null;
                tempNodeList[insertItem].Right = tempRoot.Left;
                tempNodeList[insertItem].Left = tempRoot.Right;
                tempNodeList[insertItem].Data = this[insertItem];
                tempChild = tempNodeList[insertItem];
            }

            //After done, perform in-order transversal rendering and walking through using node list.
            subRoot = tempLeftChild = null;
            insertItem = 0;

            // In-order walk without recursion. subRoot is a stack threaded through the Left fields
            // of pending nodes, so the walk overwrites those links.
            while (tempChild != null)
            {
                if ((lookAhead = tempChild.Left) != null)
                {
                    tempChild.Left = subRoot;
                    subRoot = tempChild;
                    tempChild = lookAhead;
                    continue;
                }
                else
                {
                    lookAhead = tempChild.Right;
                    tempChild.Right = tempNodeList[insertItem++];
                    if (lookAhead != null)
                    {
                        if ((tempChild = lookAhead.Left) != null)
                        {
                            lookAhead.Left = subRoot;
                            subRoot = lookAhead;
                        }
                        else
                        {
                            tempChild = lookAhead;
                            continue;
                        }
                    }
                    else
                    {
                        if (subRoot != null)
                        {
                            tempChild = subRoot;
                            subRoot = subRoot.Left;
                            tempChild.Left = null;
                        }
                        else
                            break;
                    }
                }

            }

            // Restore the node list back from the data structure into the sequence
            tempChild = tempNodeList[0];
            for (insertItem = 1; insertItem < Count; insertItem++)
            {
                tempChild.Right.Left = tempChild;
                tempChild = tempNodeList[insertItem];
            }
            tempChild.Right.Left = tempChild;

            priorValue = default(T);
            tempValue = default(T);
            tempData = default(T);
            tempChild = tempNodeList[0];
            for (sortedCount = 0; sortedCount < Count; sortedCount++)
            {
                this[sortedCount] = tempNodeList[sortedCount].Left.Data;
            }
        }
        #endregion



        /// <summary>
        /// <b>Binary Tree Node</b>
        /// 
        /// This class is included here for efficiency reasons for the sort method, its use is not made
        /// outside of this LazyLoadList class.
        /// 
        /// </summary>
        public sealed class BinaryTreeNode
        {
            #region Properties

            public BinaryTreeNode Left { get; set; }

            public BinaryTreeNode Right { get; set; }


            public T Data { get; set; }

            #endregion
            #region Constructors

            public BinaryTreeNode()
            {
            }
            #endregion
        }

    }

    /// <summary>
    /// CLASS: LazyLoadStack
    /// MODULE: Data Structure
    /// 
    /// The LazyLoadStack class implements a LIFO stack from the LazyLoadList.
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LazyLoadStack<T> : LazyLoadList<T>
    {
        #region Properties
        /// <summary>
        /// default(T) when the stack is empty, as with Tail.
        /// </summary>
        public T Top
        {
            get
            {
                return Tail;
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Add tail on list, i.e., at end.
        /// Pushes item onto stack
        /// </summary>
        /// <param name="item"></param>
        public void Push(T item)
        {
            // Appends at the end, so Top is always the most recently pushed item.
            Add(item);
        }

        /// <summary>
        /// Pops item off of stack
        /// Removes last element and returns it
        /// Returns null (due to getter) of stack is empty!
        /// </summary>
        /// <returns></returns>
        public T Pop()
        {
            int index = UpperBound;
            if (index >= 0)
            {
                // The value is read before RemoveLast discards the element. An empty stack returns
                // default(T), which looks the same as a pushed default.
                T value = this[index];
                RemoveLast();
                return value;
            }
            return default(T);
        }
        #endregion
    }
}
