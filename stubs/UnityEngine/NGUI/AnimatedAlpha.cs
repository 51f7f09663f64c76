// Stand-in for NGUI's AnimatedAlpha: an animated value handed on to the widget's alpha every frame.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	UIWidget m_widget;

	void OnEnable()
	{
		m_widget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if (m_widget != null)
		{
			m_widget.alpha = alpha;
		}
	}
}
