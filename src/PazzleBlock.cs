/*
 * A single puzzle-grid piece: it holds its content (type, character, bomb or present number), its
 * grid cell and a set of UI sprites, and it turns pad touches into trace selections. In each
 * LateUpdate with touch checking on, a press inside the block's circle or square hit area toggles
 * or cancels the trace for ordinary blocks, while BOMB and MD blocks call their release callbacks
 * only when the finger lifts. Linking two traced blocks draws a line on the previous block that
 * grows in FixedUpdate and, at full length, shows this block's select and effect sprites. The grid
 * row sets the floor for the attached PazzleBlockGravity, and queued content is applied through
 * LotReserve.
 */
using UnityEngine;

public class PazzleBlock : MonoBehaviour
{
    /// <summary>
    /// SetupBlockType gives BOMB, PRESENT and MD their own item sprites, and every other value is
    /// drawn as a character. SetBackHightlight compares with BOMB by order, so it acts only on the
    /// values declared before it.
    /// </summary>
    public enum BlockType
    {
        LOVELY  = 0,
        POP     ,
        COOL    ,
        PREMIUM ,
        NATURAL ,
        CEREBU  ,
        NOUGHT  ,
        BOMB    ,
        PRESENT ,
        MD      ,

        VALUE       ,
    };

    /// <summary>
    /// UP and DOWN use separate bits from RIGHT and LEFT, so each diagonal is the OR of two bits,
    /// which is how GetTraceDir builds it; RIGHT_UP is 4|1 = 5.
    /// </summary>
    public enum BlockTraceDir
    {
        NONE = 0        ,
        UP = (1<<0)     ,
        DOWN = (1<<1)   ,

        RIGHT = (1<<2) ,
        LEFT = (1<<3)  ,

        RIGHT_UP = (RIGHT|UP)       ,
        RIGHT_DOWN = (RIGHT|DOWN)   ,
        LEFT_UP = (LEFT|UP)         ,
        LEFT_DOWN = (LEFT|DOWN)     ,
    };

    /// <summary>
    /// The face is passed as an int index to CharacterPiece.SetupSprite.
    /// </summary>
    public enum CharaFaceType
    {
        NONE    ,

        NORMAL  ,
        SHOCK   ,
        WEAK    ,
        SMILE   ,
        WINK    ,

        VALUE   ,
    };

    public const int NORMAL_BLOCK_COUNT = 7;

    /// <summary>
    /// SetupScreenRate reads its fitHeight and manual size to map screen pixels into UI units.
    /// </summary>
    public UIRoot   RootObject      ;
    public UISprite SpriteMask      ;
    public UISprite SpriteBack      ;
    public UISprite SpriteEffect    ;
    public UISprite SpriteLine      ;
    public UISprite SpriteSelect    ;
    public UISprite SpriteHint      ;
    public UISprite SpriteChara     ;
    public UISprite SpriteItem      ;

    /// <summary>
    /// Current content of the block; SetupBlockType and ChangeCharaFace write into it and the
    /// properties below read from it.
    /// </summary>
    protected PazzleBlockData m_data = new PazzleBlockData();
    public    BlockType       Type      { get{ return m_data.Type    ; } }
    public    int             CharaType { get{ return m_data.CharaType; } }
    public    int             Present   { get{ return m_data.Present  ; } }
    public    int             Bomb      { get{ return m_data.Bomb     ; } }
    public    CharaFaceType   Face      { get{ return m_data.Face     ; } }

    /// <summary>
    /// Grid column and row; the row decides the gravity floor.
    /// </summary>
    protected int m_px, m_py;
    public int Px { get { return m_px; } }
    public int Py { get { return m_py; } }

    /// <summary>
    /// m_trace_dir is the direction of the line this block draws toward the next traced block, and
    /// m_trace_from is the previous block that draws the line pointing here.
    /// </summary>
    protected bool      m_trace     ;
    protected BlockTraceDir m_trace_dir;
    protected PazzleBlock   m_trace_from;
    public bool           Trace      { get{ return m_trace    ; } }
    public BlockTraceDir  TraceDir   { get{ return m_trace_dir; } }
    public PazzleBlock    TraceFrom  { get{ return m_trace_from;} }

