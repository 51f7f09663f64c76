/*
 * Shows web pages in an in-app WebView placed between two anchor transforms, with an error dialog
 * when the network or the page fails. CreateDictionary loads page-to-URL pairs from a CSV asset
 * into a static map that GetUrl, OpenURL and Open(ViewPage) read. Awake adjusts the anchors, Start
 * creates the WebView, Init turns the anchors into pixel margins, and each Open starts the
 * OpenWebView coroutine, which probes the URL with a WWW request before loading and showing it.
 * Update hides the view and raises the dialog if the network drops while it is shown; Close hides
 * it and resets the flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebViewManager : MonoBehaviour
{

	/// <summary>
	/// Seconds a WWW probe in OpenWebView may run before IsTimeout reports failure.
	/// </summary>
	public const float TIMEOUT = 30.0f;

	//-------------------------------------------------------------------------
	public  	enum	ViewPage
	{
		None = 0,
		FirstAgreement,
		UserPolicy,
		PrivacyPolicy,
		TransactionLaw,
		SupportPolicy,
		Information,
		StoreItemDetail,
		HomePage,
		Twitter,
		PriparaClub,
		UserSopport,
		InformationDate,
		AccountServer,
		HowToAccount,
		TweetHashTag,
	};

	//-------------------------------------------------------------------------

	class ViewPageUrl
	{
		public ViewPage Page;
		public string Url;
		public ViewPageUrl(ViewPage page, string url)
		{
			Page = page;
			Url = url;
		}
	};

	//-------------------------------------------------------------------------
	const	string	ADDRES_FILE		= "Address";

	const	string	DefaultAccountServer	= "https://user.sample-app.example/mypage/";
	const	string	DefaultHowToAccount		= "http://www.sample-app.example/guide/howto.php";

	WebViewObject WebView;
	bool IsInitialized;
	bool IsReady;
	bool IsBusy = true;
	/// <summary>
	/// None means no page is open; IsActive reads this value and Close restores it.
	/// </summary>
	ViewPage CurrentViewPage = ViewPage.None;

	/// <summary>
	/// Static, so shared by all instances; the WebView callback writes ReachedMessage, Update
	/// copies it into CurrentMessage, and Start clears both.
	/// </summary>
	static string ReachedMessage = string.Empty;
	static string CurrentMessage = string.Empty;

	public	ViewPage	GetViewPage()
	{
		return( CurrentViewPage );
	}

	//-------------------------------------------------------------------------
	private static Dictionary<ViewPage, string>	ViewPageDictionary = null;

	/// <summary>
	/// Throws NullReferenceException if CreateDictionary has not run or could not open the CSV, and
	/// KeyNotFoundException for a page that has no entry.
	/// </summary>
	public static string GetUrl(ViewPage page)
	{
		return ViewPageDictionary[page];
	}

	/// <summary>
	/// Each row holds an index, a ViewPage member name and a URL; names are matched with
	/// Enum.Parse, a later row for the same page overwrites an earlier one, and unknown names are
	/// only noted in the log text. If the CSV cannot be opened, the existing map is left as it was.
	/// </summary>
	public static void CreateDictionary()
	{
		var data = AssetBundleResource.GetTextAsset("Information", ADDRES_FILE);

		var csv = new CsvReader();

		if(	!csv.Open(data) ){
			Debug.LogError("CreateDictionary invalid CSV!!");
			return;
		}
			
		var ret_msg = string.Empty;

		ViewPageDictionary = new Dictionary<ViewPage, string>();
		// Advances once before the first read; because the loop is do-while, one row is read even
		// if IsEOF is already true.
		csv.NextLine();
		do{
			var nIndex		= csv.GetItem<int>();
			var sPage		= csv.GetItem<string>();
			var sUrl		= csv.GetItem<string>();

			try{
				var en = (ViewPage)System.Enum.Parse(typeof(ViewPage), sPage);
				ViewPageDictionary[en] = sUrl;

				ret_msg += "["+sPage+"] = "+ViewPageDictionary[en]+"\n";
			}
			catch( System.ArgumentException e)
			{
				ret_msg += "["+sPage+"] is not a member of the ViewPage enumeration.";
			}

	        csv.NextLine();
		}while(!csv.IsEOF());

		// AccountServer and HowToAccount always end up with a URL; the built-in default is used
		// only when no CSV row supplied one.
		if(!ViewPageDictionary.ContainsKey(ViewPage.AccountServer))
		{
			ViewPageDictionary[ViewPage.AccountServer] = DefaultAccountServer;
			ret_msg += "[AccountServer] use default = "+ViewPageDictionary[ViewPage.AccountServer];
		}
		if(!ViewPageDictionary.ContainsKey(ViewPage.HowToAccount))
		{
			ViewPageDictionary[ViewPage.HowToAccount] = DefaultHowToAccount;
			ret_msg += "[HowToAccount] use default = "+ViewPageDictionary[ViewPage.HowToAccount];
		}

		Debug.Log(ret_msg);
	}

    public static void Destroy()
    {
        // After this, GetUrl, OpenURL and Open(ViewPage) throw until CreateDictionary runs again.
        ViewPageDictionary = null;
    }

	//-------------------------------------------------------------------------
	public bool IsActive
	{
		// True from Open(ViewPage) or OpenStoreItem until Close; Open(string) leaves it unchanged.
		get { return( CurrentViewPage != ViewPage.None ); }
	}
	//-------------------------------------------------------------------------
	public bool ViewActive
	{
		get { return( mViewActive ); }
	}
	/// <summary>
	/// Set only after OpenWebView has shown the page or the editor panel; cleared by Init, Close
	/// and a network loss seen in Update.
	/// </summary>
	bool	mViewActive = false;
	//-------------------------------------------------------------------------
	public bool ErrorDialogActive
	{
		get { return( mErrorDialogActive ); }
	}
	/// <summary>
	/// Stays true after the dialog closes, until Init or Close, so Update raises at most one dialog
	/// per open.
	/// </summary>
	bool	mErrorDialogActive = false;
	//-------------------------------------------------------------------------
	public bool ErrorDialogClicked
	{
		get { return( mErrorDialogClicked ); }
	}
	/// <summary>
	/// Becomes true only after a button was pressed and the dialog has finished closing.
	/// </summary>
	bool	mErrorDialogClicked = false;
	//-------------------------------------------------------------------------
	void	Awake()
	{
		// Runs before Start and before any Init, so CalcViewArea later reads the already adjusted
		// anchor positions.
		UnityEditorPanel = this.gameObject.FindDeep("Panel_UnityEditor");
		SetViewAnchor();
	}
	//-------------------------------------------------------------------------
	void Start()
	{
		UnityEditorPanel.SetActive(false);

		ReachedMessage = string.Empty;
		CurrentMessage = string.Empty;

		// The callback records the latest message and sets IsReady on "ready", which OpenWebView
		// waits for.
		WebView = gameObject.AddComponent<WebViewObject>();
		WebView.Init(
			(msg) =>
			{
                ReachedMessage = msg;
				if(msg == "ready"){
					IsReady = true;
				}
			});
		// OpenWebView waits on this flag, so an Open issued before Start still loads once the
		// WebView exists.
		IsInitialized = true;
	}
	//-------------------------------------------------------------------------
	public UIRoot		UiRoot;

	/// <summary>
	/// Index 0 is the top-left and index 1 the bottom-right corner of the view area; CalcViewArea
	/// and the editor panel layout both need at least two entries.
	/// </summary>
	public Transform[]	ViewAnchor;

	GameObject	UnityEditorPanel;

	//-------------------------------------------------------------------------
	void	SetViewAnchor()
	{
		for(var i = 0; i < ViewAnchor.Length; ++i)
		{
			var pos = ViewAnchor[i].localPosition;
			// Only y is adjusted; x keeps its authored value.
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);

			ViewAnchor[i].localPosition = pos;
		}
	}
	//-------------------------------------------------------------------------
	public void Init()
	{
		// Must run before Open, or the four margins passed to SetMargins stay 0.
		CalcViewArea();

		gameObject.SetActive(true);

		mViewActive = false;
		mErrorDialogActive = false;
		mErrorDialogClicked = false;
		DoneOpenReq = false;
	}
	//-------------------------------------------------------------------------
	void	CalcViewArea()
	{
		var top_left		= ViewAnchor[0];
		var bottom_right	= ViewAnchor[1];

		var manual_width	= UiRoot.manualWidth;
		var manual_height	= UiRoot.manualHeight;

		// Ratios are height over width, so a taller screen gives a larger ratio.
		var manual_ratio	= ((float)manual_height) / ((float)manual_width);

		var screen_width	= Screen.width;
		var screen_height	= Screen.height;

		var screen_ratio	= ((float)screen_height) / ((float)screen_width);

		// Virtual UI height on the real screen: width stays manual_width and height stretches with
		// the aspect. E.g. manual 640x1136 on a 1080x2160 screen gives (2.0 / 1.775) * 1136 =
		// 1280.
		var scale_factor	= (screen_ratio / manual_ratio) * manual_height;

		// Each margin is the anchor's distance from its screen edge, converted to pixels; Abs
		// ignores the sign of the position. With the screen above and top_left.y = 400, ViewTop =
		// ((640 - 400) / 1280) * 2160 = 405.
		ViewTop  =(int)( (((scale_factor / 2f) - Mathf.Abs(top_left.localPosition.y)    ) / scale_factor) * Screen.height );
		ViewBottom  =(int)( (((scale_factor / 2f) - Mathf.Abs(bottom_right.localPosition.y) ) / scale_factor) * Screen.height );

		// Horizontal margins use manual_width directly; top_left.x = -300 with width 640 on a
		// 1080-wide screen gives ((320 - 300) / 640) * 1080 = 33.75, truncated to 33.
		ViewLeft =(int)( (((manual_width / 2f) - Mathf.Abs(top_left.localPosition.x)    ) / manual_width) * Screen.width );
		ViewRight =(int)( (((manual_width / 2f) - Mathf.Abs(bottom_right.localPosition.x) ) / manual_width) * Screen.width );
	}

	int	ViewLeft	=	0;
	int	ViewTop		=	0;
	int	ViewRight	=	0;
	int	ViewBottom	=	0;

	/// <summary>
	/// Set when an open is requested so Update watches the network only for a requested view;
	/// cleared by Init and Close.
	/// </summary>
	bool	DoneOpenReq		= false;
	//-------------------------------------------------------------------------
	void Update()
	{
		if(ReachedMessage != CurrentMessage)
		{
			CurrentMessage = ReachedMessage;
		}

		// The !ErrorDialogActive check keeps Update from starting a new dialog coroutine on every
		// frame while the network is down.
		if(DoneOpenReq  &&  !IsNetworkEnable()  &&  ViewActive  &&  !ErrorDialogActive)
		{
			OpenErrorDialog();
			if(WebView != null){
				WebView.SetVisibility(false);
			}
			UnityEditorPanel.SetActive(false);
			mViewActive = false;
		}
	}
	//-------------------------------------------------------------------------
	public	static	void	OpenURL(ViewPage page)
	{
		// Opens the page in the external browser instead of the WebView; lookup fails the same way
		// as in GetUrl.
		Application.OpenURL(ViewPageDictionary[page]);
	}
	//-------------------------------------------------------------------------
	public	void	Open(ViewPage page)
	{
		CurrentViewPage = page;
		// The dictionary lookup throws before the coroutine starts if the page has no URL, with
		// CurrentViewPage already set.
		StartCoroutine( OpenWebView(ViewPageDictionary[CurrentViewPage]) );
	}
	//-------------------------------------------------------------------------
	public	void	Open(string url)
	{
		StartCoroutine( OpenWebView(url) );
	}
	//-------------------------------------------------------------------------
	public	void	OpenStoreItem(string url)
	{
		CurrentViewPage = ViewPage.StoreItemDetail;
		StartCoroutine( OpenWebView( url) );
	}
	//-------------------------------------------------------------------------
	IEnumerator OpenWebView(string url)
	{
		// Set before the first yield so Update can react to a network loss from this point on.
		DoneOpenReq = true;

		IsBusy = true;

		print("OpenWebView("+url+")");

		// Waits one frame before the network check.
		yield return null;

		if(!IsNetworkEnable())
		{
			OpenErrorDialog();
			yield break;
		}

		var	isTimeout = false;
		// Probe request; the page is loaded into the WebView only if this finishes without error
		// within TIMEOUT.
		WWW	www = new WWW(url);
		// Wall-clock time, so the timeout counts real seconds, not frames.
		var	startTime = System.DateTime.Now;
		while (!www.isDone)
		{
			if(IsTimeout(startTime))
			{
				print("timeout");
				isTimeout = true;
				break;
			}

			yield return null;
		}

		var	result = www.error;
		// The error text is read before Dispose; a null or empty error counts as success.
		www.Dispose();

		if(isTimeout  ||  !string.IsNullOrEmpty(result))
		{
			OpenErrorDialog();
			yield break;
		}

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();

		// Waits for Start if it has not run yet.
		while (!IsInitialized)
			yield return null;

		// Cleared so a "ready" from an earlier page is not taken for this one.
		IsReady = false;

		if (WebView != null) {
			WebView.LoadURL(url);
		}
		// Runs at most once: after one second IsReady is set here, so the view is shown whether or
		// not "ready" arrived; if the callback set it before this check there is no wait.
		while (!IsReady)
		{
			yield return new WaitForSeconds(1.0f);
			IsReady = true;
		}

		Handheld.StopActivityIndicator();

		if (WebView != null) {
			WebView.SetVisibility(true);
			WebView.SetMargins(ViewLeft, ViewTop, ViewRight, ViewBottom);
		} else {
			// Without a WebView, a UI panel showing the URL is sized and centred between the two
			// anchors instead.
			UnityEditorPanel.SetActive(true);
			UnityEditorPanel.GetComponentInChildren<UILabel>().text = "UnityEditor用仮パネル\n\n実機ではWebViewが起動します\n\nURL=" + url;

			var top_left		= ViewAnchor[0];
			var bottom_right	= ViewAnchor[1];

			var spr = UnityEditorPanel.GetComponentInChildren<UISprite>();
			// Anchors at (-300, 400) and (300, -500) give a 600 by 900 sprite centred at (0, -50),
			// with the label 20 narrower.
			spr.width = (int)(bottom_right.localPosition.x-top_left.localPosition.x);
			spr.height = (int)(top_left.localPosition.y-bottom_right.localPosition.y);

			var label = UnityEditorPanel.GetComponentInChildren<UILabel>();
			label.width = spr.width - 20;
			label.height = spr.height;

			var pos = UnityEditorPanel.transform.localPosition;
			pos.x =	(top_left.localPosition.x+bottom_right.localPosition.x)/2;
			pos.y =	(top_left.localPosition.y+bottom_right.localPosition.y)/2;
			UnityEditorPanel.transform.localPosition = pos;
		}

		mViewActive = true;

		IsBusy = false;
	}
	//-------------------------------------------------------------------------
	public	void	Close()
	{
		if (WebView != null) {
			WebView.SetVisibility(false);
		}

		UnityEditorPanel.SetActive(false);

		mViewActive = false;
		mErrorDialogActive = false;
		mErrorDialogClicked = false;
		DoneOpenReq = false;
		// None makes IsActive false, and the cleared flags let the next Open start without a
		// leftover dialog state.
		CurrentViewPage = ViewPage.None;
	}
	//-------------------------------------------------------------------------
	void	OpenErrorDialog()
	{
		// Each call starts a new coroutine; OpenWebView calls this without checking
		// ErrorDialogActive.
		StartCoroutine( ErrorDialog() );
	}
	//-------------------------------------------------------------------------
	IEnumerator ErrorDialog()
	{
		mErrorDialogActive = true;
		mErrorDialogClicked = false;

		CommonDialog.Info	Dialog = new CommonDialog.Info();

		// Title and body texts come from WebMasterData by message number.
		Dialog.Title.Sentence = WebMasterData.Instance.GetMessage(180);
		Dialog.Body.Sentence = WebMasterData.Instance.GetMessage(181);

		CommonDialog.Instance.Open(Dialog, null);

		CommonDialog.ButtonId	BtnId = CommonDialog.ButtonId.NONE;
		// Polls once per frame until any button other than NONE is reported.
		while( BtnId == CommonDialog.ButtonId.NONE )
		{
			BtnId = CommonDialog.Instance.GetPushButton();

			yield return null;
		}

		CommonDialog.Instance.Close();

		// ErrorDialogClicked turns true only once the dialog is fully closed; ErrorDialogActive is
		// left true.
		while( CommonDialog.Instance.IsOpen() )
		{
			yield return null;
		}
		mErrorDialogClicked = true;
	}
	//-------------------------------------------------------------------------
	bool	IsNetworkEnable()
	{
		// Any reachability other than NotReachable, carrier data or local network, counts as
		// online.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	//-------------------------------------------------------------------------
	bool	IsTimeout(System.DateTime startTime)
	{
		var nowTime = System.DateTime.Now;
		var span = nowTime - startTime;

		// Strictly greater: exactly 30 seconds is not yet a timeout, 30.1 is.
		return( span.TotalSeconds > TIMEOUT );
	}
}
