using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the Main scene ahead and holds it until getMainScene lets it in.
/// </summary>
public class CacheMainSceneManager : MonoBehaviour
{
    public static CacheMainSceneManager Inst;

    AsyncOperation mainLoad;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    public void startLoad()
    {
        if (mainLoad != null)
            return;
        mainLoad = SceneManager.LoadSceneAsync("Main");
        mainLoad.allowSceneActivation = false;
    }

    /// <summary>
    /// Lets the cached load finish (starting one if none is pending) and hands it out; the next
    /// return to Main loads afresh.
    /// </summary>
    public AsyncOperation getMainScene()
    {
        startLoad();
        AsyncOperation load = mainLoad;
        mainLoad = null;
        load.allowSceneActivation = true;
        return load;
    }
}
