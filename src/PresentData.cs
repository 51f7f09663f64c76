/*
 * Holds the presents shown on the present screen and fetches them from the server. When logged in,
 * WebAPIPresent starts a request; otherwise it fills in fixed sample entries. The callback
 * rebuilds ItemList and raises WebAPIPresentDone and WebAPIPresentOk, which the caller polls every
 * frame. On error, the retry hook sets Done without Ok, which tells the caller to request again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PresentData : MonoBehaviour
{
    /// <summary>
    /// One displayed present: the server record plus its display name, including any count suffix.
    /// </summary>
    public class ItemInfoT {
        public net.PresentInfo      Present = new net.PresentInfo();
        public string               Name    = string.Empty;
    }
    public List<ItemInfoT> ItemList = new List<ItemInfoT>();

    [HideInInspector]
    public bool WebAPIPresentDone;
    [HideInInspector]
    public bool WebAPIPresentOk;


    //============================================================
    //  API通信結果取得
    //============================================================
    //--------------------
    // プレゼントリスト取得
    //--------------------
    public void WebAPIPresent()
    {
        if (Logined.Instance.IsLogined) {
            // Both flags are cleared before the call, so a poller keeps waiting until the callback
            // or the retry hook sets Done.
            WebAPIPresentDone = false;
            WebAPIPresentOk   = false;
            net.WebAPI.PresentGetList( this.PresentGetListCallback );
        }
        else {
            MakeDummyPresentList();     // テスト用ダミーデータ作成

            WebAPIPresentDone = true;
            WebAPIPresentOk   = true;
        }
    }
    private void PresentGetListCallback(net.ResponsePresentGetList response, int error_code)
    {
        print ("---ResponsePresentGetList:PresentData");

        // Success needs both the transport error code and the response status to be zero; on
        // failure ItemList keeps its previous contents.
        if ((0==error_code) && (0==response.statusCode)) {
            // 取得結果（プレゼントは最新（上）から古いの順）
            UserPrefs.Instance.WebSetPresentInfo( response.presents );

            // プレゼント表示内容作成
            ItemList.Clear();
            if (response.presents != null) {
                for (int index = 0; index < response.presents.Count; index++) {
                    ItemInfoT ItemInfo = new ItemInfoT();
                    ItemInfo.Present = response.presents[index];

                    bool is_add = true;
                    // Only items (1) and cards (3) are kept; other types are logged and skipped,
                    // so ItemList can end up shorter than response.presents.
                    switch (response.presents[index].itemType) {
                    case 1: // アイテム
                        ItemInfo.Name = WebMasterData.Instance.GetItemName( response.presents[index].itemId );
                        break;
                    case 3: // カード
                        ItemInfo.Name = WebMasterData.Instance.GetCardName( response.presents[index].itemId );
                        break;
                    default:
                        is_add = false;
                        print("id=" +  response.presents[index].itemId + "x" + response.presents[index].count + " itemType=" + response.presents[index].itemType);
                        break;
                    }
                    if (is_add) {
                        // A count of 3 appends ×3 to the name, while a count of 1 adds nothing.
                        if (response.presents[index].count > 1) {
                            ItemInfo.Name += "×" + response.presents[index].count;
                        }
                        ItemList.Add( ItemInfo );
                    }
                }

                // 受取日時の降順でソート
                ItemList.Sort(( ItemInfoT a, ItemInfoT b) => {
                    // Returns b minus a, so a newer b gives a positive result and sorts first:
                    // with receive times 100 and 200, the 200 entry goes on top.
                    return (int)(b.Present.receiveTime - a.Present.receiveTime);
                });
            }

            // The stored count is the number of presents that can be displayed, not the raw
            // response size.
            UserPrefs.Instance.User.PresentCount = ItemList.Count;

            WebAPIPresentDone = true;
            WebAPIPresentOk   = true;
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
        // Setting Done without Ok makes the caller's loop send the list request again.
        WebAPIPresentDone = true;
    }


    // ★テスト用です
    private void MakeDummyPresentList()
    {
        // Builds two fixed entries with preset names and makes no server call.
        ItemList.Clear();
        for (int index = 0; index < 2; index++) {
            ItemInfoT ItemInfo = new ItemInfoT();

            switch (index) {
            case 0:
                ItemInfo.Present.itemId      = "itm_agepo";
                ItemInfo.Present.count       = 100;
                ItemInfo.Present.title       = "付与テスト";
                ItemInfo.Present.message     = "とりあえず付与します";
                ItemInfo.Present.receiveTime = 1464853763;
                ItemInfo.Name = "アゲアゲポイント×100";
                break;
            case 1:
                ItemInfo.Present.itemId      = "cad_01_0001";
                ItemInfo.Present.count       = 1;
                ItemInfo.Present.title       = "付与テスト";
                ItemInfo.Present.message     = "Nもももカードを付与します";
                ItemInfo.Present.receiveTime = 1466482029;
                ItemInfo.Name = "test001";
                break;
            }

            ItemList.Add(ItemInfo);
        }
    }



}
