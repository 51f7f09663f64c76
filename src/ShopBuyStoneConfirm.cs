/*
 * Shows the result of a stone purchase: the bought count and price filled into a server message,
 * and the player's free and paid jewel totals. ClickBuy in ShopBuyStone opens it, and both buttons
 * lead back to the top menu after a short delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopBuyStoneConfirm : MonoBehaviour
{
	public GameObject		ModeBuyStoneConfirmRoot;
	public UILabel			BuyText;
	public UILabel			BuyFreeValue;
	public UILabel			BuyPayValue;
	public Transform[]		AnchorObj;

	ShopMain				Main				= null;
	bool					Touched				= false;

	void Awake()
	{
		Main = GetComponent<ShopMain>();
		// Anchors are moved once in Awake, before any OnHud call.
		SetAnchorObj();
	}

	void SetAnchorObj()
	{
		UIRoot root_ui = ModeBuyStoneConfirmRoot.GetComponent<UIRoot>();
		for (int index = 0; index < AnchorObj.Length; index++)
		{
			Vector3 anchor_pos	= AnchorObj[index].localPosition;
			// Each anchor's y position is recomputed for the UIRoot, and x and z are left
			// unchanged.
			anchor_pos.y		= Common.CalcAnchorPos(root_ui, anchor_pos.y);
			AnchorObj[index].localPosition = anchor_pos;
		}
	}

	public void OnHud()
	{
		Main.SetUiRoot(ShopMain.ModeT.BuyStoneConfirm);
		Main.SetTitle(ShopMain.ModeT.BuyStoneConfirm);
		Main.SetOtherObj(ShopMain.ModeT.BuyStoneConfirm);
		Main.SetBg(ShopMain.ModeT.BuyStoneConfirm);

		MakeHud();

		Header.Instance.Close();
		Footer.Instance.Close();

		Touched = false;
	}

	void MakeHud()
	{
		// SelectBanner from the buy screen picks the entry, and the count is paid plus free
		// stones.
		int stone_count				= Main.Data.PurchaseList[Main.BuyStone.SelectBanner].pay_num + Main.Data.PurchaseList[Main.BuyStone.SelectBanner].free_num;
		// Message 64 is expected to hold {0} for the stone count and {1} for the price.
		string buy_str			= WebMasterData.Instance.GetMessage(64); 
		buy_str					= buy_str.Replace("{0}", stone_count.ToString());
		buy_str					= buy_str.Replace("{1}", Main.Data.PurchaseList[Main.BuyStone.SelectBanner].currency_num.ToString());
		BuyText.text			= buy_str;
		// These totals were just updated by ShopPurchaseCallback, or keep their previous values
		// when the server call was skipped.
		BuyFreeValue.text		= Main.Data.User.FreeJewel.ToString();
		BuyPayValue.text		= Main.Data.User.PayJewel.ToString();
	}

	public void SetActive(bool active)
	{
		ModeBuyStoneConfirmRoot.SetActive(active);
	}

	public void OnClickOk()
	{
		if (!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_OK");
			// OK and Close differ only in their sound effect, and both run ClickClose.
			StartCoroutine(ClickClose());
		}
	}

	public void OnClickClose()
	{
		if (!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(ClickClose());
		}
	}

	IEnumerator ClickClose()
	{
		// Touched blocks a second tap during the delay and is cleared again by OnHud.
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}
}
