/*
 * A serializable pair tying one LocalizationLanguage to the Font used to display it.
 */
namespace NordeTix.Localization
{
	using System;
	using UnityEngine;

	[Serializable]
	public class LocalizationData
	{
		public LocalizationLanguage localizationLanguage;
		
		public Font font;
	}
}
