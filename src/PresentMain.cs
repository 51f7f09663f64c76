/*
 * Drives the present screen: loading the list, receiving single or all presents, and leaving.
 * StartScene opens the header and footer, fades in, and repeats PresentData.WebAPIPresent until it
 * succeeds; PresentBanner.Init then builds the banners, and an empty result shows a dialog and
 * returns to the previous scene. The Exit flag gates every button handler and stays true while a
 * coroutine owns the screen. A receive fills SelectItem, ClickReceive filters it by card box
 * capacity into ValidSelectItem and sends it in batches, shows one result dialog per batch, and
 * hides the received banners after the last batch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PresentMain : MonoBehaviour
{
    /// <summary>
    /// For example, 23 valid items are sent as batches of 10, 10 and 3.
    /// </summary>
    private const int WEB_API_RECEIVE_MAX = 10;         // WebAPIで一度に受け取る個数

    private enum NextScene
    {
        Back,
        Forward,
    }

    public UIRoot   UiRoot;
    public GameObject BackButton;
    public GameObject MasseReceiveButton;
    public GameObject CautionObj;
    public Transform[] AnchorObj;
    
    // -------------------- private --------------------

    private ss_SceneManager     m_scene_mana;

    private PresentBanner       Banner;
    private PresentData         Data;

    private bool                NoneData;               // NONEデータ
    private bool                NoReceiveCard;          // カード所持上限の都合で受け取れないフラグ

    /// <summary>
    /// Starts true, so clicks are ignored until StartScene finishes with data. Each coroutine sets
    /// it before starting work and clears it only when it hands input back.
    /// </summary>
    private bool                Exit = true;            // 実行中フラグ
    /// <summary>
    /// Holds indices into Data.ItemList, which match the banners' sibling indices under BannerGrid.
    /// </summary>
    private List<int>           SelectItem = new List<int>();     // 受取アイテム
    private List<int>           ValidSelectItem = new List<int>();  // 今回受取アイテム（所持上限内で受取可能）
    private bool                WebAPIDone;
    private bool                WebAPIOk;


    //============================================================
    //  描画処理
    //============================================================

    //--------------------
    // 生成
    //--------------------
    private void Awake()
    {
        // May be null; in that case ExitScene loads Home by name.
        m_scene_mana = FindObjectOfType(typeof(ss_SceneManager)) as ss_SceneManager;
        Banner = GetComponent<PresentBanner>();
        Data   = GetComponent<PresentData>();

        SetAnchorObj();
    }

    //--------------------
    // 開始
    //--------------------
	private void Start()
    {
        // アセットバンドルパージ
        Resources.UnloadUnusedAssets();

        // シーンデータ初期化
        StartCoroutine( StartScene() );
    }

    // NONEデータ表示
    private System.Collections.IEnumerator StartScene()
    {
        Header.Instance.Open();
        Footer.Instance.Open( true );
        Header.Instance.SetButtonEnable( false );
        Footer.Instance.SetButtonEnable( false );

        BackButton.SetActive( false );
        MasseReceiveButton.SetActive( false );
        CautionObj.SetActive( false );
        Banner.BannerBase.SetActive( false );

        // フェード開始
        ss_uo.FadeIn();

        // プレゼントリスト作成
        for (;;) {
            // A failed fetch ends with Done set but Ok unset, so the loop requests again until one
            // succeeds.
            Data.WebAPIPresent();
            while (!Data.WebAPIPresentDone) {
                yield return null;
            }
            if (Data.WebAPIPresentOk) {
                break;
            }
        }

        BackButton.SetActive( true );
        MasseReceiveButton.SetActive( true );
        CautionObj.SetActive( true );

        // 生成＆初期化
        if (Banner.Init()) {
            while (ss_uo.IsFade()) {
                yield return null;
            }
            NoneData = true;

            StartCoroutine( NoneDataDialog() );
        }

        //--------------------
        // フェードイン完了
        //--------------------
        while (ss_uo.IsFade()) {
            yield return null;
        }
        Header.Instance.SetButtonEnable( true );
        Footer.Instance.SetButtonEnable( true );

        // Input is handed over only after the fade finishes, and only when there is something to
        // receive.
        if (!NoneData) {
            Exit = false;
        }
    }

    //--------------------
    // アンカーポイント適応
    //--------------------
    void SetAnchorObj()
    {
        for (int idx = 0; idx < AnchorObj.Length; idx++) {
            Vector3 pos = AnchorObj[idx].localPosition;
            // Only the y coordinate is recomputed from UiRoot; x and z stay as they are.
            pos.y = Common.CalcAnchorPos(UiRoot, pos.y );

            AnchorObj[idx].localPosition = pos;
        }
    }

    //--------------------
    // 毎フレーム
    //--------------------
    private void Update()
    {
        if (Exit) {
            return;
        }
    }

    // 戻る遷移
    private void MoveBack()
    {
        StartCoroutine( ExitScene(NextScene.Back) );
    }

    // 退出処理
    private System.Collections.IEnumerator ExitScene(NextScene next_scene)
    {
        // Set first so that no button handler can start another coroutine during the fade-out.
        Exit = true;

        Header.Instance.SetButtonEnable( false );
        Footer.Instance.SetButtonEnable( false );
        ss_uo.Fade();
        while (ss_uo.IsFade()) {
            yield return null;
        }

        Header.Instance.Close();
        Footer.Instance.Close();

        // Only Back is handled; without a scene manager, the Home scene is loaded by name.
        switch (next_scene) {
        case NextScene.Back:    // 戻る

            // 元居たシーンに戻る
            if (m_scene_mana) {
                m_scene_mana.LoadSceneBack();
            }
            else {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
            }

            break;
        }
    }

    //============================================================
    //  ボタン選択時
    //============================================================
    // ひとつ戻るボタン
    public void OnClickBackButton()
    {
        if (Exit) {
            return;
        }

        ss_uo.GetSound().PlaySe("SE_CANCEL");
        MoveBack();
    }

    // 受取ボタン
    public void OnClickReceive(GameObject obj)
    {
        if (Exit) {
            return;
        }
        SelectItem.Clear();
        // The sibling index is used as the ItemList index, so obj must be the banner object that
        // sits directly under BannerGrid.
        SelectItem.Add( obj.transform.GetSiblingIndex() );
        print ("OnClickReceive No=" + SelectItem[0] );

        ss_uo.GetSound().PlaySe("SE_OK");
        StartCoroutine( ClickReceive() );
    }

    // 一括受取ボタン
    public void OnClickMasseReceive()
    {
        if (Exit) {
            return;
        }
        // Replaces the previous selection with every banner index that is still visible.
        Banner.SetMasseItem( ref SelectItem );
        print ("OnClickMasseReceive ItemCnt=" + SelectItem.Count);

        ss_uo.GetSound().PlaySe("SE_OK");
        StartCoroutine( ClickReceive() );
    }

    // 受取処理
    private System.Collections.IEnumerator ClickReceive()
    {
        // Header, footer, banners and buttons stay locked for the whole receive sequence.
        Exit = true;
        Header.Instance.SetButtonEnable( false );
        Footer.Instance.SetButtonEnable( false );
        Banner.SetBannerColliderEnable( false );
        Banner.SetButtonColliderEnable( false );

        yield return new WaitForSeconds(0.2f);

        //--------------------
        // 受取可能確認
        //--------------------
        ChkValidReceive();

        // Nothing can be received because the card box is full, so the limit message is shown and
        // input is handed back. An empty selection with no refused card skips straight to the
        // final check.
        if ((ValidSelectItem.Count == 0) && (NoReceiveCard)) {
            // カード所持上限エラー
            CommonDialog.Info dialog      = new CommonDialog.Info();
            dialog.Title.Sentence         = WebMasterData.Instance.GetMessage( 95 );
            dialog.Body.Sentence          = WebMasterData.Instance.GetMessage( 96 );
            dialog.ButtonPushAutoClose    = true;
            CommonDialog.Instance.Open( dialog, null );
            while (CommonDialog.Instance.IsOpen()) {
                yield return null;
            }

            Header.Instance.SetButtonEnable( true );
            Footer.Instance.SetButtonEnable( true );
            Banner.SetBannerColliderEnable( true );
            Banner.SetButtonColliderEnable( true );
            Exit = false;

            yield break;
        }

        if (ValidSelectItem.Count != 0) {
            //--------------------
            // 受取処理
            //--------------------
            int receive_idx = 0;
            int receive_cnt = 0;
            while (receive_idx < ValidSelectItem.Count) {

                // The remaining count is capped at ten: with 23 items, the passes start at 0, 10
                // and 20 and send 10, 10 and 3.
                receive_cnt = Mathf.Clamp( (ValidSelectItem.Count - receive_idx), 0, WEB_API_RECEIVE_MAX );
                List<long> present_id = new List<long>();
                for (int idx = 0; idx < receive_cnt; idx++) {
                    present_id.Add( Data.ItemList[ ValidSelectItem[receive_idx + idx] ].Present.presentId );
                }

                for (;;) {
                    WebAPIDone = false;
                    WebAPIOk   = false;
                    // When not logged in, the batch counts as received without any server call.
                    if (Logined.Instance.IsLogined) {
                        net.WebAPI.PresentReceive( this.PresentReceiveCallback, present_id );
                    } 
                    else {
                        WebAPIDone = true;
                        WebAPIOk   = true;
                    }
                    while (!WebAPIDone) {
                        yield return null;
                    }
                    // RetryCallback sets Done without Ok, so the same present_id batch is sent
                    // again.
                    if (WebAPIOk) {
                        break;
                    }
                }

                //--------------------
                // 結果ダイアログ
                //--------------------
                int next_idx = (receive_idx + receive_cnt);
                bool last_dialog = false;
                if (next_idx >= ValidSelectItem.Count) {
                    last_dialog = true;
                }

                CommonDialog.Info dialog = new CommonDialog.Info();
                // Each listed name adds 40 to the height, so 3 names give 420, which is used only
                // if it exceeds the default frame height.
                float height = 300.0f + (receive_cnt * 40.0f);
                if (height > dialog.FrameSize.y) {
                    dialog.FrameSize.y = height;
                }
                dialog.Title.Sentence = WebMasterData.Instance.GetMessage( 92 );
                dialog.Body.AreaSize.y = 150.0f + (receive_cnt * 40.0f);
                string str = string.Empty;
                for (int idx = 0; idx < receive_cnt; idx++) {
                    str += Data.ItemList[ ValidSelectItem[receive_idx + idx] ].Name + "\n";
                }
                str += WebMasterData.Instance.GetMessage( 93 );
                dialog.Body.Sentence  = str;

				// Dialogs for earlier batches close on any button and are awaited; the last one
				// stays open until a button is pressed.
				if (!last_dialog) {
	                dialog.ButtonPushAutoClose    = true;
				}
                CommonDialog.Instance.Open( dialog, null );
				if (!last_dialog) {
		            while (CommonDialog.Instance.IsOpen()) {
		                yield return null;
		            }
				}
				else {
                    // 最後にボタンを操作があるまで待つ＆消すまで待ってから戻ります。
	                CommonDialog.ButtonId push = CommonDialog.ButtonId.NONE;
					while (push == CommonDialog.ButtonId.NONE) {
						push = CommonDialog.Instance.GetPushButton();
	                    yield return null;
					}
                    // All received banners are hidden together, and only after the last batch; the
                    // scroll view is re-laid out before the dialog closes.
                    for (int idx = 0; idx < ValidSelectItem.Count; idx++) {
                        Banner.OffBanner( ValidSelectItem[idx] );
                    }
                    Banner.ResetScrollView();
                    Header.Instance.Open();
		            CommonDialog.Instance.Close();
		            while (CommonDialog.Instance.IsOpen()) {
		                yield return null;
		            }
				}

                receive_idx += receive_cnt;
            }

            // 警告ダイアログ
            if (NoReceiveCard) {
                CommonDialog.Info dialog2   = new CommonDialog.Info();
                dialog2.Title.Sentence      = WebMasterData.Instance.GetMessage( 95 );
                dialog2.Body.Sentence       = WebMasterData.Instance.GetMessage( 96 );
                dialog2.ButtonPushAutoClose = true;
                CommonDialog.Instance.Open( dialog2, null );
                while (CommonDialog.Instance.IsOpen()) {
                    yield return null;
                }
            }
        }

        // If nothing is left visible, the empty dialog leaves the scene and Exit stays true;
        // otherwise input is restored.
        if (Banner.IsNoneData()) {
            StartCoroutine( NoneDataDialog() );
        }
        else {
            Header.Instance.SetButtonEnable( true );
            Footer.Instance.SetButtonEnable( true );
            Banner.SetBannerColliderEnable( true );
            Banner.SetButtonColliderEnable( true );
            Exit = false;
        }
    }

    // 受取チェック
    private void ChkValidReceive()
    {
        // Rebuilds ValidSelectItem from SelectItem in the same order and sets NoReceiveCard if any
        // card would go past CardBoxMax.
        int now_chara_cnt = CharacterData.Instance.GetCharaCount();

        NoReceiveCard = false;
        ValidSelectItem.Clear();
        for (int idx = 0; idx < SelectItem.Count; idx++) {
            bool receivable = false;
            switch (Data.ItemList[ SelectItem[idx] ].Present.itemType) {
            case 3: // カードアイテム
                if (now_chara_cnt < UserPrefs.Instance.User.CardBoxMax) {
                    receivable = true;
                }
                else {
                    NoReceiveCard = true;
                }
                // The count rises for every card, even a refused one: with 98 owned and a limit of
                // 100, three cards come out as receive, receive, refuse. Non-card items are always
                // accepted.
                now_chara_cnt++;    // 先んじて+1しておく。
                break;
            default:
                receivable = true;
                break;
            }
            if (receivable) {
                ValidSelectItem.Add( SelectItem[idx] );
            }
        }
    }

    private void PresentReceiveCallback(net.ResponsePresentReceive response, int error_code)
    {
        print ("---ResponsePresentReceive: err=" + error_code + " statusCode=" + response.statusCode);

		// On success, the received ids are removed from the stored present list, PresentCount is
		// taken from what remains, and the cards, resources and items in the response are applied.
		if ((0==error_code) && (0==response.statusCode)) {
            // 受取完了したプレゼントを消す
            UserPrefs.Instance.WebRemovePresentInfo( response.receivedIds );
            UserPrefs.Instance.User.PresentCount = UserPrefs.Instance.User.PresentInfo.Count;
            //--------------------
            // 受け取った物を反映
            //--------------------
            if (response.cards != null) {
                CharacterData.Instance.AddCardInfo( response.cards );
            }
            UserPrefs.Instance.WebSetResourceInfo( response.resource );
            UserPrefs.Instance.WebModifyItemInfo( response.items );

            WebAPIDone = true;
            WebAPIOk   = true;
        }
        else {
            // エラー入った時の処理
            WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
            WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
        }
    }

    private void RetryCallback()
    {
        drop.Web.SetRetryMode( true );
        // Setting Done without Ok makes ClickReceive resend the current batch.
        WebAPIDone = true;
    }


    // NONE表示＆自動で戻る
    private System.Collections.IEnumerator NoneDataDialog()
    {
        // After a short delay, shows the empty-list message and then leaves the scene; Exit is
        // never cleared here, so no other input is accepted.
        yield return new WaitForSeconds(0.2f);

        CommonDialog.Info dialog   = new CommonDialog.Info();
        dialog.Title.Sentence      = WebMasterData.Instance.GetMessage( 90 );
        dialog.Body.Sentence       = WebMasterData.Instance.GetMessage( 91 );
        dialog.ButtonPushAutoClose = true;
        CommonDialog.Instance.Open( dialog, null );
        while (CommonDialog.Instance.IsOpen()) {
            yield return null;
        }

        MoveBack();
    }

}
