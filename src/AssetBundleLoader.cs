using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//AssetBundleからのローダー
//Loads from AssetBundle.
public class AssetBundleLoader : MonoBehaviour
{
	//定数
	//Constant
	const string BUNDLE_EXT = ".assetBundle";
	const string VERSION_KEY = "VersionInfo";
	const string VERSION_HEADER = "DATE";

	//変数
	//Variable

	//バージョン情報ファイル名
	//Version information file name
	public string VersionFile = "AssetBundleVersion";

	//バンドルファイルのリスト
	//List of bundle file
	public string[] BundleList = new string[]{"PngBg"};

	//ダウンロード用リスト
	//List for download
	List<string> m_dl_list = new List<string>();

	public string[] TestList;
	public bool UseTestList;

	//ダウンロードリクエスト
	//Download request
	bool m_dl_request;

	//ダウンロード完了通知
	//Completion notification of download
	bool m_dl_finish;

	//バージョン情報
	//Version information
	bool m_dl_version;

	//ダウンロード用カレントファイル名
	//Current file name for download
	string m_dl_current = string.Empty;

	//ダウンロード用カレントステップ
	//Current step for download
	int m_dl_step;

	//ダウンロード用カレントステップの最大値
	//The maximum value of the current step for download
	int m_dl_step_max;

	//NOTE:単一インスタンス
	//NOTE:single instance
	public static AssetBundleLoader Instance = null;

	public static AssetBundleLoader GetInstance()
	{
		if( Instance == null ){
			Instance = ss_uo.GetInstance<AssetBundleLoader>( "Bundle/BundleLoader" );
		}

		return Instance;
	}

	//NOTE:ゲームが終わるまで消えない
	//NOTE:I do not disappear until the game ends.
	void Awake()
	{
		// Kept across scene loads so download state and coroutines survive.
		DontDestroyOnLoad(this);
	}
	//初期化
	//Initialize
	public void Initialize()
	{
		var dl_mgr = DownloadManager.Instance;
	}

	//初期化完了を確認
	//Confirm completion of initialization
	public bool IsReady()
	{
		// Ready only once the config is loaded and the version file has been downloaded.
		return IsConfigLoaded() ? m_dl_version : false;
	}

	public bool IsConfigLoaded()
	{
		return DownloadManager.Instance.ConfigLoaded;
	}

	//バンドルファイルのダウンロード開始
	//Start downloading a bundle file
	public void StartDownload(bool wait_dl=true)
	{
		// Started by name so it can be stopped by name.
		StartCoroutine("Download", wait_dl);
	}
	//バンドルファイルのダウンロード
	//Download the bundle file
	IEnumerator Download(bool wait_dl)
	{
		m_dl_request = true;
		m_dl_finish  = false;

		//DL対象リスト作成
		//Create download target list
		m_dl_list.Clear();
		var list = BundleList;
		if( UseTestList ){
			list = TestList;
		}
		foreach( var name in list ){
			// List entries hold names without the extension; Load and LoadAll append the same
			// suffix.
			m_dl_list.Add( name + BUNDLE_EXT );
		}

		//状況解析用初期化
		//Initialization for situation analysis
		m_dl_step_max = list.Length;
		m_dl_step     = 0;

		//DL開始(同時実行)
		//Start DL (concurrent execution)
		foreach( var name in m_dl_list ){

			m_dl_current = name;

			if( wait_dl ){
				yield return StartCoroutine( DownloadManager.Instance.WaitDownload( name ) );
			}
			else{
				DownloadManager.Instance.StartDownload( name );
			}
			m_dl_step++;
		}
		if( !wait_dl ){
			// When downloads were only started, this waits on every name in the list before
			// reporting the batch finished.
			foreach( var name in m_dl_list ){
				yield return StartCoroutine( DownloadManager.Instance.WaitDownload( name ) );
			}
		}

		m_dl_request = false;
		m_dl_finish  = true;

		Debug.Log("AssetBundle Download finished");
	}

	//バージョン情報ファイルのダウンロード開始
	//Start downloading version information file
	public void StartDownloadVersion()
	{
		// Once the version file has been fetched it is not fetched again; a failed download is
		// fetched again.
		if( m_dl_version && !IsDownloadError() ){
			return;
		}

		// Skipped without notice while the config is not loaded or another download runs, so
		// callers must call again.
		if( IsConfigLoaded() && !IsBusy() ){
			StartCoroutine( "DownloadVersion" );
		}
	}
	//バージョン情報ファイルのダウンロード
	//Download the version information file
	IEnumerator DownloadVersion()
	{
		m_dl_request = true;
		m_dl_finish  = false;

		//DL用ファイル名
		//File name for DL
		m_dl_current = VersionFile + BUNDLE_EXT;

		//DL開始
		//Start DL
		DownloadManager.Instance.StartDownload( m_dl_current );
		yield return StartCoroutine( DownloadManager.Instance.WaitDownload( m_dl_current ) );

		m_dl_request = false;
		m_dl_finish  = true;
		m_dl_version = true;

		Debug.Log("AssetBundle DownloadVersion finished");
	}

