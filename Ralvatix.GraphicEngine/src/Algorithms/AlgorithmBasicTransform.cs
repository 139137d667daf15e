// Missing from the first commit: the base of the table animations (input argument, in/out table and
// its tuning panel) and the table's column styles, written from AlgorithmBasicTransformString and
// ColumnAttributeValueBool.
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Algorithms.StringFormaters;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Algorithms;

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// Base of the animations that take one input argument through an in/out table to a property.
	/// </summary>
	[Serializable]
	public abstract class AlgorithmBasicTransform : Algorithm
	{
		/// <summary>Name of the input argument in the script.</summary>
		public const string InputArgumentName = "InValue";

		private InOutValuePairCollection m_inOutValuePairs = new InOutValuePairCollection();
		private Guid m_inputArgumentInfoGuid;
		[NonSerialized]
		private AlgorithmBasicTransformTuningControl m_tuningControl;
		[NonSerialized]
		protected ColumnAttributeValue columnInValue;
		[NonSerialized]
		protected ColumnAttributeValue columnOutValue;

		protected AlgorithmBasicTransform()
		{
		}

		protected AlgorithmBasicTransform(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_inOutValuePairs = (InOutValuePairCollection) info.GetValue("InOutValuePairs", typeof(InOutValuePairCollection));
			m_inputArgumentInfoGuid = (Guid) info.GetValue("InputArgumentInfoGuid", typeof(Guid));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("InOutValuePairs", m_inOutValuePairs);
			info.AddValue("InputArgumentInfoGuid", m_inputArgumentInfoGuid);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_inOutValuePairs.Count);
			foreach (InOutValuePair pair in m_inOutValuePairs)
			{
				serializer.Write(pair.InValue);
				serializer.Write(pair.OutValue);
			}
			serializer.Write(m_inputArgumentInfoGuid.ToByteArray());
		}

		public override void Deserialize(ICustomDeserializer deserializer)
		{
			base.Deserialize(deserializer);
			m_inOutValuePairs = new InOutValuePairCollection();
			int count = deserializer.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				AttributeValue inValue = deserializer.ReadObject<AttributeValue>();
				AttributeValue outValue = deserializer.ReadObject<AttributeValue>();
				m_inOutValuePairs.Add(new InOutValuePair(inValue, outValue));
			}
			m_inputArgumentInfoGuid = new Guid(deserializer.ReadBytes());
		}

		public override object Clone()
		{
			AlgorithmBasicTransform clone = (AlgorithmBasicTransform) base.Clone();
			clone.m_tuningControl = null;
			clone.m_inOutValuePairs = new InOutValuePairCollection();
			foreach (InOutValuePair pair in m_inOutValuePairs)
			{
				clone.m_inOutValuePairs.Add(new InOutValuePair(pair.InValue, pair.OutValue));
			}
			return clone;
		}

		/// <summary>Rows of the in/out table.</summary>
		public InOutValuePairCollection InOutValuePairs
		{
			get { return m_inOutValuePairs; }
		}

		/// <summary>Name of the input argument the generated script reads.</summary>
		/// <summary>Id of the argument the animation reads; empty for the argument named <see cref="InputArgumentName"/>.</summary>
		public Guid InputArgumentInfoGuid
		{
			get { return m_inputArgumentInfoGuid; }
			set { m_inputArgumentInfoGuid = value; }
		}

		public virtual string InputArgumentInfoNameForScript
		{
			get
			{
				if (m_inputArgumentInfoGuid != Guid.Empty && Client != null && Client.ScriptModule != null)
				{
					foreach (Ralvatix.Tools.Scripting.Arguments.Argument argument in Client.ScriptModule.ArgumentEngine.Arguments)
					{
						if (argument.Id == m_inputArgumentInfoGuid)
						{
							return argument.NameForScript;
						}
					}
				}
				return InputArgumentName;
			}
		}

		public override string[] QueryArgumentNamesForScript()
		{
			return new[] { InputArgumentInfoNameForScript };
		}

		public virtual TransformationMode TransformationMode { get; set; }

		/// <summary>The algorithm's tuning panel: the in/out table and an added control.</summary>
		public Control TuningControl
		{
			get { return m_tuningControl ?? (m_tuningControl = new AlgorithmBasicTransformTuningControl()); }
		}

		/// <summary>Puts the algorithm's tuning panel into <paramref name="parentControl"/>.</summary>
		public virtual void InitTuningControl(Control parentControl)
		{
			((AlgorithmBasicTransformTuningControl) TuningControl).Init(parentControl);
		}

		public virtual void OnDisposeTuningControl()
		{
			m_tuningControl = null;
		}

		/// <summary>A cell of the table was committed: the algorithm changed.</summary>
		protected void CommitComplete(object sender, EventArgs e)
		{
			OnAlgorithmChanged();
		}
	}

	/// <summary>
	/// Tuning panel of a table animation: the in/out grid with an algorithm-specific control under it.
	/// </summary>
	public class AlgorithmBasicTransformTuningControl : UserControl
	{
		private readonly DataGrid m_dataGrid = new DataGrid();
		private Control m_addedControl;

		public AlgorithmBasicTransformTuningControl()
		{
			m_dataGrid.Dock = DockStyle.Fill;
			m_dataGrid.CaptionVisible = false;
			Controls.Add(m_dataGrid);
		}

		public DataGrid DataGrid
		{
			get { return m_dataGrid; }
		}

		/// <summary>Control shown under the grid.</summary>
		public Control AddedControl
		{
			get { return m_addedControl; }
			set
			{
				if (m_addedControl != null)
				{
					Controls.Remove(m_addedControl);
				}
				m_addedControl = value;
				if (m_addedControl != null)
				{
					m_addedControl.Dock = DockStyle.Bottom;
					Controls.Add(m_addedControl);
				}
			}
		}

		public void Init(Control parentControl)
		{
			Dock = DockStyle.Fill;
			if (Parent != parentControl)
			{
				parentControl.Controls.Add(this);
			}
		}
	}

	/// <summary>
	/// Column of an in/out table that edits an <see cref="AttributeValue"/> as text.
	/// </summary>
	public abstract class ColumnAttributeValue : DataGridTextBoxColumn
	{
		protected bool isEditing;
		protected int currentRow;
		protected CurrencyManager currentSource;

		public event EventHandler CommitComplete;

		public abstract AttributeValue CreateNewAttributeValue();

		protected override void Edit(CurrencyManager source, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
			isEditing = true;
			currentRow = rowNum;
			currentSource = source;
		}

		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			object value = base.GetColumnValueAtRow(source, rowNum);
			return value is AttributeValue ? ((AttributeValue) value).AsString : value;
		}

		protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value)
		{
			AttributeValue attributeValue = CreateNewAttributeValue();
			attributeValue.AsString = value == null ? string.Empty : value.ToString();
			base.SetColumnValueAtRow(source, rowNum, attributeValue);
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			bool result = base.Commit(dataSource, rowNum);
			if (isEditing)
			{
				isEditing = false;
				OnCommitComplete();
			}
			return result;
		}

		protected void OnCommitComplete()
		{
			if (CommitComplete != null)
			{
				CommitComplete(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Column of text out-values.
	/// </summary>
	public class ColumnAttributeValueString : ColumnAttributeValue
	{
		public override AttributeValue CreateNewAttributeValue()
		{
			return new AttributeValue(AttributeValue.TypeCode.String);
		}
	}

	/// <summary>
	/// Column of in-values: the condition expression of a row, as text.
	/// </summary>
	public class ColumnAttributeValueExpressionX : ColumnAttributeValue
	{
		public override AttributeValue CreateNewAttributeValue()
		{
			return new AttributeValue(AttributeValue.TypeCode.String);
		}
	}
}
