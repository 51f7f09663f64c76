/*
 * A test scene that opens a fixed information page. Awake finds the WebViewManager and moves the
 * anchor heights; Start calls Init; StartScene waits one frame after Init before calling Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebViewTestMain : MonoBehaviour
{
    public UIRoot UiRoot;
    public Transform[] AnchorObj;

	private WebViewManager			WebView;

	private string					URL = "http://app-info.example/information/information.php";


	//==================================================
	private void Awake()
	{
		WebView = FindObjectOfType<WebViewManager>();

        SetAnchorObj();
	}

	private void Start()
	{
		WebView.Init();
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		yield return null;
		WebView.Open(URL);
	}

    private void SetAnchorObj()
    {
        for (int i = 0; i < AnchorObj.Length; i++)
        {
            // Only the y is recomputed through Common.CalcAnchorPos; x and z keep their scene
            // values.
            Vector3 position = AnchorObj[i].localPosition;
            position.y = Common.CalcAnchorPos(UiRoot, position.y);
            AnchorObj[i].localPosition = position;
        }
    }
}
