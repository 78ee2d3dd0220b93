// Stand-in for Unity IAP (UnityEngine.Purchasing) and the billing service behind it: Product and
// StoreStandIn. Products come from the catalogue Resources/IAPProductCatalog.json.
// Every purchase and restore is answered unpaid; only a test's own AnswerPaidForTests = true
// makes it answer paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        // True once paid for (a consumable's receipt is spent at once).
        public bool hasReceipt { get; internal set; }
    }

    public static class StoreStandIn
    {
        // Set only by tests; no start, setting or command sets it.
        public static bool AnswerPaidForTests;

        public static List<Product> Products { get; private set; }

        // Reads the catalogue and reports its products.
        public static void Initialize(Action<List<Product>> done)
        {
            List<Product> products = new List<Product>();
            using (JsonDocument doc = JsonDocument.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text))
            {
                foreach (JsonElement e in doc.RootElement.GetProperty("products").EnumerateArray())
                {
                    products.Add(new Product
                    {
                        definition = new ProductDefinition
                        {
                            id = e.GetProperty("id").GetString(),
                            type = Enum.Parse<ProductType>(e.GetProperty("type").GetString())
                        },
                        metadata = new ProductMetadata
                        {
                            localizedPrice = e.GetProperty("price").GetDecimal(),
                            isoCurrencyCode = e.GetProperty("currencyCode").GetString()
                        }
                    });
                }
            }
            Products = products;
            Debug.Log("Store: initialised with " + products.Count + " products");
            done(products);
        }

        // done(product, paid); product is null for an unknown id.
        public static void Purchase(string productId, Action<Product, bool> done)
        {
            Product product = Products == null ? null : Products.Find(p => p.definition.id == productId);
            bool paid = product != null && AnswerPaidForTests;
            if (paid && product.definition.type != ProductType.Consumable)
            {
                product.hasReceipt = true;
            }
            Later(() =>
            {
                Debug.Log("Store: purchase " + productId + (paid ? " paid" : " failed"));
                done(product, paid);
            });
        }

        // done(restored); paid, every non-consumable and subscription is owned (hasReceipt).
        public static void Restore(Action<bool> done)
        {
            bool paid = AnswerPaidForTests && Products != null;
            if (paid)
            {
                Products.ForEach(p => p.hasReceipt = p.definition.type != ProductType.Consumable);
            }
            Later(() =>
            {
                Debug.Log("Store: restore " + (paid ? "done" : "failed, nothing restored"));
                done(paid);
            });
        }

        // The store's dialog answers half a second later, as a phone's does.
        static void Later(Action answer)
        {
            GameObject go = new GameObject("StoreStandIn");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<Answer>().StartCoroutine(AnswerLater(go, answer));
        }

        static IEnumerator AnswerLater(GameObject go, Action answer)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            Object.Destroy(go);
            answer();
        }

        class Answer : MonoBehaviour
        {
        }
    }
}
