/*
 * Carries, as event data, the ObjectHolderTreeNode that was double-clicked; the node is stored as
 * given, null included, and exposed read-only.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
   using System;
   /// <summary>
   /// Event data for a folder double click.
   /// </summary>
   [Serializable]
   public class FolderDoubleClickEventArgs : EventArgs
   {
      #region Private fields

      private readonly ObjectHolderTreeNode _node;
      #endregion

      #region Public constructors

      public FolderDoubleClickEventArgs(ObjectHolderTreeNode node)
      {
         _node = node;
      }

      #endregion

      #region Public properties

      public ObjectHolderTreeNode Node
      {
         get
         {
            return _node;
         }
      }

      #endregion
   }
}
