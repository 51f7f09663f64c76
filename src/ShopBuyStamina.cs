/*
 * Confirms a stamina recovery paid in stones and sends it to the server. MakeHud shows the cost,
 * the current stamina as text and as a bar scaled to the stamina ratio, and a preview of the stone
 * balances after payment. It sets IsShortage when the balances fall short. ClickDecision then
 * either opens the shortage screen or loops on ShopRecoverStamina until its callback succeeds,
 * after which the updated balances and stamina in Main.Data feed the result screen. Touched locks
 * all buttons during an action, and WebAPIDone and WebAPIOk link the coroutine to the callbacks.
 */
using UnityEngine;
using System.Collections;

//======================================================
//スタミナ購入
//======================================================
public class ShopBuyStamina : MonoBehaviour {
	public GameObject	ModeBuyStaminaRoot;	//スタミナ購入のUI大元

	//ラベル
	public UILabel		BuyStaminaText;
	public UILabel		FreeStoneValue;
	public UILabel		BuyStoneValue;
	public Transform	StaminaGauge;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain	Main;
	private bool		Touched = false;
	private bool		IsShortage;
	private int			FreeStoneAdd;
	private int			BuyStoneAdd;
	/// <summary>
	/// Full width of the stamina bar sprite, captured the first time MakeHud runs and used as the
	/// base for later scaling.
	/// </summary>
	private int			StaminaBarWidth;
	private bool		WebAPIDone;
	private bool		WebAPIOk;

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
		UIRoot ui_root = ModeBuyStaminaRoot.GetComponent<UIRoot>();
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
		Main.SetUiRoot( ShopMain.ModeT.BuyStamina );
		Main.SetTitle( ShopMain.ModeT.BuyStamina );
		Main.SetOtherObj( ShopMain.ModeT.BuyStamina );
		Main.SetBg( ShopMain.ModeT.BuyStamina );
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
		string msg = WebMasterData.Instance.GetMessage( 71 );
		msg = msg.Replace( "{0}", Main.Data.Stamina.UseStone.ToString() );
		BuyStaminaText.text = msg;

		//スタミナ数値を設定する
		UILabel value = StaminaGauge.GetChild(1).GetComponent<UILabel>();
		// The label comes from child 1 of StaminaGauge and the bar sprite from child 2's child 1,
		// so the gauge's child order must stay as it is.
		value.text = Main.Data.Stamina.NowValue.ToString() + "/" + Main.Data.Stamina.LimitValue.ToString();

		//スタミナゲージ
		UISprite bar = StaminaGauge.GetChild(2).GetChild(1).GetComponent<UISprite>();
		// Zero means the width is not yet captured, so the sprite's width as laid out is stored
		// before the sprite is first resized.
		if( StaminaBarWidth == 0 ){
			StaminaBarWidth = bar.width;
		}
		// The ratio is clamped to 0..1. For example, stamina 30 of 60 with a base width of 200
		// gives rate 0.5 and a bar 100 wide; values over the limit draw a full bar.
		float rate = Mathf.Clamp( (float)Main.Data.Stamina.NowValue / (float)Main.Data.Stamina.LimitValue, 0.0f, 1.0f );
		bar.width = (int)(StaminaBarWidth * rate);
		
		//足りるかどうか
		IsShortage = false;
		int free = Main.Data.User.FreeJewel;
		int buy = Main.Data.User.PayJewel;
		int f_free = free;
		int f_buy = buy;
		int total = free + buy;
		// Free stones pay first and paid stones cover the remainder. If free plus paid is below
		// the cost, IsShortage is set and both previews read 0.
		if( total >= Main.Data.Stamina.UseStone ){
			int work = free - Main.Data.Stamina.UseStone;
			if( work >= 0 ){
				f_free = work;
			} else {
				f_buy = buy + work;
				f_free = 0;
			}
		} else {
			IsShortage = true;
			f_free = 0;
			f_buy = 0;
		}
		
