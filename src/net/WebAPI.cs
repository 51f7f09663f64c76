/*
 * Wraps each server endpoint in two static calls. The observable form builds a request object and
 * posts it to a fixed path through drop.Web.CallApiAsOneceObservable, showing the
 * data-communication loading screen until a response or error arrives. The callback form first
 * checks network reachability, then subscribes to the observable form and turns every outcome into
 * a response object plus an int code. On failure it picks the code from the exception type, adding
 * any leading numeric prefix of a WWW error message. It then opens CommonDialog's Web API error
 * dialog and calls the callback. The only state the calls touch is the CommonLoading and
 * CommonDialog singletons.
 */
using Exception = System.Exception;
using System.Collections.Generic;
using UniRx;

namespace net
{
    /// <summary>
    /// WebAPI クラス （自動生成）
    /// </summary>
    public class WebAPI
    {
        /// <summary>
        /// アカウント 起動POST処理
        /// </summary>
        public static IObservable<ResponseAccountBoot> AccountBootAsOnceObservable()
        {
            // AccountBoot takes no arguments, so the request is posted with whatever values
            // RequestAccountBoot's constructor leaves in its fields.
            RequestAccountBoot req = new RequestAccountBoot(
            );

            // The loading screen opens as soon as this method is called, not when the result is
            // subscribed. Only the Do and Catch stages below close it, so the returned sequence
            // must be subscribed for the screen to close again.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "account/boot" path. Do closes the loading screen when a response
            // arrives and passes the response on unchanged. Catch closes it on failure and
            // rethrows the same exception, so the error still reaches the subscriber's error
            // handler instead of ending the sequence quietly.
            return drop.Web.CallApiAsOneceObservable<RequestAccountBoot, ResponseAccountBoot>("account/boot", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseAccountBoot, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// アカウント 起動POST処理
        /// </summary>
        public static void AccountBoot(onComplete<ResponseAccountBoot> callback)
        {
            // Reachability is checked before any loading screen opens. When the network is down,
            // no request is built or sent and only the error dialog appears.
            if (!drop.Web.IsNetworkReachable())
            {
                // No server reply exists on this path, so the body code shown in the dialog is
                // zero.
                int body_error_code = 0;
                // This one value becomes the dialog's first argument, the placeholder response's
                // statusCode and the callback's code, so all three agree on this path.
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                // The dialog opens whether or not a callback was given, so a caller passing null
                // still shows the user an error.
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    // The placeholder response carries only statusCode and every other field keeps
                    // its default, so callers have to test the code before reading data from it.
                    var res = new ResponseAccountBoot();
                    res.statusCode = status_code;
                    // The callback runs synchronously here, before AccountBoot returns. On the
                    // network paths it runs later from a subscription handler.
                    callback(res, status_code);
                }
                // Returning skips the subscription below, so on this path no loading screen was
                // opened and none needs closing.
                return;
            }

            // Captured by both handlers. It stays zero unless the error handler runs, so a
            // delivered response reaches the callback with code 0.
            int error_code = 0;

            // This Open comes on top of the one inside AccountBootAsOnceObservable, so one call
            // opens the loading screen twice. A delivered response closes it twice (Do plus the
            // success handler), and an error closes it twice (Catch plus the error handler).
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing is what sends the request. AccountBoot returns right away and the
            // callback runs later from one of the handlers.
            WebAPI.AccountBootAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        // Balances this method's own Open; the Do stage in the observable form has
                        // already closed the other one.
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // The response is passed exactly as received. Unlike the failure
                            // paths, its statusCode is not overwritten here.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        // Balances this method's own Open; the Catch stage in the observable form
                        // closed the other one before rethrowing.
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        // A fresh response is built because none came back. Only statusCode and,
                        // for WWW errors with a message, errMessage get filled in.
                        var res = new ResponseAccountBoot();
                        // Body code for the dialog's second argument; only AppException and
                        // SystemNetworkException set it.
                        int error_code_body = 0;
                        // Numeric prefix of a WWW error message, used as the dialog's first
                        // argument. It stays zero for every other exception type.
                        int web_error_code = 0;

                        // Default for any exception type not matched below. Such a failure reaches
                        // the callback as FATAL_ERROR while the dialog is opened with (0, 0).
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        // The type checks are exclusive and tried in this order, so exactly one
                        // branch, or none, adjusts the codes.
                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            // The exception's own code replaces FATAL_ERROR for the callback and
                            // for statusCode.
                            error_code = e.errorCode;
                            // The same code goes to the dialog as the body code, while the
                            // dialog's first argument stays zero.
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            // WWW failures start from WWW_ERROR, and a numeric prefix found in the
                            // raw message is added on top below.
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            // A null message skips the parsing and leaves errMessage unset. Then
                            // error_code stays exactly WWW_ERROR and the dialog's first argument
                            // stays zero.
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Only the first three characters are examined; a message of one
                                // to three characters is checked whole.
                                if (message.Length > 3)
                                {
                                    // Capping the prefix at three digits keeps the parsed value
                                    // between 0 and 999, so int.Parse cannot overflow and the sum
                                    // stays close to WWW_ERROR.
                                    message = message.Substring(0, 3);
                                }
                                // Stays true only if every examined character lies in the ASCII
                                // range '0' to '9'. Signs, spaces, dots and non-ASCII digits count
                                // as non-digits.
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        // The first non-digit ends the scan, so later characters
                                        // no longer matter.
                                        break;
                                    }
                                }
                                // Example: "404 Not Found" is cut to "404", which is all digits,
                                // so web_error_code becomes 404 and error_code becomes WWW_ERROR +
                                // 404. "Timeout" is cut to "Tim" and fails at the first character,
                                // so error_code stays WWW_ERROR and web_error_code stays 0.
                                if (result)
                                {
                                    // int.Parse accepts leading zeros, so a prefix "004" gives 4.
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage keeps the whole raw message, not the three-character
                                // prefix, and is set whether or not the prefix parsed.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            // Handled like AppException: its errorCode becomes both the callback
                            // code and the dialog's body code, and the WWW prefix stays zero.
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog and the callback get different numbers. The dialog sees (WWW
                        // prefix, body code), while the callback gets error_code, which for WWW
                        // failures also includes WWW_ERROR. For "404 Not Found" the dialog sees
                        // (404, 0) and the callback WWW_ERROR + 404.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        // The dialog is opened before the callback runs, and it opens even when
                        // callback is null.
                        if (callback != null)
                        {
                            // statusCode mirrors the callback's code, so either one can be read to
                            // learn the failure kind.
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // Completion does nothing; the outcome has already been delivered by the
                        // success or error handler.
                        return;
                    });
        }

