/*
 * Requests an inherit code through net.WebAPI.UserRegisterInherit in Start and shows it. On
 * success the callback puts the code in InheritCode, and StartScene sets the message, fades in and
 * clears busy. On failure the error dialog command gets a retry action that resends the same
 * request and a close action that leaves the scene. Buttons do nothing while busy, which is true
 * until the fade-in ends and again once ExitScene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TakeOverMain : MonoBehaviour
{
    public UIRoot UiRoot;
    public Transform[] AnchorObj;

	public UILabel Message;
	public UILabel InheritCode;

	private ss_SceneManager SceneMana;	
	
	private bool	busy = true;

	//=========================================================================
	private void  Awake()
	{
		SceneMana = FindObjectOfType<ss_SceneManager>();

        SetAnchorObj();
	}

	private void  Start()
	{
		Resources.UnloadUnusedAssets();

        Header.Instance.Open();
        Footer.Instance.Open(true);

		net.WebAPI.UserRegisterInherit( UserRegisterInheritCallback );
	}

	private IEnumerator  StartScene()
	{
		WebMasterData wms = WebMasterData.Instance;
		if( wms != null ){

			// The message is set only when WebMasterData.Instance exists; otherwise the label
			// keeps its scene text.
			Message.text = wms.GetMessage("msg_lb_0016");
		}

		ss_uo.FadeIn();

		while (ss_uo.IsFade()) {
			yield return null;
		}
		busy = false;
	}

	private void SetAnchorObj()
	{
		for (int i = 0; i < AnchorObj.Length; i++) {
            Common.AspectAnchorPosY(UiRoot, AnchorObj[i]);
		}
    }

	private void  Update()
	{
		
	}

	private IEnumerator  ExitScene()
	{
		busy = true;

		ss_uo.Fade();

		while (ss_uo.IsFade()) {
			yield return null;
		}

        Header.Instance.Close();
        Footer.Instance.Close();
        SceneMana.LoadSceneBack();
	}

	public void PushBackButton()
	{
		if (busy == false){
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(ExitScene());
		}
	}

	public void PushOKButton()
	{
		if (busy == false){
			ss_uo.GetSound().PlaySe("SE_OK");

			StartCoroutine(ExitScene());
		}
	}

	public void PushCopy()
	{
		if (busy == false){
			ss_uo.GetSound().PlaySe("SE_TAP");
			// Copies the label's current text; outside iOS and Android player builds,
			// ClipBoard.CopyBuffer does nothing.
			ClipBoard.CopyBuffer(InheritCode.text);
		}
	}
	
	public void UserRegisterInheritCallback( net.ResponseUserRegisterInherit response, int error_code )
	{
		ss_DebugLog.I( "--- ResponseUserRegisterInherit", true );
		sspackage.LogHelper.Debug( response.ToString() );
		// Success needs both statusCode 0 and error_code 0.
		if(response.statusCode == 0 && error_code == 0){
			InheritCode.text = response.inheritCode;
			StartCoroutine(StartScene());
		}else{
			ss_uo.FadeIn();
			WebApiErrorDialogCommand.Instance.SetRetryAction( () =>{
				// Retry mode is switched on before the same request is sent again with this same
				// callback.
				drop.Web.SetRetryMode( true );
				net.WebAPI.UserRegisterInherit( UserRegisterInheritCallback );
			} );
			WebApiErrorDialogCommand.Instance.SetCloseAction( () => {
	            StartCoroutine(ExitScene());
			} );
		} 
	}
}
