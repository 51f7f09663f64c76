// Stand-in for Soomla's SoomlaStore: the billing store, with no market behind it, so purchases go unpaid.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		static IStoreAssets s_assets;
		static Dictionary<string, string> s_paidExtra;

		public static bool Initialized { get; private set; }

		public static void Initialize(IStoreAssets storeAssets)
		{
			s_assets = storeAssets;
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized();
		}

		/// <summary>
		/// Asks the market for the item. Nobody pays, so the purchase is reported cancelled, unless a
		/// test has called PayNextPurchaseForTest.
		/// </summary>
		public static void BuyMarketItem(string productId, string payload)
		{
			PurchasableVirtualItem item = FindByProductId(productId);
			Dictionary<string, string> extra = s_paidExtra;
			s_paidExtra = null;
			if (extra == null)
			{
				StoreEvents.OnMarketPurchaseCancelled(item);
			}
			else
			{
				StoreEvents.OnMarketPurchase(item, payload, extra);
			}
		}

		/// <summary>
		/// For tests only: the next BuyMarketItem reports a purchase paid with this receipt and signature.
		/// </summary>
		public static void PayNextPurchaseForTest(string originalJson, string signature)
		{
			s_paidExtra = new Dictionary<string, string> { { "originalJson", originalJson }, { "signature", signature } };
		}

		static PurchasableVirtualItem FindByProductId(string productId)
		{
			if (s_assets == null || s_assets.GetCurrencyPacks() == null)
			{
				return null;
			}
			foreach (VirtualCurrencyPack pack in s_assets.GetCurrencyPacks())
			{
				PurchaseWithMarket market = pack.PurchaseType as PurchaseWithMarket;
				if (market != null && market.ProductId == productId)
				{
					return pack;
				}
			}
			return null;
		}
	}
}