    /// <summary>
    /// While set, this object stands in for the character and item sprites.
    /// </summary>
    protected GameObject m_override_obj;
    public GameObject OverrideObj { get { return m_override_obj; } }

    protected PazzleTelopBox m_item_box;
    public PazzleTelopBox ItemBox { get { return m_item_box; } set{ m_item_box = value; } }

    protected System.Action<PazzleBlock>    m_callback_trace;
    public    void SetCallbackTrace( System.Action<PazzleBlock> func ){ m_callback_trace = func; }

    /// <summary>
    /// When set, touching an already traced block calls this instead of ToggleTrace.
    /// </summary>
    protected System.Action<PazzleBlock>    m_callback_cancel;
    public    void SetCallbackCancel( System.Action<PazzleBlock> func ){ m_callback_cancel = func; }

    /// <summary>
    /// Returning false vetoes a touch that is inside the hit area.
    /// </summary>
    protected System.Func<PazzleBlock,bool> m_func_block_check;
    public    void SetFuncBlockCheck( System.Func<PazzleBlock,bool> func ){ m_func_block_check = func; }
    
    protected System.Func<PazzleBlock,bool> m_func_bomb_release;
    public    void SetFuncBombRelease( System.Func<PazzleBlock,bool> func ){ m_func_bomb_release = func; }

    protected System.Func<PazzleBlock,bool> m_func_md_release;
    public    void SetFuncMdRelease( System.Func<PazzleBlock,bool> func ){ m_func_md_release = func; }
    
    /// <summary>
    /// One-shot: UpdateLineScale calls it when the line reaches full length and then clears it.
    /// </summary>
    protected System.Action             m_func_line_finish;
    public    void SetFuncLineFinish( System.Action func ){ m_func_line_finish = func; }
    

    protected ss_SystemPad  m_pad               ;
    protected UISprite      m_sprite            ;
    protected Animator      m_anim              ;
    protected PazzleBlockGravity m_gravity      ;
    protected PazzleTime    m_time              ;
    protected PazzlePanelFront m_front          ;
    protected PazzleBlockLot m_lot              ;

    /// <summary>
    /// UI size of one cell; SetupBlock derives the touch area and gravity floor from it.
    /// </summary>
    protected int   m_block_size        ;
    protected float m_touch_radius      ;
    protected float m_touch_sq_size     ;
    protected Vector2 m_screen_half     = Vector2.zero;
    protected float m_screen_rate       ;
    /// <summary>
    /// Target y scale of the trace line: 1 for straight directions, 1.5 for diagonals.
    /// </summary>
    protected float m_line_scale        ;

    /// <summary>
    /// With a block size of 88 the radius is 44 * 0.9 = 39.6 and the square side 88 * 0.9 = 79.2.
    /// </summary>
    public float TouchRadiusRate = 0.9f     ;
    public float TouchSquareRate = 0.9f     ;
    /// <summary>
    /// The line grows by m_line_scale / LineDrawFrame per FixedUpdate, so it takes about 8 steps at
    /// the default.
    /// </summary>
    public float LineDrawFrame = 8.0f       ;
    /// <summary>
    /// Floor y of row 0; each row lowers it by one block size, so row 2 at size 88 gives 160 - 176
    /// = -16.
    /// </summary>
    public int GravityTopY = 160            ;
    
    /// <summary>
    /// True while a press stays on this block, so a held or dragged touch acts only once until it
    /// leaves.
    /// </summary>
    protected bool m_touch          ;
    protected bool m_touch_check    ;
    /// <summary>
    /// Back highlight state that CancelTrace restores.
    /// </summary>
    protected bool m_hightlight     ;

    /// <summary>
    /// m_reserve holds explicitly queued content, while m_lot_reserve asks LotReserve to draw new
    /// content from PazzleBlockLot instead.
    /// </summary>
    protected PazzleBlockData m_reserve = null  ;
    protected bool m_reserve_active   = false   ;
    protected bool m_lot_reserve      = false   ;

    protected PazzleTutorial m_tuto = null  ;