        /// <summary>
        /// アカウント 作成POST処理
        /// </summary>
        public static IObservable<ResponseAccountCreate> AccountCreateAsOnceObservable(string uuid, string name)
        {
            // The request carries only the two arguments set below; RequestAccountCreate's
            // constructor decides any other field.
            RequestAccountCreate req = new RequestAccountCreate(
            );

            // uuid and name are copied onto the request as given. Null or empty strings are not
            // checked here and go to the server as they are.
            req.uuid = uuid;
            req.name = name;

            // The loading screen opens at call time, before subscription, and is closed by the Do
            // or Catch stage.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "account/create" path. Do and Catch each close the loading screen once
            // and leave the response or exception unchanged for the subscriber.
            return drop.Web.CallApiAsOneceObservable<RequestAccountCreate, ResponseAccountCreate>("account/create", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseAccountCreate, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// アカウント 作成POST処理
        /// </summary>
        public static void AccountCreate(onComplete<ResponseAccountCreate> callback, string uuid, string name)
        {
            // Without network the server is never contacted, so no account is created and uuid and
            // name go unused.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                // Opens the dialog with (NETWORK_NOT_REACHABLE_ERROR, 0) before the callback runs.
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    // The placeholder ResponseAccountCreate has only statusCode set, and the
                    // callback receives the same value as its code.
                    var res = new ResponseAccountCreate();
                    res.statusCode = status_code;
                    callback(res, status_code);
                }
                return;
            }

            // Zero is the code a successful create reports; only the error handler below replaces
            // it.
            int error_code = 0;

            // With the Open inside AccountCreateAsOnceObservable this makes two. Each outcome
            // closes twice: once in the observable's Do or Catch and once in a handler below.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Arguments go to the observable form in the same order, which puts them on the
            // request.
            WebAPI.AccountCreateAsOnceObservable(uuid,name)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // On success the callback gets the server's response object and code
                            // 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseAccountCreate();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Any exception type not listed below reaches the callback as FATAL_ERROR,
                        // with the dialog opened as (0, 0).
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        // Server errors that arrive as AppException supply their errorCode for
                        // both the callback code and the dialog's body argument.
                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "500 Internal Server Error" is trimmed to "500". A
                                // two-character message such as "50" is left whole and parses to
                                // 50.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                // int.Parse only sees strings that passed the digit scan, so "50x"
                                // fails at 'x' and adds nothing.
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full raw message is kept for the caller even when no number
                                // could be read from it.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // For an AppException with code C, the dialog opens as (0, C) and the
                        // callback gets C.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // Nothing happens on completion.
                        return;
                    });
        }

        /// <summary>
        /// アカウント ログインPOST処理
        /// </summary>
        public static IObservable<ResponseAccountLogin> AccountLoginAsOnceObservable(string uuid, long accountId, string deviceToken)
        {
            // The request gets the three arguments below. accountId is a long, so it keeps its
            // full 64-bit value on the request.
            RequestAccountLogin req = new RequestAccountLogin(
            );

            req.uuid = uuid;
            req.accountId = accountId;
            // deviceToken is copied as given, including null; nothing here checks it before
            // sending.
            req.deviceToken = deviceToken;

            // The loading screen is shown from this moment, before subscription, until the Do or
            // Catch stage runs.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "account/login" path. Like every observable form here, it closes the
            // loading screen once on a response, or once on an error that it then rethrows.
            return drop.Web.CallApiAsOneceObservable<RequestAccountLogin, ResponseAccountLogin>("account/login", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseAccountLogin, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// アカウント ログインPOST処理
        /// </summary>
        public static void AccountLogin(onComplete<ResponseAccountLogin> callback, string uuid, long accountId, string deviceToken)
        {
            // When unreachable, login is not attempted; the dialog and a placeholder
            // ResponseAccountLogin stand in for the reply.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseAccountLogin();
                    res.statusCode = status_code;
                    // The callback's code equals the placeholder's statusCode,
                    // NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Shared with the error handler; it is still zero when the success handler reads it.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // uuid, accountId and deviceToken pass straight through in the same order.
            WebAPI.AccountLoginAsOnceObservable(uuid,accountId,deviceToken)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes code 0 and leaves the server's response as received.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseAccountLogin();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // FATAL_ERROR remains only when the exception matches none of the three
                        // types below.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "401 Unauthorized" is trimmed to "401", which parses to
                                // 401. error_code becomes WWW_ERROR + 401, and the dialog's first
                                // argument becomes 401.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    // A character passes only inside '0' to '9', so " 401" with a
                                    // leading space fails at once and nothing is added.
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows the WWW prefix and the body code, not error_code
                        // itself.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The code passed here and the statusCode just set are the same value.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// アカウント 引き継ぎPOST処理
        /// </summary>
        public static IObservable<ResponseAccountInherit> AccountInheritAsOnceObservable(string uuid, string inheritCode)
        {
            // Two string arguments are placed on the request below; the constructor supplies the
            // rest.
            RequestAccountInherit req = new RequestAccountInherit(
            );

            req.uuid = uuid;
            // inheritCode is sent exactly as the caller gives it; no trimming or case change
            // happens here.
            req.inheritCode = inheritCode;

            // Loading opens immediately on call. The sequence returned below must be subscribed
            // for the Do or Catch stage to close it.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "account/inherit" path. The response or error passes through unchanged
            // apart from the loading screen being closed.
            return drop.Web.CallApiAsOneceObservable<RequestAccountInherit, ResponseAccountInherit>("account/inherit", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseAccountInherit, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// アカウント 引き継ぎPOST処理
        /// </summary>
        public static void AccountInherit(onComplete<ResponseAccountInherit> callback, string uuid, string inheritCode)
        {
            // Offline, no request is sent. The dialog opens with (NETWORK_NOT_REACHABLE_ERROR, 0),
            // and the callback, if any, gets a placeholder with that code.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseAccountInherit();
                    res.statusCode = status_code;
                    callback(res, status_code);
                }
                return;
            }

            // Remains 0 for a delivered response, which is how the callback tells success apart.
            int error_code = 0;

            // Second Open for this call; the success and error handlers below each supply the
            // matching second Close.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            WebAPI.AccountInheritAsOnceObservable(uuid, inheritCode)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // The server's ResponseAccountInherit reaches the callback untouched,
                            // with code 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        // The failure response starts empty; errMessage is filled only for a WWW
                        // error that has a message.
                        var res = new ResponseAccountInherit();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            // AppException's own code replaces FATAL_ERROR, and WWW parsing is
                            // skipped for it.
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "503" is exactly three characters, so it is used
                                // unchanged and web_error_code becomes 503.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is copied whole, e.g. "503 Service Unavailable"
                                // rather than "503".
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens with the pair computed above; for an unmatched
                        // exception type that is (0, 0).
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // Completion is a no-op.
                        return;
                    });
        }

        /// <summary>
        /// マスター データ取得POST処理
        /// </summary>
        public static IObservable<ResponseMasterGetList> MasterGetListAsOnceObservable()
        {
            // No arguments: the request is sent as its constructor builds it.
            RequestMasterGetList req = new RequestMasterGetList(
            );

            // Loading opens now, ahead of subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "master/get_list" path; each outcome closes the loading screen once in
            // the Do or Catch stage.
            return drop.Web.CallApiAsOneceObservable<RequestMasterGetList, ResponseMasterGetList>("master/get_list", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseMasterGetList, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// マスター データ取得POST処理
        /// </summary>
        public static void MasterGetList(onComplete<ResponseMasterGetList> callback)
        {
            // With no network, nothing is fetched; the placeholder response holds no data, only
            // statusCode.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseMasterGetList();
                    res.statusCode = status_code;
                    callback(res, status_code);
                }
                // The callback has already run by this point, and no subscription is made.
                return;
            }

            // Stays zero on success; the error handler overwrites it.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing starts the fetch, and this method returns before the response arrives.
            WebAPI.MasterGetListAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // A successful fetch reaches the callback with code 0 and the server's
                            // response unchanged.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseMasterGetList();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Baseline code for exceptions of unrecognised types.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Messages longer than three characters are cut. "12" and "1" are
                                // kept whole and, being digits, parse to 12 and 1.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                // If any examined character failed, nothing is parsed or added and
                                // web_error_code stays 0.
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            // SystemNetworkException is checked last, after AppException and
                            // WWWErrorException.
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog appears even if callback is null.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            // Set only inside the callback branch; with no callback the failure
                            // response is simply dropped.
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ユーザーデータ取得POST処理
        /// </summary>
        public static IObservable<ResponseUserProfile> UserProfileAsOnceObservable()
        {
            // No arguments; the request goes out as constructed.
            RequestUserProfile req = new RequestUserProfile(
            );

            // Opens the data-communication loading screen immediately; the Do or Catch stage below
            // closes it.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to the "user/profile" path and delivers the server's ResponseUserProfile
            // through the sequence.
            return drop.Web.CallApiAsOneceObservable<RequestUserProfile, ResponseUserProfile>("user/profile", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserProfile, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザーデータ取得POST処理
        /// </summary>
        public static void UserProfile(onComplete<ResponseUserProfile> callback)
        {
            // The network check comes first, so an offline call never opens the loading screen.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                // The dialog gets NETWORK_NOT_REACHABLE_ERROR as its first argument and 0 as its
                // body code.
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    // Placeholder profile: only statusCode is set, so no profile data can be read
                    // from it.
                    var res = new ResponseUserProfile();
                    res.statusCode = status_code;
                    callback(res, status_code);
                }
                return;
            }

            int error_code = 0;

            // Paired with the observable form's own Open: two opens here, and two closes for a
            // delivered response or an error.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            WebAPI.UserProfileAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success: the callback receives the profile as received and code 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        // A new empty response carries the failure.
                        var res = new ResponseUserProfile();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            // Example: "4O4", with the letter O, is kept as "4O4" and fails at the
                            // second character, so error_code stays WWW_ERROR.
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    // The parsed value is at most 999 because of the
                                    // three-character cap.
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage holds the whole raw text for the caller to show or
                                // record.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // Argument order is (WWW prefix, body code). Each branch above sets at
                        // most one of them, so at least one stays zero.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // The completion handler does nothing.
                        return;
                    });
        }

        /// <summary>
        /// ユーザーホームデータ取得POST処理
        /// </summary>
        public static IObservable<ResponseUserHome> UserHomeAsOnceObservable()
        {
            // Empty request; constructor defaults are sent.
            RequestUserHome req = new RequestUserHome(
            );

            // Shown before subscription and closed by the Do or Catch stage below.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/home"; the response reaches subscribers unchanged.
            return drop.Web.CallApiAsOneceObservable<RequestUserHome, ResponseUserHome>("user/home", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserHome, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザーホームデータ取得POST処理
        /// </summary>
        public static void UserHome(onComplete<ResponseUserHome> callback)
        {
            // When offline, the home data is not requested and the callback, if any, gets a
            // placeholder at once.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserHome();
                    res.statusCode = status_code;
                    // The code equals the statusCode just set.
                    callback(res, status_code);
                }
                return;
            }

            // The success handler reads this after the request finishes, and it is still 0 there.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // The subscription here is what sends the request.
            WebAPI.UserHomeAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // The callback gets ResponseUserHome and 0 on success.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseUserHome();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Replaced below for the three known exception types.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            // The AppException code is also the dialog's body code, in addition to
                            // the callback code.
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                if (message.Length > 3)
                                {
                                    // Example: "999999" is cut to "999" and parses to 999, the
                                    // largest value this step can add.
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    // Example: a prefix "000" parses to 0, so error_code stays
                                    // WWW_ERROR and the dialog's first argument stays 0, the same
                                    // as for a non-numeric message.
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback below is invoked.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The failure code reaches the callback both as an argument and as
                            // res.statusCode.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ユーザーネーム更新POST処理
        /// </summary>
        public static IObservable<ResponseUserModifyName> UserModifyNameAsOnceObservable(string name)
        {
            // One argument, name, goes onto the request.
            RequestUserModifyName req = new RequestUserModifyName(
            );

            // name is passed through unchanged; its length or emptiness is not checked here.
            req.name = name;

            // Loading opens right away, even before the caller subscribes.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/modify_name". Do and Catch close the loading screen without altering
            // the result.
            return drop.Web.CallApiAsOneceObservable<RequestUserModifyName, ResponseUserModifyName>("user/modify_name", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserModifyName, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザーネーム更新POST処理
        /// </summary>
        public static void UserModifyName(onComplete<ResponseUserModifyName> callback, string name)
        {
            // Offline, the name is not sent, and the callback learns this only through the code.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserModifyName();
                    res.statusCode = status_code;
                    // The callback receives the placeholder and NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Default success code.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // name is forwarded to the observable form unchanged.
            WebAPI.UserModifyNameAsOnceObservable(name)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // On success the callback receives code 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseUserModifyName();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Used as-is for an exception of any other type.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "-1 failure" is cut to "-1 " and fails at '-', so a
                                // negative number is never parsed here.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    // Runs only when every examined character is a digit.
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is saved regardless of the parse outcome.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // For a SystemNetworkException with code C, the dialog opens as (0, C).
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // No-op.
                        return;
                    });
        }

        /// <summary>
        /// ユーザーコメント更新POST処理
        /// </summary>
        public static IObservable<ResponseUserModifyComment> UserModifyCommentAsOnceObservable(string comment)
        {
            // Carries one field, comment.
            RequestUserModifyComment req = new RequestUserModifyComment(
            );

            // The comment string goes on the request unchanged, empty or not.
            req.comment = comment;

            // The loading screen is shown from call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/modify_comment"; the Do and Catch stages only close the loading
            // screen.
            return drop.Web.CallApiAsOneceObservable<RequestUserModifyComment, ResponseUserModifyComment>("user/modify_comment", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserModifyComment, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザーコメント更新POST処理
        /// </summary>
        public static void UserModifyComment(onComplete<ResponseUserModifyComment> callback, string comment)
        {
            // No network: the comment is not sent; only the dialog and the placeholder response
            // follow.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserModifyComment();
                    res.statusCode = status_code;
                    // The callback is invoked synchronously, before UserModifyComment returns.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // comment is forwarded to the observable form.
            WebAPI.UserModifyCommentAsOnceObservable(comment)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0 with the server's response.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        // Fresh response for the failure.
                        var res = new ResponseUserModifyComment();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default code when no branch below matches.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                if (message.Length > 3)
                                {
                                    // Example: "422 Unprocessable" is trimmed to "422", which
                                    // parses to 422; error_code becomes WWW_ERROR + 422.
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is kept whole.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (prefix, body code) for this failure.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback receives the same code it finds in statusCode.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ユーザー誕生日更新POST処理
        /// </summary>
        public static IObservable<ResponseUserModifyBirthday> UserModifyBirthdayAsOnceObservable(int birthYear, int birthMonth)
        {
            // Carries two ints, birthYear and birthMonth.
            RequestUserModifyBirthday req = new RequestUserModifyBirthday(
            );

            // The year and month are copied without range checks, so a month of 0 or 13 would be
            // sent as given.
            req.birthYear = birthYear;
            req.birthMonth = birthMonth;

            // The loading screen opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/modify_birthday".
            return drop.Web.CallApiAsOneceObservable<RequestUserModifyBirthday, ResponseUserModifyBirthday>("user/modify_birthday", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserModifyBirthday, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザー誕生日更新POST処理
        /// </summary>
        public static void UserModifyBirthday(onComplete<ResponseUserModifyBirthday> callback, int birthYear, int birthMonth)
        {
            // Offline, the birthday is not sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserModifyBirthday();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR as both argument and
                    // statusCode.
                    callback(res, status_code);
                }
                return;
            }

            // Stays 0 unless the error handler runs.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Year first, then month, matching the observable form's parameter order.
            WebAPI.UserModifyBirthdayAsOnceObservable(birthYear,birthMonth)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success reports code 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseUserModifyBirthday();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Fallback code for unrecognised exception types.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            // AppException's code becomes the callback code.
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "408 Request Timeout" is trimmed to "408", giving
                                // web_error_code 408.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage holds the untrimmed message.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ユーザー段階更新POST処理
        /// </summary>
        public static IObservable<ResponseUserModifyStep> UserModifyStepAsOnceObservable(int stepId, string initCardSetId)
        {
            // Carries an int stepId and a string initCardSetId.
            RequestUserModifyStep req = new RequestUserModifyStep(
            );

            req.stepId = stepId;
            // initCardSetId is a string and is copied unchanged, null included.
            req.initCardSetId = initCardSetId;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/modify_step".
            return drop.Web.CallApiAsOneceObservable<RequestUserModifyStep, ResponseUserModifyStep>("user/modify_step", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserModifyStep, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザー段階更新POST処理
        /// </summary>
        public static void UserModifyStep(onComplete<ResponseUserModifyStep> callback, int stepId, string initCardSetId)
        {
            // Offline, the step change is not sent to the server.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserModifyStep();
                    res.statusCode = status_code;
                    // The placeholder and its code go to the callback immediately.
                    callback(res, status_code);
                }
                return;
            }

            // Default success code.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // stepId and initCardSetId are forwarded in order.
            WebAPI.UserModifyStepAsOnceObservable(stepId,initCardSetId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseUserModifyStep();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default when the exception type is not recognised.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "502 Bad Gateway" is trimmed to "502", which parses to
                                // 502.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                // The prefix is added only when all its characters passed the
                                // scan.
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            // The SystemNetworkException code goes to both the callback and the
                            // dialog body.
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens whether or not a callback exists.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback receives the computed failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ユーザー引き継ぎ登録POST処理
        /// </summary>
        public static IObservable<ResponseUserRegisterInherit> UserRegisterInheritAsOnceObservable()
        {
            // No arguments; the request is sent as constructed.
            RequestUserRegisterInherit req = new RequestUserRegisterInherit(
            );

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/register_inherit".
            return drop.Web.CallApiAsOneceObservable<RequestUserRegisterInherit, ResponseUserRegisterInherit>("user/register_inherit", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserRegisterInherit, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザー引き継ぎ登録POST処理
        /// </summary>
        public static void UserRegisterInherit(onComplete<ResponseUserRegisterInherit> callback)
        {
            // Offline, nothing is registered and only the dialog and the placeholder follow.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserRegisterInherit();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero until the error handler changes it.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing sends the request.
            WebAPI.UserRegisterInheritAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes the server's response and 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        // Fresh response for the failure.
                        var res = new ResponseUserRegisterInherit();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "5" is a single character, kept whole, and parses to 5,
                                // so error_code becomes WWW_ERROR + 5.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The whole raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog uses the prefix and the body code.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the computed code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // Completion is a no-op.
                        return;
                    });
        }

        /// <summary>
        /// ユーザー通知状態登録POST処理
        /// </summary>
        public static IObservable<ResponseUserRegisterNoticeState> UserRegisterNoticeStateAsOnceObservable(List<int> noticeIds)
        {
            // Carries one list of int ids.
            RequestUserRegisterNoticeState req = new RequestUserRegisterNoticeState(
            );

            // The request holds the caller's list object itself, not a copy. Empty or null lists
            // and duplicate ids are not filtered here.
            req.noticeIds = noticeIds;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "user/register_notice_state".
            return drop.Web.CallApiAsOneceObservable<RequestUserRegisterNoticeState, ResponseUserRegisterNoticeState>("user/register_notice_state", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseUserRegisterNoticeState, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ユーザー通知状態登録POST処理
        /// </summary>
        public static void UserRegisterNoticeState(onComplete<ResponseUserRegisterNoticeState> callback, List<int> noticeIds)
        {
            // Offline, the ids are not sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseUserRegisterNoticeState();
                    res.statusCode = status_code;
                    // The callback gets the placeholder with NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // noticeIds is forwarded to the observable form.
            WebAPI.UserRegisterNoticeStateAsOnceObservable(noticeIds)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // The success code is 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseUserRegisterNoticeState();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "429 Too Many Requests" is trimmed to "429", which
                                // parses to 429.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is stored in errMessage.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カードチーム編成更新POST処理
        /// </summary>
        public static IObservable<ResponseCardModifyTeam> CardModifyTeamAsOnceObservable(int mainTeamId, List<TeamInfo> teams, List<long> favoriteUids, List<long> unfavoriteUids)
        {
            // Carries a main team id, a list of TeamInfo and two uid lists.
            RequestCardModifyTeam req = new RequestCardModifyTeam(
            );

            // mainTeamId is copied as given; whether it appears among teams is not checked here.
            req.mainTeamId = mainTeamId;
            // teams is stored by reference, not copied.
            req.teams = teams;
            req.favoriteUids = favoriteUids;
            // Both uid lists are sent as given, so the same uid in favoriteUids and unfavoriteUids
            // is not rejected here.
            req.unfavoriteUids = unfavoriteUids;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/modify_team".
            return drop.Web.CallApiAsOneceObservable<RequestCardModifyTeam, ResponseCardModifyTeam>("card/modify_team", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardModifyTeam, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カードチーム編成更新POST処理
        /// </summary>
        public static void CardModifyTeam(onComplete<ResponseCardModifyTeam> callback, int mainTeamId, List<TeamInfo> teams, List<long> favoriteUids, List<long> unfavoriteUids)
        {
            // Offline, the team change is not sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardModifyTeam();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR synchronously.
                    callback(res, status_code);
                }
                return;
            }

            // Stays 0 on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // The four arguments pass through in the same order.
            WebAPI.CardModifyTeamAsOnceObservable(mainTeamId,teams,favoriteUids,unfavoriteUids)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardModifyTeam();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: " 500" with a leading space is trimmed to " 50" and
                                // fails at the space, so nothing is added.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is kept in full.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (prefix, body code).
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the computed code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カードお気に入りPOST処理
        /// </summary>
        public static IObservable<ResponseCardFavorite> CardFavoriteAsOnceObservable(long cardUid)
        {
            // Carries one card uid as a long.
            RequestCardFavorite req = new RequestCardFavorite(
            );

            // cardUid is copied unchanged; zero or negative values are not rejected here.
            req.cardUid = cardUid;

            // The loading screen opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/favorite".
            return drop.Web.CallApiAsOneceObservable<RequestCardFavorite, ResponseCardFavorite>("card/favorite", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardFavorite, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カードお気に入りPOST処理
        /// </summary>
        public static void CardFavorite(onComplete<ResponseCardFavorite> callback, long cardUid)
        {
            // Offline, the favorite flag is not sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardFavorite();
                    res.statusCode = status_code;
                    // The callback runs with the placeholder right away.
                    callback(res, status_code);
                }
                return;
            }

            // Success code.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // cardUid is forwarded.
            WebAPI.CardFavoriteAsOnceObservable(cardUid)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardFavorite();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "0042" is cut to "004", which parses to 4, so
                                // error_code becomes WWW_ERROR + 4.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage keeps "0042" in full.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens even with a null callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カードお気に入り解除POST処理
        /// </summary>
        public static IObservable<ResponseCardUnfavorite> CardUnfavoriteAsOnceObservable(long cardUid)
        {
            // Carries one card uid as a long.
            RequestCardUnfavorite req = new RequestCardUnfavorite(
            );

            // cardUid is copied unchanged.
            req.cardUid = cardUid;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/unfavorite".
            return drop.Web.CallApiAsOneceObservable<RequestCardUnfavorite, ResponseCardUnfavorite>("card/unfavorite", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardUnfavorite, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カードお気に入り解除POST処理
        /// </summary>
        public static void CardUnfavorite(onComplete<ResponseCardUnfavorite> callback, long cardUid)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardUnfavorite();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // cardUid is forwarded.
            WebAPI.CardUnfavoriteAsOnceObservable(cardUid)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success reports 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardUnfavorite();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "Error 500" is cut to "Err" and fails at once; the
                                // number later in the text is never read.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message, including "Error 500", is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens with (0, 0) in that case.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カードお気に入り一括更新POST処理
        /// </summary>
        public static IObservable<ResponseCardModifyFavorites> CardModifyFavoritesAsOnceObservable(List<long> favoriteUids, List<long> unfavoriteUids)
        {
            // Carries two uid lists.
            RequestCardModifyFavorites req = new RequestCardModifyFavorites(
            );

            // Both lists are stored by reference; empty lists are sent as they are.
            req.favoriteUids = favoriteUids;
            req.unfavoriteUids = unfavoriteUids;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/modify_favorites".
            return drop.Web.CallApiAsOneceObservable<RequestCardModifyFavorites, ResponseCardModifyFavorites>("card/modify_favorites", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardModifyFavorites, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カードお気に入り一括更新POST処理
        /// </summary>
        public static void CardModifyFavorites(onComplete<ResponseCardModifyFavorites> callback, List<long> favoriteUids, List<long> unfavoriteUids)
        {
            // Offline, neither list is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardModifyFavorites();
                    res.statusCode = status_code;
                    // The callback gets the placeholder and its code.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // The lists are forwarded in the same order.
            WebAPI.CardModifyFavoritesAsOnceObservable(favoriteUids,unfavoriteUids)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardModifyFavorites();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "410 Gone" is trimmed to "410", which parses to 410.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (410, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 410.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カード合成POST処理
        /// </summary>
        public static IObservable<ResponseCardComposite> CardCompositeAsOnceObservable(long cardUid, List<long> materialUids)
        {
            // Carries a base card uid and a list of material uids.
            RequestCardComposite req = new RequestCardComposite(
            );

            req.cardUid = cardUid;
            // The material list is stored by reference; an empty list or one containing cardUid is
            // not rejected here.
            req.materialUids = materialUids;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/composite".
            return drop.Web.CallApiAsOneceObservable<RequestCardComposite, ResponseCardComposite>("card/composite", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardComposite, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カード合成POST処理
        /// </summary>
        public static void CardComposite(onComplete<ResponseCardComposite> callback, long cardUid, List<long> materialUids)
        {
            // Offline, no cards change.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardComposite();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Stays 0 on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // cardUid and materialUids are forwarded in order.
            WebAPI.CardCompositeAsOnceObservable(cardUid,materialUids)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardComposite();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "3.5" is kept whole and fails at '.', so nothing is
                                // added.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored whole.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (0, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カード進化POST処理
        /// </summary>
        public static IObservable<ResponseCardEvolution> CardEvolutionAsOnceObservable(long cardUid, List<long> materialUids)
        {
            // Carries the same shape as the composite request: a card uid and material uids.
            RequestCardEvolution req = new RequestCardEvolution(
            );

            req.cardUid = cardUid;
            // materialUids is stored by reference.
            req.materialUids = materialUids;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/evolution".
            return drop.Web.CallApiAsOneceObservable<RequestCardEvolution, ResponseCardEvolution>("card/evolution", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardEvolution, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カード進化POST処理
        /// </summary>
        public static void CardEvolution(onComplete<ResponseCardEvolution> callback, long cardUid, List<long> materialUids)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardEvolution();
                    res.statusCode = status_code;
                    // The callback runs synchronously with the placeholder.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Arguments are forwarded in order.
            WebAPI.CardEvolutionAsOnceObservable(cardUid,materialUids)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardEvolution();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "400 Bad Request" is trimmed to "400", which parses to
                                // 400.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// カード売却POST処理
        /// </summary>
        public static IObservable<ResponseCardSell> CardSellAsOnceObservable(List<long> cardUids)
        {
            // Carries one list of card uids.
            RequestCardSell req = new RequestCardSell(
            );

            // The list is stored by reference; duplicates or an empty list are sent as given.
            req.cardUids = cardUids;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "card/sell".
            return drop.Web.CallApiAsOneceObservable<RequestCardSell, ResponseCardSell>("card/sell", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseCardSell, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// カード売却POST処理
        /// </summary>
        public static void CardSell(onComplete<ResponseCardSell> callback, List<long> cardUids)
        {
            // Offline, no cards are sold.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseCardSell();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // cardUids is forwarded.
            WebAPI.CardSellAsOnceObservable(cardUids)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseCardSell();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "504 Gateway Timeout" is trimmed to "504", which parses
                                // to 504.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (504, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 504.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ガチャ購入POST処理
        /// </summary>
        public static IObservable<ResponseShopGacha> ShopGachaAsOnceObservable(string gachaId, int lotCount)
        {
            // Carries a string gachaId and an int lotCount.
            RequestShopGacha req = new RequestShopGacha(
            );

            req.gachaId = gachaId;
            // lotCount is copied without bounds checks, so zero or negative counts go to the
            // server as given.
            req.lotCount = lotCount;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "shop/gacha".
            return drop.Web.CallApiAsOneceObservable<RequestShopGacha, ResponseShopGacha>("shop/gacha", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseShopGacha, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ガチャ購入POST処理
        /// </summary>
        public static void ShopGacha(onComplete<ResponseShopGacha> callback, string gachaId, int lotCount)
        {
            // Offline, no draw is requested.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseShopGacha();
                    res.statusCode = status_code;
                    // The callback gets the placeholder with NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Stays 0 on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // gachaId and lotCount are forwarded in order.
            WebAPI.ShopGachaAsOnceObservable(gachaId,lotCount)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0 with the server's response.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseShopGacha();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: full-width digits such as "１２３" lie outside '0' to '9'
                                // and fail the scan.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored whole.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens even when callback is null.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// 保管枠拡張POST処理
        /// </summary>
        public static IObservable<ResponseShopExpandBox> ShopExpandBoxAsOnceObservable()
        {
            // No arguments; constructor defaults are sent.
            RequestShopExpandBox req = new RequestShopExpandBox(
            );

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "shop/expand_box".
            return drop.Web.CallApiAsOneceObservable<RequestShopExpandBox, ResponseShopExpandBox>("shop/expand_box", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseShopExpandBox, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// 保管枠拡張POST処理
        /// </summary>
        public static void ShopExpandBox(onComplete<ResponseShopExpandBox> callback)
        {
            // Offline, no expansion is requested.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseShopExpandBox();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing sends the request.
            WebAPI.ShopExpandBoxAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseShopExpandBox();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "409 Conflict" is trimmed to "409", which parses to
                                // 409.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 409 for that example.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// スタミナ回復POST処理
        /// </summary>
        public static IObservable<ResponseShopRecoverStamina> ShopRecoverStaminaAsOnceObservable()
        {
            // No arguments; the request is sent as built.
            RequestShopRecoverStamina req = new RequestShopRecoverStamina(
            );

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "shop/recover_stamina".
            return drop.Web.CallApiAsOneceObservable<RequestShopRecoverStamina, ResponseShopRecoverStamina>("shop/recover_stamina", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseShopRecoverStamina, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// スタミナ回復POST処理
        /// </summary>
        public static void ShopRecoverStamina(onComplete<ResponseShopRecoverStamina> callback)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseShopRecoverStamina();
                    res.statusCode = status_code;
                    // The callback gets the placeholder at once.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing starts the request.
            WebAPI.ShopRecoverStaminaAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseShopRecoverStamina();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "+12" fails at '+', so a signed number adds nothing.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage keeps "+12".
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (0, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// 課金商品購入POST処理
        /// </summary>
        public static IObservable<ResponseShopPurchase> ShopPurchaseAsOnceObservable(string productId, string receipt, string signature)
        {
            // Carries three strings: productId, receipt and signature.
            RequestShopPurchase req = new RequestShopPurchase(
            );

            req.productId = productId;
            req.receipt = receipt;
            // All three strings are copied unchanged; none is checked for null or emptiness here.
            req.signature = signature;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "shop/purchase".
            return drop.Web.CallApiAsOneceObservable<RequestShopPurchase, ResponseShopPurchase>("shop/purchase", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseShopPurchase, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// 課金商品購入POST処理
        /// </summary>
        public static void ShopPurchase(onComplete<ResponseShopPurchase> callback, string productId, string receipt, string signature)
        {
            // Offline, the receipt is not sent and the placeholder carries no result.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseShopPurchase();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // The three strings are forwarded in order.
            WebAPI.ShopPurchaseAsOnceObservable(productId,receipt,signature)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0 and the server's response.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseShopPurchase();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "402" is exactly three characters and parses to 402.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// プレゼント一覧取得POST処理
        /// </summary>
        public static IObservable<ResponsePresentGetList> PresentGetListAsOnceObservable()
        {
            // No arguments.
            RequestPresentGetList req = new RequestPresentGetList(
            );

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "present/get_list".
            return drop.Web.CallApiAsOneceObservable<RequestPresentGetList, ResponsePresentGetList>("present/get_list", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponsePresentGetList, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// プレゼント一覧取得POST処理
        /// </summary>
        public static void PresentGetList(onComplete<ResponsePresentGetList> callback)
        {
            // Offline, no list is fetched.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponsePresentGetList();
                    res.statusCode = status_code;
                    // The callback gets the placeholder with its code.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing starts the fetch.
            WebAPI.PresentGetListAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponsePresentGetList();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "301 Moved" is trimmed to "301", which parses to 301.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (301, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 301.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// プレゼント受け取りPOST処理
        /// </summary>
        public static IObservable<ResponsePresentReceive> PresentReceiveAsOnceObservable(List<long> presentIds)
        {
            // Carries one list of present ids as longs.
            RequestPresentReceive req = new RequestPresentReceive(
            );

            // The list is stored by reference; duplicates or an empty list are not filtered here.
            req.presentIds = presentIds;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "present/receive".
            return drop.Web.CallApiAsOneceObservable<RequestPresentReceive, ResponsePresentReceive>("present/receive", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponsePresentReceive, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// プレゼント受け取りPOST処理
        /// </summary>
        public static void PresentReceive(onComplete<ResponsePresentReceive> callback, List<long> presentIds)
        {
            // Offline, nothing is received.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponsePresentReceive();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // presentIds is forwarded.
            WebAPI.PresentReceiveAsOnceObservable(presentIds)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponsePresentReceive();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "4 04" is cut to "4 0" and fails at the space.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored whole.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (0, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ギャラリー進呈POST処理
        /// </summary>
        public static IObservable<ResponseGalleryReceive> GalleryReceiveAsOnceObservable(string galleryId)
        {
            // Carries one string, galleryId.
            RequestGalleryReceive req = new RequestGalleryReceive(
            );

            // galleryId is copied unchanged.
            req.galleryId = galleryId;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "gallery/receive".
            return drop.Web.CallApiAsOneceObservable<RequestGalleryReceive, ResponseGalleryReceive>("gallery/receive", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseGalleryReceive, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ギャラリー進呈POST処理
        /// </summary>
        public static void GalleryReceive(onComplete<ResponseGalleryReceive> callback, string galleryId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseGalleryReceive();
                    res.statusCode = status_code;
                    // The callback runs synchronously with the placeholder.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // galleryId is forwarded.
            WebAPI.GalleryReceiveAsOnceObservable(galleryId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseGalleryReceive();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "413 Payload Too Large" is trimmed to "413", which
                                // parses to 413.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ギャラリー報酬進呈POST処理
        /// </summary>
        public static IObservable<ResponseGalleryReceiveReward> GalleryReceiveRewardAsOnceObservable(string galleryId)
        {
            // Carries one string, galleryId, the same shape as the gallery receive request.
            RequestGalleryReceiveReward req = new RequestGalleryReceiveReward(
            );

            // galleryId is copied unchanged.
            req.galleryId = galleryId;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "gallery/receive_reward".
            return drop.Web.CallApiAsOneceObservable<RequestGalleryReceiveReward, ResponseGalleryReceiveReward>("gallery/receive_reward", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseGalleryReceiveReward, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ギャラリー報酬進呈POST処理
        /// </summary>
        public static void GalleryReceiveReward(onComplete<ResponseGalleryReceiveReward> callback, string galleryId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseGalleryReceiveReward();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // galleryId is forwarded.
            WebAPI.GalleryReceiveRewardAsOnceObservable(galleryId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseGalleryReceiveReward();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "99" is two characters, kept whole, and parses to 99.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (99, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 99.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち一覧取得POST処理
        /// </summary>
        public static IObservable<ResponseFriendGetList> FriendGetListAsOnceObservable()
        {
            // No arguments.
            RequestFriendGetList req = new RequestFriendGetList(
            );

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/get_list".
            return drop.Web.CallApiAsOneceObservable<RequestFriendGetList, ResponseFriendGetList>("friend/get_list", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendGetList, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち一覧取得POST処理
        /// </summary>
        public static void FriendGetList(onComplete<ResponseFriendGetList> callback)
        {
            // Offline, no list is fetched.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendGetList();
                    res.statusCode = status_code;
                    // The callback gets the placeholder.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Subscribing starts the fetch.
            WebAPI.FriendGetListAsOnceObservable()
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendGetList();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "Connection refused" is cut to "Con" and fails at once.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage keeps the full "Connection refused".
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (0, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだちリクエストPOST処理
        /// </summary>
        public static IObservable<ResponseFriendRequest> FriendRequestAsOnceObservable(long targetUserId)
        {
            // Carries one target user id as a long.
            RequestFriendRequest req = new RequestFriendRequest(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/request".
            return drop.Web.CallApiAsOneceObservable<RequestFriendRequest, ResponseFriendRequest>("friend/request", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendRequest, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだちリクエストPOST処理
        /// </summary>
        public static void FriendRequest(onComplete<ResponseFriendRequest> callback, long targetUserId)
        {
            // Offline, no request is made.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendRequest();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendRequestAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendRequest();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "403 Forbidden" is trimmed to "403", which parses to
                                // 403.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち承認POST処理
        /// </summary>
        public static IObservable<ResponseFriendAccept> FriendAcceptAsOnceObservable(long targetUserId)
        {
            // Carries one target user id, the same shape as the friend request.
            RequestFriendAccept req = new RequestFriendAccept(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/accept".
            return drop.Web.CallApiAsOneceObservable<RequestFriendAccept, ResponseFriendAccept>("friend/accept", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendAccept, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち承認POST処理
        /// </summary>
        public static void FriendAccept(onComplete<ResponseFriendAccept> callback, long targetUserId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendAccept();
                    res.statusCode = status_code;
                    // The callback gets the placeholder with its code.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendAcceptAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendAccept();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "505" is exactly three characters and parses to 505.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (505, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 505.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち却下POST処理
        /// </summary>
        public static IObservable<ResponseFriendReject> FriendRejectAsOnceObservable(long targetUserId)
        {
            // Carries one target user id.
            RequestFriendReject req = new RequestFriendReject(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/reject".
            return drop.Web.CallApiAsOneceObservable<RequestFriendReject, ResponseFriendReject>("friend/reject", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendReject, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち却下POST処理
        /// </summary>
        public static void FriendReject(onComplete<ResponseFriendReject> callback, long targetUserId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendReject();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendRejectAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendReject();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "406 Not Acceptable" is trimmed to "406", which parses
                                // to 406.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち申請取消POST処理
        /// </summary>
        public static IObservable<ResponseFriendCancel> FriendCancelAsOnceObservable(long targetUserId)
        {
            // Carries one target user id.
            RequestFriendCancel req = new RequestFriendCancel(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/cancel".
            return drop.Web.CallApiAsOneceObservable<RequestFriendCancel, ResponseFriendCancel>("friend/cancel", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendCancel, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち申請取消POST処理
        /// </summary>
        public static void FriendCancel(onComplete<ResponseFriendCancel> callback, long targetUserId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendCancel();
                    res.statusCode = status_code;
                    // The callback runs synchronously.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendCancelAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendCancel();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "418" parses to 418, so error_code becomes WWW_ERROR +
                                // 418.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (418, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち解散POST処理
        /// </summary>
        public static IObservable<ResponseFriendDisolve> FriendDisolveAsOnceObservable(long targetUserId)
        {
            // Carries one target user id.
            RequestFriendDisolve req = new RequestFriendDisolve(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/disolve".
            return drop.Web.CallApiAsOneceObservable<RequestFriendDisolve, ResponseFriendDisolve>("friend/disolve", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendDisolve, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち解散POST処理
        /// </summary>
        public static void FriendDisolve(onComplete<ResponseFriendDisolve> callback, long targetUserId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendDisolve();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendDisolveAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendDisolve();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "007x" is cut to "007"; the 'x' lies past the third
                                // character and is never checked, so the prefix parses to 7.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // errMessage keeps "007x" in full.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (7, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 7.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち褒めPOST処理
        /// </summary>
        public static IObservable<ResponseFriendLike> FriendLikeAsOnceObservable(long targetUserId)
        {
            // Carries one target user id.
            RequestFriendLike req = new RequestFriendLike(
            );

            // targetUserId is copied unchanged.
            req.targetUserId = targetUserId;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/like".
            return drop.Web.CallApiAsOneceObservable<RequestFriendLike, ResponseFriendLike>("friend/like", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendLike, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち褒めPOST処理
        /// </summary>
        public static void FriendLike(onComplete<ResponseFriendLike> callback, long targetUserId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendLike();
                    res.statusCode = status_code;
                    // The callback gets the placeholder.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // targetUserId is forwarded.
            WebAPI.FriendLikeAsOnceObservable(targetUserId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendLike();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "451" parses to 451.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// ともだち検索POST処理
        /// </summary>
        public static IObservable<ResponseFriendSearch> FriendSearchAsOnceObservable(string userCode)
        {
            // Carries one string, userCode.
            RequestFriendSearch req = new RequestFriendSearch(
            );

            // userCode is copied unchanged; empty or null codes are not checked here.
            req.userCode = userCode;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "friend/search".
            return drop.Web.CallApiAsOneceObservable<RequestFriendSearch, ResponseFriendSearch>("friend/search", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseFriendSearch, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// ともだち検索POST処理
        /// </summary>
        public static void FriendSearch(onComplete<ResponseFriendSearch> callback, string userCode)
        {
            // Offline, no search is made.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseFriendSearch();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // userCode is forwarded.
            WebAPI.FriendSearchAsOnceObservable(userCode)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0 and the server's response.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseFriendSearch();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "404" is exactly three characters and parses to 404.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (404, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 404.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// パズルストーリー開始POST処理
        /// </summary>
        public static IObservable<ResponseStoryPuzzleStart> StoryPuzzleStartAsOnceObservable(int teamId, string storyId)
        {
            // Carries an int teamId and a string storyId.
            RequestStoryPuzzleStart req = new RequestStoryPuzzleStart(
            );

            req.teamId = teamId;
            // storyId is copied unchanged.
            req.storyId = storyId;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "story/puzzle_start".
            return drop.Web.CallApiAsOneceObservable<RequestStoryPuzzleStart, ResponseStoryPuzzleStart>("story/puzzle_start", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseStoryPuzzleStart, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// パズルストーリー開始POST処理
        /// </summary>
        public static void StoryPuzzleStart(onComplete<ResponseStoryPuzzleStart> callback, int teamId, string storyId)
        {
            // Offline, nothing starts on the server.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseStoryPuzzleStart();
                    res.statusCode = status_code;
                    // The callback gets the placeholder with its code.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // teamId and storyId are forwarded in order.
            WebAPI.StoryPuzzleStartAsOnceObservable(teamId,storyId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseStoryPuzzleStart();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "421 Misdirected" is trimmed to "421", which parses to
                                // 421.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// パズルストーリー終了POST処理
        /// </summary>
        public static IObservable<ResponseStoryPuzzleResult> StoryPuzzleResultAsOnceObservable(string gameId, int likePoint, int ageageCoin, int endState, int isPerfect, int isDorama, List<RewardInfo> rewards)
        {
            // Carries seven values: gameId, likePoint, ageageCoin, endState, isPerfect, isDorama
            // and rewards.
            RequestStoryPuzzleResult req = new RequestStoryPuzzleResult(
            );

            req.gameId = gameId;
            req.likePoint = likePoint;
            req.ageageCoin = ageageCoin;
            req.endState = endState;
            // isPerfect and isDorama are ints, copied unchanged like the other numbers.
            req.isPerfect = isPerfect;
            req.isDorama = isDorama;
            // rewards is stored by reference; an empty list is sent as it is.
            req.rewards = rewards;

            // Loading opens at call time.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "story/puzzle_result".
            return drop.Web.CallApiAsOneceObservable<RequestStoryPuzzleResult, ResponseStoryPuzzleResult>("story/puzzle_result", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseStoryPuzzleResult, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// パズルストーリー終了POST処理
        /// </summary>
        public static void StoryPuzzleResult(onComplete<ResponseStoryPuzzleResult> callback, string gameId, int likePoint, int ageageCoin, int endState, int isPerfect, int isDorama, List<RewardInfo> rewards)
        {
            // Offline, no result is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseStoryPuzzleResult();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // All seven arguments are forwarded in the same order.
            WebAPI.StoryPuzzleResultAsOnceObservable(gameId,likePoint,ageageCoin,endState,isPerfect,isDorama,rewards)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseStoryPuzzleResult();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "507" parses to 507.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (507, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 507.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// クラッシュログ送信POST処理
        /// </summary>
        public static IObservable<ResponseReportCrashLog> ReportCrashLogAsOnceObservable(string report)
        {
            // Carries one string, report.
            RequestReportCrashLog req = new RequestReportCrashLog(
            );

            // The report text is copied unchanged, with no length limit here.
            req.report = report;

            // The loading screen opens immediately.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "report/crash_log".
            return drop.Web.CallApiAsOneceObservable<RequestReportCrashLog, ResponseReportCrashLog>("report/crash_log", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseReportCrashLog, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// クラッシュログ送信POST処理
        /// </summary>
        public static void ReportCrashLog(onComplete<ResponseReportCrashLog> callback, string report)
        {
            // Offline, the report is not sent and the dialog is still shown.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseReportCrashLog();
                    res.statusCode = status_code;
                    // The callback gets the placeholder.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // report is forwarded.
            WebAPI.ReportCrashLogAsOnceObservable(report)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseReportCrashLog();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "414 URI Too Long" is trimmed to "414", which parses to
                                // 414.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The raw message is stored.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog opens before the callback.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets the failure code.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        return;
                    });
        }

        /// <summary>
        /// デバッグテスト用ユーザ認証POST処理
        /// </summary>
        public static IObservable<ResponseDebugUserLogin> DebugUserLoginAsOnceObservable(string loginId)
        {
            // Carries one string, loginId.
            RequestDebugUserLogin req = new RequestDebugUserLogin(
            );

            // loginId is copied unchanged.
            req.loginId = loginId;

            // Loading opens before subscription.
            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // Posts to "debug/user/login".
            return drop.Web.CallApiAsOneceObservable<RequestDebugUserLogin, ResponseDebugUserLogin>("debug/user/login", req)
                .Do(res => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); })
                .Catch<ResponseDebugUserLogin, Exception>(e => { CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION); throw e; });
        }
        /// <summary>
        /// デバッグテスト用ユーザ認証POST処理
        /// </summary>
        public static void DebugUserLogin(onComplete<ResponseDebugUserLogin> callback, string loginId)
        {
            // Offline, nothing is sent.
            if (!drop.Web.IsNetworkReachable())
            {
                int body_error_code = 0;
                int status_code = drop.AppErrorCode.NETWORK_NOT_REACHABLE_ERROR;
                CommonDialog.Instance.OpenWebAPIError(status_code, body_error_code);
                if (callback != null)
                {
                    var res = new ResponseDebugUserLogin();
                    res.statusCode = status_code;
                    // The callback gets NETWORK_NOT_REACHABLE_ERROR.
                    callback(res, status_code);
                }
                return;
            }

            // Zero on success.
            int error_code = 0;

            CommonLoading.Instance.Open(CommonLoading.ScreenType.DATA_COMMUNICATION);
            // loginId is forwarded.
            WebAPI.DebugUserLoginAsOnceObservable(loginId)
                .Subscribe(
                    res =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        if (callback != null)
                        {
                            // Success passes 0.
                            callback(res, error_code);
                        }
                    },
                    (Exception exception) =>
                    {
                        CommonLoading.Instance.Close(CommonLoading.ScreenType.DATA_COMMUNICATION);

                        var res = new ResponseDebugUserLogin();
                        int error_code_body = 0;
                        int web_error_code = 0;

                        // Default failure code.
                        error_code = drop.AppErrorCode.FATAL_ERROR;

                        if (exception is drop.AppException)
                        {
                            var e = exception as drop.AppException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        else if (exception is UniRx.WWWErrorException)
                        {
                            error_code = drop.AppErrorCode.WWW_ERROR;

                            UniRx.WWWErrorException e = exception as UniRx.WWWErrorException;
                            string message = e.RawErrorMessage;
                            if (message != null)
                            {
                                // Example: "511" parses to 511.
                                if (message.Length > 3)
                                {
                                    message = message.Substring(0, 3);
                                }
                                bool result = true;
                                foreach (char c in message)
                                {
                                    if (c < '0' || '9' < c)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result)
                                {
                                    web_error_code = int.Parse(message);
                                    error_code += web_error_code;
                                }
                                // The full message is kept.
                                res.errMessage = e.RawErrorMessage;
                            }
                        }
                        else if (exception is drop.SystemNetworkException)
                        {
                            var e = exception as drop.SystemNetworkException;
                            error_code = e.errorCode;
                            error_code_body = e.errorCode;
                        }
                        // The dialog shows (511, 0) for that example.
                        CommonDialog.Instance.OpenWebAPIError(web_error_code, error_code_body);
                        if (callback != null)
                        {
                            res.statusCode = error_code;
                            // The callback gets WWW_ERROR + 511.
                            callback(res, error_code);
                        }
                        return;
                    },
                    () =>
                    {
                        // Completion does nothing.
                        return;
                    });
        }
    }
}
