/*
 * Integration test that logs in through the debug login request with a fixed device id and passes
 * on the first response, whatever its statusCode.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_DebugLoginTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
            .Subscribe(
                (ResponseDebugUserLogin res) => {
                    IntegrationTest.Pass();
                }
            );
    }
}
