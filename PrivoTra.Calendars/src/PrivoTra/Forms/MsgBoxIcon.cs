using System;

namespace PrivoTra.Forms
{
	/// <summary>
	/// Specifies the Icon displayed in a message box. This enumeration has the Flags attribute, which allows a bitwise combination of its member values.
	/// </summary>
	/// <filterpriority>2</filterpriority>
	[Flags]
	public enum MsgBoxIcon
	{
		/// <summary>
		/// The message box contains no symbols.
		/// </summary>
		None = 0,
		/// <summary>
		/// The message box contains a symbol consisting of a white X in a circle with a red background. 
		/// </summary>
		Stop = 16,
		/// <summary>
		/// The message box contains a symbol consisting of a question mark in a circle.
		/// </summary>
		Question = 32,
		/// <summary>
		///The message box contains a symbol consisting of an exclamation point in a triangle with a yellow background. 
		/// </summary>
		Exclamation = 48,
		/// <summary>
		/// The message box contains a symbol consisting of a lowercase letter i in a circle.
		/// </summary>
		Asterisk = 64
	}
}
