/*
 * Holds reflection results for the debug menu: each class marked with DebugClassAttribute gets an
 * instance plus lists of its button and toggle methods with their attributes. The class struct
 * creates that instance itself when constructed, and the button and toggle entries hold only the
 * MethodInfo to invoke on it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NordeTix.DebugMenu
{
	public struct DebugClassReflectionData
	{
		public object instance;
		public Type type;
		public DebugClassAttribute attribute;

		public DebugClassReflectionData(Type type, DebugClassAttribute attribute)
		{
			// Activator.CreateInstance needs a public parameterless constructor and throws
			// MissingMethodException when there is none.
			this.instance = Activator.CreateInstance(type);
			this.type = type;
			this.attribute = attribute;
		}
	}

	public struct DebugButtonReflectionData
	{
		public DebugButtonAttribute attribute;
		public MethodInfo methodInfo;

		public DebugButtonReflectionData(DebugButtonAttribute attribute, MethodInfo methodInfo)
		{
			this.attribute = attribute;
			this.methodInfo = methodInfo;
		}
	}

	public struct DebugToggleReflectionData
	{
		public DebugToggleAttribute attribute;
		public MethodInfo methodInfo;

		public DebugToggleReflectionData(DebugToggleAttribute attribute, MethodInfo methodInfo)
		{
			this.attribute = attribute;
			this.methodInfo = methodInfo;
		}
	}

	public struct DebugReflectionData
	{
		public DebugClassReflectionData debugClassReflectionData;
		public List<DebugButtonReflectionData> debugButtonReflectionData;
		public List<DebugToggleReflectionData> debugToggleReflectionData;

		/// <summary>
		/// Both lists are created here so callers can Add straight away;
		/// default(DebugReflectionData) leaves them null.
		/// </summary>
		public DebugReflectionData(DebugClassReflectionData debugClassReflectionData)
		{
			this.debugClassReflectionData = debugClassReflectionData;
			debugButtonReflectionData = new List<DebugButtonReflectionData>();
			debugToggleReflectionData = new List<DebugToggleReflectionData>();
		}
	}
}
