using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the Battle scene ahead and holds it until getBattleScene lets it in.
/// </summary>
public class CacheSceneManager : MonoBehaviour
{
    public static CacheSceneManager Inst;

    AsyncOperation battleLoad;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    public void startLoad()
    {
        if (battleLoad != null)
            return;
        battleLoad = SceneManager.LoadSceneAsync("Battle");
        battleLoad.allowSceneActivation = false;
    }

    /// <summary>
    /// Lets the cached load finish (starting one if none is pending) and hands it out; the next
    /// battle loads afresh.
    /// </summary>
    public AsyncOperation getBattleScene()
    {
        startLoad();
        AsyncOperation load = battleLoad;
        battleLoad = null;
        load.allowSceneActivation = true;
        return load;
    }
}
