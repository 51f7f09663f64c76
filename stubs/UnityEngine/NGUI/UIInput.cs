// Stand-in for NGUI's UIInput: an editable text field shown through its label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose onChange handlers are running.
	/// </summary>
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	string m_value = string.Empty;

	/// <summary>
	/// Setting a new text shows it in the label and runs the onChange handlers.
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
			UIInput last = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = last;
		}
	}
}
