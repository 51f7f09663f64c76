/*
 * Confirms a card box expansion paid in stones and sends it to the server. MakeHud fills the texts
 * from Main.Data.Card and previews the stone balances after payment, setting IsShortage when the
 * total is too low. ClickDecision then either moves to the shortage screen or loops on
 * ShopExpandBox until its callback succeeds. The callback's updated balances and box count then
 * feed the result screen. WebAPIDone and WebAPIOk link the coroutine with ShopExpandBoxCallback
 * and RetryCallback, and Touched locks all buttons while an action runs.
 */
using UnityEngine;
using System.Collections;

//======================================================
//カードボックス拡張購入
//======================================================
public class ShopBuyCard : MonoBehaviour {
	public GameObject	ModeBuyCardRoot;	//カードボックス拡張購入のUI大元

	//ラベル
	public UILabel		BuyCardText;
	public UILabel		OwnedNumText;
	public UILabel		FreeStoneValue;
	public UILabel		BuyStoneValue;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain	Main;
	private bool		Touched = false;
	private bool		IsShortage;
	private int			FreeStoneAdd;
	private int			BuyStoneAdd;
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
		UIRoot ui_root = ModeBuyCardRoot.GetComponent<UIRoot>();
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
		Main.SetUiRoot( ShopMain.ModeT.BuyCard );
		Main.SetTitle( ShopMain.ModeT.BuyCard );
		Main.SetOtherObj( ShopMain.ModeT.BuyCard );
		Main.SetBg( ShopMain.ModeT.BuyCard );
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
		string msg = WebMasterData.Instance.GetMessage( 65 );
		// {0} takes the stone cost and {1} the expansion amount, as plain text replacements.
		msg = msg.Replace( "{0}", Main.Data.Card.UseStone.ToString() );
		msg = msg.Replace( "{1}", Main.Data.Card.BuyCard.ToString() );
		BuyCardText.text = msg;
		string msg2 = WebMasterData.Instance.GetMessage( 66 );
		msg2 = msg2.Replace( "{0}", Main.Data.Card.NowBoxCnt.ToString() );
		OwnedNumText.text = msg2;
		
		//足りるかどうか
		IsShortage = false;
		int free = Main.Data.User.FreeJewel;
		int buy = Main.Data.User.PayJewel;
		int f_free = free;
		int f_buy = buy;
		int total = free + buy;
		// Free stones are spent first and paid stones cover the rest. For example, free 3, paid 10
		// and cost 5 give work -2, so free goes to 0 and paid to 8.
		if( total >= Main.Data.Card.UseStone ){
			int work = free - Main.Data.Card.UseStone;
			if( work >= 0 ){
				f_free = work;
			} else {
				f_buy = buy + work;
				f_free = 0;
			}
		} else {
			// When free plus paid is below the cost, both previews show 0 and the decision path
			// goes to the shortage screen.
			IsShortage = true;
			f_free = 0;
			f_buy = 0;
		}
		
		//文章生成
		string str = "[670093]" + free.ToString() + " → [-]";
		// Each balance is shown as old → new in NGUI color tags; the new value turns red only when
		// it changes.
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
		
		// Holds the change per stone type as a negative number, e.g. -3 and -2 for the example
		// above.
		FreeStoneAdd = f_free - free;
		BuyStoneAdd = f_buy - buy;
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyCardRoot.SetActive( active );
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
				// When not logged in, the request is skipped and treated as success.
				if( Logined.Instance.IsLogined == true ){
					net.WebAPI.ShopExpandBox( ShopExpandBoxCallback );
				} else {
					WebAPIDone = true;
					WebAPIOk = true;
				}
				// A failed request leaves WebAPIDone false until the error dialog calls
				// RetryCallback. That ends this wait with WebAPIOk false, so the request repeats.
				while( WebAPIDone == false ){
					yield return null;
				}
				if( WebAPIOk == true ){
					break;
				}
			}
			Main.Mode = ShopMain.ModeT.BuyCardResult;
			Main.CardResult.OnHud();
		}
	}
	/// <summary>
	/// ショップカードボックス拡張通信コールバック(WEB通信精細) 
	/// </summary>
	void ShopExpandBoxCallback( net.ResponseShopExpandBox response, int error_code )
	{
		print( "---ResponseShopExpandBox: err=" + error_code + " statusCode=" + response.statusCode );
		
		if( error_code == 0 && response.statusCode == (int)drop.NetErrorCode.NONE ){
			// Balances and box count are copied into Main.Data only when both resource and profile
			// are present, but success is signalled either way.
			if( response.resource != null &&
				response.profile != null
			){
				UserPrefs.Instance.WebSetProfileInfo( response.profile );
				UserPrefs.Instance.WebSetResourceInfo( response.resource );
				Main.Data.User.FreeJewel = response.resource.freeJewel;
				Main.Data.User.PayJewel = response.resource.payJewel;
				Main.Data.Card.NowBoxCnt = UserPrefs.Instance.User.CardBoxMax;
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
		// Retry and close on the error dialog both come here, so closing the dialog also repeats
		// the request.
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
		
		// Opens the web view with BuyCard as the return mode, then waits for IsExec to become
		// true.
		Main.Mode = ShopMain.ModeT.Specified;
		Main.WebView.RetMode = ShopMain.ModeT.BuyCard;
		Main.WebView.OnHud();
		
		//終了を待つ
		while( Main.WebView.IsExec() == false ){
			yield return null;
		}
	}
}
