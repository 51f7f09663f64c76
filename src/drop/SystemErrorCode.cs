namespace drop
{
    /// <summary>
    /// サーバ接続＆JSON受取り時のエラー全般コードの定義
    /// </summary>
    public class SystemErrorCode
    {
        ////////////
        //共通
        ////////////
        /// <summary>
        /// サーバエラー全般
        /// </summary>
        public const int SERVER_ERROR = 100000;

        /// <summary>
        /// phpエラー
        /// </summary>
        public const int PHP_ERROR = 100001;

        /// <summary>
        /// リクエストパラメータ関係のエラー全般
        /// </summary>
        public const int REQUEST_PARAMETER = 100002;

        /// <summary>
        /// DBの QueryException
        /// </summary>
        public const int QUERY_EXCEPTION = 100003;

        /// <summary>
        /// 存在しないマスターデータを指定し取得した
        /// </summary>
        public const int NO_MASTER_DATA = 100004;

        /// <summary>
        /// 権限がないユーザによるコール
        /// </summary>
        public const int PERMISSION_DENY = 100005;

        ////////////
        //ユーザ管理
        ////////////
        /// <summary>
        /// ユーザーIDが存在しない
        /// </summary>
        public const int NOT_EXISTS_USER_ID = 101001;

        /// <summary>
        /// ログイン処理失敗
        /// </summary>
        public const int LOGIN_FAILED = 101002;

        /// <summary>
        /// セッションID不一致
        /// </summary>
        public const int MISSMATCH_SESSION_ID = 101003;

        /// <summary>
        /// BANユーザによるアクセス
        /// </summary>
        public const int BAN_USER = 101004;

        /// <summary>
        /// 引継ぎコードが存在していない
        /// </summary>
        public const int NOT_EXISTS_INHERIT_CODE = 101005;


        ////////////
        //サーバ管理
        ////////////
        /// <summary>
        /// メンテ中
        /// </summary>
        public const int MAINTENANCE = 102001;

        /// <summary>
        /// 起動中のアプリケーションが古い
        /// </summary>
        public const int INVALID_APP_VERSION = 102002;

        /// <summary>
        /// 起動中のインストルジェネレータの中にあるバージョンが古い
        /// </summary>
        public const int INVALID_ASSET_VERSION = 102003;

        /// <summary>
        /// 起動中のマスターデータバージョンと最新のマスターデータバージョンが違う
        /// </summary>
        public const int INVALID_MASTER_VERSION = 102004;

        /// <summary>
        /// アイテム数が足りない
        /// </summary>
        public const int ITEM_NUM_SHORT = 104001;

        /// <summary>
        /// 存在しないアイテムがリクエストされた
        /// </summary>
        public const int UNKNOWN_ITEM = 104002;

        /// <summary>
        /// スタミナ不足
        /// </summary>
        public const int STAMINA_NOT_ENOUGHED = 105001;
        /// <summary>
        /// スタミナ最大値
        /// </summary>
        public const int STAMINA_IS_MAX = 105002;
        /// <summary>
        /// ジュエル(魔石)不足
        /// </summary>
        public const int JEWEL_NOT_ENOUGHED = 105003;
        /// <summary>
        /// アゲポ不足
        /// </summary>
        public const int AGEPO_NOT_ENOUGHED = 105004;

        /// <summary>
        /// BOXの容量上限
        /// </summary>
        public const int BOX_LIMIT_COUNT = 105005;

        ////////////
        // ショップ関連
        ////////////
        /// <summary>
        /// 不正なレシート
        /// </summary>
        public const int SHOP_INVALID_RECEIPT = 106001;

        ////////////
        // フレンド
        ////////////
        /// <summary>
        /// フレンドのステータスが不正
        /// </summary>
        public const int FRIEND_STATUS_ERROR = 108001;

        ////////////
        // ガチャ
        ////////////
        /// <summary>
        /// ガチャが存在しない
        /// </summary>
        public const int GACHA_NOT_EXIST = 109001;
        /// <summary>
        /// ガチャがまだ未開始
        /// </summary>
        public const int GACHA_NOT_OPENED = 109002;
        /// <summary>
        /// ガチャ回数が上限値に到達してる
        /// </summary>
        public const int GACHA_LIMIT_COUNT = 109003;
        /// <summary>
        /// ガチャ利用の魔石が不足
        /// </summary>
        public const int GACHACOST_NOT_ENOUGHED = 109004;


        ////////////
        //チーム編成まわり
        ////////////
        /// <summary>
        /// 誤ったキャラクター情報が含まれている
        /// </summary>
        public const int TEAM_CHARACTER_WRONG = 110001;
        /// <summary>
        /// チーム編成のキャラクターが重複している
        /// </summary>
        public const int TEAM_CHARACTER_DUPLICATION = 110002;
        /// <summary>
        /// チーム編成を行うのにキャラクターが2体以上いない
        /// </summary>
        public const int TEAM_MEMBER_EMPTY = 110003;

        ////////////
        //ステージ関連
        ////////////
        /// <summary>
        /// ステージが存在しない
        /// </summary>
        public const int STAGE_NOT_EXIST = 111001;
        /// <summary>
        /// ステージは未開放
        /// </summary>
        public const int STAGE_NOT_OPEN = 111002;

        ////////////
        // カード関連
        ////////////
        /// <summary>
        /// カードBOX容量Over
        /// </summary>
        public const int CARD_LIMIT_COUNT = 112001;
        /// <summary>
        /// カードが存在しない
        /// </summary>
        public const int CARD_NOT_FOUND = 112002;
        /// <summary>
        /// 売却対象枚数がカードBOX容量以上になる
        /// </summary>
        public const int CARD_SALE_LIMIT_COUNT = 112003;
        /// <summary>
        /// 進化カードが最大LVになっていない
        /// </summary>
        public const int EVOL_CARD_NOT_MAX_LEVEL = 112004;
        /// <summary>
        /// カードが進化済み
        /// </summary>
        public const int CARD_ALREADY_EVOLUTION = 112005;
        /// <summary>
        /// 進化素材カードが誤っている
        /// </summary>
        public const int EVOL_MATERIAL_ERROR = 112006;
        /// <summary>
        /// 素材カードが1種類だけではない
        /// </summary>
        public const int COMBINE_MATERIAL_ONLY_ERROR = 112007;
        /// <summary>
        /// 素材カードはチーム編成中
        /// </summary>
        public const int CARD_IN_TEAM = 112008;


    }
}
