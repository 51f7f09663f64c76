/*
 * Shows one shared modal dialog built with NGUI widgets. Instance finds a CommonDialog in the
 * scene, or else instantiates the Resources prefab under the 2D system root; either way the object
 * is left inactive. Open lays out the frame, close button, title, body and the chosen buttons from
 * an Info, resets the press state and stores a callback. The first accepted click records its
 * ButtonId and starts PushAfterTimer, which after PushCloseTime seconds sets PushClosed, fires the
 * callback once and, if requested, calls Close. Close hides DialogRoot only after PushClosed is
 * set. OpenWebAPIError builds an Info from master-data messages using state stored earlier by the
 * SetWebAPIError setters.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 汎用ダイアログ
/// </summary>
public class CommonDialog : MonoBehaviour
{
	/// <summary>ボタンID</summary>
	public enum ButtonId
	{
		/// <summary>
		/// The two negative ids never index the Buttons array. From YES (0) onward, each value is
		/// used directly as an index into Buttons in Open, so the array's order must match this
		/// enum, and only non-negative ids may appear in Info.Buttons.
		/// </summary>
		GENERAL_CLOSE = -2,
		NONE = -1,
		YES,
		NO,
		OK,
		CANCEL,
		CLOSE,
		DELETE,
		AGREE,
		SEND,
		REGISTER,
		RESTORE,
		EXTEND,
		LESSON,
		GOODBY,
		GO_TITLE,
		RETRY,
		GO_TEAM,
		GO_SHOP,
		CACHE_CLEAR,
	};

	/// <summary>Webapiエラー種別</summary>
	public enum WebAPIErrMsgTypeT
	{
		/// <summary>
		/// Selects the body message template in OpenWebAPIError. The two Title kinds also insert
		/// WebAPIErrValue and WebAPIErrMoney, and get only an OK button in the default status
		/// branch.
		/// </summary>
		Normal = 0,
		ShopPurchaseErr = 1,
		TitlePurchaseErr = 2,
		TitlePurchaseErrLast = 3,
	};	

	/// <summary>文字列設定の汎用情報</summary>
	[System.Serializable]
	public class Info
	{
		/// <summary>
		/// Copied into PushAutoClose by Open; when true, PushAfterTimer calls Close after the
		/// callback has run.
		/// </summary>
		public bool ButtonPushAutoClose;						// ボタン押下で自動で閉じるか

		/// <summary>
		/// Open treats this as the frame centre: the close button, title and button row are placed
		/// at ±FrameSize/2 from it.
		/// </summary>
		public Vector2 FramePos = Vector2.zero;				// フレーム座標
		public Vector2 FrameSize = new Vector2(600.0f, 500.0f);	// フレームサイズ
		/// <summary>
		/// x is the margin on each side of the button row; y is the distance from the frame's
		/// bottom edge to the bottom of the buttons.
		/// </summary>
		public Vector2 FrameInsideGap = new Vector2(40.0f, 40.0f);	// フレーム内側の隙間
		
		public CommonDialog.TextInfo Title = new CommonDialog.TextInfo();		// タイトル情報
		public CommonDialog.TextInfo Body = new CommonDialog.TextInfo();		// 本文情報

		/// <summary>
		/// Each entry turns one button on, in left-to-right order. A duplicate id moves the same
		/// button twice, so it ends up in the later slot.
		/// </summary>
		public CommonDialog.ButtonId[] Buttons = { CommonDialog.ButtonId.OK };	// 配置ボタン

		/// <summary>
		/// Gives the title a bigger font and an 80-unit height, and swaps the default colours: the
		/// title text takes the body's white outline colour, and the title outline takes the body's
		/// purple text colour.
		/// </summary>
		public Info()
		{
			this.Title.FontSize = 40;
			this.Title.AreaSize.y = 80.0f;

			this.Title.SentenceColor = this.Body.OutlineColor;
			this.Title.OutlineColor	= this.Body.SentenceColor;
		}
	};

	/// <summary>文字列設定系の情報</summary>
	[System.Serializable]
	public class TextInfo
	{
		/// <summary>
		/// Open truncates these values to int and uses them as label width and height.
		/// </summary>
		public Vector2 AreaSize = new Vector2(550.0f, 300.0f);		// 配置エリアサイズ
		/// <summary>
		/// For Title, this is added above the frame's top edge. For Body, it is the whole y
		/// position, so the body ignores FramePos.
		/// </summary>
		public float OffsetY = 40.0f;						// Y方向へのオフセット
		public int FontSize = 28;							// フォントサイズ
		[Multiline] public string Sentence = string.Empty;	// 本文

		/// <summary>
		/// Open maps this onto NGUIText.Alignment by adding 1, so this enum's order must match that
		/// enum shifted by one place.
		/// </summary>
		public CommonDialog.TextAlignment Alignment = CommonDialog.TextAlignment.CENTER;	// 行揃え
		public int Spacing = 10;	// 行間スペース

		public Color SentenceColor = new Color(0.406f, 0.0f, 0.574f, 1.0f);	// 文字色
		public Color OutlineColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);				// 文字縁取り色
	};

	/// <summary>行揃え</summary>
	public enum TextAlignment
	{
		LEFT,
		CENTER,
		RIGHT,
	};	

	/// <summary>ダイアログ全体</summary>
	public GameObject DialogRoot;

	/// <summary>フレーム</summary>
	public UISprite Frame;

	/// <summary>閉じるボタン一般</summary>
	public UISprite GeneralCloseButton;
	
	/// <summary>タイトル</summary>
	public UILabel Title;

	/// <summary>本文</summary>
	public UILabel Body;
	
	/// <summary>ボタン</summary>
	public Transform[] Buttons;

	/// <summary>押下されたボタン</summary>
	private CommonDialog.ButtonId PushButton = CommonDialog.ButtonId.NONE;
	
	/// <summary>押下されてから閉じるまでのタイマー</summary>
	public float PushCloseTime = 0.3f;

	/// <summary>表示中フラグ</summary>
	private bool Opened;

	/// <summary>ボタン押下をクリア</summary>
	private bool PushClosed;

	/// <summary>ボタン押下で自動閉じするか</summary>
	private bool PushAutoClose;

	// WebAPIエラー制御
	private bool disableWebAPIError = false;
	/// <summary>
	/// These persist across errors; OpenWebAPIError reads them but never resets them.
	/// </summary>
	private CommonDialog.WebAPIErrMsgTypeT WebAPIErrMsgType = CommonDialog.WebAPIErrMsgTypeT.Normal;
	private int WebAPIErrValue = 0;
	private int WebAPIErrMoney = 0;

	/// <summary>
	/// Cleared before it is invoked, so it fires at most once per Open.
	/// </summary>
	private System.Action<CommonDialog.ButtonId> PushButtonCallback;

	/// <summary>インスタンス</summary>
	private static CommonDialog _Instance = null;
	public static CommonDialog Instance
	{
		get
		{
			if (_Instance == null)
			{
				// Unity's FindObjectOfType returns only active objects. The found dialog is
				// deactivated and cached, and later calls return the cache until the object is
				// destroyed.
				CommonDialog instance = FindObjectOfType<CommonDialog>();
				
				if (instance)
				{
					instance.gameObject.SetActive(false);
					_Instance = instance;
				}
				else
				{
					// If the prefab is missing, _Instance stays null and the getter returns null.
					UnityEngine.Object obj = Resources.Load("IF_Common/CommonDialog");
					
					if (obj != null)
					{
						GameObject new_object = UnityEngine.Object.Instantiate(obj) as GameObject;
						new_object.name = "CommonDialog";
						// With worldPositionStays false, the prefab keeps its local transform
						// under the new parent.
						new_object.transform.SetParent(ss_uo.GetRootSystem2D().transform, false);
						new_object.SetActive(false);
						
						_Instance = new_object.GetComponent<CommonDialog>();
					}
				}
			}
			
			return _Instance;
		}
	}

	/// <summary>
	/// ダイアログを開く
	/// </summary>
	/// <param name="info">文言情報</param>
	/// <param name="callback">押下通知コールバック</param>
	public void Open(CommonDialog.Info info, Action<ButtonId> callback = null)
	{
		// Cancels any pending PushAfterTimer or CloseExec from the previous display, so an old
		// close cannot hide the newly opened dialog.
		StopAllCoroutines();
		DialogRoot.SetActive(true);
		
		// 「はい」ボタンのサイズを取得する
		UISprite button_template = Buttons[0].GetComponent<UISprite>();
		// The first button's sprite size is used for every button, so the layout assumes all
		// buttons are the same size.
		Vector2 button_size = Vector2.zero;
		button_size.x = button_template.width;
		button_size.y = button_template.height;

		// フレーム設定
		Frame.transform.localPosition = info.FramePos;
		Frame.width = (int)info.FrameSize.x;
		Frame.height = (int)info.FrameSize.y;

		// 閉じるボタン配置
		float x = info.FramePos.x + info.FrameSize.x/2.0f - GeneralCloseButton.width/2;
		// Puts the close button at the frame's top-right corner, sitting just above the top edge.
		// Example: a centre (0,0), a 600x500 frame and an 80x80 button give (300-40, 250+40) =
		// (260, 290). The int halving truncates odd sizes.
		float y = info.FramePos.y + info.FrameSize.y/2.0f + GeneralCloseButton.height/2;
		Vector2 pos = new Vector2(x,y);
		GeneralCloseButton.transform.localPosition = pos;

		// タイトル
		Vector2 title_pos = Vector2.zero;
		// x stays 0, so the title is centred on the dialog origin rather than on FramePos.x. With
		// the defaults, y = 250 + 40 = 290.
		title_pos.y = info.FramePos.y + info.FrameSize.y/2.0f + info.Title.OffsetY;
		Title.transform.localPosition = title_pos;
		Title.width = (int)info.Title.AreaSize.x;
		Title.height = (int)info.Title.AreaSize.y;
		Title.fontSize = info.Title.FontSize;
		Title.alignment = (NGUIText.Alignment)(info.Title.Alignment + 1);
		Title.text = info.Title.Sentence;
		Title.color = info.Title.SentenceColor;
		Title.effectColor = info.Title.OutlineColor;

		// 本文
		Vector2 body_pos = Vector2.zero;
		body_pos.y += info.Body.OffsetY;
		Body.transform.localPosition = body_pos;
		Body.width = (int)info.Body.AreaSize.x;
		Body.height = (int)info.Body.AreaSize.y;
		Body.fontSize = info.Body.FontSize;
		Body.alignment = (NGUIText.Alignment)(info.Body.Alignment + 1);
		Body.spacingY = info.Body.Spacing;
		Body.text = info.Body.Sentence;
		Body.color = info.Body.SentenceColor;
		Body.effectColor = info.Body.OutlineColor;
		
		// ボタン配置
		// いったん全てのボタンを非表示にする
		for (int i = 0; i < Buttons.Length; ++i)
		{
			// Hides every button first, so only the ones listed in info.Buttons end up visible.
			Buttons[i].gameObject.SetActive(false);
		}

		// Width available for the button row. With the defaults: 600 - 2*40 = 520.
		float bottom_size = info.FrameSize.x - info.FrameInsideGap.x * 2;
		Vector2 button_pos = Vector2.zero;
		// Centre y of the button row. With the default frame and an 80-high button: 0 - (250 - 40
		// - 40) = -170.
		button_pos.y =  info.FramePos.y - ( info.FrameSize.y/2.0f - info.FrameInsideGap.y - button_size.y/2.0f );
		// Splits the leftover width into equal gaps before, between and after the buttons. Two
		// 200-wide buttons give (520 - 400) / 3 = 40. If the buttons are wider than the row, the
		// gap goes negative and they overlap. With no buttons, the loop below does nothing.
		float gap = (bottom_size - button_size.x * info.Buttons.Length) / (info.Buttons.Length + 1);
		// Centre x of the first button. Continuing the example: -(260 - 40 - 100) = -120, and the
		// next button is placed at -120 + 240 = 120. The row is centred on x = 0 regardless of
		// FramePos.x.
		button_pos.x = - (bottom_size/2.0f - gap - button_size.x/2.0f);
		for (int i = 0; i < info.Buttons.Length; ++i)
		{
			int index = (int)info.Buttons[i];
			Buttons[index].gameObject.SetActive(true);
			Buttons[index].localPosition = button_pos;
			button_pos.x += gap + button_size.x;
		}
		
		// 設定終了
		Opened = true;
		// Setting NONE re-enables the click handlers, and clearing PushClosed makes a later Close
		// wait for a new press.
		PushButton = CommonDialog.ButtonId.NONE;
		PushClosed = false;
		PushAutoClose	= info.ButtonPushAutoClose;
		PushButtonCallback = callback;
		ss_uo.GetSound().PlaySe("SE_OPEN");
	}
	
	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	public void Close()
	{
		// Nothing happens if the root is already hidden. Each call made while the root is visible
		// starts another waiting coroutine.
		if ( DialogRoot.activeSelf )
		{
			StartCoroutine(CloseExec());
		}
	}

	/// <summary>
	/// ダイアログを閉じる（待機コルーチン）
	/// </summary>
	IEnumerator CloseExec()
	{
		// If Close runs before any press, the dialog stays visible until a press's timer has set
		// PushClosed.
		while (PushClosed == false)
		{
			yield return null;
		}
		DialogRoot.SetActive(false);
		Opened = false;
	}
	
	/// <summary>
	/// ダイアログが開いているかを返す
	/// </summary>
	public bool IsOpen()
	{
		return Opened;
	}
	
	/// <summary>
	/// 押下されたボタンを取得する
	/// </summary>
	public CommonDialog.ButtonId GetPushButton()
	{
		return PushButton;
	}

	/// <summary>
	/// Runs once per accepted click and holds the visible result for PushCloseTime seconds before
	/// notifying.
	/// </summary>
	private IEnumerator PushAfterTimer()
	{
		yield return new WaitForSeconds(PushCloseTime);
		
		PushClosed = true;

		if (PushButtonCallback != null)
		{
			// Copying and then clearing means a callback that calls Open with a new callback keeps
			// that new callback.
			System.Action<ButtonId> temp = PushButtonCallback;
			PushButtonCallback = null;
			temp.Invoke(this.PushButton);			
		}
		
		if (PushAutoClose)
		{
			Close();
		}
	}

	/// <summary>
	/// WebAPIエラーダイアログを開く
	/// </summary>
	/// <param name="error_code"></param>
	/// <param name="response_status_code"></param>
	public void OpenWebAPIError(int error_code, int response_status_code)
	{
		// While disabled, the call shows nothing and triggers no side effects.
		if(false == disableWebAPIError)
		{
			CommonDialog.Info info = new CommonDialog.Info();
			info.Title.Sentence = WebMasterData.Instance.GetMessage(169);
			
			// Normal and ShopPurchaseErr fill {0} with the error code and {1} with the status
			// code, then add a newline. The Title kinds fill {0} and {1} with the stored value and
			// money, {2} and {3} with the codes, and add no newline.
			switch(WebAPIErrMsgType)
			{
				case CommonDialog.WebAPIErrMsgTypeT.Normal:
					string workMsg1 = WebMasterData.Instance.GetMessage(170);
					workMsg1 = workMsg1.Replace("{0}", error_code.ToString());
					workMsg1 = workMsg1.Replace("{1}", response_status_code.ToString());
					info.Body.Sentence = workMsg1 + "\n";
					break;
				case CommonDialog.WebAPIErrMsgTypeT.ShopPurchaseErr:				
					string workMsg2 = WebMasterData.Instance.GetMessage(171);
					workMsg2 = workMsg2.Replace("{0}", error_code.ToString());
					workMsg2 = workMsg2.Replace("{1}", response_status_code.ToString());
					info.Body.Sentence = workMsg2 + "\n";
					break;
				case CommonDialog.WebAPIErrMsgTypeT.TitlePurchaseErr:
					string workMsg3 = WebMasterData.Instance.GetMessage(172);
					workMsg3 = workMsg3.Replace("{0}", WebAPIErrValue.ToString());
					workMsg3 = workMsg3.Replace("{1}", WebAPIErrMoney.ToString());
					workMsg3 = workMsg3.Replace("{2}", error_code.ToString());
					workMsg3 = workMsg3.Replace("{3}", response_status_code.ToString());
					info.Body.Sentence = workMsg3;
					break;
				case CommonDialog.WebAPIErrMsgTypeT.TitlePurchaseErrLast:
					string workMsg4 = WebMasterData.Instance.GetMessage(173);
					workMsg4 = workMsg4.Replace("{0}", WebAPIErrValue.ToString());
					workMsg4 = workMsg4.Replace("{1}", WebAPIErrMoney.ToString());
					workMsg4 = workMsg4.Replace("{2}", error_code.ToString());
					workMsg4 = workMsg4.Replace("{3}", response_status_code.ToString());
					info.Body.Sentence = workMsg4;
					break;
			}
			
			// Chooses the buttons from the status code. An app-version mismatch appends a note and
			// shows OK. Maintenance, asset or master version mismatches and session mismatches
			// show OK and clear WebMasterData's received data. In every other case, title purchase
			// errors show OK, and everything else appends a note and offers GO_TITLE and RETRY.
			switch(response_status_code)
			{
				case drop.SystemErrorCode.INVALID_APP_VERSION:
					info.Body.Sentence += WebMasterData.Instance.GetMessage(174);
					info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.OK };
					break;

				case drop.SystemErrorCode.MAINTENANCE:
				case drop.SystemErrorCode.INVALID_ASSET_VERSION:
				case drop.SystemErrorCode.INVALID_MASTER_VERSION:
				case drop.SystemErrorCode.MISSMATCH_SESSION_ID:
					info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.OK };	
					WebMasterData.Instance.ClearRecv();
					break;
				
				default:
					if(CommonDialog.WebAPIErrMsgTypeT.TitlePurchaseErr == WebAPIErrMsgType || CommonDialog.WebAPIErrMsgTypeT.TitlePurchaseErrLast == WebAPIErrMsgType)
					{
						info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.OK };	
					}
					else
					{
						info.Body.Sentence += WebMasterData.Instance.GetMessage(176);
						info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.GO_TITLE, CommonDialog.ButtonId.RETRY };
					}
					break;
			}
			info.ButtonPushAutoClose = true;
			// Auto-close is forced on, and the pressed id goes to the shared error command
			// handler.
			this.Open(info, WebApiErrorDialogCommand.Instance.ButtonAction);
		}	
	}
	
	/// <summary>
	/// WebAPIエラー制御を無効にする
	/// </summary>
	/// <param name="flag"></param>
	public void DisableWebAPIError(bool flag)
	{
		disableWebAPIError = flag;
	}

	/// <summary>
	/// WebAPIエラー種類を設定
	/// </summary>
	/// <param name="msg_type"></param>
	public void SetWebAPIErrorMsgType(CommonDialog.WebAPIErrMsgTypeT msg_type)
	{
		WebAPIErrMsgType = msg_type;
	}
	
	/// <summary>
	/// WebAPIエラー利用値を設定
	/// </summary>
	/// <param name="value"></param>
	public void SetWebAPIErrorValue(int value, int money)
	{
		WebAPIErrValue = value;
		WebAPIErrMoney = money;
	}

	/// <summary>
	/// クリック通知関数：閉じる
	/// </summary>
	public void OnClickGeneralClose()
	{
		// Every click handler uses this guard: only the first press after Open is accepted, and
		// later ones are ignored until the next Open resets PushButton. GENERAL_CLOSE, NO, CANCEL
		// and CLOSE play the cancel sound; the rest play the OK sound.
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.GENERAL_CLOSE;
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：はい
	/// </summary>
	public void OnClickYes()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.YES;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：いいえ
	/// </summary>
	public void OnClickNo()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.NO;
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：ＯＫ
	/// </summary>
	public void OnClickOk()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.OK;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：キャンセル
	/// </summary>
	public void OnClickCancel()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.CANCEL;
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：閉じる
	/// </summary>
	public void OnClickClose()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.CLOSE;
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：削除
	/// </summary>
	public void OnClickDelete()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.DELETE;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：同意する
	/// </summary>
	public void OnClickAgree()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.AGREE;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：送信する
	/// </summary>
	public void OnClickSend()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.SEND;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：登録する
	/// </summary>
	public void OnClickRegister()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.REGISTER;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：復元する
	/// </summary>
	public void OnClickRestore()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.RESTORE;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：延長する
	/// </summary>
	public void OnClickExtend()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.EXTEND;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}
	
	/// <summary>
	/// クリック通知関数：レッスンする
	/// </summary>
	public void OnClickLesson()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.LESSON;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：さよなら
	/// </summary>
	public void OnClickGoodby()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.GOODBY;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：タイトルへ戻る
	/// </summary>
	public void OnClickGoTitle()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.GO_TITLE;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：リトライ
	/// </summary>
	public void OnClickRetry()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.RETRY;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：チームトップへ戻る
	/// </summary>
	public void OnClickTeam()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.GO_TEAM;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：ショップへ行く
	/// </summary>
	public void OnClickShop()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			PushButton = CommonDialog.ButtonId.GO_SHOP;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}

	/// <summary>
	/// クリック通知関数：キャッシュクリアする
	/// </summary>
	public void OnClickCacheClear()
	{
		if ((Opened == true) && (PushButton == CommonDialog.ButtonId.NONE))
		{
			// Like the other handlers, it only records the id; any action happens in the callback
			// after the timer.
			PushButton = CommonDialog.ButtonId.CACHE_CLEAR;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(PushAfterTimer());
		}
	}
}
