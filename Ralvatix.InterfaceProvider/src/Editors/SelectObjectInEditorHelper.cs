namespace Ralvatix.InterfaceProvider.Editors
{
    /// <summary>
    /// Вспомогательный класс, позволяющий выбрать объект во всех открытых
    /// редакторах, поддерживающих выбор объектов.
    /// </summary>
    public class SelectObjectInEditorHelper
    {
        #region SelectObject member
        /// <summary>
        /// Метод позволяющий выбрать объект в окне редактора.
        /// </summary>
        /// <param name="obj">Объект который надо выбрать.</param>
        public static void SelectObject(object obj)
        {
            // A null object or a missing EditorManager makes this a no-op.
            if(obj == null)
            {
                return;
            }
            
			EditorManager editorManger = Shell.Instance.EditorManager;
			
			if(editorManger == null)
            {
			    return;
            }

			foreach(Interfaces.IWnd wnd in editorManger.Editors)
			{
				if(wnd == null)
                {
				    continue;
                }
				
				if(wnd.Editor == null)
                {
				    continue;
                }
					
				// Editors that do not implement IEditorWithSelect are skipped; every one that does
				// receives the same object.
				IEditorWithSelect edSel = wnd.Editor as IEditorWithSelect;
				
				if(edSel != null)
				    edSel.SelectObject(obj);
			}        
        }
        #endregion
    }
}