    void Awake()
    {
        m_pad    = ss_uo.GetPad();
        m_sprite = SpriteChara;
        m_anim   = GetComponent<Animator>();
        m_gravity= GetComponent<PazzleBlockGravity>();
        m_time   = GameObject.FindObjectOfType<PazzleTime>();
        m_front  = GameObject.FindObjectOfType<PazzlePanelFront>();
        m_lot    = GameObject.FindObjectOfType<PazzleBlockLot>();
    }

	void Start ()
    {
        m_tuto = GameObject.FindObjectOfType<PazzleTutorial>();
        // Needs RootObject and the final screen size before touches can be mapped.
        SetupScreenRate();
    }
	
	void Update ()
    {
	}

    void FixedUpdate()
    {
        if( ss_u.GetPause() == true ){
            return;
        }
        
        // The line stops growing while the game is paused.
        UpdateLineScale();
    }

	void LateUpdate ()
    {
        if( ss_u.GetPause() == true ){
            return;
        }

        // Input is ignored while the front panel animation plays and the time is being measured.
        if( m_front.IsPlayAnim() && m_time.IsMeasure() ){
            return;
        }

        if( m_tuto != null && m_tuto.IsBusy() ){
            return;
        }

        if( Type == BlockType.PRESENT ){
            return;
        }

        // BOMB and MD only record the press here; their action happens on release. Other blocks
        // act on the first frame a press enters: a traced block is cancelled and an untraced one
        // starts tracing.
        if( m_touch_check == true ){
            if( CheckTouch() == true ){
                if( Type == BlockType.BOMB || Type == BlockType.MD ){
                    m_touch = true;
                }else
                if( m_touch == false ){
                    if( m_trace == true ){
                        if( m_callback_cancel != null ){
                            m_callback_cancel( this );
                        }else{
                            ToggleTrace();
                        }
                    } else {
                        ToggleTrace();
                    }
                    m_touch = true;
                }
            }else
            if( m_touch == true ){
                if( m_pad.CheckPress(ss_PadButtonEx.Touch) == false ){
                    if( Type == BlockType.BOMB ){
                        m_func_bomb_release( this );
                    }else if( Type == BlockType.MD ){
                        m_func_md_release( this );
                    }
                }
                m_touch = false;
            }
        }
    }



    /// <summary>
    /// Builds a block from a prefab; resource "B" at cell (3,2) is named "B3_2". Activating first
    /// ensures Awake has run and cached m_gravity, and the size is set before SetupBlock because
    /// the touch area and gravity floor are derived from it.
    /// </summary>
    static public PazzleBlock CreateBlock( GameObject res,int px,int py,BlockType type,int param=0,int block_size=88 )
    {
        GameObject go = GameObject.Instantiate( res );
        go.name = res.name+px+"_"+py;
        go.SetActive( true );

        PazzleBlock block = go.GetComponent<PazzleBlock>();
        block.SetBlockSize( block_size );
        block.SetupBlock( px,py,type,param );
        
        return block;
    }

    protected void SetupBlock( int px,int py,BlockType type,int param )
    {
        m_px = px;
        m_py = py;

        // Integer halving: size 87 gives 43 * 0.9 = 38.7.
        m_touch_radius  = (m_block_size/2) *TouchRadiusRate;
        m_touch_sq_size = m_block_size *TouchSquareRate;

        SetupGravityBottom( py );
        SetupBlockType( type,param );
    }
    
    protected void SetupGravityBottom( int py )
    {
        m_gravity.SetBottomY( GravityTopY - (m_block_size * py) );
    }

    /// <summary>
    /// The meaning of param depends on type: bomb index, present number, unused for MD, character
    /// type otherwise. DisableCurrentAnim runs after the sprites are switched so it resets the
    /// animator of the sprite now visible.
    /// </summary>
    protected void SetupBlockType( BlockType type,int param )
    {
        if( type == BlockType.BOMB ){
            SetupBlockBomb( param );
        }else if( type == BlockType.PRESENT ){
            SetupBlockPresent( param );
        }else if( type == BlockType.MD ){
            SetupBlockMd();
        } else {
            m_data.CharaType = param;
            ChangeCharaFace( CharaFaceType.NORMAL );
            SpriteChara.gameObject.SetActive( true );
            SpriteItem.gameObject.SetActive( false );
        }

        DisableCurrentAnim();
        m_data.Type = type;
    }

