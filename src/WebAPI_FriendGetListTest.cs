/*
 * Logs in with the debug device id, then requests the friend list and passes once that list
 * response arrives.
 */
using System;
using UnityEngine;
using UniRx;
using net;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_FriendGetListTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
        .Subscribe((ResponseDebugUserLogin res0) => {
            // Only a login statusCode of 0 goes on to the friend list; any other code means Pass
            // is never called.
            if (res0.statusCode == 0)
            {
                WebAPI.FriendGetListAsOnceObservable()
                .Subscribe((res) => {
                    IntegrationTest.Pass();
                }
                );
            }
        });
    }
}
