/*
 * Builds the story selection data: the chapters the user can see now, grouped into ordered
 * episodes. When logged in, Init matches each unlocked story entry of the user against the master
 * stages. It filters those stages by category and by week or event period into StoryList, and
 * counts the master chapters of each category and episode pair into MasterStageData. When not
 * logged in it fills both lists with fixed sample data. MakeEpisodeList then groups StoryList into
 * episodes, sorts their chapters, works out open counts and completion, and attaches event data.
 * Last, it rebuilds EpisodeList with events first, then sub stories, then main stories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using net;

/// <summary>
/// シナリオデータ管理
/// </summary>
public class StoryScenarioData : MonoBehaviour
{
    /// <summary>
    /// エピソード情報
    /// </summary>
    public class EpisodeInfoT
    {
        public int Category;                // 種類
        public int EpisodeId = 0;           // エピソードＩＤ
        public bool Complete;               // コンプリートフラグ
        /// <summary>
        /// This is the master's total chapter count for the episode, copied from MasterStageData
        /// and not counted from Chapter.
        /// </summary>
        public int ChapterMax;              // チャプター最大数
        /// <summary>
        /// This counts the chapters in Chapter whose State is not 0.
        /// </summary>
        public int ChapterOpenCnt;          // チャプター開放数
        /// <summary>
        /// BannerImage and OpenText come from whichever chapter of the episode comes first in
        /// StoryList, before the chapters are sorted.
        /// </summary>
        public string BannerImage = string.Empty;
        public string OpenText = string.Empty;
        public List<ChapterInfoT> Chapter = new List<ChapterInfoT>();
        /// <summary>
        /// This starts as an empty object, so it is never null; it is replaced only for category 3
        /// episodes found in the event master while logged in.
        /// </summary>
        public MasterEvent Event = new MasterEvent();
        public List<MasterEventReward> EventReward = new List<MasterEventReward>();
    }

    /// <summary>
    /// チャプター情報
    /// </summary>
    public class ChapterInfoT
    {
        public int State;               // 状態(-1:ロック、0:未開放、1,2:挑戦可能、3:クリア済)
        /// <summary>
        /// This stays 0 when the stage has no clear gift ID or no matching gallery entry exists.
        /// </summary>
        public int GalleryState;        // 状態( 0:未開放、1:未プレイ、2:プレイ済 )
        public MasterStage Stage = new MasterStage(); // ステージの静的データ
    }

    /// <summary>
    /// MakeEpisodeList clears and refills this at the end of each Init.
    /// </summary>
    public List<EpisodeInfoT> EpisodeList = new List<EpisodeInfoT>();   // 各エピソード情報
    public List<ChapterInfoT> StoryList = new List<ChapterInfoT>();     // シナリオデータリスト

    /// <summary>
    /// These counts include every master stage with data_type not 0, whether or not the user has
    /// unlocked it.
    /// </summary>
    List<MasterStageDataT> MasterStageData = new List<MasterStageDataT>(); // カテゴリと章の数を格納

    /// <summary>
    /// Category and EpisodeId together form the key, with one entry per pair.
    /// </summary>
    class MasterStageDataT
    {
        public int Category;
        public int EpisodeId = 0;
        public int ChapterCnt = 1;
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // EpisodeList is not cleared here because MakeEpisodeList clears it before refilling.
        StoryList.Clear();
        MasterStageData.Clear();

        if ( Logined.Instance.IsLogined == true ) {
            // マスターデータ
            ResponseMasterGetList master = WebMasterData.Instance.Master;
            // When logged in but master data is missing, both lists stay empty and EpisodeList
            // ends up empty.
            if (master != null         &&
                master.masterStage != null) {

                for (int i = 0; i < UserPrefs.Instance.User.StoryInfo.Count; i++) {
                    string stage_id = UserPrefs.Instance.User.StoryInfo[i].storyId;
                    if (!string.IsNullOrEmpty(stage_id)) {
                        // Entries with state 0 are left out, so the episodes built later only hold
                        // chapters the user has a state for.
                        if (UserPrefs.Instance.User.StoryInfo[i].state != 0) {
                            // シナリオリストを生成
                            MasterStage ms = master.masterStage.Find(a => a.id == stage_id);

                            // A story ID with no master stage is only logged and skipped.
                            if (ms != null) {
                                // Stages with data_type 0 are left out here and in the chapter
                                // count below, so both sides agree.
                                if (ms.data_type != 0) {    // デバック用
                                    // カテゴリー・条件チェック
                                    bool listed = false;
                                    // Any category other than 1, 2 or 3 leaves listed false, so that
                                    // stage is dropped.
                                    switch (ms.category) {
                                        case 1:     // メイン          (ログ用クエスト)
                                            listed = true;
                                            break;
                                        case 2:     // サブ
                                            // condition_week 0 means a normal sub story that is
                                            // shown while open; any other value is a weekday quest
                                            // that is shown only on a matching day.
                                            if (ms.condition_week == 0)  {     // 通常
                                                if (HomeEvent.GetSubScenario(ms) == HomeEvent.SubScenarioT.Open) {
                                                    listed = true;
                                                }
                                            } else {        // 曜日
                                                if (HomeEvent.GetWeeklyQuest(ms) == HomeEvent.WeeklyQuestT.MatchDay) {
                                                    listed = true;
                                                }
                                            }
                                            break;
                                        case 3:     // イベント
                                            // When entered from the home event, announced and
                                            // closed events are also listed; otherwise only events
                                            // in their open period are listed.
                                            if (StoryMain.FromHomeEvent == true) {
                                                switch (HomeEvent.GetEventTimeRange(ms)) {
                                                    case HomeEvent.TimeRangeT.Announce:
                                                    case HomeEvent.TimeRangeT.Open:
                                                    case HomeEvent.TimeRangeT.Close:
                                                        listed = true;
                                                        break;
                                                }
                                            } else {
                                                if (HomeEvent.GetEventTimeRange(ms) == HomeEvent.TimeRangeT.Open) {
                                                    // バナーは、開催中のみ表示
                                                    listed = true;
                                                }
                                            }
                                            break;
                                    }

                                    if (listed == true) {
                                        ChapterInfoT works = new ChapterInfoT();
                                        works.Stage = ms;
                                        // The user's state is copied as is, so Complete and
                                        // ChapterOpenCnt are later judged from these values.
                                        works.State = UserPrefs.Instance.User.StoryInfo[i].state;

                                        if (!string.IsNullOrEmpty(ms.clear_gift_id)) {
                                            // This looks up the gallery entry whose ID equals the
                                            // stage's clear gift ID; the first match wins.
                                            GalleryInfo gi = UserPrefs.Instance.User.GalleryInfo.Find(a => a.galleryId == ms.clear_gift_id);
                                            if (gi != null) {
                                                works.GalleryState = gi.galleryState;
                                            }
                                        }
                                        StoryList.Add(works);
                                    }
                                }
                            } else {
                                print("masterStage: id=" + stage_id + " NotFind!");
                            }
                        }
                    }
                }

                // 各カテゴリ・エピソードのチャプター数確保
                for (int i = 0; i < master.masterStage.Count; i++) {
                    MasterStage ms = master.masterStage[i];
                    if (ms.data_type != 0) {    // デバック用
                        // For example, three master stages with category 1 and episode 1 give one
                        // entry with ChapterCnt 3.
                        int index = MasterStageData.FindIndex(a => a.Category == ms.category && a.EpisodeId == ms.episode_id);
                        if (index != -1) {
                            MasterStageData[index].ChapterCnt++;
                        } else {
                            MasterStageDataT work = new MasterStageDataT();
                            work.Category = ms.category;
                            work.EpisodeId = ms.episode_id;
                            work.ChapterCnt = 1;
                            MasterStageData.Add(work);
                        }
                    }
                }
            }
        } else {
            // Without a login, sample data is used so the screen can still be built.
            MakeDummyStoryData();
        }

        // スクロール用データ生成
        MakeEpisodeList();
    }

    /// <summary>
    /// (サーバー接続していないPC用)ダミー用シナリオリストを生成
    /// </summary>
    void MakeDummyStoryData()
    {
        // This creates five chapters: main 1-3, 1-2 and 1-1 with states 1, 2 and 3, one sub
        // chapter and one event chapter, all in episode 1.
        for (int i = 0; i < 5; i++) {
            ChapterInfoT works = new ChapterInfoT();
            switch (i) {
                case 0:
                    works.Stage.id          = "stg_01_0103";
                    works.Stage.episode_id  = 1;
                    works.Stage.category    = 1;
                    works.Stage.name        = "メインステージ1-3";
                    works.Stage.image_path  = "Scenario/ADV_panel_g_00";
                    works.Stage.stamina     = 4;
                    works.Stage.section_id  = 3;
                    works.Stage.condition_message1 = "メインステージ初期開放 ";
                    works.Stage.condition_message2 = "メインステージ1-2クリアで開放 ";
                    works.State             = 1;
                    break;
                case 1:
                    works.Stage.id          = "stg_01_0102";
                    works.Stage.episode_id  = 1;
                    works.Stage.category    = 1;
                    works.Stage.name        = "メインステージ1-2";
                    works.Stage.image_path  = "Scenario/ADV_panel_g_00";
                    works.Stage.stamina     = 2;
                    works.Stage.section_id  = 2;
                    works.Stage.condition_message1 = "メインステージ初期開放 ";
                    works.Stage.condition_message2 = "メインステージ1-1クリアで開放 ";
                    works.State             = 2;
                    break;
                case 2:
                    works.Stage.id          = "stg_01_0101";
                    works.Stage.episode_id  = 1;
                    works.Stage.category    = 1;
                    works.Stage.name        = "メインステージ1-1";
                    works.Stage.image_path  = "Scenario/ADV_panel_g_00";
                    works.Stage.stamina     = 1;
                    works.Stage.section_id  = 1;
                    works.Stage.condition_message1 = "メインステージ初期開放 ";
                    works.Stage.condition_message2 = "初期開放です";
                    works.State             = 3;
                    break;
                case 3:
                    works.Stage.id          = "stg_02_0101";
                    works.Stage.episode_id  = 1;
                    works.Stage.category    = 2;
                    works.Stage.name        = "Let's IGO！";    
                    works.Stage.image_path  = "Scenario/ADV_panel_g_01";
                    works.Stage.stamina     = 1;
                    works.Stage.section_id  = 1;
                    works.Stage.condition_message1 = "サブステージ1開放 ";
                    works.Stage.condition_message2 = "初期開放です";
                    works.State             = 3;
                    break;

                case 4:
                    works.Stage.id          = "stg_03_0101";
                    works.Stage.episode_id  = 1;
                    works.Stage.category    = 3;
                    works.Stage.name        = "イベント1";
                    works.Stage.image_path  = "Event/ADV_event_panel_g_00";
                    works.Stage.stamina     = 1;
                    works.Stage.section_id  = 1;
                    works.Stage.condition_message1 = "イベント";
                    works.Stage.condition_message2 = string.Empty;
                    works.State             = 1;
                    break;
            }

            StoryList.Add(works);
        }
        // These counts match the sample chapters: 3 main, 1 sub and 1 event.
        for (int i = 0; i < 3; i++) {
            MasterStageDataT work = new MasterStageDataT();
            switch (i) {
                case 0:
                    work.Category = 1;
                    work.EpisodeId = 1;
                    work.ChapterCnt = 3;
                    break;
                case 1:
                    work.Category = 2;
                    work.EpisodeId = 1;
                    work.ChapterCnt = 1;
                    break;
                case 2:
                    work.Category = 3;
                    work.EpisodeId = 1;
                    work.ChapterCnt = 1;
                    break;
            }
            MasterStageData.Add(work);
        }
    }

    /// <summary>
    /// エピソードリスト生成
    /// </summary>
    void MakeEpisodeList()
    {
        List<EpisodeInfoT> work = new List<EpisodeInfoT>();
        // Chapters are grouped by category and episode with a linear search, so episodes appear in
        // the order their first chapter appears in StoryList.
        for (int i = 0; i < StoryList.Count; i++) {
            ChapterInfoT cw = StoryList[i];
            bool found = false;
            for (int j = 0; j < work.Count; j++) {
                EpisodeInfoT ew = work[j];
                if (ew.Category == cw.Stage.category && ew.EpisodeId == cw.Stage.episode_id) {
                    ew.Chapter.Add(cw);
                    found = true;
                    break;
                }
            }
            if (found == false) {
                EpisodeInfoT ew = new EpisodeInfoT();
                ew.Category = cw.Stage.category;
                ew.EpisodeId = cw.Stage.episode_id;
                ew.BannerImage = cw.Stage.image_path;
                ew.OpenText = cw.Stage.condition_message1;
                ew.Chapter.Add(cw);
                work.Add(ew);
            }
        }

        foreach (EpisodeInfoT ep in work) {
            print("Category=" + ep.Category + ":EpisodeId=" + ep.EpisodeId + ":Text=" + ep.OpenText + ": Chapters=" + ep.Chapter.Count);
        }

        // チャプター情報でソート
        foreach (EpisodeInfoT ep in work) {
            // This sorts by section in descending order, so sections 1, 2, 3 become 3, 2, 1 and
            // Chapter[0] is the highest section.
            ep.Chapter.Sort((a, b) => {
                return (b.Stage.section_id - a.Stage.section_id);
            });
        }

        // コンプリート判断
        foreach (EpisodeInfoT ep in work) {
            // Without a match, ChapterMax and ChapterOpenCnt stay 0 and Complete stays false.
            MasterStageDataT md = MasterStageData.Find(a => a.Category == ep.Category && a.EpisodeId == ep.EpisodeId);
            if (md != null) {
                ep.ChapterMax = md.ChapterCnt;
                ep.ChapterOpenCnt = 0;
                int cnt = 0;
                foreach (ChapterInfoT cp in ep.Chapter) {
                    if (cp.State == 3) {        // クリアしていたら
                        cnt++;
                    }
                    if (cp.State != 0) {        // 開放してたら
                        ep.ChapterOpenCnt++;
                    }
                }
                // With the sample main episode (states 1, 2, 3 and ChapterMax 3), one chapter is
                // cleared, so it is not complete, and ChapterOpenCnt is 3. The sample sub episode
                // (state 3 and max 1) is complete.
                if (cnt >= ep.ChapterMax) {
                    ep.Complete = true;
                }
            } else {
                print("Category=" + ep.Category + ":EpisodeId=" + ep.EpisodeId + ": no find master");
            }
        }

        // イベント情報追加
        if (Logined.Instance.IsLogined == true) {
            // マスターデータ
            ResponseMasterGetList  master = WebMasterData.Instance.Master;
            if ( master != null                 && 
                 master.masterEvent != null     && 
                 master.masterEventReward != null) {

                foreach (EpisodeInfoT ep in work) {
                    if (ep.Category == 3) {
                        // Only the first chapter after sorting, the highest section, supplies the
                        // event ID for the whole episode.
                        string evid = ep.Chapter[0].Stage.event_id;
                        if (!string.IsNullOrEmpty(evid)) {
                            MasterEvent me = master.masterEvent.Find(a => a.id == evid);
                            if (me != null) {
                                ep.Event = me;
                                // Each Init builds new episode objects, so rewards are added to an
                                // empty list; they are then sorted by ascending point.
                                List<MasterEventReward> lmr = master.masterEventReward.FindAll(a => a.event_id == evid);
                                foreach (MasterEventReward mr in lmr) {
                                    ep.EventReward.Add(mr);
                                }
                                ep.EventReward.Sort((a, b) => (a.point - b.point));
                            } else {
                                print("Event=" + evid + ": no find master");
                            }
                        }
                    }
                }
            }
        }

        // 該当カテゴリーのみ抽出
        EpisodeList.Clear();
        // Event episodes keep their grouping order and are not sorted.
        for (int i = 0; i < work.Count; i++) {
            if (work[i].Category == 3) {
                EpisodeList.Add(work[i]);
            }
        }
        List<EpisodeInfoT> wsub = new List<EpisodeInfoT>();
        for (int i = 0; i < work.Count; i++) {
            if (work[i].Category == 2) {
                wsub.Add(work[i]);
            }
        }
        // Sub episodes follow in descending ID order; for example, IDs 1, 3, 2 become 3, 2, 1.
        wsub.Sort((a, b) => {
            return (b.EpisodeId - a.EpisodeId);
        });
        for (int i = 0; i < wsub.Count; i++) {
            EpisodeList.Add(wsub[i]);
        }

        // Main episodes come last, also in descending ID order. Categories other than 1, 2 and 3
        // never reach EpisodeList.
        List<EpisodeInfoT> wmain = new List<EpisodeInfoT>();
        for (int i = 0; i < work.Count; i++) {
            if (work[i].Category == 1) {
                wmain.Add(work[i]);
            }
        }
        wmain.Sort((a, b) => {
            return (b.EpisodeId - a.EpisodeId);
        });
        for (int i = 0; i < wmain.Count; i++) {
            EpisodeList.Add(wmain[i]);
        }

    }
}
