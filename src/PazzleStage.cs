using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PazzleStage.
/// </summary>
public class PazzleStage : MonoBehaviour
{
	public UITexture TexLiveChara;
	public Animator LiveAnim;
	public GameObject RootFever;
	public GameObject RootCyalume;
	public Color[] ColorCyalumeArray;
	private Animator m_anim_live					= null;
	private string m_anim_live_out					= null;
	private PazzleData m_data						= null;
	private bool m_setup							= true;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		m_data = FindObjectOfType<PazzleData>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if(m_setup)
		{
			if( m_data.IsRecv() )
			{
				m_setup = false;
				SetupCyalume();
			}
		}
	}

	/// <summary>
	/// Raises the fixed update event.
	/// </summary>
	private void FixedUpdate()
	{
	}
	
	/// <summary>
	/// Lates the update.
	/// </summary>
	private void LateUpdate()
	{
		UpdateLiveAnim();
	}

	/// <summary>
	/// Sets the live anim play.
	/// </summary>
	/// <param name="play">If set to <c>true</c> play.</param>
	public void SetLiveAnimPlay(bool play)
	{
	}

	/// <summary>
	/// Plaies the screen.
	/// </summary>
	public void PlayLiveScreen( PazzleBlock.BlockType type )
	{
		if(LiveAnim == null)
		{
			return;
		}

		var n = (int)type;
		// Block types 0 to 6 each have their own screen clip, e.g. type 3 plays p_screen_03; 7 and
		// above share the excellent clip, which is followed by an out clip.
		if(n < PazzleBlock.NORMAL_BLOCK_COUNT)
		{
			LiveAnim.Play("p_screen_"+n.ToString("d02"), 0, 0f);
			m_anim_live_out = null;
		}
		else
		{
			LiveAnim.Play("p_screen_excellent", 0, 0f);
			m_anim_live_out = "p_screen_excellent_out";
		}
		m_anim_live = LiveAnim;
	}

	/// <summary>
	/// Plaies the kasikoma.
	/// </summary>
	public void PlayLiveKasikoma( bool is_out=false )
	{
		if(LiveAnim == null)
		{
			return;
		}
		if(is_out)
		{
			LiveAnim.Play("p_screen_kashikoma_out", 0, 0f);
			m_anim_live = LiveAnim;
		}
		else
		{
			LiveAnim.Play("p_screen_kashikoma", 0, 0f);
			// The kashikoma in-clip is not tracked, so it stays on screen until the out-clip is
			// played.
			m_anim_live = null;
		}
		m_anim_live_out = null;
	}
	
	/// <summary>
	/// Updates the kasikoma anim.
	/// </summary>
	private void UpdateLiveAnim()
	{
		// When the tracked clip ends, the queued out-clip plays first, then the logo, and tracking
		// stops.
		if(m_anim_live != null)
		{
			if(m_anim_live.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				if(!string.IsNullOrEmpty(m_anim_live_out))
				{
					LiveAnim.Play( m_anim_live_out, 0, 0f );
					m_anim_live_out = null;
				}
				else
				{
					LiveAnim.Play( "p_screen_logo", 0, 0f );
					m_anim_live = null;
				}
			}
		}
	}

	/// <summary>
	/// Sets the fever active.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetFeverActive( bool active )
	{
		if(RootFever)
		{
			RootFever.SetActive(active);
		}
	}

	/// <summary>
	/// Setups the cyalume.
	/// </summary>
	private void SetupCyalume()
	{
		var list = GetCyalumeList();
		int count = list.Count;
		if(count > 0)
		{
			// CyalumeArray[i] is the number of sticks given block type i's colour, filled in
			// order; leftover sticks get VALUE, which is white unless the colour array covers it.
			int[] arr = m_data.MissionData.CyalumeArray;
			int num = 0;
			for(int i=0; i<arr.Length; i++)
			{
				if(num >= count){ break; }// 保険
				for(int j=arr[i]; j>0; j--)
				{
					SetCyalumeColor(list[num],(PazzleBlock.BlockType)i);
					num++;
					if(num >= count){ break; }// 保険
				}
			}
			for( ; num<count; num++ )
			{
				SetCyalumeColor(list[num],PazzleBlock.BlockType.VALUE);
			}
		}
	}

	/// <summary>
	/// Gets the cyalume list.
	/// </summary>
	/// <returns>The cyalume list.</returns>
	private List< UISprite > GetCyalumeList()
	{
		var list = new List< UISprite >();

		AddCyalumeList(list, ss_uo.FindChildContains(RootCyalume,"_l"));
		AddCyalumeList(list, ss_uo.FindChildContains(RootCyalume,"_r"));

		return list;
	}

	/// <summary>
	/// Adds the cyalume list.
	/// </summary>
	private void AddCyalumeList(List< UISprite > list, GameObject root)
	{
		if(root)
		{
			int num = 0;
			GameObject obj = null;
			do
			{
				// Collects cya_0, cya_1 and so on, stopping at the first missing index, so a gap
				// in the numbering hides every later stick.
				obj = ss_uo.FindChildContains( root, "cya_"+num, true );
				if(obj)
				{
					list.Add( obj.GetComponent<UISprite>() );
					num++;
				}
			}while(obj != null);
		}
	}

	/// <summary>
	/// Sets the color of the cyalume.
	/// </summary>
	private void SetCyalumeColor(UISprite uis, PazzleBlock.BlockType type)
	{
		if((int)type < ColorCyalumeArray.Length)
		{
			uis.color = ColorCyalumeArray[(int)type];
		}
		else
		{
			uis.color = Color.white;
		}

		TweenColor tween = uis.GetComponent<TweenColor>();
		if(tween != null)
		{
			tween.from = uis.color;
			// The tween fades from the base colour to the same hue with saturation 60 lower.
			tween.to = ColorHSV.FromHsv(
				uis.color.h(),
				uis.color.s()-60,
				uis.color.v() );
		}
	}
}
