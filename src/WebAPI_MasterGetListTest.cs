/*
 * Integration test that requests the master data list without logging in first and passes on the
 * first response received.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_MasterGetListTest : MonoBehaviour
{
    private void Start()
    {
        WebAPI.MasterGetListAsOnceObservable()
        .Subscribe(
            (ResponseMasterGetList res) => {
                IntegrationTest.Pass();
            }
        );
    }
}
