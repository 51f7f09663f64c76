/*
 * Drives the stone purchase screen: it builds one banner per entry in the shared purchase list
 * and, on a tap, runs an age check before asking the Soomla store to buy the chosen product. When
 * the market reports success, the receipt and signature are kept and sent to the game server in a
 * loop that repeats until the server accepts, and then control passes to the confirm screen.
 * Cancel events route to the cancel screen and store errors to a dialog. The Touched flag is
 * shared by every path to block further taps while a coroutine runs; OnHud and the store error
 * handler clear it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Soomla;
using Soomla.Store;

public class ShopBuyStone : MonoBehaviour
{
	public GameObject		ModeBuyStoneRoot;
	public Transform		BannerGrid;
	public GameObject		BannerBase;
	public Camera			ViewCamera;

	ShopMain				Main				= null;
	[HideInInspector]
	public int				SelectBanner		= 0;
	public bool				Touched				= false;

	bool					WebAPIDone			= false;
	bool					WebAPIOk			= false;
	string					BuyReceipt			= string.Empty;
	string					BuySignature		= string.Empty;

	void Awake()
	{
		// Main is the ShopMain on the same GameObject, and every other method reads its Data and
		// sub-screens, so Awake must run first.
		Main = GetComponent<ShopMain>();
	}

	/// <summary>
	/// Handlers are attached before Initialize so that events raised during initialization are
	/// caught; Main.Data is passed as the store asset list, so its currency packs should already be
	/// filled by ShopData.Init.
	/// </summary>
	public void SoomlaInit()
	{
		StoreEvents.OnSoomlaStoreInitialized		+= onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedStoreError			+= onUnexpectedStoreError;
		StoreEvents.OnMarketPurchase				+= onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled		+= onMarketPurchaseCancelled;

		if (!SoomlaStore.Initialized)
		{
			SoomlaStore.Initialize(Main.Data);
		}
	}

	/// <summary>
	/// StoreEvents are static, so without removing the same four handlers a destroyed screen would
	/// still receive store callbacks.
	/// </summary>
	void OnDestroy()
	{
		StoreEvents.OnSoomlaStoreInitialized		-= onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedStoreError			-= onUnexpectedStoreError;
		StoreEvents.OnMarketPurchase				-= onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled		-= onMarketPurchaseCancelled;
	}

	public void onSoomlaStoreInitialized()
	{
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) 
	{
		// The Dictionary indexer throws KeyNotFoundException if either key is absent; both values
		// are kept for ClickBuy and for TitleCallback.
		BuyReceipt = extra["originalJson"];
		BuySignature = extra["signature"];
		ss_DebugLog.I("Purchased", true);
		StartCoroutine(ClickBuy());
	}

	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
		ss_DebugLog.I("PurchaseCanselled", true);
		Main.Mode = ShopMain.ModeT.BuyCancel;
		Main.BuyCancel.OnHud();
	}

	public void onUnexpectedStoreError(int errorCode)
	{
		SoomlaUtils.LogError("ExampleEventHandler", ("error with code: " + errorCode));

		ss_DebugLog.I("PurchaseError: " + errorCode, true);

		CommonDialog.Info ci = new CommonDialog.Info();
		WebMasterData web = WebMasterData.Instance;
		if (web != null)
		{
			ci.Title.Sentence = web.GetMessage("msg_lb_0203");
			// The error code fills the {0} placeholder; if WebMasterData is null the dialog opens
			// with default text.
			ci.Body.Sentence  = web.GetMessage("msg_lb_0204").Replace("{0}", errorCode.ToString());
		}

		ci.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(ci);

		// Clearing Touched lets the player tap a banner again after the error.
		Touched = false;
	}

	public void MakeHud()
	{
		CreateBanner();
		SettingBanner();

		ResetScrollView();
	}

	public void OnHud()
	{
		Main.SetUiRoot(ShopMain.ModeT.BuyStone);
		Main.SetTitle(ShopMain.ModeT.BuyStone);
		Main.SetOtherObj(ShopMain.ModeT.BuyStone);
		Main.SetBg(ShopMain.ModeT.BuyStone);
		Header.Instance.Open();
		Footer.Instance.Open(true);

		Touched = false;
	}

	void CreateBanner()
	{
		// The loop adds Count − 1 copies, while SettingBanner reads Count children, so the grid
		// must already hold one banner; with 3 entries, 2 clones plus that child give 3.
		for (int data_index = 1; data_index < Main.Data.PurchaseList.Count; data_index++)
		{
			GameObject banner	= Instantiate(BannerBase);
			banner.transform.SetParent(BannerGrid, false);
			// Copying the name drops the "(Clone)" suffix that Instantiate adds.
			banner.name = BannerBase.name;
		}
	}

	void SettingBanner()
	{
		for (int i = 0; i < Main.Data.PurchaseList.Count; i++)
		{
			// Banner i shows PurchaseList[i] by child order, and OnClickBuy turns the sibling
			// index back into SelectBanner, so the two orders must stay aligned.
			Transform banner = BannerGrid.GetChild(i);
			// Paid and free stones are summed, so pay 24 and free 12 show as 36.
			int stone_count = Main.Data.PurchaseList[i].pay_num + Main.Data.PurchaseList[i].free_num;
			// Children 2 and 3 are the count and price labels; these indices depend on the banner
			// prefab layout.
			banner.GetChild(2).GetComponent<UILabel>().text	= "個数　" + stone_count.ToString() + "個";
			banner.GetChild(3).GetComponent<UILabel>().text	= "金額　" + Main.Data.PurchaseList[i].currency_num.ToString() + "円";
		}
	}

	public void ResetScrollView()
	{
		ScrollViewGrid.InitView(BannerGrid, ViewCamera);
	}

	public void SetActive(bool active)
	{
		ModeBuyStoneRoot.SetActive(active);
	}

	public void OnClickBuy(GameObject obj)
	{
		if (!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_OK");

			// The sibling index is used directly as the PurchaseList index.
			SelectBanner = obj.transform.GetSiblingIndex();

			Header.Instance.SetButtonEnable(false);
			Footer.Instance.SetButtonEnable(false);
			StartCoroutine(AgeVerification());
		}
	}

	IEnumerator AgeVerification()
	{
		// Touched is set before the delay so a second tap during it is ignored.
		Touched = true;
		yield return new WaitForSeconds(0.2f);
		// A value of 0 sends the player to the age screen, and the purchase waits until that
		// screen reports RegisterDone.
		if(UserPrefs.Instance.User.AgeRegisterDone == 0)
		{
			Main.Mode = ShopMain.ModeT.AgeVerification;
			Main.AgeVerification.OnHud(true);
			while (!Main.AgeVerification.RegisterDone)
				yield return null;
		}
		try
		{
			// The user ID is passed as the purchase payload; exceptions are only logged.
			SoomlaStore.BuyMarketItem(Main.Data.PurchaseList[SelectBanner].product_id, UserPrefs.Instance.User.UserId);
		}
		catch (Exception e)
		{
			Debug.Log("SOOMLA/UNITY " + e.Message);
		}
	}

	IEnumerator ClickBuy()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		// Each pass resets both flags and calls the server; when not logged in, the purchase
		// counts as accepted with no server call.
		for (;;)
		{
			WebAPIDone	= false;
			WebAPIOk	= false;

			if (Logined.Instance.IsLogined)
			{
				net.WebAPI.ShopPurchase(ShopPurchaseCallback,
										Main.Data.PurchaseList[SelectBanner].product_id,
										BuyReceipt, BuySignature);
			}
			else
			{
				WebAPIDone	= true;
				WebAPIOk	= true;
			}
			// WebAPIDone is set by ShopPurchaseCallback on success or by RetryCallback, and
			// WebAPIOk decides whether the loop ends or retries.
			while (!WebAPIDone)
				yield return null;

			if (WebAPIOk)
				break;
		}

		Main.Mode = ShopMain.ModeT.BuyStoneConfirm;
		Main.StoneConfirm.OnHud();
	}

	void ShopPurchaseCallback(net.ResponseShopPurchase response, int error_code)
	{
		print("---ResponseShopPurchase: err=" + error_code + " statusCode=" + response.statusCode);
		if (error_code == 0 && response.statusCode == 0)
		{
			if (response.resource != null)
			{
				// The server totals replace the local jewel and stamina values, which the confirm
				// screen then shows.
				Main.Data.User.FreeJewel				= response.resource.freeJewel;
				Main.Data.User.PayJewel					= response.resource.payJewel;
				Main.Data.Stamina.NowValue				= response.resource.stamina;
				UserPrefs.Instance.WebSetResourceInfo(response.resource);
			}

			WebAPIDone	= true;
			WebAPIOk	= true;
		}
		else
		{
			// Retry and close both lead to RetryCallback, so either one repeats the request; only
			// the title action leaves the loop.
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetTitleAction(TitleCallback);
		}
	}
	void RetryCallback()
	{
		drop.Web.SetRetryMode(true);
		// WebAPIDone without WebAPIOk makes ClickBuy send ShopPurchase again.
		WebAPIDone	= true;
	}
	void TitleCallback()
	{
		// The product ID, receipt and signature are stored and saved before leaving the scene, so
		// they outlast the scene change.
		UserPrefs.Instance.SetShopPurchaseError(Main.Data.PurchaseList[SelectBanner].product_id, BuyReceipt, BuySignature);
		UserPrefs.Instance.Save();

		StartCoroutine(ExitScene());
	}

	IEnumerator ExitScene()
	{
		Touched = true;

		Header.Instance.SetButtonEnable(false);
		Footer.Instance.SetButtonEnable(false);
		ss_uo.Fade();
		while (ss_uo.IsFade())
			yield return null;

		Header.Instance.Close();
		Footer.Instance.Close();

		ss_uo.GetSound().StopBgm();

		ss_SceneManager m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager>();
		// The scene is loaded through ss_SceneManager when one exists, otherwise directly by name.
		if (m_scene_mana)
			m_scene_mana.LoadSceneRoot("CoLogo");
		else
			SceneManager.LoadScene("CoLogo");
	}

	public void OnClickSettlement()
	{
		if (!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(OpenWebView(ShopMain.ModeT.Settlement));
		}
	}
	public void OnClickSpecified()
	{
		if (!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(OpenWebView(ShopMain.ModeT.Specified));
		}
	}

	IEnumerator OpenWebView(ShopMain.ModeT mode)
	{
		Touched = true;

		yield return new WaitForSeconds(0.2f);

		Main.Mode					= mode;
		// RetMode tells the web view to return to this screen when it closes.
		Main.WebView.RetMode		= ShopMain.ModeT.BuyStone;
		Main.WebView.OnHud();
		while (!Main.WebView.IsExec())
			yield return null;
	}
}
