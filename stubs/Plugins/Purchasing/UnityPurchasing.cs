// Stands in for Unity IAP (UnityEngine.Purchasing and .Extension): a store host that initializes at
// once and answers every purchase failed, unless a test has called UnityPurchasing.TestPayNextPurchase().
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// A store listener receives its controller from Initialize, and it learns the outcome of each
    /// purchase inside the same InitiatePurchase call.
    /// </summary>
    public interface IPurchasingModule { }

    public abstract class AbstractPurchasingModule : IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public class Product
    {
        public readonly string id;

        internal Product(string id)
        {
            this.id = id;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs() { }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here, whereas Unity IAP uses them to choose the store that
            // purchases go through.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id));
            return this;
        }
    }

    public abstract class UnityPurchasing
    {
        static bool payNext;

        /// <summary>Test-only: the next purchase of a known product is paid (once).</summary>
        public static void TestPayNextPurchase()
        {
            payNext = true;
        }

        /// <summary>Initializes at once with the builder's products and hands the listener its store.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new HostStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>The host store: the controller and its (Apple) extension.</summary>
        class HostStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly List<Product> products;

            public HostStore(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>Answers at once: ProcessPurchase when a test has paid, else OnPurchaseFailed.</summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.Find(p => p.id == productId);
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                bool paid = payNext;
                payNext = false;
                if (paid)
                {
                    // Unlike Unity IAP, whose PurchaseEventArgs carries the purchased product,
                    // these arguments are empty, so the listener cannot tell which product was
                    // paid.
                    listener.ProcessPurchase(new PurchaseEventArgs());
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            /// <summary>The host never defers a purchase, so the listener is never called.</summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}
