/*
 * Tells the user the stone balance is too low and offers to buy stones. OnHud switches the shop UI
 * to the BuyShortage mode and shows the current free and paid balances from Main.Data.User. Yes
 * leads to the stone purchase screen through Main.BuyStone, No leads to the top menu, and close
 * runs its own coroutine. Each click is ignored while Touched is set.
 */
using UnityEngine;
using System.Collections;

//======================================================
//カードボックス拡張購入時不足発生
//======================================================
public class ShopBuyCardShortage : MonoBehaviour {
	public GameObject	ModeBuyCardShortageRoot;	//カードボックス拡張購入時不足発生のUI大元

	//ラベル
	public UILabel		ShortageText;
	public UILabel		FreeStoneValue;
	public UILabel		BuyStoneValue;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain	Main;
	private bool		Touched = false;

	/// <summary>
	/// 起動時初期化
	/// </summary>
	void Awake()
	{
		//親スクリプト取得
		Main = GetComponent<ShopMain>();
		
		//アンカー位置を設定する
		SetAnchorObj();
	}
	
	/// <summary>
	/// アンカー位置を設定する
	/// </summary>
	void SetAnchorObj()
	{
		UIRoot ui_root = ModeBuyCardShortageRoot.GetComponent<UIRoot>();
		// Moves only the y of each anchor object, once in Awake.
		for(int i = 0; i < AnchorObj.Length; i++){
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos( ui_root, pos.y );
			AnchorObj[i].localPosition = pos;
		}
	}

	/// <summary>
	/// メニューHUD処理
	/// </summary>
	public void OnHud()
	{
		Main.SetUiRoot( ShopMain.ModeT.BuyShortage );
		Main.SetTitle( ShopMain.ModeT.BuyShortage );
		Main.SetOtherObj( ShopMain.ModeT.BuyShortage );
		Main.SetBg( ShopMain.ModeT.BuyShortage );
		MakeHud();

		Header.Instance.Close();
		Footer.Instance.Close();

		Touched = false;
	}

	/// <summary>
	/// HUD作成
	/// </summary>
	void MakeHud()
	{
		//文章を設定する
		ShortageText.text = WebMasterData.Instance.GetMessage( 69 );
		
		// Shows the balances as they are, with no cost deducted.
		FreeStoneValue.text = Main.Data.User.FreeJewel.ToString();
		BuyStoneValue.text  = Main.Data.User.PayJewel.ToString();
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyCardShortageRoot.SetActive( active );
	}

	/// <summary>
	/// はい
	/// </summary>
	public void OnClickYes()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickYes() );
		}
	}
	IEnumerator ClickYes()
	{
		// Each of the three coroutines locks first, waits 0.2 s, then sets Main.Mode before
		// calling the target screen's OnHud.
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		Main.Mode = ShopMain.ModeT.BuyStone;
		Main.BuyStone.OnHud();
	}
	
	/// <summary>
	/// いいえ
	/// </summary>
	public void OnClickNo()
	{
		if( Touched == false ){
			// No plays the same OK sound as Yes.
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickNo() );
		}
	}
	IEnumerator ClickNo()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickClose()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_CANCEL" );
			StartCoroutine( ClickClose() );
		}
	}
	IEnumerator ClickClose()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		Main.Mode = ShopMain.ModeT.BuyCard;
		Main.TopMenu.OnHud();
	}
}