	public TextAsset GetVersion()
	{
		TextAsset version = null;

		var dl = DownloadManager.Instance.GetWWW( VersionFile + BUNDLE_EXT );
		if( dl != null )
		{
			version = dl.assetBundle.LoadAsset( VersionFile ) as TextAsset;
			if( version != null ){
				return version;
			}
		}

		return null;
	}

	public bool CheckVersion()
	{
		var version = GetVersion();
		var ab_ver = AssetBundleVersion.Create( version );

		// With no stored record, the downloaded version always counts as new and is saved.
		if( PlayerPrefs.HasKey( VERSION_KEY ) ){
			AssetBundleVersion cache_ver = new AssetBundleVersion();
			string ver = PlayerPrefs.GetString( VERSION_KEY );
			// Parses the value written below: "DATE" followed by DateTime.ToBinary() digits. Both
			// sides must use the same format, or Convert.ToInt64 throws.
			cache_ver.Date = System.DateTime.FromBinary( System.Convert.ToInt64( ver.Substring( VERSION_HEADER.Length ) ) );

			// Same date as the cached record means the cache is current, so nothing is saved and
			// false is returned.
			if( ab_ver.Date == cache_ver.Date ){
				return false;
			}
		}

		//Save new version
		PlayerPrefs.SetString( VERSION_KEY, VERSION_HEADER + ab_ver.Date.ToBinary() );
		PlayerPrefs.Save();

		Debug.Log("Save version : " + ab_ver.Date.ToString());

		return true;
	}

	//ダウンロード中か
	//Is downloading?
	public bool IsBusy()
	{
		return m_dl_request;
	}

	//ダウンロード完了か?
	//It is download completion?
	public bool IsFinish()
	{
		return m_dl_finish;
	}

	public int GetDownloadStep()
	{
		return m_dl_step;
	}

	public int GetDownloadStepMax()
	{
		return m_dl_step_max;
	}

	public int GetDownloadRate()
	{
		return GetDownloadRate( 100 );
	}
	public int GetDownloadRate( int max )
	{
		float rate = DownloadManager.Instance.ProgressOfBundles(m_dl_list.ToArray());
		// Fraction times max is truncated, then kept within 0..max. For example, 0.999 * 100 gives
		// 99.
		return Mathf.Clamp((int)(rate * max), 0, max);
	}

	//カレントのエラー情報を返す
	//Return error information of current
	public bool IsDownloadError()
	{
		return ( GetDownloadError() != null );
	}
	public string GetDownloadError()
	{
		return DownloadManager.Instance.GetError( m_dl_current );
	}

	//サーバからアセットバンドルをDLして読み込み
	//Download and read the asset bundle from the server
	public Object Load( string bundle_name, string file_name )
	{
		var www    = DownloadManager.Instance.GetWWW( bundle_name + BUNDLE_EXT );
		var obj    = www.assetBundle.LoadAsset( file_name );

		return obj;
	}

	//サーバからアセットバンドルをインデックスで指定してDLして読み込み
	//Download and read the asset bundle from the server by specifying with the index
	public Object LoadIndex( int bundle_index, string file_name )
	{
		if( bundle_index < BundleList.Length )
		{
			return Load( BundleList[bundle_index], file_name );
		}
		return null;
	}

	//サーバからアセットバンドルをDLして全部読み込み
	//Download from the server asset bundle and read all
	public Object[] LoadAll( string bundle_name )
	{
		var www    = DownloadManager.Instance.GetWWW( bundle_name + BUNDLE_EXT );
		var objs   = www.assetBundle.LoadAllAssets();

		return objs;
	}

	//サーバからアセットバンドルをインデックスで指定してDLして全部読み込み
	//Specify and DL asset bundle from the server by the index and read all
	public Object[] LoadAllIndex( int bundle_index )
	{
		if( bundle_index < BundleList.Length )
		{
			return LoadAll( BundleList[bundle_index] );
		}
		return null;
	}

	//キャッシュを削除
	//Delete cache
	public bool ClearCache()
	{
		DownloadManager.Instance.UnloadAll();

		var clean_en = Caching.CleanCache();

		// Removing the stored record makes the next CheckVersion report a new version.
		PlayerPrefs.DeleteKey( VERSION_KEY );

		return clean_en;
	}
}
