/*
 * Holds the status code, time, session id and error message that responses share; the tests treat
 * statusCode 0 as success before chaining further calls.
 */
using UnityEngine;
using System;

namespace drop
{
    /**
     * API Request ResponseBase
     */
    [Serializable]
    public class ResponseBase
    {
        /** ステータスコード */
        public int statusCode;
        /** 時刻 */
        public long time;
        /** セッションID */
        public string sessionId;
        /** エラーメッセージ */
        public string errMessage;

        public ResponseBase()
        {
            // Code 0 equals AppErrorCode.SUCCESS; time is 0 and both strings are null.
            this.statusCode = 0;
            this.time = 0;
            this.sessionId = null;
            this.errMessage = null;
        }

        public ResponseBase(int statusCode, long time, string sessionId, string errMessage)
        {
            this.statusCode = statusCode;
            this.time = time;
            this.sessionId = sessionId;
            this.errMessage = errMessage;
        }

        public override string ToString()
        {
            // JsonUtility writes the object's serializable fields as JSON, so printing a response
            // shows its raw values.
            return JsonUtility.ToJson(this);
        }
    }
}
