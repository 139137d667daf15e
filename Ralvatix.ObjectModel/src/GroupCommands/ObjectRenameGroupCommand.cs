/*
 * Renames several selected tree objects in one step, using a name template the user picks in a
 * dialog. Items are collected from the selection, then the template is checked and run. All
 * renames go into a single undoable transaction. Failures on single objects are gathered and shown
 * together once the loop ends, so they do not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using System.Windows.Forms;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.GroupCommands
{
	public class ObjectRenameGroupCommand: RenameGroupCommand
	{
		#region Constructor

		public ObjectRenameGroupCommand()
		{
		}

		#endregion

		#region Overrides

		public override void DoAction( IList objects )
		{
			// originalName and nodes are filled in step and stay parallel: entry i of each refers
			// to the same object. The generated name list relies on this order.
			List<string> originalName = new List<string>();
			List<TaggedObjectHolderTreeNode> nodes = new List<TaggedObjectHolderTreeNode>();

			// Selected items that are not view controllers, or whose model item is not a
			// tagged-object tree node, are skipped. They do not count toward the number of names
			// the template must produce.
			foreach( object college in objects )
			{
				ViewController controller = college as ViewController;
				if( controller == null )
					continue;

				TaggedObjectHolderTreeNode obj = controller.ModelItem as TaggedObjectHolderTreeNode;
				if( obj != null )
				{
					nodes.Add( obj );
					originalName.Add( obj.Name );
				}
			}

			Template template = null;

			using( NameTemplatesForm nameTemplateForm = new NameTemplatesForm() )
			{
				DialogResult dlgResult = nameTemplateForm.ShowDialog();
				if( dlgResult != DialogResult.OK )
					return;

				template = nameTemplateForm.Template;
			}

			// The template gets the count and the current names. If it cannot produce that many
			// names, for example three objects with a template that allows only two, the user sees
			// an error and nothing is renamed.
			if( ( null != template ) && !template.CanGenerate( originalName.Count, originalName.ToArray() ) )
			{
				using( SimpleMessageDialog dlg = new SimpleMessageDialog( new Exception( string.Format( Strings.GroupRenameTemplateError, originalName.Count ) ) ) )
				{
					dlg.ShowDialog();
				}

				return;
			}

			// A single transaction holds every rename, so one undo step reverts the whole group.
			using( TransactionSequence transactionSequence = TransactionSequence.Create( UndoPolicy.Current, Strings.GroupRenameTooltip ) )
			{
				string[] newNames = template.Generate( originalName.Count, originalName.ToArray() );
				CompoundException ex = new CompoundException( Strings.ErrorsWhenRenameObjects );

				foreach( TaggedObjectHolderTreeNode node in nodes )
				{
					StringBuilder chain = new StringBuilder();
					try
					{
						// Because of the parallel lists, the node at position i gets newNames[i].
						node.Name = newNames[ nodes.IndexOf( node ) ];

					}
					catch( Exception x )
					{
						chain.Append( Strings.ObjectName );
						chain.Append( ": " );
						chain.Append( node.FullName );

						Exception anchor = new Exception( chain.ToString(), x );
						ex.Add( anchor );
					}
				}

				// The transaction is committed even when some renames failed, so the ones that
				// succeeded are kept and can be undone.
				if( transactionSequence != null )
				{
					transactionSequence.Commit();
				}

				if( ex.Count != 0 )
				{
					Log.TraceWarning( ObjectModelLog.Trace, ex );

					using( SimpleMessageDialog errorDlg = new SimpleMessageDialog( ex ) )
					{
						errorDlg.ShowDialog();
					}
				}
			}
		}

		#endregion
	}
}
