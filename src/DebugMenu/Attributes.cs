/*
 * Attributes that mark classes, buttons and toggles for the debug menu, each holding a display
 * name in the shared base field.
 */
using System;

namespace NordeTix.DebugMenu
{
	public class DebugBaseAttribute : Attribute 
	{
		public string name;

		public DebugBaseAttribute(string name)
		{
			this.name = name;
		}
	}

	public class DebugButtonAttribute : DebugBaseAttribute
	{
		public DebugButtonAttribute(string name) : base(name) {}
	}

	public class DebugToggleAttribute : DebugBaseAttribute
	{
		public DebugToggleAttribute(string name) : base(name) {}
	}

	public class DebugClassAttribute : DebugBaseAttribute
	{
		public DebugClassAttribute(string name) : base(name) {}
	}
}
