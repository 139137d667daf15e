namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Шаблон исполняемого метода
	/// </summary>
	public delegate void RunProcFunc();
}
