/*
 * Runs the character team scene shell. Start re-anchors the listed transforms against this
 * object's UIRoot, fades in when a scene manager exists, and opens header and footer. Back presses
 * are handed to the CharacterTeamRoot found in Awake.
 */
using UnityEngine;


public class SceneCharaTeam : MonoBehaviour {
    public Transform[]		AnchorArray = null;

	private	UIRoot m_root = null;
	private	ss_SceneManager m_scene_mana = null;
	private	CharacterList m_chara_list = null;
    private CharacterTeamRoot m_team_root = null;

	void Awake()
    {
		m_root = GetComponent<UIRoot> ();
        m_scene_mana = FindObjectOfType<ss_SceneManager>();
		m_chara_list = FindObjectOfType<CharacterList>();
        m_team_root = FindObjectOfType<CharacterTeamRoot>();
    }

	void Start () {
        // Null entries in AnchorArray are skipped.
        foreach (var tran in AnchorArray) {
            if (tran != null) {
                Common.BringAnchorPosY (m_root, tran);
            }
        }
		if(m_scene_mana != null)
        {
            ss_uo.FadeIn();
        }

		Header.Instance.Open ();
		Footer.Instance.Open (true);
    }

	void Update () {
	    
	}

	// ----------------------------------------------------------------
	// FixedUpdate
	// ----------------------------------------------------------------
	void FixedUpdate ()
	{
	}

	// ----------------------------------------------------------------
	// LateUpdate
	// ----------------------------------------------------------------
	void LateUpdate ()
	{
	}

    /// <summary>
    /// ボタンイベントを上位へ通知するためのブリッジメソッド
    /// </summary>
    public void PushBack()
    {
        // m_team_root is looked up once in Awake, so a CharacterTeamRoot must exist in the scene
        // by then.
        m_team_root.PushBack();
    }
}
