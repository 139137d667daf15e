/*
 * Holds serializable metadata for a primitive type and its command bar as plain public fields.
 * Each type has an Empty instance built by a private constructor, and IsEmpty checks fields
 * instead of comparing against Empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine
{
	[Serializable]
	public class PrimitiveDescriptor
	{
		public static readonly PrimitiveDescriptor Empty = new PrimitiveDescriptor("", null, Guid.Empty, null);

		private PrimitiveDescriptor(string name, Type type, Guid id, Icon icon)
		{
			this.type = type;
			this.id = id;
			this.icon = icon;
			this.name = name;
			this.text = "";
			this.tooltip = "";
			this.description = "";
			this.buttonStyle = ToolBarButtonStyle.PushButton;
			this.isMenuItem = false;
			this.commandBar = CommandBarDescriptor.Empty;
		}

		/// <summary>
		/// The public constructor leaves every field at its default, so commandBar is a zero-id
		/// struct that reports IsEmpty.
		/// </summary>
		public PrimitiveDescriptor() {
		}

		/// <summary>
		/// A descriptor counts as empty when it has no type or a zero id, so one with a type but a
		/// zero id is still empty.
		/// </summary>
		public bool IsEmpty { get { return this.type == null || System.Guid.Empty == this.id; } }

		public Guid id;
		public string idAsString;
		public Icon icon;
		public Type type;
		public string name;
		public string text;
		public string tooltip;
		public string description;
		public ToolBarButtonStyle buttonStyle;
		public bool isMenuItem;
		/// <summary>
		/// The load callback is left out of serialization and is null after deserializing.
		/// </summary>
		[NonSerialized]
		public LoadPrimitiveCallback loadCallback;
		public CommandBarDescriptor commandBar;
	}

	[Serializable]
	public struct CommandBarDescriptor
	{
		public static readonly CommandBarDescriptor Empty = new CommandBarDescriptor(Guid.Empty, "");

		private CommandBarDescriptor(Guid id, string name)
		{
			this.id = id;
			this.name = name;
			this.description = "";
			this.isRadio = false;
		}

		public bool IsEmpty { get { return System.Guid.Empty == this.id; } }

		public Guid id;
		public string name;
		public string description;
		public bool isRadio;
	}
}
