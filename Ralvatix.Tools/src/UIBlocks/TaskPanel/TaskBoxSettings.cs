/*
 * Holds the mutable layout and theme values that the task panel and its task boxes read on each
 * layout, hit test and paint; no setter checks its value.
 */
namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
	public class TaskBoxSettings
	{
		/// <summary>
		/// The integer copy sets hit testing, the chevron and the collapsed height
		/// (TaskBoxPaddingTop + 18 = 21), while the float copy sizes the painted header, so both
		/// must be changed together.
		/// </summary>
		private int _heightHiderI = 18;
		private float _heightHiderF = 18;
		private ThemeStyle _themeStyle = ThemeStyle.Metallic;
		/// <summary>
		/// The panel subtracts this twice from its client width, so a 200-pixel client gives
		/// 192-pixel boxes.
		/// </summary>
		private int _taskBoxPaddingLeft = 4;
		private int _taskBoxPaddingRight = 4;
		private int _taskBoxPaddingTop = 3;
		private int _taskBoxHostControlPaddingLeft = 3;
		private int _taskBoxHostControlPaddingTop = 3;

		public int HeightHiderI
		{
			get => _heightHiderI;
			set => _heightHiderI = value;
		}


		public float HeightHiderF
		{
			get => _heightHiderF;
			set => _heightHiderF = value;
		}

		public ThemeStyle ThemeStyle
		{
			get => _themeStyle;
			set => _themeStyle = value;
		}

		public int TaskBoxPaddingLeft
		{
			get => _taskBoxPaddingLeft;
			set => _taskBoxPaddingLeft = value;
		}

		public int TaskBoxPaddingRight
		{
			get => _taskBoxPaddingRight;
			set => _taskBoxPaddingRight = value;
		}

		public int TaskBoxPaddingTop
		{
			get => _taskBoxPaddingTop;
			set => _taskBoxPaddingTop = value;
		}

		public int TaskBoxHostControlPaddingLeft
		{
			get => _taskBoxHostControlPaddingLeft;
			set => _taskBoxHostControlPaddingLeft = value;
		}

		public int TaskBoxHostControlPaddingTop
		{
			get => _taskBoxHostControlPaddingTop;
			set => _taskBoxHostControlPaddingTop = value;
		}
	}
}
