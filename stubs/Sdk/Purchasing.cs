// Stands in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize reports the
// builder's products with the prices of Host.Prices; a purchase goes through, and the product has a receipt,
// only for the products that test code put in Host.PaidProducts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        internal ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        internal bool availableToPurchase { get; private set; }
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
            string price;
            metadata = new ProductMetadata { localizedPriceString = Host.Prices.TryGetValue(definition.id, out price) ? price : string.Empty };
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        internal Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored in this stub; in Unity IAP they decide which
            // stores the builder sets up.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener, builder.products);
            Host.SdkPrint("Store: initialized with " + string.Join(", ", controller.products.all.Select(p =>
                p.definition.id + (p.hasReceipt ? " (owned)" : "") + " " + p.metadata.localizedPriceString)));
            Host.SdkCallback(() => listener.OnInitialized(controller, controller));
        }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, true)).ToArray());
            // Consumables are used up when bought, so only the others come back owned.
            foreach (Product product in products.all)
            {
                if (product.definition.type != ProductType.Consumable && Host.PaidProducts.Contains(product.definition.id))
                {
                    product.hasReceipt = true;
                }
            }
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false));
        }

        private void InitiatePurchase(Product product)
        {
            string id = product.definition.id;
            if (!product.availableToPurchase)
            {
                Host.SdkPrint("Store: purchase of " + id + " failed: unknown product");
                Host.SdkCallback(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
            }
            else if (!Host.PaidProducts.Contains(id))
            {
                Host.SdkPrint("Store: purchase of " + id + " not paid");
                Host.SdkCallback(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
            }
            else
            {
                product.hasReceipt = true;
                Host.SdkPrint("Store: purchase of " + id + " paid");
                // The result ProcessPurchase returns is ignored here. In Unity IAP, a Pending
                // result keeps the transaction open until ConfirmPendingPurchase is called, and
                // the purchase is handed over again on a later start. In this stub, Complete and
                // Pending have the same effect.
                Host.SdkCallback(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }
        }
    }
}
