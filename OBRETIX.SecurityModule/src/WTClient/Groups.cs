namespace OBRETIX.SecurityModule.WTClient
{
	using WT.Configurator.Tools;

	/// <summary>
	/// Settings tree node for groups; it is a leaf and shows the resource name.
	/// </summary>
	public class Groups : ClientModule
	{
		public Groups(IClientModule owner)
			: base(owner)
		{
		}

		#region IClientModule

		/// <summary>
		/// Can this object have children?
		/// </summary>
		public override bool CanHaveChildern
		{
			get { return false; }
		}

		/// <summary>
		/// Gets object name
		/// </summary>
		public override string Name
		{
			get { return Properties.Resources.Groups; }
		}

		/// <summary>
		/// Gets object name for show in tree
		/// </summary>
		public override string NameForShow
		{
			get { return this.Name; }
		}

		#endregion
	}
}