		//文章生成
		string str = "[670093]" + free.ToString() + " → [-]";
		// The new value is tagged red only when it differs from the current one.
		if( free == f_free ){
			str += "[670093]";
		} else {
			str += "[ff0000]";
		}
		str += f_free.ToString() + "[-]";
		FreeStoneValue.text = str;
		
		string str2 = "[670093]" + buy.ToString() + " → [-]";
		if( buy == f_buy ){
			str2 += "[670093]";
		} else {
			str2 += "[ff0000]";
		}
		str2 += f_buy.ToString() + "[-]";
		BuyStoneValue.text = str2;
		
		FreeStoneAdd = f_free - free;
		BuyStoneAdd = f_buy - buy;
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyStaminaRoot.SetActive( active );
	}

	/// <summary>
	/// 決定
	/// </summary>
	public void OnClickDecision()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickDecision() );
		}
	}
	IEnumerator ClickDecision()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		if( IsShortage == true ){
			Main.Mode = ShopMain.ModeT.BuyShortage;
			Main.CardShortage.OnHud();
		} else {
			while(true){
				WebAPIDone = false;
				WebAPIOk = false;
				// When not logged in, no request is made and the pass counts as success.
				if( Logined.Instance.IsLogined == true ){
					net.WebAPI.ShopRecoverStamina( ShopRecoverStaminaCallback );
				} else {
					WebAPIDone = true;
					WebAPIOk = true;
				}
				// A failed request waits here until the error dialog calls RetryCallback. That
				// ends the wait with WebAPIOk false, so the request is sent again.
				while( WebAPIDone == false ){
					yield return null;
				}
				if( WebAPIOk == true ){
					break;
				}
			}
			Main.Mode = ShopMain.ModeT.BuyStaminaResult;
			Main.StaminaResult.OnHud();
		}
	}
	/// <summary>
	/// ショップスタミナ回復通信コールバック(WEB通信精細) 
	/// </summary>
	void ShopRecoverStaminaCallback( net.ResponseShopRecoverStamina response, int error_code )
	{
		print( "---ResponseShopRecoverStamina: err=" + error_code + " statusCode=" + response.statusCode );
		
		if( error_code == 0 && response.statusCode == (int)drop.NetErrorCode.NONE ){
			// Balances and stamina are updated only when resource is present, yet success is
			// reported either way.
			if( response.resource != null ){
				Main.Data.User.FreeJewel = response.resource.freeJewel;
				Main.Data.User.PayJewel = response.resource.payJewel;
				Main.Data.Stamina.NowValue = response.resource.stamina;
				UserPrefs.Instance.WebSetResourceInfo( response.resource );
			}
			
			WebAPIDone = true;
			WebAPIOk = true;
		} else {
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
		}
	}
	/// <summary>
	/// リトライ用独自のリトライコールバック登録
	/// </summary>
	void RetryCallback()
	{
		// Retry and close on the error dialog both come here, so either one repeats the request.
		drop.Web.SetRetryMode( true );
		WebAPIDone = true;
	}
	
	/// <summary>
	/// キャンセル
	/// </summary>
	public void OnClickCancel()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_CANCEL" );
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
		Touched = true;
		yield return new WaitForSeconds( 0.2f );

		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.OnHud();
	}

	/// <summary>
	/// 特定商取引法
	/// </summary>
	public void OnClickSpecified()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_TAP" );
			StartCoroutine( OpenWebView() );
		}
	}
	IEnumerator OpenWebView()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		// Returns to BuyStamina once the web view closes; the coroutine waits for IsExec.
		Main.Mode = ShopMain.ModeT.Specified;
		Main.WebView.RetMode = ShopMain.ModeT.BuyStamina;
		Main.WebView.OnHud();
		
		//終了を待つ
		while( Main.WebView.IsExec() == false ){
			yield return null;
		}
	}
}
