/*
 * Shows the outcome of a stamina recovery, using the stamina and stone values ShopBuyStamina's
 * callback stored in Main.Data, then returns to the top menu. OnHud switches the shop UI to the
 * BuyStaminaResult mode and builds the labels and gauge. OK and close both run ClickClose; Touched
 * blocks repeat taps.
 */
using UnityEngine;
using System.Collections;

//======================================================
//スタミナ購入結果
//======================================================
public class ShopBuyStaminaResult : MonoBehaviour {
	public GameObject	ModeBuyStaminaResultRoot;	//スタミナ購入結果のUI大元

	//ラベル
	public UILabel		BuyStaminaText;
	public UILabel		FreeStoneValue;
	public UILabel		BuyStoneValue;
	public Transform	StaminaGauge;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain	Main;
	private bool		Touched = false;
	/// <summary>
	/// Base bar width, taken from the sprite on the first MakeHud and reused, so repeated visits
	/// scale from the full width rather than from a shrunk one.
	/// </summary>
	private int			StaminaBarWidth;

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
		UIRoot ui_root = ModeBuyStaminaResultRoot.GetComponent<UIRoot>();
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
		Main.SetUiRoot( ShopMain.ModeT.BuyStaminaResult );
		Main.SetTitle( ShopMain.ModeT.BuyStaminaResult );
		Main.SetOtherObj( ShopMain.ModeT.BuyStaminaResult );
		Main.SetBg( ShopMain.ModeT.BuyStaminaResult );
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
		string msg = WebMasterData.Instance.GetMessage( 72 );
		msg = msg.Replace( "{0}", Main.Data.Stamina.UseStone.ToString() );
		BuyStaminaText.text = msg;

		//スタミナ数値を設定する
		UILabel value = StaminaGauge.GetChild(1).GetComponent<UILabel>();
		// Shows stamina as now/limit, e.g. 45/60.
		value.text = Main.Data.Stamina.NowValue.ToString() + "/" + Main.Data.Stamina.LimitValue.ToString();

		//スタミナゲージ
		UISprite bar = StaminaGauge.GetChild(2).GetChild(1).GetComponent<UISprite>();
		if( StaminaBarWidth == 0 ){
			StaminaBarWidth = bar.width;
		}
		// Uses the same clamped ratio as the confirmation screen: 45 of 60 gives 0.75 of the base
		// width.
		float rate = Mathf.Clamp( (float)Main.Data.Stamina.NowValue / (float)Main.Data.Stamina.LimitValue, 0.0f, 1.0f );
		bar.width = (int)(StaminaBarWidth * rate);
		
		FreeStoneValue.text = Main.Data.User.FreeJewel.ToString();
		BuyStoneValue.text = Main.Data.User.PayJewel.ToString();
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyStaminaResultRoot.SetActive( active );
	}

	/// <summary>
	/// OK
	/// </summary>
	public void OnClickOk()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickClose() );
		}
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
		// Locked before the wait, so repeated taps start no second coroutine.
		Touched = true;
		yield return new WaitForSeconds( 0.2f );

		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}
}
