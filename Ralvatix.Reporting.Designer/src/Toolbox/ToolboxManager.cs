using System.Drawing;
using System.Drawing.Design;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	/// <summary>
	/// Static registry shared by the whole process. GetToolbox hands out the live collection, so
	/// only tabs registered before InitializeToolbox get shown.
	/// </summary>
	class ToolboxManager
	{
		static readonly ToolboxTabCollection m_toolboxTabs = new ToolboxTabCollection();
		
		static ToolboxItem CreatePointer()
		{
			return new ToolboxItem { DisplayName = "Указатель", Bitmap = LR.GetIcon("arrow.ico").ToBitmap() };
		}

		/// <summary>
		///  Получить панель инструментов.
		/// </summary>
		/// <returns> Панель инструментов</returns>
		public static ToolboxTabCollection GetToolbox() 
		{ 
			return m_toolboxTabs; 
		}

		/// <summary>
		/// Зарегистрировать набор инструментов.
		/// </summary>
		/// <param name="name"> Идентификатор набора инструментов.</param>
		/// <param name="displayName"> Название набора инструментов.</param>
		/// <param name="toolboxItems"> Набор элементов инструментов.</param>
		public static void RegisterToolboxTab(string name, string displayName, ToolboxItemCollection toolboxItems)
		{
			var toolboxTab = new ToolboxTab(name, displayName);
			// The pointer goes first, so index 0 of every tab is the pointer. Toolbox treats that
			// index as "no tool".
			toolboxTab.TabToolItems.Add(CreatePointer());
			// A null collection throws here, after the tab has been built but before it is added.
			// Duplicate names are not checked.
			toolboxTab.TabToolItems.AddRange(toolboxItems);
			m_toolboxTabs.Add(toolboxTab);
		}
	}
}
