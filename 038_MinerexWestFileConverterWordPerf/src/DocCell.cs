using System;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
   /// <summary>
   /// Base class for doubly linked list object.
   /// </summary>
   public class DocCell
   {
      /// <summary>
      /// pointer to next list element
      /// </summary>
      private DocCell nextDocCell;
      
      /// <summary>
      /// pointer to prev list element
      /// </summary>
      private DocCell prevDocCell;
     
      /// <summary>
      /// .net behaviour for accessor to nextDocCell
      /// </summary>
      public DocCell NextDocCell
      {
         get 
         {
            return nextDocCell;
         }
         set 
         {
            nextDocCell = value;
         }
      }

      /// <summary>
      /// .net behaviour for accessor to prevDocCell
      /// </summary>
      public DocCell PrevDocCell
      {
         get 
         {
            return prevDocCell;
         }
         set 
         {
            prevDocCell = value;
         }
      }

      /// <summary>
      /// Construct an object
      /// </summary>
      public DocCell()
      {
         nextDocCell = null;
         prevDocCell = null;
      }

      /// <summary>
      /// Add node after this node
      /// </summary>
      public void AddAfter( DocCell next )
      {
         // The neighbour after this node is relinked first so it points back at the inserted node;
         // a null neighbour means this was the tail and the new node becomes the tail.
         DocCell tmp = this.nextDocCell;
         if ( tmp != null )
            tmp.prevDocCell = next;
         next.nextDocCell = tmp;
         next.prevDocCell = this;
         this.nextDocCell = next;
      }

      /// <summary>
      /// Add node before this node
      /// </summary>
      public void AddBefore( DocCell prevNode )
      {
         // Mirror of AddAfter: the old predecessor, if any, is rewired to the inserted node,
         // otherwise the new node becomes the head.
         DocCell tmp = this.prevDocCell;
         if ( tmp != null )
            tmp.nextDocCell = prevNode;
         prevNode.prevDocCell = tmp;
         prevNode.nextDocCell = this;
         this.prevDocCell = prevNode;
      }

      /// <summary>
      /// Get previous (one back)
      /// </summary>
      /// <returns> docCell or NULL </returns>
      public DocCell GetPrev()
      {
         return GetPrev( 1 );
      }
   
      /// <summary>
      /// Get Nth previous
      /// </summary>
      /// <param name="nodeIndex">No of node count number of times for moving to next node</param>
      /// <returns>docCell or NULL</returns>
      public DocCell GetPrev( Int64 nodeIndex )
      {
         // A negative count walks the other way, so GetPrev(-2) equals GetNext(2).
         if ( nodeIndex < 0 )
            return GetNext( - nodeIndex );
         if ( nodeIndex == 0 )
            return this;
         DocCell node = this;
         // The walk stops early at a list end, so asking for more steps than exist returns null
         // rather than the last node.
         for ( long i = 0; i < nodeIndex && node != null; node = node.prevDocCell, i++) ;
         return node;
      }

      /// <summary>
      /// Get next (one forward)
      /// </summary>
      /// <returns>docCell or NULL</returns>
      public DocCell GetNext()
      {
         return GetNext( 1 );
      }
   
      /// <summary>
      /// Get Nth next
      /// </summary>
      /// <param name="nodeIndex">No of node count number of times for moving to next node</param>
      /// <returns>docCell or NULL</returns>
      public DocCell GetNext( Int64 nodeIndex )
      {
         // A negative count walks backwards, so GetNext(-3) equals GetPrev(3).
         if ( nodeIndex < 0 )
            return GetPrev( - nodeIndex );
         if ( nodeIndex == 0 )
            return this;
         DocCell node = this;
         for ( long i = 0; i < nodeIndex && node != null; node = node.nextDocCell, i++) ;
         return node;
      }

      /// <summary>
      /// just clear itself. override in implementation if extra destructors are needed.
      /// </summary>
      public virtual void Clear()
   {
      // Neighbours are joined to each other before this node's links are dropped, so the list
      // stays connected after removal.
      if ( nextDocCell != null ) 
         nextDocCell.prevDocCell = prevDocCell;
      if ( prevDocCell != null )
         prevDocCell.nextDocCell = nextDocCell;
      prevDocCell = nextDocCell = null;
   }
   }

   /// <summary>
   /// Interface to do DocCell as hash list.
   /// GetHashKey is pure virtual,
   /// please inherit and implement your hash function.
   /// </summary>
   public abstract class DocCellHash : DocCell
   {
      /// <summary>
      /// holds the index in the HashTable of the object
      /// </summary>
      private int m_indexInHashTable;
   
      /// <summary>
      /// .NET property behaviour for the property to access the HashTable Index 
      /// </summary>
      public int Index
      {
         get 
         {
            return m_indexInHashTable;
         }
         set 
         {
            m_indexInHashTable = value;
         }
      }

      /// <summary>
      /// constructor to create an instance of Doccellhash
      /// </summary>
      public DocCellHash()
      {
         m_indexInHashTable = 0;
      }

      /// <summary>
      /// abstract will implemented in the derived sub class
      /// </summary>
      /// <param name="NoKeys"></param>
      /// <returns></returns>
      public abstract ushort GetHashKey( ushort NoKeys );
   
      /// <summary>
      /// virtual wioll be implemented in the sub class 
      /// </summary>
      /// <returns></returns>
      public virtual ushort GetHashKey()
      {
         // Uses 0x100 as the default key count, so the key comes from a 256-slot table.
         return GetHashKey( 0x100 );
      }
   };
}
