/*
 * Returns one shared bold label style; each call recolours that same GUIStyle, so earlier holders
 * of it see the new colour.
 */
namespace NordeTix.UberShader
{
	using UnityEngine;

	public static class GUIStyles
	{
		private static GUIStyle labelHeaderStyle = new GUIStyle();

		public static GUIStyle GetLabelHeaderStyle(Color color)
		{
			labelHeaderStyle.fontStyle = FontStyle.Bold;
			labelHeaderStyle.normal.textColor = color;

			return labelHeaderStyle;
		}
	}
}
