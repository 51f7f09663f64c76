/*
 * Shows a shared loading overlay with two independent screens, indexed by ScreenType. Instance
 * finds or instantiates the overlay, then Init creates per-screen state and hides both screens.
 * Open shows a screen and restarts its timer. Close only flags a request, which Update carries out
 * once the screen has been shown longer than its OpenMinTime entry. ForceClose hides a screen at
 * once. Update runs only while the object is active, and both close paths leave the object itself
 * active.
 */
using UnityEngine;

/// <summary>
/// ローディング画面
/// </summary>
public class CommonLoading : MonoBehaviour
{
	/// <summary>発信するフェードのタイプ</summary>
	public enum ScreenType
	{
		NORMAL_LOADING,		// いつもの
		DATA_COMMUNICATION,	// データ通信中
	};

	/// <summary>通常のローディング</summary>
	public GameObject NormalLoading;

	/// <summary>データ通信中の表示</summary>
	public GameObject DataCommunication;

	/// <summary>開いている状態から開始できない状態にするまで必要な時間</summary>
	public float[] OpenMinTime;

	/// <summary>
	/// Per-screen state: whether the screen is shown, how long it has been shown, and whether a
	/// close is pending.
	/// </summary>
	private class TypeInfoT
	{
		public bool Opened;
		public float OpenTimer;
		public bool ReqClose;
	};
	/// <summary>
	/// Two entries, one per ScreenType. Init and Update loop over exactly two, and OpenMinTime must
	/// hold at least two values in the same order.
	/// </summary>
	private TypeInfoT[] TypeInfo = new TypeInfoT[2];
	private bool Instanced = false;

	/// <summary>インスタンス</summary>
	private static CommonLoading _Instance = null;
	public static CommonLoading Instance
	{
		get
		{
			if (_Instance == null)
			{
				CommonLoading instance = FindObjectOfType<CommonLoading>();
				
				if (instance)
				{
					instance.gameObject.SetActive(false);
					_Instance = instance;
					_Instance.Init();
				}
				else
				{
					UnityEngine.Object obj = Resources.Load("IF_Common/CommonLoading");
					
					if (obj != null)
					{
						GameObject new_object = UnityEngine.Object.Instantiate(obj) as GameObject;
						new_object.name = "CommonLoading";
						new_object.transform.SetParent(ss_uo.GetRootSystem2D().transform, false);
						new_object.SetActive(false);
						
						_Instance = new_object.GetComponent<CommonLoading>();
						_Instance.Init();
					}
				}
			}
			
			return _Instance;
		}
	}

	void Init()
	{
		for (int i = 0; i < 2; ++i)
		{
			TypeInfo[i] = new TypeInfoT();
		}

		// 閉じる
		ForceClose(CommonLoading.ScreenType.NORMAL_LOADING);
		ForceClose(CommonLoading.ScreenType.DATA_COMMUNICATION);
		
		Instanced = true;
	}
	
	void Update()
	{
		// Guards against running before Init has filled TypeInfo.
		if (Instanced)
		{
			for (int i = 0; i < 2; ++i)
			{
				if (TypeInfo[i].Opened)
				{
					TypeInfo[i].OpenTimer += Time.deltaTime;
					// The comparison is strict. With a minimum of 0.5 s and Close called at 0.2 s,
					// the screen hides on the first frame after 0.5 s. If Close is called later
					// than that, it hides on the next frame.
					if (TypeInfo[i].ReqClose && TypeInfo[i].OpenTimer > OpenMinTime[i])
					{
						ForceClose((CommonLoading.ScreenType)i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Open処理
	/// </summary>
	/// <param name="screen_type">ローディングタイプ</param>
	public void Open(CommonLoading.ScreenType screen_type)
	{
		base.gameObject.SetActive(true);
		switch (screen_type)
		{
			case CommonLoading.ScreenType.NORMAL_LOADING:
				NormalLoading.SetActive(true);
				break;
			case CommonLoading.ScreenType.DATA_COMMUNICATION:
				DataCommunication.SetActive(true);
				break;
		}

		// Opening again restarts the timer and cancels any pending close request.
		TypeInfo[(int)screen_type].Opened = true;
		TypeInfo[(int)screen_type].OpenTimer = 0.0f;
		TypeInfo[(int)screen_type].ReqClose = false;
	}
	
	/// <summary>
	/// Close処理
	/// </summary>
	/// <param name="screen_type">ローディングタイプ</param>
	public void Close(CommonLoading.ScreenType screen_type)
	{
		TypeInfo[(int)screen_type].ReqClose = true;
	}

	/// <summary>
	/// ForceClose処理
	/// </summary>
	/// <param name="screen_type">ローディングタイプ</param>
	public void ForceClose(CommonLoading.ScreenType screen_type)
	{
		switch (screen_type)
		{
			case CommonLoading.ScreenType.NORMAL_LOADING:
				NormalLoading.SetActive(false);
				break;
			case CommonLoading.ScreenType.DATA_COMMUNICATION:
				DataCommunication.SetActive(false);
				break;
		}

		TypeInfo[(int)screen_type].Opened = false;
		TypeInfo[(int)screen_type].ReqClose = false;
	}
}
