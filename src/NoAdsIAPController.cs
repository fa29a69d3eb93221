/*
 * Manages the remove-ads purchase button. On Awake it subscribes to IAP initialization and wires
 * the button click. Once the store is initialized, it checks whether the remove-ads product was
 * already bought, shows or hides the button to match, sets the ad manager's IsNoAdsActive flag,
 * and caches that Product. A click only raises OnProductPrePurchase with the cached product. The
 * purchase result comes back through OnPurchaseComplete, which checks the product ID before
 * turning ads off and reporting the purchase.
 */
namespace NordeTix {
	using NordeTix.IAP;
	using NordeTix.Logic;

	using UnityEngine;
	using UnityEngine.Purchasing;
	using UnityEngine.UI;

	public class NoAdsIAPController : MonoBehaviour {
		private const string TAG = "NoAdsIAPController";

		[SerializeField]
		private Button noAdsButton;
		[SerializeField]
		private IAPButton iapButton;
		[SerializeField]
		private Image[] images;

		private Product product;

		private void Awake () {
			JuicyManager<IAPManager>.Instance.OnInitialized += OnInitialized;
			noAdsButton.onClick.AddListener(OnNoAdsButtonClicked);
		}

		/// <summary>
		/// Any other product ID is logged and ignored. For a match, the button is disabled and ads
		/// are turned off before the purchase event and the OnProductPurchased callback run. The
		/// decimal localized price is cast to float for the event.
		/// </summary>
		public void OnPurchaseComplete (Product product) {
			if (product.definition.id != "com.nordetix.toysplash.remove_ads") {
				Debug.Log("OnPurchaseComplete() product ID does not match the requested ID");
				return;
			}

			SetButtonEnabled(false);
			JuicyManager<TapDaqManager>.Instance.IsNoAdsActive = true;

			JuicyManager<GameLogicEventManager>.Instance.OnPurchaseCompleted((float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
			if (JuicyManager<GameLogicEventManager>.Instance.OnProductPurchased != null) {
				JuicyManager<GameLogicEventManager>.Instance.OnProductPurchased(product);
			}
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason purchaseFailureReason) {
		}

		private void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
			if (JuicyManager<IAPManager>.Instance.IsProductPurchased("com.nordetix.toysplash.remove_ads")) {
				SetButtonEnabled(false);
				JuicyManager<TapDaqManager>.Instance.IsNoAdsActive = true;
			} else {
				SetButtonEnabled(true);
				JuicyManager<TapDaqManager>.Instance.IsNoAdsActive = false;
			}

			// The cached product stays null until this runs, so a click before initialization
			// raises OnProductPrePurchase with null.
			this.product = CodelessIAPStoreListener.Instance.GetProduct("com.nordetix.toysplash.remove_ads");
		}

		/// <summary>
		/// Disabling hides the images and makes the button non-interactive, but leaves the objects
		/// in place.
		/// </summary>
		private void SetButtonEnabled (bool enabled) {
			for (int i = 0; i < images.Length; i++) {
				images[i].enabled = enabled;
			}
			noAdsButton.interactable = enabled;
		}

		private void OnNoAdsButtonClicked () {
			if (JuicyManager<GameLogicEventManager>.Instance.OnProductPrePurchase != null) {
				JuicyManager<GameLogicEventManager>.Instance.OnProductPrePurchase(product);
			}
		}
	}
}
