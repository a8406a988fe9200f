/*
 * A lazily created, scene-persistent bridge to an Android plugin object. On Android, Awake fetches
 * the plugin's shared instance, passes it a series of setup strings and initializes it. Each
 * public method then forwards to the plugin; on other platforms the calls do nothing, open a web
 * page or return a fixed answer. CheckVaild compares the name the plugin reports, and a code
 * derived from it, with fixed values.
 */
using UnityEngine;

public class DeviceCall : MonoBehaviour {
	private AndroidJavaObject _androidPlugin;
	private bool isMobileDevice;
	
	private static DeviceCall _instance = null;
	/// <summary>
	/// Creates the holder object on first use. AddComponent runs Awake at once, so the plugin is
	/// ready before the instance is returned.
	/// </summary>
	public static DeviceCall Instance()
	{
		if(_instance == null)
		{	
			GameObject newGameObject = new GameObject("DeviceCall Manager");
			DontDestroyOnLoad(newGameObject);
			_instance = newGameObject.AddComponent<DeviceCall>();
		}
		
		return _instance;
		
	}
	
	public void Destory()
	{
		// Cleared first so the next Instance() call builds a fresh manager.
		_instance = null;
		DestroyObject(gameObject);
	}
	
	
	
	void Awake () {
		if(Application.platform == RuntimePlatform.Android)
		{
			// The Java class handle is disposed after use, while the plugin object it returns is
			// kept for the component's lifetime.
			using (var pluginClass = new AndroidJavaClass("com.landavo.android.device.DeviceManager"))
			{
				_androidPlugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
			}
			isMobileDevice = true;
			
			//init set up
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_1");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_2");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_3");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_4");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_5");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_6");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_7");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_8");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_9");
			_androidPlugin.Call("WriteData","YOUR_SERVICE_KEY_10");
			
			// Runs after isMobileDevice is set, because initSetup checks that flag.
			initSetup ();			
		}
		else
		{
			isMobileDevice = false;
		}
	}
		
	/// <summary>
	/// The underscored methods hold the Android-side behaviour and are reached only through the
	/// guarded public methods below.
	/// </summary>
	private void _initSetup()
	{
		_androidPlugin.Call("initial");
	}
	
	private void _openFacebookLink()
	{
		_androidPlugin.Call("openFacebookLink");
	}
	
	private void _showMoreGames()
	{
		_androidPlugin.Call("showMoreGames");
	}
	
	private void _showLeaderBoard()
	{
		_androidPlugin.Call("showLeaderBoard");
	}
	
	private void _showBannerAd()
	{
		_androidPlugin.Call("showBannerAd");
	}
	
	private void _removeBannerAd()
	{
		_androidPlugin.Call("removeBannerAd");
	}
	
	private void _playVideoAd()
	{
		_androidPlugin.Call("playVideoAd");
	}
	
	private bool _isWatchedVideoAd()
	{
		return _androidPlugin.Call<bool>("isWatchedVideoAd");
	}
	
	private void _clearWatchedVideoAdRecord()
	{
		_androidPlugin.Call("clearWatchedVideoAdRecord");
	}
	
	private void _loadFullScreenAd()
	{
		_androidPlugin.Call("loadFullScreenAd");
	}
	
	private bool _showFullScreenAd()
	{
		_androidPlugin.Call("showFullScreenAd");
		return false;
	}
	
	private void _removeAd()
	{
		
	}
	
	private bool _isAdEnable()
	{
		return true;
	}
	
	private void _unLock()
	{
		
	}
	
	private bool _isLocked()
	{
		return true;
	}
	
	private void _changeLanguage(int number)
	{
		_androidPlugin.Call("changeLanguage", number);
	}
	
	private void _submitScore(int board, int score)
	{
		_androidPlugin.Call("submitScore", board, score);
	}
	
	
	
	public void initSetup()
	{
		if(isMobileDevice)
		{
			_initSetup();
		}
	}
	
	public void openFacebookLink()
	{
		if(isMobileDevice)
		{
			_openFacebookLink ();
		}
		else
		{
			// Off-device, opens the page in a browser instead.
			Application.OpenURL("https://www.facebook.com/ObmeVia");
		}
	}
	
	public void showMoreGames()
	{
		if(isMobileDevice)
		{
			_showMoreGames();
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/search?q=pub:ObmeVia");
		}
	}
	
	public void showLeaderBoard()
	{
		if(isMobileDevice)
		{
			_showLeaderBoard();
		}
	}
	
	public void showBannerAd()
	{
		if(isMobileDevice)
		{
			_showBannerAd();
		}
	}
	
	public void removeBannerAd()
	{
		if(isMobileDevice)
		{
			_removeBannerAd();
		}
	}
	
	public void playVideoAd()
	{
		if(isMobileDevice)
		{
			_playVideoAd();
		}
	}
	
	public bool isWatchedVideoAd()
	{
		if(isMobileDevice)
		{
			return _isWatchedVideoAd();
		}
		// Off-device, no video is ever reported as watched.
		return false;
	}
	
	public void clearWatchedVideoAdRecord()
	{
		if(isMobileDevice)
		{
			_clearWatchedVideoAdRecord();
		}
	}
	
	public void loadFullScreenAd()
	{
		if(isMobileDevice)
		{
			_loadFullScreenAd();
		}
	}
	
	public bool showFullScreenAd()
	{
		if(isMobileDevice)
		{
			return _showFullScreenAd();
		}
		// Off-device reports true. On device the wrapper reports false after asking the plugin to
		// show the ad.
		return true;
	}
	
	public void removeAd()
	{
		if(isMobileDevice)
		{
			_removeAd();
		}
	}
	
	public bool isAdEnable()
	{
		if(isMobileDevice)
		{
			return _isAdEnable();
		}
		return true;
	}
	
	public void unLock()
	{
		if(isMobileDevice)
		{
			_unLock ();
		}
	}
	
	public bool isLocked()
	{
		if(isMobileDevice)
		{
			return _isLocked();
		}
		return true;
	}
	
	public void changeLanguage(int i)
	{
		if(isMobileDevice)
		{
			_changeLanguage(i);
		}
	}
	
	public void submitScore(int board, int score)
	{
		if(isMobileDevice)
		{
			_submitScore(board,score);
		}
	}
	
	/// <summary>
	/// Sums the key's character codes, then mixes the sum with number. For key "ab" (97+98=195) and
	/// number 1, the terms are 9+992+1+13+195 = 1210.
	/// </summary>
	private int GenerateCheckcode(string key, int number)
	{
		int total = 0;
		for(int i = 0; i < key.Length; i++)
		{
			total += (int)key[i];
		}
		
		return (total + number) % (number + 10) + ( number + 123)*(total % 17) + number % 27 + total % 91 + number*total;
	}
	
	public bool CheckVaild()
	{
		// On Android both the name match and the derived code must hold. Other platforms always
		// pass.
		if(Application.platform == RuntimePlatform.Android)
		{
			// Uses the plugin set in Awake, so the instance must have woken on Android.
			string packageName = _androidPlugin.Call<string>("getName");
			if((string.Equals(packageName,"com.welsavia.ludo3d")) && (GenerateCheckcode(packageName,1333) == 2818750)){
				return true;
			}else{
				return false;
			}
		}
		
		
		return true;
	}
	
}
