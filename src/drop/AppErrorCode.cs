namespace drop
{
    /// <summary>
    /// Client-side error numbers; SUCCESS (0) lies outside CODE_MIN..CODE_MAX, and SystemErrorCode
    /// values start at 100000, above CODE_MAX.
    /// </summary>
    public class AppErrorCode
    {
        /// <summary>エラーコード 最小値</summary>
        public const int CODE_MIN = 1000;
        /// <summary>エラーコード 最大値</summary>
        public const int CODE_MAX = 19999;

        /// <summary>[0] 正常終了コード</summary>
        public const int SUCCESS = 0;

        /// <summary>[1000] エラー: 致命的なエラー</summary>
        public const int FATAL_ERROR = 1000;

        /// <summary>[1001] エラー: アプリ処理 ロジックエラー</summary>
        public const int LOGIC_ERROR = 1001;

        /// <summary>[9000] エラー: メンテナンス中</summary>
        public const int MAINTENANCE = 9000;

        /// <summary>[9001] エラー: ネットワークが途切れ</summary>
        public const int NETWORK_NOT_REACHABLE_ERROR = 9001;

        /// <summary>[10000] エラー: WWW クラスのエラー全般</summary>
        public const int WWW_ERROR = 10000;
    }
}
