namespace Ralvatix.TDS.Tools.Verification
{
	/// <summary>
	/// Инормация о теге, подлежащем удалению
	/// </summary>
	public class TagToDelete
	{
		/// <summary>
		/// Признак отмеченности узла (для ручной корректировки)
		/// </summary>
		public bool Checked = true;

		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="name">Имя тега</param>
		/// <param name="userName">Имя пользователя</param>
		/// <param name="groupName">Имя группы тегов</param>
		public TagToDelete(string name, string userName, string groupName)
		{
			// The three names are stored as given; a null value is kept without a check.
			Name = name;
			UserName = userName;
			GroupName = groupName;
		}

		/// <summary>
		/// Имя тега
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Имя пользователя
		/// </summary>
		public readonly string UserName;

		/// <summary>
		/// Имя группы тегов
		/// </summary>
		public readonly string GroupName;
	}
}
