using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System.Globalization;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Указатель на представление, котому владеет <see cref="ITaggedObjectTreeNode"/>.
    /// Считается что данный указатель является производным от указателя на элемент дерева <see cref="ObjectTreeNodeLocator"/>.
	/// </summary>
	[Serializable]
	[ValidLocatorContext(typeof(ObjectTreeNode))]
	public class PresentationLocator : Locator, IObjectTreeNodeLocator
	{
		/// <summary>
		/// Имя представления
		/// </summary>
		private readonly string m_presentationName;

		/// <summary>
		/// Локатор на элемент дерева, которому владеет данное представление.
		/// </summary>
		private ObjectTreeNodeLocator m_objectLocator;

		#region Конструкторы

        /// <summary>
        /// Конструктор заполняет необходимые поля данными, используется в фабричном методе.
        /// </summary>
        /// <param name="presentationToLocate">Представление для которого создаться указатель</param>
        /// <param name="context">Контекст указателя, может быть null, если создается абсолютный указатель</param>
		/// <param name="pathType">Тип создаваемого указателя (Абсолютный или относительный) </param>
        protected PresentationLocator(IPresentation presentationToLocate, object context,
            PathType pathType) :
            base(pathType)
        {
	        if (presentationToLocate == null)
                throw new ArgumentNullException("presentationToLocate",
					Strings.ArgumentNull);

            if (presentationToLocate.Owner == null)
                throw new ArgumentException(Strings.Presentation_not_in_object,
					"presentationToLocate");

            if (presentationToLocate.Owner.Owner == null)
                throw new ArgumentException(Strings.TaggedObject_not_in_tree_node,
					"presentationToLocate");

            m_presentationName = presentationToLocate.Name;

            // The presentation is located through a locator to the tree node that owns its tagged
            // object, with the same context and path type.
            m_objectLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)presentationToLocate.Owner.Owner,
                context, pathType);
        }

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
		/// <param name="info">Информация для десериализации</param>
		/// <param name="context">Контекст десериализации</param>
        protected PresentationLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info", Strings.ArgumentNull);

			m_presentationName = info.GetString("PresentationName");
			m_objectLocator = (ObjectTreeNodeLocator) info.GetValue("ObjectLocator", typeof (ObjectTreeNodeLocator));
		}

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="deserializer">Сериализатор из которого происходит чтение</param>
        protected PresentationLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            int ver = deserializer.ReadInt32();

            if (ver == 1)
            {
                m_presentationName = deserializer.ReadString();
                // A flag comes before the inner locator because it can be null; it mirrors the
                // flag written by Serialize.
                if (deserializer.ReadBoolean())
                    m_objectLocator =
                       (ObjectTreeNodeLocator)deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
            }
            else
                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture,
                    Strings.UnknownSerializeVersion, ver));
        }

        /// <summary>
        /// Читает (десериализует) экземпляр
        /// </summary>
        /// <param name="deserializer">Сериализатор из которого происходит чтение</param>
        /// <returns>Восстановленный объект</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new PresentationLocator(deserializer);
        }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Сериализует необходимые данные.
		/// </summary>
		/// <param name="info">Информация сериализации</param>
		/// <param name="context">Контекст сериализации</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info,
			StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

			base.GetObjectData(info, context);

			info.AddValue("PresentationName", m_presentationName);
			info.AddValue("ObjectLocator", m_objectLocator);
		}

        /// <summary>
        /// Сериализуем объект в бинарном Ralvatix формате
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);

            // The format version is written after the base data; the reader accepts only 1.
            serializer.Write(Convert.ToInt32(1));

            serializer.Write(m_presentationName);

            // A presence flag is written so that a null inner locator can be restored.
            serializer.Write(m_objectLocator != null);

            if (m_objectLocator != null)
                serializer.Write(m_objectLocator);
        }
        #endregion

    #region ICustomSerializable Members

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Overrides of Locator
		public override Type ValidContextType
		{
			get { return ValidContextTypeForThisType; }
		}

		#endregion

		#region Overrides of Locator

		public static Type ValidContextTypeForThisType
		{
			get { return typeof (ObjectTreeNode); }
		}

		#endregion

		#region Properties

		public string PresentationName
		{
			get { return m_presentationName; }
		}
		#endregion 

		#region Static methods

		public static PresentationLocator Create(IPresentation presentationToLocate, object context, PathType pathType)
		{
			PresentationLocator locator = new PresentationLocator(presentationToLocate, context, pathType);

			// The constructor already built the node locator; this runs the base Initialize for
			// the presentation itself.
			locator.Initialize(presentationToLocate, context, pathType);

			return locator;
		}
		#endregion 

		public ObjectTreeNodeLocator BaseLocator
		{
			get { return m_objectLocator; }
		}

        #region Misc
        public static PathType GetPreferredPathType(IProjectItemBoundObject target, object context)
        {
            if (target == null)
                throw new ArgumentNullException("target", Strings.ArgumentNull);

            if (target.Owner == null)
                throw new ArgumentException(Strings.Tag_owner_is_null, "target");

            // The target's owner's owner is the tree node that the path type is decided for.
            return ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode) target.Owner.Owner, context);
        }

        public static bool IsPathTypeSupported(IProjectItemBoundObject target, object context, PathType pathType)
        {
            if (target == null)
                throw new ArgumentNullException("target", Strings.ArgumentNull);

            if (target.Owner == null)
                throw new ArgumentException(Strings.Tag_owner_is_null, "target");

            return ObjectTreeNodeLocator.IsPathTypeSupported((ObjectTreeNode) target.Owner.Owner, context, pathType);
        }
        #endregion
        #region Implementation of IObjectLocator

        /// <summary>
        /// Устанавливает id проекта (Работает только для абсолютного указателя, иначе ничего не делает)
        /// </summary>
        /// <param name="id">Новый id проекта</param>
        /// <returns>Указатель с новым id проекта</returns>
		public IObjectTreeNodeLocator SetProjectItemId(Guid id)
		{
		    if (PathType != PathType.Absolute)
		        return this;

			PresentationLocator locator = (PresentationLocator)Clone();
			// The project item id is stored only in the node locator, so a new node locator
			// replaces it in the clone.
			locator.m_objectLocator = (ObjectTreeNodeLocator)locator.m_objectLocator.SetProjectItemId(id);
			return locator;
		}

		public override bool Equals(object obj)
		{
            if (!base.Equals(obj))
				return false;

			PresentationLocator locator = (PresentationLocator) obj;
			return m_presentationName.Equals(locator.m_presentationName)
				&& m_objectLocator.Equals(locator.m_objectLocator); 
		}

		public override int GetHashCode()
		{
			int hashCode = base.GetHashCode();
			return hashCode ^ m_presentationName.GetHashCode() ^ m_objectLocator.GetHashCode();
		}

		public override Type GetObjectType(object context)
		{
			return typeof (IPresentation);
		}
		#endregion

		#region Overrides of Locator
		protected override object FindAbsolute(object context)
		{
			// Absolute and relative lookups share this path; the inner node locator handles its
			// own path type.
			ObjectTreeNode curNode = (ObjectTreeNode)m_objectLocator.Find(context);

			if (curNode == null)
				return null;

			ITaggedObjectTreeNode curTaggedNode = curNode as ITaggedObjectTreeNode;

			// Only tagged nodes with a stored object have presentations.
			if (curTaggedNode == null || curTaggedNode.StoredObject == null)
				return null;

			return curTaggedNode.StoredObject.Presentations[m_presentationName];
		}

		protected override object FindRelative(object context)
		{
            return FindAbsolute(context);
		}

	    /// <summary>
	    /// Конвертация относительного указателя в абсолютный
	    /// заранее подразумевается что указатель является относительным
	    /// </summary>
	    /// <param name="locatedEntity">Объект найденный указателем</param>
	    protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
	    {
		    return Create((IPresentation) locatedEntity, context, PathType.Absolute);
	    }

	    /// <summary>
	    /// Конвертация абсолютного указателя в относительный
	    /// заранее подразумевается что указатель является абсолютным
	    /// </summary>
	    /// <param name="locatedEntity">Объект найденный указателем</param>
	    protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
	    {
		    return Create((IPresentation) locatedEntity, context, PathType.Relative);
	    }

	    /// <summary>
	    /// Получить путь в виде строки по объекту
	    /// </summary>
	    /// <param name="locatedEntity">
	    /// Объект из которого получается строковое представление пути
	    /// </param>
	    /// <param name="context">
	    /// Контекст указателя, если указатель является относительным 
	    /// </param>
	    public override string GetHintPathFromItem(object locatedEntity, object context)
	    {
		    IPresentation presentation = (IPresentation)locatedEntity;

            // For example, item P, node A.B and presentation View give "P.A.B[View]".
            return string.Format(CultureInfo.InvariantCulture, 
                "{0}{1}{2}[{3}]",
			    presentation.ProjectItem.Name,
			    '.',
			    ((ObjectTreeNode)presentation.Owner.Owner).FullName,
			    presentation.Name);
	    }


        public override string GetNameForScript(object context)
        {
            string validName = m_presentationName;
            // Every run of whitespace becomes one underscore, so "My  view" gives "My_view".
            Regex regEx = new Regex(@"\s+");
            string result = regEx.Replace(validName, "_");
            return result;
        }

        public override string GetName(object context)
        {
            return m_presentationName;
        }
		#endregion
	}
}
