using System.Collections;

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    /// Doubly linked list whose enumerator may insert next to, and remove, the current item
    /// while iterating.
    /// </summary>
    public class LinkedList : IEnumerable
    {
        private class Node
        {
            internal object Value;
            internal Node Prev, Next;
        }

        private readonly Node myHead = new Node();
        private int myCount;

        public LinkedList()
        {
            myHead.Next = myHead.Prev = myHead;
        }

        public int Count
        {
            get { return myCount; }
        }

        public void Add(object theValue)
        {
            Insert(myHead.Prev, theValue);
        }

        private void Insert(Node theAfter, object theValue)
        {
            Node n = new Node { Value = theValue, Prev = theAfter, Next = theAfter.Next };
            theAfter.Next.Prev = n;
            theAfter.Next = n;
            myCount++;
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public class Enumerator : IEnumerator
        {
            private readonly LinkedList myList;
            private Node myCurrent;

            internal Enumerator(LinkedList theList)
            {
                myList = theList;
                myCurrent = theList.myHead;
            }

            public object Current
            {
                get { return myCurrent.Value; }
            }

            public bool MoveNext()
            {
                myCurrent = myCurrent.Next;
                return myCurrent != myList.myHead;
            }

            public void Reset()
            {
                myCurrent = myList.myHead;
            }

            /// <summary>Inserts right after the current item; the position stays.</summary>
            public void AddAfter(object theValue)
            {
                myList.Insert(myCurrent, theValue);
            }

            /// <summary>Inserts right before the current item; the position stays.</summary>
            public void AddBefore(object theValue)
            {
                myList.Insert(myCurrent.Prev, theValue);
            }

            /// <summary>Removes the current item and moves to the next; false at the end.</summary>
            public bool RemoveCurrent()
            {
                Node n = myCurrent;
                n.Prev.Next = n.Next;
                n.Next.Prev = n.Prev;
                myList.myCount--;
                myCurrent = n.Next;
                return myCurrent != myList.myHead;
            }
        }
    }
}
