using UnityEngine;
using System;

/// <summary>
/// Receives an animation event and hands it on to the function set by SetFunc.
/// </summary>
public class AnimEvent : MonoBehaviour
{
	private Action m_func;

	public void SetFunc(Action func)
	{
		m_func = func;
	}

	/// <summary>The animation event.</summary>
	public void CallFunc()
	{
		if (m_func != null) m_func();
	}
}
