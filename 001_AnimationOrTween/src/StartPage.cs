/*
 * On Android with IsToDownloadOBB set, checks at startup whether the main expansion (OBB) file is
 * present. If external storage is unavailable, it shows an alert and a contact button. If the main
 * file is missing, it starts a fetch. Otherwise, and on every other platform, it loads "Login" at
 * once. While IsToLoad is false on Android, LateUpdate polls every frame and loads Login one
 * second after the main file appears. ChangeScene loads a scene asynchronously and can run a
 * callback once the load finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GooglePlayDownloadUtil;
using UnityEngine.Purchasing;

public class StartPage : MonoBehaviour
{
    /// <summary>
    /// When false, or when not running on Android, Start skips every expansion check and loads
    /// Login directly.
    /// </summary>
    public bool IsToDownloadOBB;
	public UILabel AlertLabel;
	public BoxCollider BtnCollider;
	public GameObject FBBtn;

	public string ExpPath;
	AsyncOperation async;
	/// <summary>
	/// Set once the main file is found, so LateUpdate starts the StartPlay coroutine only one time.
	/// </summary>
	bool IsToLoad;

	/// <summary>
	/// Hides the alert and contact button and disables the button collider, so Start decides what
	/// the player sees.
	/// </summary>
	void Awake(){
		AlertLabel.gameObject.SetActive(false);
		FBBtn.gameObject.SetActive (false);
		BtnCollider.enabled = false;
    }

    void Start()
    {
        if (GooglePlayDownloader.RunningOnAndroid() && IsToDownloadOBB)
        {
            string ExPath = GooglePlayDownloader.GetExpansionFilePath();
            // A null path means external storage cannot be reached, so no fetch is attempted.
            if (ExPath == null)
            {
				AlertLabel.text = "External storage is not available! Please click the under button to visit our Facebook and contact us. Thank you.";
				AlertLabel.gameObject.SetActive (true);
				BtnCollider.enabled = false;
				FBBtn.gameObject.SetActive (true);
            }
            else
            {
                string MainFile = GooglePlayDownloader.GetMainOBBPath(ExPath);
                if (MainFile == null)
                {
                    // Leaving IsToLoad false keeps LateUpdate polling until the fetched main file
                    // shows up.
                    IsToLoad = false;
                    GooglePlayDownloader.FetchOBB();
                }
                else
                {
                    SceneManager.LoadScene("Login");
                }
            }
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    void LateUpdate()
	{ 
		if (!IsToLoad && GooglePlayDownloader.RunningOnAndroid()) {
			string ExPath = GooglePlayDownloader.GetExpansionFilePath ();
			if (ExPath != null) {
				string MainFile = GooglePlayDownloader.GetMainOBBPath(ExPath);
				if (MainFile != null) {
					// Set before starting the coroutine, so the next frame's poll cannot start a
					// second load.
					IsToLoad = true;
					StartCoroutine (StartPlay ());
				}
			}
		}

    }

	IEnumerator StartPlay()
	{
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("Login");
        
    }

    public void ClickToLoad()
    {

        print("ClickToLoad ExpPath : " );

        GooglePlayDownloader.FetchOBB();
    }

    public void FbLink()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

	public void ChangeScene(string sceneName, EventDelegate.Callback evt = null){
		if (evt != null)
		{
			EventDelegate del = new EventDelegate(evt);
			StartCoroutine(LoadLevel(sceneName, del));
		}
		else
		{
			StartCoroutine(LoadLevel(sceneName));
		}
	}

	/// <summary>
	/// With a callback, the root object survives the scene load so the callback can run afterwards;
	/// the root is then destroyed.
	/// </summary>
	IEnumerator LoadLevel(string sceneName, EventDelegate evnDelegate = null)
	{
		if (evnDelegate != null)
			DontDestroyOnLoad(transform.root.gameObject);
		async = SceneManager.LoadSceneAsync(sceneName);
		yield return async;


		if (evnDelegate != null)
		{
			evnDelegate.Execute();
			Destroy(transform.root.gameObject);
		}



	}
}
