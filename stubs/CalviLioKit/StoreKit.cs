// Small working replacement of the maker's kit, which is not served: the app store service.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace CalviLioKit
{
    /// <summary>
    /// Stands in for the app store, which answers unpaid: requests are recorded and none succeeds.
    /// Only a test can report a purchase, through ReportPurchaseSuccess.
    /// </summary>
    public class StoreKit : MonoBehaviour
    {
        /// <summary>
        /// The product ids asked for, in order.
        /// </summary>
        public readonly List<string> requests = new List<string>();

        public event Action onStorePurchaseSuccess;

        /// <summary>
        /// Asks for the app's own in-app product, the one of the AppDefinition beside this kit.
        /// </summary>
        public void AskToBuy()
        {
            AppDefinition app = GetComponent<AppDefinition>();
            requests.Add(app != null ? app.inAppId : null);
        }

        public void BuyProductID(string productId)
        {
            requests.Add(productId);
        }

        internal void ReportPurchaseSuccess()
        {
            onStorePurchaseSuccess?.Invoke();
        }
    }
}
