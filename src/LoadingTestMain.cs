/*
 * Repeatedly shows a dialog together with the loading screen of the Inspector-chosen LoadingType,
 * and closes both when any dialog button is pressed. After the dialog has closed it waits
 * DeleteAfterTime seconds and starts over. The same Dialog object is reused each round, so its
 * sentences are just set again.
 */
using UnityEngine;

public class LoadingTestMain : MonoBehaviour
{
	public CommonLoading.ScreenType	LoadingType;

	private int						ProcNo = 0;
	private float					ProcTimer = 0.0f;
	public float					DeleteAfterTime = 3;

	private	CommonDialog.Info		Dialog = new CommonDialog.Info();

	private void Update()
	{
		switch (ProcNo) {
		case 0:
			Dialog.Title.Sentence = "アイコンのテスト";
			Dialog.Body.Sentence = "「OK」を押すと消えます。";
			CommonDialog.Instance.Open(Dialog);

			CommonLoading.Instance.Open(LoadingType);
			ProcNo++;
			break;
		case 1:
			CommonDialog.ButtonId result = CommonDialog.Instance.GetPushButton();
			if(result != CommonDialog.ButtonId.NONE) {
				CommonDialog.Instance.Close();
				CommonLoading.Instance.Close(LoadingType);
				ProcNo++;
			}
			break;
		case 2:
			if (!CommonDialog.Instance.IsOpen()) {
				ProcNo++;
			}
			break;
		case 3:
			ProcTimer = 0.0f;
			ProcNo++;
			break;
		case 4:
			ProcTimer += Time.deltaTime;
			if (ProcTimer > DeleteAfterTime) {
				ProcNo = 0;
			}
			break;
		}

	}
}
