/*
 * Sets an Image's sprite to the one listed for the manager's current language and keeps the image
 * at that sprite's native size. The component registers with LocalizationManager while enabled,
 * which refreshes it at once. The manager calls SetLanguage on each language change, which
 * refreshes it again. Refresh reads the current language from the manager and ignores the
 * argument.
 */
namespace NordeTix.Localization
{
	using Logic;
	using Sirenix.OdinInspector;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class LocalizationImageController : SerializedMonoBehaviour
	{
		private const string TAG = "LocalizationImageController";

		[PropertyOrder(0)]
		[SerializeField]
		private Image image;

		[PropertyOrder(2)]
		[SerializeField]
		private LocalizationImageItem[] localizationImageItems;

		private void OnLocalizationLanguageChanged()
		{
			this.Refresh();
		}

		void Reset()
		{
			this.image = GetComponent<Image>();
		}

		void OnEnable()
		{
			this.InitLocalizationImageItems();
			this.image = GetComponent<Image>();
			JuicyManager<LocalizationManager>.Instance.Register(this);
		}

		void OnDisable()
		{
			JuicyManager<LocalizationManager>.Instance.Unregister(this);
		}

		/// <summary>
		/// When no items exist yet, this creates one item per LocalizationLanguage value and sets
		/// each item's language by index. The cast (LocalizationLanguage)i matches the enum members
		/// only if their values run consecutively from 0.
		/// </summary>
		private void InitLocalizationImageItems()
		{
			if (this.localizationImageItems == null)
			{
				int localizationLanguagesCount = System.Enum.GetValues(typeof(LocalizationLanguage)).Length;
				this.localizationImageItems = new LocalizationImageItem[localizationLanguagesCount];
				for (int i = 0; i < localizationLanguagesCount; i++)
				{
					this.localizationImageItems[i] = new LocalizationImageItem();
					this.localizationImageItems[i].localizationLanguage = (LocalizationLanguage)i;
				}
			}
		}

		public void SetLanguage(LocalizationLanguage localizationLanguage)
		{
			this.Refresh();
		}

		public void Refresh()
		{
			// The first item whose language matches wins. If none matches, the sprite is left
			// unchanged.
			for (int i = 0; i < this.localizationImageItems.Length; i++)
			{
				if (this.localizationImageItems[i].localizationLanguage == JuicyManager<LocalizationManager>.Instance.GetCurrentLanguage())
				{
					this.image.sprite = this.localizationImageItems[i].sprite;
					break;
				}
			}

			// SetNativeSize may change the anchors while it resizes the rect, so both anchors are
			// saved first and written back afterwards.
			Vector2 oldAnchorMax = this.image.rectTransform.anchorMax;
			Vector2 oldAnchorMin = this.image.rectTransform.anchorMin;
			this.image.SetNativeSize();
			this.image.rectTransform.anchorMax = oldAnchorMax;
			this.image.rectTransform.anchorMin = oldAnchorMin;
		}
	}

	/// <summary>
	/// A serializable entry pairing one language with the sprite to show for it.
	/// </summary>
	[System.Serializable]
	public class LocalizationImageItem
	{
		public LocalizationLanguage localizationLanguage;

		public Sprite sprite;
	}
}
