/*
 * Builds a tree node's context menu from a view controller's verbs and from group commands that
 * Shell looks up by GUID. The single-controller overload lays out a Create submenu, a View
 * submenu, task verbs, Refresh, the group commands and Help, with separators between blocks. The
 * array overload adds only the first controller's extension verbs and then the group commands.
 * Both overloads clear the menu first and send every addition through one ContextMenuInfo wrapper,
 * so calling either again rebuilds the menu from scratch. The class cannot be instantiated and has
 * only static methods.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
   using System;
   using Ralvatix.Tools;
   using Ralvatix.Tools.Utilities;
   using Ralvatix.Tools.ViewControllers;
   using Ralvatix.ObjectModel.Resources;
   using Ralvatix.InterfaceProvider;
   using TD.SandBar;

   /// <summary>
   /// This class is used for the creating the context menu for specific graph node.
   /// </summary>
   public sealed class ContextMenuUtilities
   {
      #region ctor

      /// <summary>
      /// Private so no instance can be made; all members are static.
      /// </summary>
      private ContextMenuUtilities()
      {
      }

      #endregion

      #region Public methods

      /// <summary>
      /// Fills the specified context menu.
      /// </summary>
      /// <param name="contextMenu">The context menu.</param>
      /// <param name="viewController">The view controller.</param>
      /// <param name="groupCommandGuids">The ids of the group commands to add.</param>
      public static void FillContextMenu(MenuItemBase contextMenu, ViewController viewController, params Guid[] groupCommandGuids)
      {
         Constraints.CheckNotNull(contextMenu, "contextMenu");
         Constraints.CheckNotNull(viewController, "viewController");
         Constraints.CheckNotNull(groupCommandGuids, "groupCommandGuids");

         Shell.Instance.ForcedUIUpdate();

         contextMenu.Items.Clear();

         ContextMenuInfo menuInfo = new ContextMenuInfo(contextMenu);

         // This is a static property, so the value is shared by all menus and replaced on each
         // call of this overload. The array overload does not set it.
         ContextMenuInfo.CurrentViewController = viewController;

         Verb[] verbs = viewController.GetNewCommandVerbs();
         // Counts the verb blocks added so far. A positive count means entries already sit above,
         // so the next block needs a separator. No separator is placed between the Create and View
         // submenus.
         int currVerbsCount = 0;
         if (verbs.Length > 0)
         {
            object newMenuItem = menuInfo.AddSubmenu(Strings.Create);
            foreach (Verb verb in verbs)
            {
               menuInfo.AddCommand(newMenuItem, verb);
            }
            currVerbsCount++;
         }
         verbs = viewController.GetViewCommandVerbs();
         if (verbs.Length > 0)
         {
            object newMenuItem = menuInfo.AddSubmenu(Strings.View);
            foreach (Verb verb in verbs)
            {
               menuInfo.AddCommand(newMenuItem, verb);
            }
            currVerbsCount++;
         }
         verbs = viewController.GetTasksCommandVerbs();
         if (verbs.Length > 0)
         {
            if (currVerbsCount > 0)
            {
               menuInfo.AddSeparator();
            }
            foreach (Verb verb in verbs)
            {
               menuInfo.AddCommand(verb);
            }
            currVerbsCount++;
         }
         if (viewController.IsVerbEnabled(ViewController.RefreshVerb))
         {
            if (currVerbsCount > 0)
            {
               menuInfo.AddSeparator();
               // The count is reset here and then incremented below, so after Refresh it is 1
               // however many blocks came before. For example, with Create and View present it
               // goes 2, then a separator, then 0, then 1.
               currVerbsCount = 0;
            }
            menuInfo.AddCommand(ViewController.RefreshVerb);
            currVerbsCount++;
         }
         
         // GUIDs are handled in order. When entries already precede, a separator is added before
         // the lookup, and a resolved command that is not for the last GUID is followed by another
         // separator. An unresolved GUID adds no command.
         for(int i = 0; i < groupCommandGuids.Length; i++)
         {
            if (currVerbsCount > 0)
            {
               menuInfo.AddSeparator();
            }
            GroupCommand groupCommand = Shell.Instance.GetGroupCommand(groupCommandGuids[i]);
            if (groupCommand != null)
            {
               menuInfo.AddGroupCommand(groupCommand);
               if (i < groupCommandGuids.Length - 1)
               {
                  menuInfo.AddSeparator();
               }
            }
         }
         // Help always goes last and gets no separator of its own.
         if (viewController.IsVerbEnabled(ViewController.HelpVerb))
         {
            menuInfo.AddCommand(ViewController.HelpVerb);
         }
      }

      /// <summary>
      /// Fills the specified context menu.
      /// </summary>
      /// <param name="contextMenu">The context menu.</param>
      /// <param name="viewControllers">The view controllers.</param>
      /// <param name="groupCommandGuids">The ids of the group commands to add.</param>
      public static void FillContextMenu(MenuItemBase contextMenu, ViewController[] viewControllers, params Guid[] groupCommandGuids)
      {
         Constraints.CheckNotNull(contextMenu, "contextMenu");
         Constraints.CheckNotNull(viewControllers, "viewControllers");
         Constraints.CheckNotNull(groupCommandGuids, "groupCommandGuids");

         contextMenu.Items.Clear();
         ContextMenuInfo menuInfo = new ContextMenuInfo(contextMenu);
         // With an empty array, only the group commands are added.
         if (viewControllers.Length > 0)
         {
            // Only the first controller supplies verbs; the rest of the array is not read.
            ViewController vc = viewControllers[0];

            Verb[] extentionVerbs = vc.GetExtentionsCommandVerbs();
            if (extentionVerbs.Length > 0)
            {
               foreach (Verb verb in extentionVerbs)
               {
                  menuInfo.AddCommand(verb);
               }
            }
            // This separator is added even when the first controller has no extension verbs.
            menuInfo.AddSeparator();
         }

         // Each resolved group command is followed by a separator, so the menu ends with one
         // whenever any GUID resolves.
         for (int i = 0; i < groupCommandGuids.Length; i++)
         {
            GroupCommand groupCommand = Shell.Instance.GetGroupCommand(groupCommandGuids[i]);
            if (groupCommand != null)
            {
               menuInfo.AddGroupCommand(groupCommand);
               menuInfo.AddSeparator();
            }
         }
      }

      #endregion

      #region Private methods
      #endregion
   }
}
