// Stand-in for NGUI's UIInput: an editable text field shown through its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose change handlers (wired in a scene) are running; there are no scene files to wire them.
	/// </summary>
	public static UIInput current;

	public UILabel label;

	[SerializeField]
	string m_value = string.Empty;

	/// <summary>
	/// Setting a new text shows it in the label.
	/// </summary>
	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value == value)
			{
				return;
			}
			m_value = value;
			if (label != null)
			{
				label.text = value;
			}
		}
	}
}
