using System;
using System.Drawing;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Represents something that can be done on object.
	/// </summary>
	/// <remarks>family may have more than one verb one ==> "Remove Family", "Add Family", Move Family".</remarks>
	[Serializable]
	public class Verb
	{
        /// <summary>
		/// Verb ID
        /// </summary>
		private readonly Guid m_Id;

		/// <summary>
        /// Called to show the verb in the user interface.
        /// </summary>
		private readonly string m_name;

        /// <summary>
        /// Called to display a description of the verb for something like tooltips in the user interface.
        /// </summary>
		private readonly string m_description;

        /// <summary>
        /// Verb icon.
        /// </summary>
		private readonly Icon m_icon;

        /// <summary>
        /// Represents something that is done to an object.
        /// </summary>
        /// <remarks>family may have more than one verb one ==> "Remove Family", "Add Family", Move Family"</remarks>
        /// <param name="id">Verb ID.</param>
        /// <param name="name">Called to show the verb in the user interface.</param>
        /// <param name="description">Called to display a description of the verb for something like tooltips in the user interface.</param>
        /// <param name="icon">Verb icon</param>
		public Verb(Guid id, string name, string description, Icon icon)
		{
			// No argument is checked. The icon is held by reference and is never disposed by the
			// verb.
			m_Id = id;
			m_name = name;
			m_description = description;
			m_icon = icon;
		}

		/// <summary>
		/// A verb shown without an icon.
		/// </summary>
		public Verb(Guid id, string name, string description)
			: this(id, name, description, null)
		{
		}

        /// <summary>
        /// Gets the verb ID.
        /// </summary>
        /// <value>The verb ID.</value>
		public Guid Id
		{
			// Verb does not override Equals, so two verbs with the same Id are still different
			// objects under default equality.
			get { return m_Id; }
		}

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
		public string Name
		{
			get { return m_name; }
		}

        /// <summary>
        /// Gets the description of the verb.
        /// </summary>
        /// <value>The verb description.</value>
		public string Description
		{
			get { return m_description; }
		}

        /// <summary>
        /// Gets the icon of the verb.
        /// </summary>
        /// <value>The verb icon.</value>
		public Icon Icon
		{
			get { return m_icon; }
		}
	}
}
