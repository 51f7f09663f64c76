using UnityEngine;

/// <summary>
/// Keeps the object on the local position of m_target.
/// </summary>
public class ss_ObjectFollow : MonoBehaviour
{
	public GameObject m_target;

	void LateUpdate()
	{
		if (m_target != null)
		{
			transform.localPosition = m_target.transform.localPosition;
		}
	}
}
