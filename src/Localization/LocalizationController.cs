/*
 * Keeps a UI Text showing the string for one LocalizationKey, which it fetches from the
 * LocalizationManager it registers with while enabled. Refresh rebuilds the text in a fixed order:
 * look up the string, optionally uppercase it, wrap it in injectText, then reapply any stored
 * format parameters. SetLanguage switches the font for the new language and then refreshes.
 */
namespace NordeTix.Localization
{
	using System.Text.RegularExpressions;
	using Logic;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Text))]
	[ExecuteInEditMode]
	public class LocalizationController : MonoBehaviour
	{
		private const string TAG = "LocalizationController";

		[SerializeField]
		private Text text;

		[SerializeField]
		private LocalizationKey localizationKey;
		
		/// <summary>
		/// When injectText contains {INJECT}, the localized string replaces that marker, so
		/// "[{INJECT}]" with "PLAY" gives "[PLAY]". Without the marker, injectText has no effect.
		/// </summary>
		[SerializeField]
		private string injectText = string.Empty;
		
		[SerializeField]
		private bool forceUppercase = true;
		
		/// <summary>
		/// This is the localized string before parameters are applied. It is kept so that
		/// SetParameters always formats from it, not from already formatted text.
		/// </summary>
		private string textOriginal = string.Empty;

		private string textDynamic = string.Empty;

		/// <summary>
		/// Holds the values last passed to SetParameters. It stays null until that call, and while
		/// it is null Refresh skips reformatting.
		/// </summary>
		private object[] parameters;

		public string InjectText
		{
			get
			{
				return this.injectText;
			}

			set
			{
				this.injectText = value;
			}
		}

		private void Reset()
		{
			this.text = GetComponent<Text>();
		}

		void OnEnable()
		{
			this.text = GetComponent<Text>();
			// Registering makes the manager refresh this controller at once, so the text is filled
			// in as soon as the component is enabled.
			JuicyManager<LocalizationManager>.Instance.Register(this);
		}

		void OnDisable()
		{
			JuicyManager<LocalizationManager>.Instance.Unregister(this);
		}

		public bool GetForceUppercase()
		{
			return this.forceUppercase;
		}

		public void SetForceUppercase(bool uppercase)
		{
			this.forceUppercase = uppercase;
		}

		private void SetLocalizationData(LocalizationData localizationData)
		{
			// The font comes from the manager's entry for the language, or from its default font
			// when no entry exists.
			this.text.font = localizationData.font;
			this.Refresh(RefreshType.UpdateUI | RefreshType.UpdateParameters);
		}

		private bool ContainsParameters(string text)
		{
			// Matches a single-digit placeholder from {0} to {9}.
			Regex regex = new Regex(@"{[0-9]}");
			return regex.IsMatch(text);
		}

		public Text GetTextComponent()
		{
			return this.text;
		}

		public void SetLocalizationKey(LocalizationKey localizationKey)
		{
			this.localizationKey = localizationKey;
			this.Refresh(RefreshType.UpdateUI | RefreshType.UpdateParameters);
		}

		public LocalizationKey GetLocalizationKey()
		{
			return this.localizationKey;
		}

		public void SetParameters(params object[] parameters)
		{
			this.parameters = parameters;
			// Formatting always starts from textOriginal, so repeated calls replace the old
			// values: "SCORE {0}" with 5 gives "SCORE 5", and a later call with 7 gives "SCORE 7".
			this.textDynamic = string.Format(this.textOriginal, parameters);
			this.text.text = this.textDynamic;
		}

		/// <summary>
		/// The values are bit flags that can be combined; the default refresh uses both.
		/// </summary>
		public enum RefreshType
		{
			UpdateUI = 1 << 0,
			UpdateParameters = 1 << 1
		}

		public void Refresh(RefreshType refreshType = RefreshType.UpdateUI | RefreshType.UpdateParameters)
		{
			// UpdateUI re-reads the string from the manager, so it must run after the key or the
			// language changes.
			if ((refreshType & RefreshType.UpdateUI) == RefreshType.UpdateUI)
			{
				this.textOriginal = JuicyManager<LocalizationManager>.Instance.GetText(this.localizationKey);
				if (this.forceUppercase)
				{
					// Uppercasing happens before injection, so injectText keeps its own casing.
					this.textOriginal = this.textOriginal.ToUpper();
				}

				if (this.injectText.Contains("{INJECT}"))
				{
					this.textOriginal = this.injectText.Replace("{INJECT}", this.textOriginal);
				}

				this.text.text = this.textOriginal;
			}

			// if requested, update the parameters
			if ((refreshType & RefreshType.UpdateParameters) == RefreshType.UpdateParameters && this.ContainsParameters(this.textOriginal) && this.parameters != null)
			{
				// Reformatting happens only when the text has a placeholder and parameters were
				// set earlier, so those values are carried over to the new string.
				this.SetParameters(this.parameters);
			}
		}

		public void SetLanguage(LocalizationLanguage localizationLanguage)
		{
			LocalizationData localizationData = JuicyManager<LocalizationManager>.Instance.GetLocalizationData(localizationLanguage);
			this.SetLocalizationData(localizationData);
		}
	}
}
