/*
 * Logs in with the debug device id, then fetches the user profile and passes on the profile
 * response.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_UserProfileTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
        .Subscribe((ResponseDebugUserLogin res0) =>
        {
            // The profile request is sent only after login returns statusCode 0; any other code
            // leaves the test without a Pass.
            if (res0.statusCode == 0)
            {
                WebAPI.UserProfileAsOnceObservable()
                .Subscribe(
                    (ResponseUserProfile res) => {
                        IntegrationTest.Pass();
                    }
                );
            }
        });
    }
}
