/*
 * Shows a modal grid where the values of name/value string pairs can be edited while the name
 * column stays read-only. The constructor wraps each StringPair in a NameValueAdapter inside a
 * BindingList that the grid binds to, and NamedValues copies the list back in the same order.
 * GetValues and GetValue show the form and overwrite the caller's ref argument only when OK closes
 * it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public partial class InputValuesForm : System.Windows.Forms.Form
	{
		public InputValuesForm(IEnumerable<StringPair> namedValues)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			foreach (StringPair pair in namedValues)
			{
				m_list.Add(new NameValueAdapter(pair.First, pair.Second));
			}

			// Replaces the design-time type source with the live list, which needs the binding
			// source InitializeComponent created.
			m_nameValueAdapterBindingSource.DataSource = m_list;
		}

		public StringPair[] NamedValues
		{
			get
			{
				StringPair[] namedValues = new StringPair[m_list.Count];

				for (int i = 0; i < namedValues.Length; i++)
				{
					NameValueAdapter pair = m_list[i];
					namedValues[i] = new StringPair(pair.Name, pair.Value);
				}

				return namedValues;
			}
		}

		public static bool GetValues(string header, ref StringPair[] namedValues)
		{
			using (InputValuesForm form = new InputValuesForm(namedValues) { Text = header })
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
                    namedValues = form.NamedValues;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The form is built from a single pair, so index 0 is its only row; on Cancel, value keeps
		/// its old text.
		/// </summary>
		public static bool GetValue(string header, string name, ref string value)
		{
			using (InputValuesForm form = new InputValuesForm(new [] { new StringPair(name, value) }) { Text = header })
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					value = form.NamedValues[0].Second;
					return true;
				}
			}

			return false;
		}


		private readonly BindingList<NameValueAdapter> m_list = new BindingList<NameValueAdapter>();

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
