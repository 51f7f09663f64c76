/*
 * Turns a mouse or touch press, drag and release into a single flick in one of four directions,
 * but only while SetEnable has switched it on. Update records the start point, times the hold and,
 * on release, JudgeFlick sets a result flag. Callers poll IsFlick, which clears the flag, and then
 * read GetFlickDir and GetFlickStartPos.
 */
using UnityEngine;

public class HomeInputFlick : MonoBehaviour
{
	#region Public メソッド
	public enum DirT
	{
		Left  = 0,
		Right = 1,
		Up    = 2,
		Down  = 3,
	}
	#endregion

	#region Private メソッド

	private void Awake()
	{
		Data = GetComponent<HomeData>();
	}

	public void Init()
	{
	}

	private void Update()
	{
		if (Exec == true)
		{
			if (Input.GetMouseButtonDown(0) == true)
			{// 画面押下・クリック
				TouchStart = true;
				TouchStartPos = Input.mousePosition;
				TouchTime = 0.0f;
			}
			else if (Input.GetMouseButton(0) == true)
			{// 画面押下中・ドラッグ
				if (TouchStart == true)
				{
					TouchTime += Time.deltaTime;
				}
			}
			else if (Input.GetMouseButtonUp(0) == true)
			{// 画面解放
				if (TouchStart == true)
				{
					TouchEndPos = Input.mousePosition;

					JudgeFlick();

					TouchStart = false;
				}
			}
		}
	}

	private void JudgeFlick()
	{
		Vector3 vec = TouchEndPos - TouchStartPos;
		Dist = Vector3.Magnitude(vec);
		Angle = Vector3.Angle(Vector3.up, vec);
		FLickTime = TouchTime;

		// Both limits must be passed, so a short tap gives no flick. Example: a drag of (150, 30)
		// over 0.2 s is about 153 long, about 79° from up, with x positive, so it reads as Right.
		if (TouchTime > ReactionTime && Dist > ReactionDist)
		{
			FlickOk = true;
			if (Mathf.Abs( Angle ) < 45.0f)
			{
				FlickDir = DirT.Up;
			}
			else if (Mathf.Abs( Angle ) > 135.0f)
			{
				FlickDir = DirT.Down;
			}
			else if (vec.x < 0)
			{
				FlickDir = DirT.Left;
			}
			else
			{
				FlickDir = DirT.Right;
			}
		}
	}
	#endregion

	#region Public メソッド
	public bool IsFlick()
	{
		if (Exec == true)
		{
			bool ret = FlickOk;
			FlickOk = false;
			return ret;
		}

		return false;
	}

	public DirT GetFlickDir()
	{
		return FlickDir;
	}

	public Vector3 GetFlickStartPos()
	{
		return TouchStartPos;
	}

	public void SetEnable(bool enable)
	{
		// Flicks are allowed only when a deck was built and has at least two members.
		if (Data.IsCharaDeckOk == true && Data.CharaDeckMemberCnt > 1)
		{// デッキが正常に取得できていて表示がある
			Exec = enable;
		}
		else
		{// 表示がない
			Exec = false;
		}
		// Clears any touch in progress and any pending flick, so nothing from before the switch is
		// reported.
		TouchStart = false;
		FlickOk = false;
	}
	#endregion

	private HomeData Data;

	public float ReactionDist = 100;
	public float ReactionTime = 0.1f;

	private bool Exec;
	private bool TouchStart;
	private float TouchTime = 0;
	private Vector3 TouchStartPos = Vector3.zero;
	private Vector3 TouchEndPos = Vector3.zero;
	private bool FlickOk;
	private DirT FlickDir;
	private float Dist;
	private float Angle;
	private float FLickTime;
}
