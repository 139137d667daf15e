namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Группа привязок перьев, передаваемая клиенту.
	/// </summary>
	[Serializable]
	public class BindingsGroupInfo
	{
		public BindingsGroupInfo()
		{
			BindingsForPen = new List<BindingForPenInfo>();
		}

		/// <summary>
		/// Идентификатор группы.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Имя группы.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Привязки группы.
		/// </summary>
		public List<BindingForPenInfo> BindingsForPen { get; set; }
	}

	/// <summary>
	/// Привязка пера к источнику.
	/// </summary>
	[Serializable]
	public class BindingForPenInfo
	{
		/// <summary>
		/// Идентификатор привязки.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Имя привязки.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Имя пера.
		/// </summary>
		public string PenName { get; set; }
	}
}
