/*
 * Loops a dialog test forever. Update moves ProcNo through five steps: open DialogInfo, wait for a
 * button, close the dialog, wait until it has closed, then idle just over one second and reopen
 * the same DialogInfo. ProcNo starts at -1, so Update does nothing until StartScene sets it to 0
 * after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogTestMain : MonoBehaviour
{
	private float					Timer = 0.0f;
	public CommonDialog.Info		DialogInfo = new CommonDialog.Info();

	private int						ProcNo = -1;
	private CommonDialog.ButtonId	PushButtonId = CommonDialog.ButtonId.NONE;

	//==================================================

	private void Start()
	{
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		yield return new WaitForSeconds(0.5f);
		ProcNo = 0;
	}

	private void Update()
	{
		switch (ProcNo) {
		case 0:
			CommonDialog.Instance.Open(DialogInfo);
			ProcNo++;
			break;
		case 1:
			PushButtonId = CommonDialog.Instance.GetPushButton();
			if (PushButtonId != CommonDialog.ButtonId.NONE) {
				print("PushButtonId=" + PushButtonId.ToString());
				CommonDialog.Instance.Close();
				ProcNo++;
			}
			break;
		case 2:
			if (!CommonDialog.Instance.IsOpen()) {
				ProcNo++;
			}
			break;
		case 3:
			Timer = 0.0f;
			ProcNo++;
			break;
		case 4:
			Timer += Time.deltaTime;
			if (Timer > 1.0f) {
				ProcNo = 0;
			}
			break;
		}
	}
}