    public void ChangeCharaFace( CharaFaceType face )
    {
        // Renders the sprite from the current CharaType, so CharaType must be set before calling.
        CharacterPiece.Instance.SetupSprite( SpriteChara,m_data.CharaType,(int)face );
        m_data.Face = face;
    }

    protected void SetupBlockBomb( int bomb )
    {
        string[] bnames = {
            "piece_100_pu",
            "piece_101_ri",
            "piece_102_pa",
            "piece_103_ra",
        };
        // Only the sprite index is clamped to 0..3; a bomb value of 7 shows the last sprite while
        // m_data.Bomb keeps 7.
        SpriteItem.spriteName = bnames[ ss_u.Clampi(bomb,0,bnames.Length-1) ];
        m_data.Bomb = bomb;

        SpriteItem.color = Color.white;
        SpriteItem.gameObject.SetActive( true  );
        SpriteChara.gameObject.SetActive( false );
    }

    protected void SetupBlockPresent( int num )
    {
        // Numbers 0 to 3 map to "PZL_item_<num>", 4 to its own coin sprite and 5 or more to boxes,
        // so 7 gives "PZL_box_2".
        if( num < 5 ){
            if( num == 4 ){
                SpriteItem.spriteName = "PZL_item_ageageCoin";
            }else{
                SpriteItem.spriteName = "PZL_item_"+num;
            }
        }else{
            SpriteItem.spriteName = "PZL_box_"+(num-5);
        }
        m_data.Present = num;

        SpriteItem.color = Color.white;
        SpriteItem.gameObject.SetActive( true  );
        SpriteChara.gameObject.SetActive( false );
    }

    protected void SetupBlockMd()
    {
        SpriteItem.spriteName = "piece_md";
        // Grey tint with partial alpha over the MD sprite.
        SpriteItem.color = new Color( 0.625f,0.625f,0.625f,0.8f );

        SpriteItem.gameObject.SetActive( true  );
        SpriteChara.gameObject.SetActive( false );
    }

    public Color GetColor()
    {
        // Reads the character sprite even when an item sprite is shown.
        return m_sprite.color;
    }

    public void SetBlockSize( int val )
    {
        m_block_size = val;
    }

    /// <summary>
    /// Character and item sprites are scaled relative to their current size, so repeated calls
    /// compound and each truncates to int (100 * 0.88 gives 88), while the frame sprites get the
    /// absolute size b_size.
    /// </summary>
    public void SetSpriteSize( float rate,int b_size )
    {
        SpriteChara.width = (int)(SpriteChara.width * rate);
        SpriteChara.height= (int)(SpriteChara.height* rate);
        SpriteItem.width  = (int)(SpriteItem.width  * rate);
        SpriteItem.height = (int)(SpriteItem.height * rate);

        SpriteBack.width = b_size;
        SpriteBack.height = b_size;
        SpriteMask.width = b_size;
        SpriteMask.height = b_size;
        SpriteEffect.width = b_size;
        SpriteEffect.height = b_size;
        SpriteLine.width = b_size;
        SpriteLine.height = b_size;
        SpriteSelect.width = b_size;
        SpriteSelect.height = b_size;
        SpriteHint.width = b_size;
        SpriteHint.height = b_size;
    }

    public void ChangeBlock( PazzleBlockLotData data )
    {
        ChangeBlock( data.Type,data.CharaType );
    }

    /// <summary>
    /// Replaces the content and resets visuals, touch and trace state; trace is cleared directly
    /// rather than through CancelTrace, so no callbacks run, and from_clear also removes the line
    /// drawn toward this block.
    /// </summary>
    public void ChangeBlock( BlockType type,int param=0 )
    {
        SetOverrideObject( null );

        SetupBlockType( type,param );
        SetBackHightlight( false );

        SpriteEffect.gameObject.SetActive( false );
        SpriteSelect.gameObject.SetActive( false );
        DisableTraceLine( true );
        
        m_trace = false;
        m_touch = false;
    }

    /// <summary>
    /// Returns whether the cell changed; the gravity floor is recomputed only then.
    /// </summary>
    public bool ChangePosNum( int px,int py )
    {
        bool ret = ( m_px != px || m_py != py );

        m_px = px;
        m_py = py;

        if( ret == true ){
            SetupGravityBottom( py );
        }

        return ret;
    }

