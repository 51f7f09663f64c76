/*
 * Scrolls a texture's UV rectangle on each physics tick by SpeedX and SpeedY steps, counted in
 * units of 1/SpeedRate of the texture.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class ss_NguiUvAnim : MonoBehaviour
{
	public int					SpeedX = 10;
	public int					SpeedY = 10;
	public float				SpeedRate = 1000.0f;
	
	private UITexture			m_texture;
	

	/// スクリプト初期化
	void Awake ()
	{
		m_texture = GetComponent< UITexture >();
	}
	
	void Start ()
	{
		if( m_texture != null )
		{
			// UVのアニメーションを起動するときは、リピートを有効にする
			m_texture.mainTexture.wrapMode = TextureWrapMode.Repeat;
		}
	}
	
	/// 毎フレーム処理
	void Update ()
	{
		
	}
	
	/// 物理演算更新時
	void FixedUpdate ()
	{
		if( m_texture != null )
		{
			Rect uv		= m_texture.uvRect;
			// For example, x 0.25 with SpeedRate 1000 becomes 250 plus 10, and ss_u.Repeat is
			// given that with bounds 0 and 1000. The result is divided back down to UV scale.
			uv.x					= ( ss_u.Repeat( ( int )( uv.x * SpeedRate ) + SpeedX, 0, ( int )( SpeedRate ) ) ) / SpeedRate;
			uv.y					= ( ss_u.Repeat( ( int )( uv.y * SpeedRate ) + SpeedY, 0, ( int )( SpeedRate ) ) ) / SpeedRate;
			m_texture.uvRect		= uv;
		}
	}
	
	/// すべてのUpdate()終了時に実行
	void LateUpdate ()
	{

	}
	
}
