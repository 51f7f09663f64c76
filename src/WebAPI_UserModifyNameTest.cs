/*
 * Logs in with the debug device id, then renames the user to "Test" and passes when the rename
 * response arrives.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_UserModifyNameTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
        .Subscribe((ResponseDebugUserLogin res0) =>
        {
            // A nonzero login statusCode skips the rename, so the test never calls Pass.
            if (res0.statusCode == 0)
            {
                string name = "Test";
                WebAPI.UserModifyNameAsOnceObservable(name)
                .Subscribe(
                    (ResponseUserModifyName res) => {
                            IntegrationTest.Pass();
                    });
            }
        });
    }
}
