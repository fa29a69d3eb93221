// Stand-in for the Unity IAP store. It answers unpaid: no product has a receipt and every purchase
// fails, unless a test's own call to StoreStandIn.MarkPurchased marks a product bought. Like the
// store's server, it keeps what was bought across launches.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, PaymentDeclined
    }

    /// <summary>
    /// Has no members here, unlike Unity IAP's reasons such as PurchasingUnavailable and
    /// NoProductsAvailable.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }

        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        /// <summary>
        /// Every product reports 1.99 USD here, whereas Unity IAP fills price and currency from the
        /// store.
        /// </summary>
        public ProductMetadata metadata { get; } = new ProductMetadata { localizedPrice = 1.99m, isoCurrencyCode = "USD" };

        public bool hasReceipt => StoreStandIn.purchased.Contains(definition.id);
    }

    public class ProductCollection
    {
        internal readonly List<Product> products = new List<Product>();

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module is ignored, and AddProduct below drops the ProductType, so consumables cannot
        /// be told apart from other products as they can in Unity IAP.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn store = new StoreStandIn(builder.products);
            StoreStandIn.store = store;
            // Initialization always succeeds here, answering at the end of the frame, and
            // OnInitializeFailed is never raised, unlike Unity IAP, which can fail to initialize.
            EngineHost.AtEndOfFrame(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store itself: the products it was initialized with, all unpaid.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        internal static readonly HashSet<string> purchased = new HashSet<string>();
        internal static StoreStandIn store;

        internal StoreStandIn(IEnumerable<ProductDefinition> definitions)
        {
            products.products.AddRange(definitions.Select(d => new Product(d)));
        }

        public ProductCollection products { get; } = new ProductCollection();

        /// <summary>For a test's own call only: the store answers that the product was bought.</summary>
        public static void MarkPurchased(string productId)
        {
            purchased.Add(productId);
        }

        /// <summary>For a test's own call only: the store forgets every purchase.</summary>
        public static void ClearPurchases()
        {
            purchased.Clear();
        }

        internal static void Reset()
        {
            store = null;
        }

        /// <summary>Answers the listener that asked: bought only when marked so.</summary>
        internal void Buy(string productId, IStoreListener answerTo)
        {
            Product product = products.WithID(productId);
            // No payment is taken here: a product never marked bought is declined. An id the store
            // lacks gives a null product, so OnPurchaseFailed then tells every registered button.
            if (product != null && product.hasReceipt)
            {
                Debug.Log("Store: purchased " + productId);
                answerTo.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Store: purchase of " + productId + " failed, payment declined");
                answerTo.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }

    /// <summary>The codeless listener: reaches the store and tells the IAP buttons how a purchase ended.</summary>
    public class CodelessIAPStoreListener : IStoreListener
    {
        private static CodelessIAPStoreListener instance;
        internal readonly List<IAPButton> buttons = new List<IAPButton>();

        public static CodelessIAPStoreListener Instance => instance ??= new CodelessIAPStoreListener();

        public Product GetProduct(string productId) => StoreStandIn.store?.products.WithID(productId);

        public void InitiatePurchase(string productId)
        {
            if (StoreStandIn.store == null)
            {
                OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }

            StoreStandIn.store.Buy(productId, this);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            foreach (IAPButton button in buttons.Where(b => b.productId == e.purchasedProduct.definition.id).ToList())
            {
                button.onPurchaseComplete.Invoke(e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            foreach (IAPButton button in buttons.Where(b => product == null || b.productId == product.definition.id).ToList())
            {
                button.onPurchaseFailed.Invoke(product, reason);
            }
        }
    }

    /// <summary>A button that buys its product through the codeless listener when clicked.</summary>
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void Start()
        {
            UI.Button button = GetComponent<UI.Button>();
            button?.onClick.AddListener(() => CodelessIAPStoreListener.Instance.InitiatePurchase(productId));
        }

        private void OnEnable()
        {
            CodelessIAPStoreListener.Instance.buttons.Add(this);
        }

        private void OnDisable()
        {
            CodelessIAPStoreListener.Instance.buttons.Remove(this);
        }
    }
}
