/*
 * RequestCapture blanks the debug text and arms a request; Update waits two frames, picks a file
 * name and starts CaptureScreen, which writes the finished frame to a PNG and clears the request.
 * SendFile posts the last written file as form data to SendUrl.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ss_SceneWorkCapture : MonoBehaviour
{
	public string OutputName = string.Empty;
	public string OutputFolder = string.Empty;
	public string SendUrl = string.Empty;
	public TextMesh DebugText;

	ss_SystemPad m_pad;
	Animation m_chara_anim;
	bool m_capture_req = false;
	bool m_capture_call = false;
	bool m_send_call = false;
	string m_capture_name = string.Empty;
	string m_output_file = string.Empty;
	int m_capture_count = 0;
	int m_capture_wait = 0;

	void Awake()
	{
		m_pad = ss_uo.GetPad();
		m_chara_anim = (Animation)FindObjectOfType(typeof(Animation));
	}

	// Use this for initialization
	void Start ()
	{
		ss_NguiFps nguifps = (ss_NguiFps)FindObjectOfType(typeof(ss_NguiFps));
		if (nguifps != null) {
			nguifps.SetDrawFlag(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_capture_req)
		{
			// LateUpdate leaves the debug text blank while a request is pending, so these two
			// frames get the blank text drawn before the read.
			if (m_capture_wait > 0) {
				m_capture_wait--;
				return;
			}

			if (!m_capture_call)
			{
				// Name priority is OutputName, then the current clip of the first Animation found,
				// then "cap". A repeat of the previous name gets the capture count appended,
				// giving "cap", "cap_1", "cap_2"; a new name resets the count and is used bare.
				string file_name = "cap";

				if (OutputName.Length > 0) {
					file_name = OutputName;
				} else if (m_chara_anim && m_chara_anim.clip != null) {
					file_name = m_chara_anim.clip.name;
				}

				if (m_capture_count > 0) {
					if (m_capture_name.CompareTo(file_name) == 0) {
						file_name = file_name + "_" + m_capture_count;
					}
					else {
						m_capture_count = 0;
						m_capture_name = file_name;
					}
				}
				else {
					m_capture_name = file_name;
				}

				// CaptureScreen sets m_capture_call before its first yield, so later frames do not
				// start it again while it waits for the end of the frame.
				StartCoroutine("CaptureScreen", file_name);
			}
		}
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		if (!m_capture_req) {
			DebugText.text = Screen.width + " x " + Screen.height;
		}
	}

	void RequestCapture()
	{
		DebugText.text = " ";
		m_capture_req = true;
		m_capture_call = false;
		m_capture_wait = 2;
	}

	void FinishCapture()
	{
		m_capture_req = false;
		m_capture_call = false;
		m_capture_count++;
	}

	bool IsCaptureBusy()
	{
		return m_capture_req || m_capture_call;
	}

	// 画像キャプチャ
	IEnumerator CaptureScreen(string name)
	{
		m_capture_call = true;

		yield return new WaitForEndOfFrame();
		
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		
		string path = OutputFolder;
		// A folder of zero or one character falls back to the current working directory.
		if (path.Length <= 1) {
			path = Directory.GetCurrentDirectory();
		}
		path = path + "/" + name + ".png";
		File.WriteAllBytes(path, tex.EncodeToPNG());
		print("Write file : " + path);

		m_output_file = path;

		Object.Destroy(tex);

		FinishCapture();
	}

	IEnumerator SendFile(string upload_name)
	{
		m_send_call = true;

		yield return new WaitForEndOfFrame();

		string url = SendUrl;
		byte[] bin = File.ReadAllBytes(m_output_file);

		if (bin != null)
		{
			WWWForm form = new WWWForm();
			form.AddBinaryData("capture", bin, upload_name + "_s" + ".png");

			WWW www = new WWW(url, form);
			yield return www;

			if (www.error != null) {
				Debug.Log("Send error : " + www.error);
			}
			else {
				Debug.Log("Send success : " + url + "/" + upload_name);
			}
		}

		m_send_call = false;
	}

}
