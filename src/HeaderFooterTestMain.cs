/*
 * Opens the header and footer, then half a second later a dialog with a blue title, a left-aligned
 * red body and two buttons, to see whether the dialog draws above them. Update logs the pressed
 * button, closes the dialog and logs once it has closed. State 3 then idles for the rest of the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeaderFooterTestMain : MonoBehaviour
{
	private int						ProcNo = 0;
	private CommonDialog.ButtonId	PushButtonId = CommonDialog.ButtonId.NONE;

	//==================================================
	private void Start()
	{
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		Header.Instance.Open();
		Footer.Instance.Open(true);

		yield return new WaitForSeconds(0.5f);

		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.FontSize = 40;
		dialog.Title.Sentence = "ヘッダー＆\nフッター";
		dialog.Title.SentenceColor = Color.blue;
		dialog.Body.Sentence = "ダイアログが上かな？\nこのダイアログを閉じてから！";
		dialog.Body.Alignment = CommonDialog.TextAlignment.LEFT;
		dialog.Body.SentenceColor = Color.red;
		dialog.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.CLOSE, CommonDialog.ButtonId.CANCEL };
		CommonDialog.Instance.Open(dialog);
	}

	private void Update()
	{
		switch (ProcNo) {
		case 0:
			// Waiting here until IsOpen is true keeps GetPushButton from being polled before
			// StartScene has opened the dialog.
			if (CommonDialog.Instance.IsOpen()) {
				ProcNo++;
			}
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
				print("CommonDialog Close!!");
				ProcNo++;
			}
			break;
		case 3:
			break;
		}
	}
}
