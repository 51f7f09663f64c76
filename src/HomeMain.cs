/*
 * Runs the home scene: it finds the sibling home components, opens the header and footer,
 * initialises the components, fades in, then waits for taps that fade out and load the next scene.
 * Exit starts true and turns false only after the fade-in, so the button handlers ignore taps
 * until then and again once any exit has begun. Update also refreshes the user's home data through
 * UserPrefs once WebAPIUserHomeCallAfterTime passes UpdateWebDataTime, one refresh at a time.
 */
using UnityEngine;
using System.Collections;

public class HomeMain : MonoBehaviour
{
	public UIRoot UiRoot;
	public Transform[] ObjAnchors;

	public int UpdateWebDataTime = 300;

	private enum NextScene
	{
		Back,
		Menu,
		Gallery,
		News,
		Gift,
		FriendRequest,
		Event,
		Title,
	}

	private ss_SceneManager m_scene_mana;

	private HomeData Data;
	private HomeCharaDeck CharaDeck;
	private HomeEvent       Event;
	private HomeMenu        Menu;
	private HomeZoomButton  ZoomButton;
	private HomeInputFlick  InputFlick;

	/// <summary>
	/// False while a refresh is running, so Update does not start a second one.
	/// </summary>
	private bool WebDataDone = true;

	private bool Exit = true;

	private string EventId = string.Empty;

	private void Awake()
	{
		m_scene_mana = UnityEngine.Object.FindObjectOfType<ss_SceneManager>();

		Data        = GetComponent<HomeData>();
		CharaDeck   = GetComponent<HomeCharaDeck>();
		Event       = GetComponent<HomeEvent>();
		Menu        = GetComponent<HomeMenu>();
		ZoomButton  = GetComponent<HomeZoomButton>();
		InputFlick  = GetComponent<HomeInputFlick>();

		// Anchors are placed in Awake, before the first frame is drawn.
		SetObjAnchors();
	}

	private void Start()
	{
		Resources.UnloadUnusedAssets();
		ss_uo.GetSound().PlayBgm("MENU",false);

		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		Header.Instance.Open();
		Footer.Instance.Open(true);

		// Each component was fetched in Awake with GetComponent, so all of them must sit on this
		// GameObject; Event.Init builds HomeData.Event and the banner.
		CharaDeck.Init();
		Event.Init();
		Menu.Init();
		ZoomButton.Init();
		InputFlick.Init();

		ss_uo.FadeIn();
		while ( ss_uo.IsFade() )
		{
			yield return null;
		}

		Exit = false;
	}

	private void Update()
	{
		if (Exit == false)
		{
		}

		// 再度HOMEに来たときにWeb自動更新
		if (WebDataDone && UserPrefs.Instance.WebAPIUserHomeCallAfterTime > UpdateWebDataTime)
		{
			WebDataDone = false;
			StartCoroutine(UpdateWebData());
		}
	}

	private IEnumerator UpdateWebData()
	{
		// Repeats the request until the callback reports success; a failed call is sent again at
		// once, with no retry count.
		while (true)
		{
			UserPrefs.Instance.WebAPIUserHome();
			while (UserPrefs.Instance.UserHomeCallbackDone == false)
			{
				yield return null;
			}

			if (UserPrefs.Instance.UserHomeCallbackOk == true)
			{
				break;
			}
		}

		WebDataDone = true;
	}

	private void MoveBack()
	{
		StartCoroutine( ExitScene(NextScene.Back) );
	}

	private IEnumerator ExitScene(NextScene next_scene)
	{
		Exit = true;

		ss_uo.Fade();
		while (ss_uo.IsFade())
		{
			yield return null;
		}

		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene)
		{
		case NextScene.Back:
			// Back and Title load through LoadSceneRoot, and the others through LoadSceneNextAdd;
			// without a scene manager, a plain LoadScene is used, with Back going to "Boot".
			if( m_scene_mana ) m_scene_mana.LoadSceneRoot("PazzleMenu");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
			break;
		case NextScene.Menu:
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("Menu");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
			break;
		case NextScene.Gallery:
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("Gallery");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("Gallery");
			break;
		case NextScene.News:
			// Static values are set before loading so the next scene can read where it came from.
			NewsMain.FromTitle = false;
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("News");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("News");
			break;
		case NextScene.Gift:
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("Present");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("Present");
			break;
		case NextScene.FriendRequest:
			FriendMain.ExecMode = FriendMain.ExecModeT.Request;
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("FriendSelect");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSelect");
			break;
		case NextScene.Event:
			StoryMain.FromHomeEvent = true;
			StoryMain.FromHomeEventId = EventId;
			if( m_scene_mana ) m_scene_mana.LoadSceneNextAdd("StorySelect");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("StorySelect");
			break;
		case NextScene.Title:
			if( m_scene_mana ) m_scene_mana.LoadSceneRoot("Title");
			else UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
			break;
		}
	}

	private void SetObjAnchors()
	{
		foreach ( Transform anchor in ObjAnchors )
		{
			Common.BringAnchorPosY( UiRoot, anchor );
		}
	}

	public void OnClickMenu()
	{
		if (Exit == false)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ExitScene(NextScene.Menu));
		}
	}

	public void OnClickGallery()
	{
		if (Exit == false)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ExitScene(NextScene.Gallery));
		}
	}

	public void OnClickNews()
	{
		if (Exit == false)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ExitScene(NextScene.News));
		}
	}

	public void OnClickGift()
	{
		if (Exit == false)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ExitScene(NextScene.Gift));
		}
	}

	public void OnClickFriendRequest()
	{
		if (Exit == false)
		{
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ExitScene(NextScene.FriendRequest));
		}
	}

	public void OnClickEvent()
	{
		if (Exit == false)
		{
			// Takes the banner shown at the moment of the tap; this needs a non-empty event list.
			net.MasterEvent evt = Event.GetDspEventData();
			EventId = evt.id;
print("OnClickEvent() EventId=" + EventId);
			ss_uo.GetSound().PlaySe("SE_TAP");

            // For an event that has fully ended, a dialog is shown and the game returns to the
            // title instead of going to story select.
            if (HomeEvent.GetEventTimeRange(evt) == HomeEvent.TimeRangeT.End)
            {
                StartCoroutine(GoTitle());
            }
            else
            {
                StartCoroutine(ExitScene(NextScene.Event));
            }
		}
	}

    private IEnumerator GoTitle()
    {
        // Set before the dialog opens so that other taps are ignored while it is open.
        Exit = true;
        CommonDialog.Info dialog = new CommonDialog.Info();
        dialog.Title.Sentence = WebMasterData.Instance.GetMessage(161);
        dialog.Body.Sentence = WebMasterData.Instance.GetMessage(162);
		dialog.ButtonPushAutoClose = true;
        CommonDialog.Instance.Open(dialog, null);
        while (CommonDialog.Instance.IsOpen())
        {
            yield return null;
        }
        StartCoroutine(ExitScene(NextScene.Title));
    }
}
