using UnityEngine;

/// <summary>
/// Elapsed time in frames of 1/60 s, for Update (GetUpdateFrame) and FixedUpdate (GetPassedFrame).
/// </summary>
public class ss_ManageFps : MonoBehaviour
{
	public const float BASE_FPS = 60.0f;

	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}

	public float GetUpdateFrame()
	{
		return Time.deltaTime * BASE_FPS;
	}

	public float GetPassedFrame()
	{
		return Time.fixedDeltaTime * BASE_FPS;
	}
}
