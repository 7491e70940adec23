/*
 * Sets up the application from one persistent GameObject: Awake stores itself as the static
 * instance, attaches the manager components, initializes DOTween, sets a 60 fps target and loads
 * LoginScene; OnDestroy calls TcpWrapper.DisconnectSvr4GS.
 */
using UnityEngine;
using Talvenia.ABSystem;
using Consolation;
using tsf4g_tdr_csharp;

public class AppRoot : MonoBehaviour
{
	private static AppRoot _instance;
	private Console logConsole;

	public AppRoot ()
	{

	}

	void Awake ()
	{
		_instance = this;
		// Keeps this object and the components added below alive when LoginScene is loaded.
		DontDestroyOnLoad (gameObject);
		gameObject.AddComponent<AssetBundleManager> ();
		gameObject.AddComponent<Console> ();
		gameObject.AddComponent<KernelModel> ();
		gameObject.AddComponent<RelaySvr>();
		gameObject.AddComponent<SceneMonitor> ();
		gameObject.AddComponent<CGI.CGIManager> ();
		gameObject.AddComponent<TCPConnect.ConnectMgr> ();
        gameObject.AddComponent<BGMAudioPlayer>();

		byte[] Buffer = new byte[1024];
		TdrReadBuf readBuf = new TdrReadBuf ();

		TdrWriteBuf write = new TdrWriteBuf(); 
		write.set (ref Buffer, Buffer.Length); 
		write.writeVarInt32 (500);

        DG.Tweening.DOTween.Init();
        Application.targetFrameRate = 60;
		AssetBundleManager manager = AssetBundleManager.Instance;
		LoadObjects ();
	}

	void LoadObjects ()
	{
		ResourcesManager.LoadScene ("LoginScene");
	}

	/// <summary>
	/// Returns null until an Awake has run; a later AppRoot's Awake replaces it.
	/// </summary>
	public static AppRoot getInstance ()
	{
		return _instance;
	}

	void OnDestroy ()
	{
		TcpWrapper.DisconnectSvr4GS ();
	}

	public void DisplayLog (string log)
	{
		Console.AddLog (log, string.Empty, LogType.Log);
	}
		
}
