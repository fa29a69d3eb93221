/*
 * Holds the current language, loads that language's strings from a text resource into a
 * key-to-text map, and pushes language changes to every registered text and image controller. Line
 * n of the resource is the text for the LocalizationKey whose value is n. SetLanguage reloads the
 * map and then tells each controller to update. The lists and the map exist only after OnCreate
 * has run Initialize, so Register and Unregister depend on that.
 */
namespace NordeTix.Localization
{
	using System.Collections.Generic;
	using Logic;

	using UnityEngine;

	[ExecuteInEditMode]
	public class LocalizationManager : JuicyManager<LocalizationManager>
	{
		private const string TAG = "LocalizationManager";

		[SerializeField]
		private LocalizationLanguage localizationLanguage;

		[SerializeField]
		private Font defaultFont;

		[SerializeField]
		private List<LocalizationData> localizationDataList;

		/// <summary>
		/// These are the enabled controllers that must be told when the language changes.
		/// </summary>
		private List<LocalizationController> localizationControllers;
		private List<LocalizationImageController> localizationImageControllers;

		private Dictionary<LocalizationKey, string> localizationKeyToTextMap;

		/// <summary>
		/// A fallback object reused for every language missing from localizationDataList; its
		/// fields are overwritten on each such lookup.
		/// </summary>
		private LocalizationData localizationData;

		/// <summary>
		/// Set by Initialize, so that OnValidate reloads the language only once the controller
		/// lists exist.
		/// </summary>
		private bool initialized = false;

		public override void OnCreate()
		{
			base.OnCreate();

			this.Initialize();
			this.PopulateLanguageMap(this.localizationLanguage);
		}

		void OnValidate()
		{
			// Unity runs OnValidate when serialized values change in the editor. The map and the
			// fallback data are recreated here, then the language is fully reapplied if the
			// manager is already initialized.
			this.localizationKeyToTextMap = new Dictionary<LocalizationKey, string>();
			this.localizationData = new LocalizationData();

			if (this.initialized)
			{
				this.SetLanguage(this.localizationLanguage);
			}
		}

		private void Initialize()
		{
			this.localizationData = new LocalizationData();
			this.localizationControllers = new List<LocalizationController>();
			this.localizationImageControllers = new List<LocalizationImageController>();
			this.localizationKeyToTextMap = new Dictionary<LocalizationKey, string>();

			this.initialized = true;
		}

		private void PopulateLanguageMap(LocalizationLanguage localizationLanguage)
		{
			this.localizationKeyToTextMap.Clear();

			// The resource name is the enum member's name, under Localization/Languages in a
			// Resources folder.
			string filePath = string.Format("Localization/Languages/{0}", localizationLanguage.ToString());
			TextAsset textAsset = Resources.Load(filePath) as TextAsset;
			string[] textLines = textAsset.text.Split('\n');

			int localizationKeysCount = System.Enum.GetValues(typeof(LocalizationKey)).Length;
			// Keys map to lines by numeric value, so the file must have at least as many lines as
			// the enum has members, in the same order; otherwise textLines[i] throws.
			for (int i = 0; i < localizationKeysCount; i++)
			{
				LocalizationKey localizationKey = (LocalizationKey)i;
				this.localizationKeyToTextMap.Add(localizationKey, textLines[i]);
			}
		}

		public void Register(LocalizationController localizationController)
		{
			if (this.localizationControllers.Contains(localizationController))
			{
				return;
			}

			// Refreshing before adding fills the text with the current language immediately.
			localizationController.Refresh();
			this.localizationControllers.Add(localizationController);
		}

		public void Register(LocalizationImageController localizationImageController)
		{
			if (this.localizationImageControllers.Contains(localizationImageController))
			{
				return;
			}

			localizationImageController.SetLanguage(this.localizationLanguage);
			this.localizationImageControllers.Add(localizationImageController);
		}

		public void Unregister(LocalizationController localizationController)
		{
			this.localizationControllers.Remove(localizationController);
		}

		public void Unregister(LocalizationImageController localizationImageController)
		{
			this.localizationImageControllers.Remove(localizationImageController);
		}

		public LocalizationData GetLocalizationData(LocalizationLanguage localizationLanguage)
		{
			// Returns the configured entry for the language. If there is none, the shared
			// localizationData is filled with defaultFont and returned, so the same object is
			// reused for every unlisted language.
			foreach (LocalizationData localizationData in this.localizationDataList)
			{
				if (localizationData.localizationLanguage == localizationLanguage)
				{
					return localizationData;
				}
			}

			this.localizationData.localizationLanguage = localizationLanguage;
			this.localizationData.font = this.defaultFont;

			return this.localizationData;
		}

		public LocalizationLanguage GetCurrentLanguage()
		{
			return this.localizationLanguage;
		}

		public string GetText(LocalizationKey key)
		{
			string text;
			if (this.localizationKeyToTextMap.TryGetValue(key, out text))
			{
				// Stored lines encode line breaks as a backslash followed by n; these become real
				// newlines here. A missing key gives "NO DATA".
				return text.Replace("\\n", "\n");
			}

			return "NO DATA";
		}

		public void SetLanguage(LocalizationLanguage localizationLanguage)
		{
			LocalizationData localizationData = this.GetLocalizationData(localizationLanguage);

			this.localizationLanguage = localizationLanguage;

			// The map must be reloaded before the controllers are notified, because each text
			// controller's refresh reads its string from this map.
			this.PopulateLanguageMap(localizationLanguage);

			foreach (LocalizationController localizationController in this.localizationControllers)
			{
				localizationController.SetLanguage(localizationData.localizationLanguage);
			}

			foreach (LocalizationImageController localizationImageController in this.localizationImageControllers)
			{
				localizationImageController.SetLanguage(localizationData.localizationLanguage);
			}
		}

		public void TrySetSystemLanguage(LocalizationLanguage defaultLanguage)
		{
			LocalizationLanguage languageToSet;
			string systemLanguageString = Application.systemLanguage.ToString();
			// The name of Application.systemLanguage is compared with the LocalizationLanguage
			// member names, so a language is chosen only when a member is spelled exactly the
			// same; otherwise defaultLanguage is used.
			if (System.Enum.IsDefined(typeof(LocalizationLanguage), systemLanguageString))
			{
				languageToSet = (LocalizationLanguage)System.Enum.Parse(typeof(LocalizationLanguage), systemLanguageString);
			}
			else
			{
				languageToSet = defaultLanguage;
			}

			this.SetLanguage(languageToSet);
		}
	}
}
