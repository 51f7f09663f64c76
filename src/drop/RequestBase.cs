/*
 * Request payload base classes whose public fields describe the client. The constructors set
 * nothing, so callers must run init() before sending to fill in the platform, OS, device,
 * versions, locale and a new request id. RequestBase adds the session id on top of the anonymous
 * fields.
 */
using UnityEngine;
using System;

namespace drop
{
    /**
     * API Request
     */
    [Serializable]
    public class RequestBase : RequestBaseAnonymous
    {
        /** セッションID */
        public string sessionId;

        public RequestBase() : base()
        {
        }

        public override void init()
        {
            base.init();
            sessionId = Web.GetSessionId();
        }
    }

    [Serializable]
    public class RequestBaseAnonymous
    {
        /** プラットフォームID */
        public int platformId;
        /** OS Ver */
        public string osVersion;
        /** 端末名 */
        public string deviceName;

        /** クライアント自身のバージョン */
        public string appVersion;
        /** アセットバージョン */
        public int resVersion;
        /** マスターデータのバージョン */
        public int masterVersion;

        /** 言語対応 */
        public string locale;

        /** イベントID */
        public int requestId;

        public virtual void init()
        {
            platformId = 2;
            osVersion = SystemInfo.operatingSystem;
            // The OS text is cut to its first 10 characters and the device model to 30, so a
            // 45-character model keeps only characters 0 to 29.
            if (osVersion.Length > 10)
            {
                osVersion = osVersion.Substring(0, 10);
            }
            deviceName = SystemInfo.deviceModel;
            if (deviceName.Length > 30)
            {
                deviceName = deviceName.Substring(0, 30);
            }
            appVersion = Application.version;
            resVersion = Web.GetAssetVersion();
            masterVersion = Web.GetMasterVersion();
            locale = "ja";
            // Each init call draws a fresh id from Web.CreateRequestId.
            requestId = Web.CreateRequestId();
        }
    }
}
