/*
 * Shows a purchase-cancelled message and returns to the shop top menu when either button is
 * pressed. OnHud switches the shared shop UI to the BuyCancel mode and fills the text. OnClickOk
 * and OnClickClose differ only in the sound they play; both run ClickClose, guarded by the Touched
 * lock.
 */
using UnityEngine;
using System.Collections;

//======================================================
//購入キャンセル
//======================================================
public class ShopBuyCancel : MonoBehaviour {
	public GameObject	ModeBuyCancelRoot;	//購入キャンセルのUI大元

	//ラベル
	public UILabel		CancelText;
	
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
		UIRoot ui_root = ModeBuyCancelRoot.GetComponent<UIRoot>();
		// Adjusts only the y of each anchor object through Common.CalcAnchorPos, once in Awake.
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
		Main.SetUiRoot( ShopMain.ModeT.BuyCancel );
		Main.SetTitle( ShopMain.ModeT.BuyCancel );
		Main.SetOtherObj( ShopMain.ModeT.BuyCancel );
		Main.SetBg( ShopMain.ModeT.BuyCancel );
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
		CancelText.text = WebMasterData.Instance.GetMessage( 70 );
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyCancelRoot.SetActive( active );
	}

	/// <summary>
	/// はい
	/// </summary>
	public void OnClickOk()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickClose() );
		}
	}
	
	/// <summary>
	/// いいえ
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
		// Locking before the 0.2 s wait makes any further tap on either button a no-op until OnHud
		// clears Touched.
		Touched = true;
		yield return new WaitForSeconds( 0.2f );
		
		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}
}
