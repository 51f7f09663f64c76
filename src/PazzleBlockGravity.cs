/*
 * Drops a block from its current height to a floor set by PazzleBlock from its grid row, adding
 * AccelSpeed times passed frames each FixedUpdate. Once it passes the floor by more than BoundRate
 * times the speed, the settle to the floor is handed to ss_MoveAttenuation, and the face returns
 * to NORMAL when that finishes.
 */
using UnityEngine;

[RequireComponent(typeof(ss_MoveAttenuation))]
public class PazzleBlockGravity : MonoBehaviour
{
    public float AccelSpeed = 0.981f    ;
    public float BoundRate = 0.5f       ;
    public int   BoundFrame = 20        ;
    public float DefaultBottomY         ;
    public bool  DefaultActive          ;

    /// <summary>
    /// Shared by every block; 0 or less freezes all falling blocks in mid-air.
    /// </summary>
    static public float AccelRate = 1.0f;

    protected bool m_active;
    public    bool Active { get{ return m_active; } }
    
    protected bool m_bound;
    public    bool Bound { get{ return m_bound; } }

    protected ss_ManageFps m_fps;
    protected ss_MoveAttenuation m_atten;
    protected PazzleBlock m_block;
    
    protected float m_speed;
    protected float m_bottom_y;

    protected PazzleBlockRoot m_root;

    void Awake()
    {
        m_fps = ss_uo.GetFps();
        m_atten = GetComponent<ss_MoveAttenuation>();
        m_block = GetComponent<PazzleBlock>();
        m_root  = GameObject.FindObjectOfType<PazzleBlockRoot>();
    }

	void Start ()
    {
	}
	
	void Update ()
    {
	}

    void FixedUpdate()
    {
        if( m_active == true ){
            UpdateFall();
        }
    }

	void LateUpdate ()
    {
	}



    public void SetBottomY( float by )
    {
        m_bottom_y = by;
    }

    public void SetActive( bool active )
    {
        if( active == true ){
            // Starts only above the floor; otherwise the state is left unchanged.
            if( transform.localPosition.y > m_bottom_y ){
                m_speed = 0;
                m_active = true;
                m_bound  = false;
                m_block.ChangeCharaFace( m_root.IsFever()? PazzleBlock.CharaFaceType.SHOCK : PazzleBlock.CharaFaceType.SMILE );
            }
        } else {
            m_active = false;
        }
    }

    private void UpdateFall()
    {
        if( m_bound == true ){
            if( m_atten.IsPlay() == false ){
                m_active = false;
                m_bound  = false;
                m_block.ChangeCharaFace( PazzleBlock.CharaFaceType.NORMAL );
            }
        } else {
            if( AccelRate > 0 ){
                // One frame at default rates adds 0.981, so speed runs 0.981, 1.962 and the
                // position drops by the running total.
                m_speed += (AccelSpeed * m_fps.GetPassedFrame()) * AccelRate;
                Vector3 pos = transform.localPosition;
                pos.y -= m_speed;
                transform.localPosition = pos;
    
                // At speed 10 the block lands only once it is 5 below the floor, and
                // ss_MoveAttenuation receives the floor position and BoundFrame.
                if( pos.y < m_bottom_y - (m_speed*BoundRate) ){
                    pos.y = m_bottom_y;
                    m_atten.Play( pos,BoundFrame );
                    m_block.PlayAnimFall();
                    m_bound = true;
                }
            }
        }
    }
};
