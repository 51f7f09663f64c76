/*
 * Unity integration test in the AllWebApiTest group that subscribes to the account-boot request
 * and passes as soon as any response arrives.
 */
using net;
using System;
using UniRx;
using UnityEngine;

[IntegrationTest.TimeoutAttribute(10f)]
[IntegrationTest.DynamicTestAttribute("AllWebApiTest")]
public class WebAPI_AccountBootTest : MonoBehaviour
{
    private void Start()
    {
        WebAPI.AccountBootAsOnceObservable()
        .Subscribe(
            (ResponseAccountBoot res) => {
                IntegrationTest.Pass();
            }
        );
    }
}
