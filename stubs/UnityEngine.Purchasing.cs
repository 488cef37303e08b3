// Stand-in for Unity Purchasing (UnityEngine.Purchasing), the app-store billing: it configures the products,
// and a purchase answers unpaid (OnPurchaseFailed) unless a test's own call sets testPurchasesPay.
// The Apple extension exists only for the types; the stand-in's platform is not Apple.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> _callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product _product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController _controller, IExtensionProvider _extensions);
        void OnInitializeFailed(InitializationFailureReason _error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args);
        void OnPurchaseFailed(Product _product, PurchaseFailureReason _failureReason);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string _id) { return all.Find(p => p.definition.id == _id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule _module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string _id, ProductType _type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = _id, storeSpecificId = _id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static bool testPurchasesPay;

        public static void Initialize(IStoreListener _listener, ConfigurationBuilder _builder)
        {
            StoreController controller = new StoreController { listener = _listener, products = _builder.products };
            _listener.OnInitialized(controller, controller);
        }

        class StoreController : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product _product)
            {
                if (testPurchasesPay)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = _product });
                else
                    listener.OnPurchaseFailed(_product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return default(T); }
        }
    }
}