    /// <summary>
    /// An explicit reserve overrides any pending lot reserve, and SetLotReserve is ignored while it
    /// is active.
    /// </summary>
    public void SetNextReserve( BlockType type,int param=0 )
    {
        PazzleBlockData data = new PazzleBlockData();
        data.Type = type;
        data.CharaType = param;

        m_reserve = data;
        m_reserve_active = true;
        m_lot_reserve = false;
    }

    public bool IsNextReserve()
    {
        return m_reserve_active;
    }

    public void SetLotReserve( bool reserve )
    {
        if( m_reserve_active == false ){
            m_lot_reserve = reserve;
        }
    }
    
    /// <summary>
    /// A lot reserve is applied first, drawing content for this cell from PazzleBlockLot; otherwise
    /// the queued data is applied once and cleared.
    /// </summary>
    public void LotReserve()
    {
        if( m_lot_reserve == true ){
            ChangeBlock( m_lot.LotBlock(Px,Py) );
            m_lot_reserve = false;
        }else
        if( m_reserve != null && m_reserve_active == true ){
            ChangeBlock( m_reserve.Type,m_reserve.CharaType );
            m_reserve = null;
            m_reserve_active = false;
        }
    }

    public void SetActiveGravity( bool active )
    {
        m_gravity.SetActive( active );
    }

    public void SetActiveAnimator( bool active )
    {
        m_anim.enabled = active;
    }

    public void SetOverrideObject( GameObject obj )
    {
        if( obj != null ){
            // Placed on the block and told through ss_ObjectFollow to follow it. The sprites are
            // hidden by disabling their renderers, not their objects, so GetCurrentAnim still
            // finds them.
            obj.transform.localPosition = transform.localPosition;
            obj.SetActive( true );
            obj.GetComponent<ss_ObjectFollow>().m_target = gameObject;
            
            SpriteChara.enabled = false;
            SpriteItem.enabled  = false;
            m_override_obj = obj;
        } else if( m_override_obj != null ){
            m_override_obj.SetActive( false );
            SpriteChara.enabled = true;
            SpriteItem.enabled  = true;
            m_override_obj = null;
        }
    }

    public void ToggleTrace()
    {
        // Starting a trace hides the back while recording m_hightlight as true, so a later
        // CancelTrace shows it again. The trace callback runs before m_trace is set, so it still
        // sees Trace as false.
        if( m_trace == false ){
            m_hightlight = true;
            HightlightBack( false );
            ChangeCharaFace( CharaFaceType.WINK );

            if( m_callback_trace != null ){
                m_callback_trace( this );
            }

            m_trace = true;
        } else {
            CancelTrace();
        }
    }

    public void CancelTrace()
    {
        // Does nothing unless traced; it also removes the incoming line drawn on the previous
        // block.
        if( m_trace == true ){
            HightlightBack( m_hightlight );
            SpriteEffect.gameObject.SetActive( false );
            SpriteSelect.gameObject.SetActive( false );
            ChangeCharaFace( CharaFaceType.NORMAL );
            DisableCurrentAnim();

            if( m_trace_from != null ){
                m_trace_from.DisableTraceLine();
                m_trace_from = null;
            }

            m_trace = false;
        }
    }

    public void SetBackHightlight( bool enable )
    {
        if( Type < BlockType.BOMB ){
            m_hightlight = enable;
            HightlightBack( m_hightlight );
        }
    }

    private void HightlightBack( bool hightlight )
    {
        if( hightlight == true ){
            SpriteBack.gameObject.SetActive( true );
            SpriteBack.color = Color.white;
        }else{
            SpriteBack.gameObject.SetActive( false );
        }
    }

    public void SetHintActive( bool active )
    {
        // Acts only on a change; Stop plays before deactivation and Play after activation, since
        // the Animator plays only on an active object.
        if( SpriteHint.gameObject.activeSelf != active ){
            if( active == false ){
                SpriteHint.GetComponent<Animator>().Play("Stop",0,0);
            }
            SpriteHint.gameObject.SetActive( active );
            if( active == true ){
                SpriteHint.GetComponent<Animator>().Play("Play",0,0);
            }
        }
    }

