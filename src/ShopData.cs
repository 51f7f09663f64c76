/*
 * Holds the shop's numbers and serves as Soomla's store asset list: one stone currency and one
 * currency pack per purchase entry. Init fills balances, prices and PurchaseList from the server
 * master data and UserPrefs when logged in and the data is present; otherwise it adds two fixed
 * entries and leaves the other fields at their defaults. Only the logged-in path builds
 * CurrencyPacks, which GetCurrencyPacks returns.
 */
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

public class ShopData : IStoreAssets
{
	#region Sentences
	const string					STONE_CURRENCY_ITEM_ID					= "currency_stone";
	#endregion

	#region Stone Currency
	public class UserT
	{
		/// <summary>
		/// These defaults stay in effect whenever Init takes the MakeDummyPurchaseData path.
		/// </summary>
		public int					FreeJewel								= 15;
		public int					PayJewel								= 15;
	}
	public class CardT
	{
		public int					UseStone								= 10;
		public int					BuyCard									= 5;
		public int					NowBoxCnt								= 50;
	}
	public class StaminaT
	{
		public int					UseStone								= 1;
		public int					LimitValue								= 150;
		public int					NowValue								= 50;
	}

	/// <summary>
	/// Every pack credits this one currency through the shared item ID.
	/// </summary>
	VirtualCurrency stone = new VirtualCurrency(
		"STONE",// Name
		"",// Description
		STONE_CURRENCY_ITEM_ID// Item ID (non-existant)
		);

	VirtualCurrencyPack[] CurrencyPacks;

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[] { stone };
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return CurrencyPacks;
	}
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{ };
	}
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{ };
	}
	#endregion

	public UserT					User									= new UserT();
	public CardT					Card									= new CardT();
	/// <summary>
	/// Init appends to this list and never clears it.
	/// </summary>
	public List<net.MasterPurchase>	PurchaseList							= new List<net.MasterPurchase>();
	public StaminaT					Stamina									= new StaminaT();

	public int GetVersion() {
		return 0;
	}

	public void Init()
	{
		if (Logined.Instance.IsLogined)
		{
			net.ResponseMasterGetList master = WebMasterData.Instance.Master;
			// All three parts must be present, or the fixed entries are used instead.
			if (master != null && master.masterGameConfig != null && master.masterPurchase != null)
			{
				User.FreeJewel			= UserPrefs.Instance.User.Resource.freeJewel;
				User.PayJewel			= UserPrefs.Instance.User.Resource.payJewel;

				net.MasterGameConfig box_price = master.masterGameConfig.Find(a => a.name == "box_price");
				// int.Parse throws FormatException if the config value is not a whole number.
				if (box_price != null)	Card.UseStone	= int.Parse(box_price.value);
				net.MasterGameConfig box_add = master.masterGameConfig.Find(a => a.name == "box_expand_count");
				if (box_add != null)	Card.BuyCard	= int.Parse(box_add.value);
				Card.NowBoxCnt			= UserPrefs.Instance.User.CardBoxMax;
				UnityEngine.MonoBehaviour.print("CardBox: price=" + Card.UseStone + " add=" + Card.BuyCard + " now_box=" + Card.NowBoxCnt);

				net.MasterGameConfig stone_price = master.masterGameConfig.Find(a => a.name == "stamina_recovery");
				if (stone_price != null)	Stamina.UseStone	= int.Parse(stone_price.value);
				Stamina.LimitValue		= UserPrefs.Instance.User.StaminaMax;
				Stamina.NowValue		= UserPrefs.Instance.User.Resource.stamina;
				UnityEngine.MonoBehaviour.print("Stamina: price=" + Stamina.UseStone + " now=" + Stamina.NowValue + " max=" + Stamina.LimitValue);

				int platform	= 2;
				foreach (var purchase in master.masterPurchase)
				{
					// Only entries with platform_id 2 and data_type 1 are kept.
					if (purchase.platform_id == platform && purchase.data_type == 1)
						PurchaseList.Add(purchase);
				}
				// The sort is descending by display_order, so orders 1, 3, 2 become 3, 2, 1, and
				// banners follow that order.
				PurchaseList.Sort((a, b) => b.display_order - a.display_order);

				// Pack i matches PurchaseList[i]: its units are pay_num plus free_num, and its
				// market price is currency_num as a double.
				CurrencyPacks = new VirtualCurrencyPack[PurchaseList.Count];
				for (int i = 0; i < CurrencyPacks.Length; i++)
				{
					CurrencyPacks[i] = new VirtualCurrencyPack(
						PurchaseList[i].name, // Name
						"",// Description
						PurchaseList[i].product_id,// Item ID
						PurchaseList[i].pay_num + PurchaseList[i].free_num,// Number of units given
						STONE_CURRENCY_ITEM_ID,// ID of the currency given as part of the pack
						new PurchaseWithMarket(PurchaseList[i].product_id, (double)PurchaseList[i].currency_num)
					);
				}
			}
			else
			{
				MakeDummyPurchaseData();
			}
		}
		else
		{
			MakeDummyPurchaseData();
		}
	}

	void MakeDummyPurchaseData()
	{
		// Each entry sets only platform, product ID, price and stone counts; the second gives 24
		// paid plus 12 free, so 36 stones for 480.
		for (int i = 0; i < 2; i++)
		{
			net.MasterPurchase data = new net.MasterPurchase();
			switch (i)
			{
			case 0:
				data.platform_id	= 2;
				data.product_id		= "inc.ixvobex.drop.jewel_android_6";
				data.currency_num	= 120;
				data.pay_num		= 6;
				data.free_num		= 0;
				break;
			case 1:
				data.platform_id	= 2;
				data.product_id		= "inc.ixvobex.drop.jewel_android_36";
				data.currency_num	= 480;
				data.pay_num		= 24;
				data.free_num		= 12;
				break;
			}

			PurchaseList.Add(data);
		}
	}
}
