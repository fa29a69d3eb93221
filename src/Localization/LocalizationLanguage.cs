namespace NordeTix.Localization
{
	/// <summary>
	/// Named like UnityEngine.SystemLanguage so the device language can be matched by name.
	/// </summary>
	public enum LocalizationLanguage
	{
		English
	}
}
