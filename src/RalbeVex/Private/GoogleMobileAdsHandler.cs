/*
 * Serves as the interstitial's in-app purchase processor. Each completed purchase is finished at
 * once, and a SKU is valid only if it exactly matches an IAP key read when the handler is built.
 * The Android public key comes from the appcfg config.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

using System.Linq;
using UnityEngine;

using RalbeVex.Public;

namespace RalbeVex.Private {
    public class GoogleMobileAdsHandler : IDefaultInAppPurchaseProcessor {

		private readonly string[] validSkus = AY_IAPMgr.GetAllIapKeys().ToArray();
		private string googlePublicKey = AY_Data.GetString("appcfg", "google_key", null);

		public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result) {
			result.FinishPurchase();
		}
		
		public bool IsValidPurchase(string sku) {
			foreach (string validSku in validSkus) {
				if (sku == validSku) {
					return true;
				}
			}
			
			return false;
		}
		
		public string AndroidPublicKey {
			get {
				return googlePublicKey;
			}
		}
    }
}
