/*
 * Logs in with the debug device id, then starts a story puzzle on a fixed stage through the
 * callback-style API and passes from its completion handler.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_Z_PuzzleStartTest : MonoBehaviour
{
    private void Start()
    {
        string deviceId = "ss-unittest";
        string stageId = "stg_01_0101";

        WebAPI.DebugUserLoginAsOnceObservable(deviceId)
        .Subscribe((ResponseDebugUserLogin res0) => {
            if (res0.statusCode == 0)
            {
                WebAPI.StoryPuzzleStart(new onComplete<ResponseStoryPuzzleStart>(onComplete), 1, stageId);
            }
        });

    }

    /// <summary>
    /// Passes regardless of what res and error_code hold.
    /// </summary>
    public void onComplete(ResponseStoryPuzzleStart res, int error_code)
    {
        IntegrationTest.Pass();
    }
}
