using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.Views;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Scripts.Design
{
	internal sealed class TrendPenScriptTextEditorView : ScriptTextEditorViewBase
	{
		#region Fields (1) 

		private readonly PenTrend m_pen;

		#endregion Fields 

		#region Constructors (1) 

        /// <summary>
        /// The pen is dereferenced in the base constructor call before CheckNotNull runs, so a null
        /// pen throws NullReferenceException rather than the check's exception.
        /// </summary>
        public TrendPenScriptTextEditorView(PenTrend pen, string scriptTitle)
			: base(pen.Owner.ScriptModule, scriptTitle)
		{
			Constraints.CheckNotNull(pen, "pen");
			m_pen = pen;

			EditorControl.SectionsView = ScriptSectionsView.AllineTabsWithoutTitles;

			EditorControl.LoadScriptInTabs();

			EditorControl.ScriptCode = pen.UpdateScript.Expression;

			EditorControl.ScriptModule = pen.Owner.ScriptModule;

            // Breakpoint events are unadvised before the algorithm id is set and breakpoints are
            // loaded, so loading is bound to this pen's update script.
            EditorControl.UnAdvaceBreakpointsEvents();

            EditorControl.ScriptAlgorithmId = pen.UpdateScript.Id;

            EditorControl.LoadBreakPoints(); 
		}

		#endregion Constructors 

		#region Methods (3) 

		// Public Methods (3) 

		public override void Save()
		{
			// The script is written back (before base.Save resets the editor's dirty flag) only when
			// the editor is dirty and the owning trend is not read-only.
			if (EditorControl.Dirty && !m_pen.Owner.IsReadOnly)
			{
				m_pen.UpdateScript.Expression = EditorControl.ScriptCode;

				m_pen.UpdateScriptModule();
			}
			base.Save();
		}

		/// <summary>
		/// This virtual method sets to CommandSender a command target data and return the target object.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>Target object. Object can has one of the following types: IMenuCommand, PropertyGridContext, etc.</returns>
		public override object GetSelectedItem(object context)
		{
			// For property grid contexts a new empty object is returned in place of the base
			// selection.
			return (context is PropertyGridContext) ? new object() : base.GetSelectedItem(context);
		}


		#endregion Methods 
	}
}