    public bool IsHintActive()
    {
        return SpriteHint.gameObject.activeSelf;
    }

    public void SetCheckTouch( bool enable,bool mask_set=true )
    {
        m_touch_check = enable;
        
        // Clearing m_touch keeps a held press from carrying over when checking is enabled again.
        if( !enable ){
            m_touch = false;
        }
    }

    protected bool CheckTouch()
    {
        if( !m_pad.CheckPress(ss_PadButtonEx.Touch) )
            return false;

        Vector2 pos = GetUiPos( m_pad.GetTouchPos() );
        // The hit area is the union of the circle and the square: at size 88 an offset of (30,30)
        // lies 42.4 away, outside the 39.6 radius, but inside the square's 39.6 half side, so it
        // counts.
        if( CheckRadius( pos ) == true || CheckSquare( pos ) == true ){
            if( m_func_block_check != null && m_func_block_check(this)==false ){
                return false;
            }
         
            return true;
        }

        return false;
    }

    protected bool CheckRadius( Vector2 pos )
    {
        float dist = Vector2.Distance( pos,transform.localPosition );
        return (dist <= m_touch_radius);
    }

    protected bool CheckSquare( Vector2 pos )
    {
        float left = transform.localPosition.x - (m_touch_sq_size/2);
        if( pos.x >= left && pos.x <= left + m_touch_sq_size ){
            float bottom = transform.localPosition.y - (m_touch_sq_size/2);
            if( pos.y >= bottom && pos.y <= bottom + m_touch_sq_size ){
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scales pixels to UI units, then moves the origin to the screen centre; with rate 1 and half
    /// (320,568), a touch at (320,568) maps to (0,0).
    /// </summary>
    protected Vector2 GetUiPos( Vector2 touch )
    {
        touch *= m_screen_rate;
        touch -= m_screen_half;
        return touch;
    }

    private void SetupScreenRate()
    {
        // Scales by height when the root fits height, otherwise by width; the other half extent is
        // derived from the screen aspect.
        if( RootObject.fitHeight == true ){
            m_screen_rate = (float)RootObject.manualHeight / (float)Screen.height;
            m_screen_half.x = (Screen.width * m_screen_rate)/2;
            m_screen_half.y = (RootObject.manualHeight)/2;
        }else{
            m_screen_rate = (float)RootObject.manualWidth / (float)Screen.width;
            m_screen_half.x = RootObject.manualWidth/2;
            m_screen_half.y =(Screen.height * m_screen_rate)/2;
        }
    }
    
    /// <summary>
    /// Called on the newly traced block: the line is drawn on the previous block toward this one,
    /// and when it finishes growing it calls this block's FinishLineDraw to show the select
    /// sprites. The same cell gives NONE and nothing happens; with no previous block the select
    /// sprites are shown at once.
    /// </summary>
    public void ActiveTraceLine( PazzleBlock from )
    {
        if( from != null ){
            BlockTraceDir dir = GetTraceDir( from.Px,from.Py );
            if( dir != BlockTraceDir.NONE ){
                from.ActiveTraceLine( dir );
                from.SetFuncLineFinish( FinishLineDraw );
                m_trace_from = from;
            }
        }else{
            FinishLineDraw();
        }
    }

    /// <summary>
    /// The line is moved half a block toward the relevant edge and rotated; diagonals use three
    /// quarters of that offset and a target scale of 1.5. At size 44, RIGHT_UP sits at (33,-33).
    /// The y scale starts at 0 so UpdateLineScale can grow it.
    /// </summary>
    public void ActiveTraceLine( BlockTraceDir dir )
    {
        int size = SpriteLine.width/2;
        Vector2 pos = Vector2.zero;
        float angle = 0;
        float scale = 1;

        switch( dir ){
        case BlockTraceDir.UP:    
            pos.x = size;
            angle = 180;
            break;
        case BlockTraceDir.DOWN:  
            pos.x = -size;         
            break;
        case BlockTraceDir.RIGHT: 
            pos.y = -size; 
            angle = 90;
            break;
        case BlockTraceDir.LEFT:  
            pos.y = size;  
            angle = -90;
            break;

        case BlockTraceDir.RIGHT_UP: 
            pos.x = size-(size/4);
            pos.y = -size+(size/4); 
            angle = 135;
            scale = 1.5f;
            break;
        case BlockTraceDir.RIGHT_DOWN: 
            pos.x = -size+(size/4);
            pos.y = -size+(size/4); 
            angle = 45;
            scale = 1.5f;
            break;
        case BlockTraceDir.LEFT_UP:  
            pos.x = size-(size/4);
            pos.y = size-(size/4);
            angle = -135;
            scale = 1.5f;
            break;
        case BlockTraceDir.LEFT_DOWN:
            pos.x = -size+(size/4);
            pos.y = size-(size/4);
            angle = -45;
            scale = 1.5f;
            break;
        }
        SpriteLine.transform.localPosition = pos;
        SpriteLine.transform.localEulerAngles = new Vector3( 0,0,angle );
        m_line_scale = scale;
        SpriteLine.transform.localScale = new Vector3( 1,0,1 );
        SpriteLine.gameObject.SetActive( true );
        m_trace_dir = dir;
    }
    
    private void UpdateLineScale()
    {
        if( m_trace_dir != BlockTraceDir.NONE ){
            Vector3 scale = SpriteLine.transform.localScale;
            if( scale.y != m_line_scale ){
                // The step is a fixed fraction of the target, so 1.5 / 8 = 0.1875 per step. The
                // finish callback runs once when ss_u.ApproachValue reports true.
                if( ss_u.ApproachValue(ref scale.y,m_line_scale,(m_line_scale/LineDrawFrame)) == true ){
                    if( m_func_line_finish != null ){
                        m_func_line_finish();
                        m_func_line_finish = null;
                    }
                }
                SpriteLine.transform.localScale = scale;
            }
        }
    }
    
    /// <summary>
    /// Direction from cell (fx,fy) to this block, with a larger row counted as DOWN; from (2,3) to
    /// (3,2) it gives RIGHT|UP.
    /// </summary>
    public BlockTraceDir GetTraceDir( int fx,int fy )
    {
        int dir = 0;
        if( Px != fx ){dir |= (Px>fx)? (int)BlockTraceDir.RIGHT : (int)BlockTraceDir.LEFT ;}
        if( Py != fy ){dir |= (Py>fy)? (int)BlockTraceDir.DOWN  : (int)BlockTraceDir.UP   ;}
        return (BlockTraceDir)dir;
    }

    public void DisableTraceLine( bool from_clear=false )
    {
        if( m_trace_dir != BlockTraceDir.NONE ){
            SpriteLine.gameObject.SetActive( false );
            m_trace_dir = BlockTraceDir.NONE;
        }

        // With from_clear, the line drawn toward this block is removed as well.
        if( from_clear == true && m_trace_from != null ){
            m_trace_from.DisableTraceLine();
            m_trace_from = null;
        }
    }

    private void FinishLineDraw()
    {
        ActiveSpriteSelect();
    }

    public void ActiveSpriteSelect()
    {
        SpriteSelect.gameObject.SetActive( true );
        SpriteEffect.gameObject.SetActive( true );
    }

    public void PlayAnimFall()
    {
        Animator anim = GetCurrentAnim();
        if( anim != null ){
            anim.enabled = true;
            anim.Play( "piece_fall", 0, 0 );
        }
    }

    public void PlayAnimTrace()
    {
        Animator anim = GetCurrentAnim();
        if( anim != null ){
            anim.enabled = true;
            anim.Play( "piece_touch", 0, 0 );
        }
    }

    private Animator GetCurrentAnim()
    {
        // The character sprite is preferred; the result is null when neither sprite object is
        // active.
        if( SpriteChara.gameObject.activeSelf ){
            return SpriteChara.GetComponent<Animator>();
        }else if( SpriteItem.gameObject.activeSelf ){
            return SpriteItem.GetComponent<Animator>();
        }
        return null;
    }

    private void DisableCurrentAnim()
    {
        Animator anim = GetCurrentAnim();
        if( anim != null ){
            anim.enabled = false;
            // Resets the transform that an animation may have left scaled or offset.
            anim.transform.localScale = Vector3.one;
            anim.transform.localPosition = Vector3.zero;
        }
    }
};
