using UnityEngine;
using System.Collections;
using System;

// シーン遷移演出
public class CommonSceneChangeFade : MonoBehaviour
{
	private static CommonSceneChangeFade _Instance = null;
	public static CommonSceneChangeFade Instance
	{
		get
		{
			if (_Instance == null)
			{
				UnityEngine.Object prefab = Resources.Load("IF_Common/CommonSceneChangeFade");
				if (prefab != null)
				{
					GameObject obj = Instantiate(prefab) as GameObject;
					obj.name = "CommonSceneChangeFade";
					obj.transform.SetParent(ss_uo.GetRootSystem2D().transform, false);
					obj.transform.GetChild(0).gameObject.SetActive(false);
					_Instance = obj.GetComponent<CommonSceneChangeFade>();
				}
			}
			return _Instance;
		}
	}

	private Action m_center_stop_callback;
	private bool m_IsMove = false;
	public bool IsMove
	{
		get { return m_IsMove; }
	}
	private bool m_IsCenterStop = false;
	public bool IsCenterStop
	{
		get { return m_IsCenterStop; }
	}

	private float InTime = 1.0f;
	private float StopTime = 1.0f;
	private float OutTime = 1.0f;

	public void StartMove(float in_time, float stop_time, float out_time, Action center_stop_callback=null)
	{
		InTime = in_time;
		StopTime = stop_time;
		OutTime = out_time;
		m_center_stop_callback = center_stop_callback;

		this.StopAllCoroutines();
		this.StartCoroutine(ExecMove());
	}

	private IEnumerator ExecMove()
	{
		Transform obj = Instance.transform.GetChild(0);
		obj.gameObject.SetActive(true);
		TweenPosition tween = obj.GetComponent<TweenPosition>();

		m_IsMove = true;
		m_IsCenterStop = false;

		tween.enabled = true;
		tween.from = new Vector3(-900.0f, 0.0f, 0.0f);
		tween.to = new Vector3(0.0f, 0.0f, 0.0f);
		tween.duration = InTime;
		tween.ResetToBeginning();

		// 画面内へ入りきるまで
		yield return new WaitForSeconds(InTime);

		if (m_center_stop_callback != null)
		{
			m_center_stop_callback();
			m_center_stop_callback = null;
		}

		m_IsCenterStop = true;

		// 停止中
		yield return new WaitForSeconds(StopTime);

		m_IsCenterStop = false;

		tween.enabled = true;
		tween.from = new Vector3(0.0f, 0.0f, 0.0f);
		tween.to = new Vector3(900.0f, 0.0f, 0.0f);
		tween.duration = OutTime;
		tween.ResetToBeginning();

		yield return new WaitForSeconds(OutTime);

		obj.gameObject.SetActive(false);

		m_IsMove = false;
		m_IsCenterStop = false;
	}
}
