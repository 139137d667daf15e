namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
	/// <summary>
	/// 表示属性窗口包含的属性单
	/// </summary>
	public class ObjectTabData {
		/// <summary>
		/// 获取属性单名称
		/// </summary>
		public string TabName { get; private set; }

		/// <summary>
		/// 获取属性单的内容对象
		/// </summary>
		public object TabObject { get; private set; }

		/// <summary>
		/// 创建一个ObjectTabData的新实例
		/// </summary>
		internal ObjectTabData(string name, object obj) {
			// Both values are set only here and are read-only to callers.
			this.TabName = name;
			this.TabObject = obj;
		}
	}
}
