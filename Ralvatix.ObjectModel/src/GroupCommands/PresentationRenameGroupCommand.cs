/*
 * Renames several selected presentations in one step, using a name template the user picks in a
 * dialog. It follows the same path as the object rename command: collect the items, check the
 * template, then rename inside one undoable transaction. Per-item failures are collected into a
 * compound exception, which is logged and shown after the loop.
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
using Ralvatix.ObjectModel.PresentationManaging;

namespace Ralvatix.ObjectModel.GroupCommands
{
	public class PresentationRenameGroupCommand: RenameGroupCommand
	{
		#region Constructor

		public PresentationRenameGroupCommand()
		{
		}

		#endregion

		#region Overrides

		public override void DoAction( IList objects )
		{
			// The names and presentations lists grow together, so index i in one matches index i
			// in the other. The generated names are then assigned by that index.
			List<string> originalName = new List<string>();
			List<Presentation> presentations = new List<Presentation>();

			foreach( object o in objects )
			{
				ViewController controller = o as ViewController;
				if( controller == null )
					continue;

				// Only view controllers whose model item is a Presentation take part. Other
				// selected items are ignored and do not count toward the number of names needed.
				Presentation obj = controller.ModelItem as Presentation;
				if( obj != null )
				{
					presentations.Add( obj );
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

			// If the template cannot give one name for each collected presentation, an error
			// naming the count is shown and the method returns before anything changes.
			if( ( null != template ) && !template.CanGenerate( originalName.Count, originalName.ToArray() ) )
			{
				using( SimpleMessageDialog dlg = new SimpleMessageDialog( new Exception( string.Format( Strings.GroupRenameTemplateError, originalName.Count ) ) ) )
				{
					dlg.ShowDialog();
				}

				return;
			}

			// Every rename runs inside one transaction, so the whole group is undone as a single
			// step.
			using( TransactionSequence transactionSequence = TransactionSequence.Create( UndoPolicy.Current, Strings.GroupRenameTooltip ) )
			{
				string[] newNames = template.Generate( originalName.Count, originalName.ToArray() );
				CompoundException ex = new CompoundException( Strings.ErrorsWhenRenamePresentation );

				foreach( Presentation presentation in presentations )
				{
					StringBuilder chain = new StringBuilder();
					try
					{
						// A failing assignment, such as a clashing or invalid name, is caught
						// here. It is wrapped with the presentation's full name so the other
						// presentations can still be renamed.
						presentation.Name = newNames[ presentations.IndexOf( presentation ) ];
					}
					catch( Exception x )
					{
						chain.Append( Strings.Presentation_name );
						chain.Append( ": " );
						chain.Append( presentation.FullName );

						Exception anchor = new Exception( chain.ToString(), x );
						ex.Add( anchor );
					}
				}

				// The commit happens regardless of errors, so the successful renames stay in
				// place.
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
