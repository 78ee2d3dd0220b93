/*
 * Lets a method be tagged once with a button mode, which defaults to always enabled.
 */
using System;

namespace EasyButtons
{

	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class ButtonAttribute : Attribute
	{
		public ButtonMode mode;

		public ButtonAttribute(ButtonMode mode = ButtonMode.AlwaysEnabled)
		{
			this.mode = mode;
		}
	}


}
