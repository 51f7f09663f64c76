/*
 * Logs in with the debug device id and, on statusCode 0, calls the callback-style UserHome API,
 * whose completion handler marks the test passed.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_UserHomeTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
        .Subscribe((ResponseDebugUserLogin res0) => {
            if (res0.statusCode == 0)
            {
                WebAPI.UserHome(new onComplete<ResponseUserHome>(onComplete));
            }
        });

    }

    /// <summary>
    /// Passes without reading res or error_code.
    /// </summary>
    public void onComplete(ResponseUserHome res, int error_code)
    {
            IntegrationTest.Pass();
    }

}
