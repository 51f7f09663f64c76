/*
 * Collects a birth year and month, checks their range, then records them on the server when logged
 * in and always in UserPrefs. OnInputYearArea and OnInputMonthArea parse label text into YearValue
 * and MonthValue. OnClickRegister runs ClickRegister, which validates with ChkAge and then loops
 * on UserModifyBirthday until the callback reports success. Touched is the click lock shared by
 * every button coroutine, and only OnHud or a failed check clears it. RegisterDone turns true once
 * the age is saved, for other code to read.
 */
using UnityEngine;
using System.Collections;

//======================================================
//年齢確認
//======================================================
public class ShopAgeVerification : MonoBehaviour {
	public GameObject	ModeAgeVerificationRoot;	//年齢確認のUI大元

	//ラベル
	public UILabel		Text1;
	public UILabel		Text2;
	public UILabel		Text3;
	public UILabel		InputYearText;
	public UILabel		InputMonthText;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain			Main;
	private int					YearValue;
	private int					MonthValue;
	/// <summary>
	/// Click lock shared by all buttons; each button coroutine sets it first, so a second tap
	/// during the wait or the request is ignored.
	/// </summary>
	private bool				Touched = false;
	/// <summary>
	/// WebAPIDone ends the wait in ClickRegister, and WebAPIOk decides whether the request loop
	/// stops or sends again.
	/// </summary>
	private bool				WebAPIDone;
	private bool				WebAPIOk;
	//外部取得用
	[HideInInspector] public bool			RegisterDone;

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
		UIRoot ui_root = ModeAgeVerificationRoot.GetComponent<UIRoot>();
		// Only the y of each anchor object is recomputed from its current value through
		// Common.CalcAnchorPos; x and z stay as placed.
		for(int i = 0; i < AnchorObj.Length; i++){
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos( ui_root, pos.y );
			AnchorObj[i].localPosition = pos;
		}
	}

	/// <summary>
	/// メニューHUD処理
	/// </summary>
	public void OnHud( bool clear_text )
	{
		// Switches the shared shop UI to this mode before the texts are filled; header and footer
		// stay closed while it is shown.
		Main.SetUiRoot( ShopMain.ModeT.AgeVerification );
		Main.SetTitle( ShopMain.ModeT.AgeVerification );
		Main.SetOtherObj( ShopMain.ModeT.AgeVerification );
		Main.SetBg( ShopMain.ModeT.AgeVerification );
		MakeHud( clear_text );

		Header.Instance.Close();
		Footer.Instance.Close();
		
		// Each entry to the screen resets the result flag and unlocks clicks.
		RegisterDone = false;
		Touched = false;
	}

	/// <summary>
	/// HUD作成
	/// </summary>
	void MakeHud( bool clear_text )
	{
		//文章を設定する
		Text1.text = WebMasterData.Instance.GetMessage( 73 );
		Text2.text = WebMasterData.Instance.GetMessage( 74 );
		Text3.text = WebMasterData.Instance.GetMessage( 75 );

		// Only the labels are cleared; YearValue and MonthValue keep whatever was parsed before.
		if( clear_text == true ){
			InputYearText.text = string.Empty;
			InputMonthText.text = string.Empty;
		}
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeAgeVerificationRoot.SetActive( active );
	}

	/// <summary>
	/// キャンセル
	/// </summary>
	public void OnClickCancel()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_CANCEL" );
			StartCoroutine( ClickCancel() );
		}
	}
	IEnumerator ClickCancel()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}
	
	/// <summary>
	/// 登録する
	/// </summary>
	public void OnClickRegister()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickRegister() );
		}
	}
	IEnumerator ClickRegister()
	{
		Touched = true;
		yield return new WaitForSeconds( 0.2f );

		// Invalid input shows a dialog and then unlocks; valid input goes on to the request loop.
		if( ChkAge() == true ){
			while(true){
				WebAPIDone = false;
				WebAPIOk = false;
				// When not logged in, no request is made and the pass counts as success, so the
				// age is still saved locally.
				if( Logined.Instance.IsLogined == true ){
					net.WebAPI.UserModifyBirthday( UserModifyBirthdayCallback, YearValue, MonthValue );
				} else {
					WebAPIDone = true;
					WebAPIOk = true;
				}
				// Waits frame by frame until the callback or RetryCallback sets WebAPIDone; if
				// RetryCallback ended the wait, WebAPIOk is still false and the loop sends the
				// request again.
				while( WebAPIDone == false ){
					yield return null;
				}
				if( WebAPIOk == true ){
					break;
				}
			}
			// Touched is left true here, so the screen ignores further clicks until OnHud runs
			// again.
			UserPrefs.Instance.User.AgeRegisterDone = 1;
			UserPrefs.Instance.Save();
			RegisterDone = true;
		} else {
			CommonDialog.Info dialog = new CommonDialog.Info();
			dialog.Title.Sentence	= WebMasterData.Instance.GetMessage( 76 );
			dialog.Body.Sentence  	= WebMasterData.Instance.GetMessage( 77 );
			dialog.Buttons 			= new CommonDialog.ButtonId[]{ CommonDialog.ButtonId.CLOSE };
			dialog.ButtonPushAutoClose = true;
			CommonDialog.Instance.Open( dialog, null );
			
			// Touched is cleared only after the dialog closes, so input stays locked while it is
			// shown.
			while( CommonDialog.Instance.IsOpen() == true ){
				yield return null;
			}
			
			Touched = false;
		}
	}
	/// <summary>
	/// ユーザー情報の生年月日編集用コールバック(WEB通信精細) 
	/// </summary>
	void UserModifyBirthdayCallback( net.ResponseUserModifyBirthday response, int error_code )
	{
		print( "---ResponseUserModifyBirthday: err=" + error_code + " statusCode=" + response.statusCode );
		
		// Success needs both no transport error and a status code of NONE. Otherwise WebAPIDone
		// stays false, and the coroutine waits until the error dialog's retry or close button
		// calls RetryCallback.
		if( error_code == 0 && response.statusCode == (int)drop.NetErrorCode.NONE ){
			UserPrefs.Instance.WebSetProfileInfo( response.profile );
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
		// Ends the current wait without setting WebAPIOk, which makes ClickRegister issue the
		// request again; retry and close both lead here.
		drop.Web.SetRetryMode( true );
		WebAPIDone = true;
	}
	
	/// <summary>
	/// 生年月日チェック
	/// </summary>
	bool ChkAge()
	{
		//年の範囲
		if( YearValue < 1900 || YearValue > 2100 ){
			// Bounds are inclusive: 1900 and 2100 pass, 2101 fails. A year never entered stays 0
			// and fails.
			return false;
		}
		
		//月の範囲
		if( MonthValue < 1 || MonthValue > 12 ){
			// Month must be 1 to 12 inclusive; 0 or 13 fails.
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 利用規約を開く
	/// </summary>
	public void OnClickUserPolicy()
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
		
		// Hands control to the web view with this mode as its return target, then waits until the
		// view reports IsExec.
		Main.Mode = ShopMain.ModeT.UserPolicy;
		Main.WebView.RetMode = ShopMain.ModeT.AgeVerification;
		Main.WebView.OnHud();
		
		//終了を待つ
		while( Main.WebView.IsExec() == false ){
			yield return null;
		}
	}

	/// <summary>
	/// 年を入力する
	/// </summary>
	public void OnInputYearArea( UILabel label )
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		
		int value = 0;
		// On non-numeric text the label is emptied, but YearValue keeps its previous value.
		if( int.TryParse( label.text, out value ) == true ){
			YearValue = value;
		} else {
			label.text = string.Empty;
		}
	}

	/// <summary>
	/// 月を入力する
	/// </summary>
	public void OnInputMonthArea( UILabel label )
	{
		ss_uo.GetSound().PlaySe( "SE_TAP" );
		
		int value = 0;
		// Same rule as the year: bad text empties the label and leaves MonthValue unchanged.
		if( int.TryParse( label.text, out value ) == true ){
			MonthValue = value;
		} else {
			label.text = string.Empty;
		}
	}
}
