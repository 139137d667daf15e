using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ralvatix.Tools.Security.TerminalManaging
{
	/// <summary>
	/// Specifies the buttons that are displayed on a remote message box.
	/// </summary>
	public enum RemoteMessageBoxButtons
	{
		/// <summary>
		/// The message box displays an OK button.
		/// </summary>
		Ok,
		/// <summary>
		/// The message box displays OK and Cancel buttons.
		/// </summary>
		OkCancel = 0x1,
		/// <summary>
		/// The message box displays Abort, Retry, and Ignore buttons.
		/// </summary>
		AbortRetryIgnore = 0x2,
		/// <summary>
		/// The message box displays Yes, No, and Cancel buttons.
		/// </summary>
		YesNoCancel = 0x3,
		/// <summary>
		/// The message box displays Yes and No buttons.
		/// </summary>
		YesNo = 0x4,
		/// <summary>
		/// The message box displays Retry and Cancel buttons.
		/// </summary>
		RetryCancel = 0x5
	}

	/// <summary>
	/// Specifies constants defining which button acts as the default button on a remote message box.
	/// </summary>
	public enum RemoteMessageBoxDefaultButton
	{
		/// <summary>
		/// The first button on the message box is the default button. 
		/// </summary>
		Button1,
		/// <summary>
		/// The second button on the message box is the default button.
		/// </summary>
		Button2 = 0x100,
		/// <summary>
		/// The third button on the message box is the default button.
		/// </summary>
		Button3 = 0x200
	}

	/// <summary>
	/// Specifies constants defining which information to display on a message box.
	/// </summary>
	public enum RemoteMessageBoxIcon
	{
		/// <summary>
		/// The message box does not contain a symbol.
		/// </summary>
		None,
		/// <summary>
		/// The message box contains a symbol consisting of a white X in a circle with a red background.
		/// </summary>
		Hand = 0x10,
		/// <summary>
		/// The message box contains a symbol consisting of a question mark in a circle. 
		///	The question mark message icon is no longer recommended because it does not clearly
		///	represent a specific type of message and because the phrasing of a message as a question
		///	could apply to any message type. In addition, users can confuse the message symbol question
		///	mark with Help information. Therefore, do not use this question mark message symbol in your
		///	message boxes.
		/// </summary>
		Question = 0x20,
		/// <summary>
		/// The message box contains a symbol consisting of an exclamation point in a triangle 
		///	with a yellow background.
		/// </summary>
		Exclamation = 0x30,
		/// <summary>
		/// The message box contains a symbol consisting of a lowercase letter i in a circle.
		/// </summary>
		Asterisk = 0x40,
		/// <summary>
		/// The message box contains a symbol consisting of an exclamation point in a triangle 
		///	with a yellow background.
		/// </summary>
		Warning = Exclamation,
		/// <summary>
		/// The message box contains a symbol consisting of a white X in a circle with a red background.
		/// </summary>
		Error = Hand,
		/// <summary>
		/// The message box contains a symbol consisting of a lowercase letter i in a circle.
		/// </summary>
		Information = Asterisk,
		/// <summary>
		/// The message box contains a symbol consisting of a white X in a circle with a red background.
		/// </summary>
		Stop = Hand
	}

	/// <summary>
	/// Defines a set of flags that denote the reading order and right-to-left display properties
	/// for the text in a message box.
	/// </summary>
	[Flags]
	public enum RemoteMessageBoxOptions
	{
		/// <summary>
		/// No option bits set. The other members each occupy their own bit and match the Win32 MB_
		/// constants, so they combine with OR. For example, SetForeground | TopMost is 0x10000 +
		/// 0x40000 = 0x50000. These bits sit above the button, icon and default-button ranges, so
		/// all four enums can be OR-ed into one style word without overlap. YesNo | Question |
		/// Button2 gives 0x4 | 0x20 | 0x100 = 0x124.
		/// </summary>
		None = 0x00000,
		/// <summary>
		/// The message box text is right-aligned.
		/// </summary>
		RightAligned = 0x80000,
		/// <summary>
		/// The message box text is displayed with right to left reading order.
		/// </summary>
		RtlReading = 0x100000,
		/// <summary>
		/// The message box appears in the foreground.
		/// </summary>
		SetForeground = 0x00010000,
		/// <summary>
		/// The message box is created with the MB_TOPMOST flag set.
		/// </summary>
		TopMost = 0x00040000
	}

	/// <summary>
	/// Specifies the return values of a remote message box.
	/// </summary>
	public enum RemoteMessageBoxResult
	{
		/// <summary>
		/// No answer was returned.
		/// </summary>
		None = 0,

		/// <summary>
		/// The dialog box return value is OK (usually sent from a button labeled OK).
		/// </summary>
		Ok = 1,
		/// <summary>
		/// The dialog box return value is Cancel (usually sent from a button labeled Cancel).
		/// </summary>
		Cancel,
		/// <summary>
		/// The dialog box return value is Abort (usually sent from a button labeled Abort).
		/// </summary>
		Abort,
		/// <summary>
		/// The dialog box return value is Retry (usually sent from a button labeled Retry).
		/// </summary>
		Retry,
		/// <summary>
		/// The dialog box return value is Ignore (usually sent from a button labeled Ignore).
		/// </summary>
		Ignore,
		/// <summary>
		/// The dialog box return value is Yes (usually sent from a button labeled Yes).
		/// </summary>
		Yes,
		/// <summary>
		/// The dialog box return value is No (usually sent from a button labeled No).
		/// </summary>
		No,
		/// <summary>
		/// Cancel through No count on implicitly from Ok = 1, giving 2 to 7. Timeout is not a
		/// button. It matches IDTIMEOUT, returned when the box closes by timeout before any reply.
		/// Its value is set far above the button results so the two can never collide.
		/// </summary>
		Timeout = 32000,
		/// <summary>
		/// Matches IDASYNC, returned when the call does not wait for the user's answer. No button
		/// result is available in that case.
		/// </summary>
		Asynchronous = 32001
	}
}
