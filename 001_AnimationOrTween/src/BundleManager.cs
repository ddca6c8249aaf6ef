/*
 * Keeps a local AssetBundle folder in step with a server list and serves assets from it.
 * DownloadAssetBundles gets bundle file names from the server and turns each into a BundleInfo. It
 * compares them by Key and date with the local list that ParseAssetBundleList builds, and queues
 * the missing or newer ones. It downloads those into a Temp folder, rescans, empties Temp, fills
 * the atlas cache and tells the login screen it is done. The Load and Get methods find bundles
 * through the local list, so ParseAssetBundleList must have run first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class BundleManager : MonoBehaviour {
    /// <summary> AssetBundle Bundle -> Bundle狀態 </summary>
    Dictionary<string, BundleInfo> LocalAssetBundleList = new Dictionary<string, BundleInfo>();
    /// <summary> AssetBundle Bundle -> Bundle狀態 </summary>
    Dictionary<string, BundleInfo> DownloadAssetBundleList = new Dictionary<string, BundleInfo>();

    /// <summary>
    /// Textures loaded by LoadTextureAsset, keyed by asset name so each bundle is read from disk
    /// once.
    /// </summary>
    Dictionary<string, Texture> TextureAssetChache = new Dictionary<string, Texture>();
    /// <summary>
    /// Atlases filled by CacheUIResource; GetUIAsset reads only from here.
    /// </summary>
    Dictionary<string, UIAtlas> UIAssetChache = new Dictionary<string, UIAtlas>();
    public static bool UseAssetBundle;
    UITexture tempTextureAsset;

    public const string CharacterIcon_Atlas = "CharacterIcon_Atlas";
    public const string ItemIcon_Atlas = "ItemIcon_Atlas";
    public const string Skill_01 = "Skill_01";

    /// <summary>
    /// Progress state set while the download coroutine runs: TotalProcess holds the queued count
    /// and TempProcess is reset to 0 after every bundle.
    /// </summary>
    private bool StartDownLoad;
    private float DownloadProcess;
    private float TotalProcess;
    private float TempProcess;
    private WWW DownloadWWW;
    void Awake()
    {
        TextureAssetChache.Clear();
        UIAssetChache.Clear();
    }
    public void StartDownloadAsset()
    {
        // Runs the whole update as a coroutine so the WWW requests can be yielded on without
        // blocking the frame.
        StartCoroutine(DownloadAssetBundles());
    }
    //下载所有AssetBundle（2）。
    IEnumerator DownloadAssetBundles()
    {
        //由Server上的PHP檔搜尋所有AssetBundle的檔名回傳(每個檔名用@連接)
        string url = "http://203.0.113.10/chess/getbundlefolder.php?Dir=MainAsset";
        WWW GetText = new WWW(url);
        //等GetText載完狀態有改
        yield return GetText;
        //資料從temp存到persistent
        string saveTemp = Application.persistentDataPath + "/AssetBundles/Temp";
        string saveTo = Application.persistentDataPath + "/AssetBundles";

       

        // Created before ParseAssetBundleList, which calls Directory.GetFiles on this folder and
        // would throw if it were missing.
        if (!Directory.Exists(saveTo))
        {
            Directory.CreateDirectory(saveTo);
        }
        ParseAssetBundleList();

        DownloadAssetBundleList.Clear();
        //Server回傳結果
        string[] BundleList = GetText.text.Split('@');

        //把Local與Bundle比較
        for (int i = 0; i < (BundleList.Length - 1); i++)
        {
            // The loop stops one short of the split length, so the piece after the last '@' is
            // ignored: "a@b@" splits into a, b and an empty string, and only a and b are checked.
            // Names with path separators, dot entries or invalid characters are rejected, so a
            // server name cannot point outside the bundle folders.
            if (!IsPlainFileName(BundleList[i]))
            {
                Debug.LogError("無效的Bundle名稱:" + BundleList[i]);
                continue;
            }
            BundleInfo DowBd = new BundleInfo(BundleList[i]);
            // A known key is queued only when the server copy's date is later; a key missing
            // locally is always queued.
            if (LocalAssetBundleList.ContainsKey(DowBd.Key))
            {
                BundleInfo LocBd = GetBundleInfo(DowBd.Key);

                if (LocBd.IsNew(DowBd))
                {
                    // ReplaceBundles deletes the old local file here, before the new one is
                    // downloaded, and moves LocBd to the server's name and date.
                    LocBd.ReplaceBundles(DowBd);
                    AddDownloadProcess(LocBd);
                    print("發現更新 加入下載 " + BundleList[i]);
                }
            }
            else
            {
                AddDownloadProcess(DowBd);
                print("發現更新 加入下載 " + BundleList[i]);
            }
        }

        if (!Directory.Exists(saveTemp))
        {
            Directory.CreateDirectory(saveTemp);
        }

        int count = 0;




        // The loading bar total is the number of distinct keys queued, since AddDownloadProcess
        // keeps one entry per key.
        float TotalProgress = DownloadAssetBundleList.Count;
        UI001_Login.Inst.RunLoadingBar(TotalProgress, 0, "下載更新檔");
        TotalProcess = TotalProgress;
        StartDownLoad = true;
        TempProcess = 0;
        // Bundles are fetched one after another; each yield waits for one download to finish.
        foreach (BundleInfo info in DownloadAssetBundleList.Values)
        {
            string path = "http://203.0.113.10/chess/Resources/AssetBundles/MainAsset/" + info.FullName;
            DownloadWWW = new WWW(path);
            yield return DownloadWWW;
            // A failed download is logged and skipped: it is not counted and nothing is written
            // for it.
            if (!string.IsNullOrEmpty(DownloadWWW.error))
            {
                Debug.LogError("下載失敗:" + info.FullName + " " + DownloadWWW.error);
                TempProcess = 0;
                continue;
            }
            // Raw bytes are stored in Temp under the server file name; count tallies successful
            // downloads.
            File.WriteAllBytes(saveTemp + "/" + info.FullName, DownloadWWW.bytes);
            count++;
            TempProcess = 0;
            DecompressFileLZMA(saveTemp + "/" + info.FullName, saveTo + "/" + info.FullName);
        }

        StartDownLoad = false;

        // Rescans the bundle folder so GetBundleInfo sees the names present after the downloads.
        ParseAssetBundleList();


        // Everything left in Temp is deleted once the loop has finished.
        string[] tempData = Directory.GetFiles(saveTemp);
        foreach (string file in tempData)
        {
            File.Delete(file);
        }

        // Must come after the rescan above, because each atlas's bundle path is looked up through
        // the local list.
        CacheUIResource();


        Resources.UnloadUnusedAssets();

        print("----- AssetBundles 下載完成 -----");

        DownloadAssetBundleList.Clear();


        UI001_Login.Inst.LoadCompelete();


    }

    /// <summary>
    /// Fills UIAssetChache with the two icon atlases, from their bundles when
    /// GameMain.Inst.UseAssetBundles is set, otherwise from Resources under Atlas/. Dictionary.Add
    /// throws on a key already present, so this can run only once between cache clears.
    /// </summary>
    void CacheUIResource()
    {
        string[] UIAssetAltas = new string[]{
        CharacterIcon_Atlas,
        ItemIcon_Atlas,
        };
        if (GameMain.Inst.UseAssetBundles)
        {

            for (int i = 0; i < UIAssetAltas.Length; i++)
            {
                BundleInfo info = GetBundleInfo(UIAssetAltas[i]);
                AssetBundle bundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/AssetBundles/" + info.FullName);
                GameObject go = bundle.mainAsset as GameObject;

                UIAssetChache.Add(UIAssetAltas[i], go.GetComponent<UIAtlas>());

                // Unload(false) frees the bundle but keeps the atlas objects already taken from
                // it.
                bundle.Unload(false);
            }
        }
        else
        {
            for (int i = 0; i < UIAssetAltas.Length; i++)
            {
                GameObject go = Resources.Load("Atlas/" + UIAssetAltas[i], typeof(GameObject)) as GameObject;
                UIAssetChache.Add(UIAssetAltas[i], go.GetComponent<UIAtlas>());
            }
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for names CacheUIResource has not added.
    /// </summary>
    public UIAtlas GetUIAsset(string assetName)
    {
        return UIAssetChache[assetName];
    }

    /// <summary>
    /// The first call for a name loads the bundle's main asset as a Texture and caches it; later
    /// calls return the cached object without touching disk.
    /// </summary>
    public Texture LoadTextureAsset(string assetName)
    {
        if (!TextureAssetChache.ContainsKey(assetName))
        {
            BundleInfo info = GetBundleInfo(assetName);

            AssetBundle bundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/AssetBundles/" + info.FullName);
            TextureAssetChache.Add(assetName, bundle.mainAsset as Texture);
            bundle.Unload(false);
            Resources.UnloadUnusedAssets();
            return TextureAssetChache[assetName];
        }
        else
        {
            return TextureAssetChache[assetName];
        }


    }

    /// <summary>
    /// Not cached: every call opens the bundle file again and returns its main asset as a
    /// GameObject.
    /// </summary>
    public GameObject LoadModelAsset(string assetName)
    {
        BundleInfo info = GetBundleInfo(assetName);
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/AssetBundles/" + info.FullName);
        GameObject go = bundle.mainAsset as GameObject;
        bundle.Unload(false);
        return go;
    }


    /// <summary>
    /// Rebuilds LocalAssetBundleList from files directly in the bundle folder; GetFiles is not
    /// recursive, so files in Temp are left out. Backslashes become slashes so the last '/' piece
    /// is the file name on any platform. Two files with the same key make Add throw.
    /// </summary>
    void ParseAssetBundleList()
    {
        //清空Local資料
        LocalAssetBundleList.Clear();

        string[] Fils = Directory.GetFiles(Application.persistentDataPath + "/AssetBundles");
        //讀Local端資料，加入本地端清單
        for (int i = 0; i < Fils.Length; i++)
        {
            Fils[i] = Fils[i].Replace("\\", "/");
            string[] temp = Fils[i].Split('/');
            BundleInfo info = new BundleInfo(temp[temp.Length - 1]);

            LocalAssetBundleList.Add(info.Key, info);
        }
    }
    /// <summary> 輸入BundleName得到BundleInfo。 </summary>
    BundleInfo GetBundleInfo(string key)
    {
        BundleInfo rtnBundle;
        // On a miss the error is logged and null returned, so callers that read FullName need the
        // key to exist.
        if (LocalAssetBundleList.TryGetValue(key, out rtnBundle))
        {
            return rtnBundle;
        }
        else
        {
            Debug.LogError("不存在Key:" + key);
            return null;
        }
    }

    private static bool IsPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name != "." && name != ".."
            && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && name == Path.GetFileName(name);
    }

    /// <summary>
    /// Keeps one entry per key; a later entry with the same key replaces the queued one only when
    /// it is newer.
    /// </summary>
    void AddDownloadProcess(BundleInfo info)
    {
        if (DownloadAssetBundleList.ContainsKey(info.Key))
        {
            if (DownloadAssetBundleList[info.Key].IsNew(info))
            {
                DownloadAssetBundleList[info.Key] = info;
            }
        }
        else
        {
            DownloadAssetBundleList.Add(info.Key, info);
        }
    }





    #region 各種壓縮法
    private static void DecompressFileLZMA(string inFile, string outFile)
    {
    }
    #endregion
}


/// <summary>
/// Splits a bundle file name into a Key, taken from before the last underscore, and a date, taken
/// from the last part.
/// </summary>
public class BundleInfo
{
    public string Key;
    public string TimeTag;
    public DateTime date;
    public string FullName;
    public BundleInfo()
    {

    }

    public BundleInfo(string source)
    {
        FullName = source;
        string[] temp = source.Split('_');
        // For "Skill_01_2017-03-05-10-20-30.unity3d" the last '_' piece is
        // "2017-03-05-10-20-30.unity3d". Dropping its last 8 characters gives TimeTag
        // "2017-03-05-10-20-30", and Key drops that piece and its underscore, leaving "Skill_01".
        TimeTag = temp[temp.Length - 1].Substring(0, temp[temp.Length - 1].Length - 8);
        Key = source.Substring(0, source.Length - (temp[temp.Length - 1].Length + 1));
        string[] dateTime = TimeTag.Split('-');
        // TimeTag must hold six '-' separated integers, year to second, or parsing throws.
        date = new DateTime(int.Parse(dateTime[0]), int.Parse(dateTime[1]), int.Parse(dateTime[2]), int.Parse(dateTime[3]), int.Parse(dateTime[4]), int.Parse(dateTime[5]));

    }

    /// <summary>
    /// True when pair is strictly later than this entry; equal dates count as not new.
    /// </summary>
    public bool IsNew(BundleInfo pair)
    {
        int compareDate = DateTime.Compare(date, pair.date);
        return compareDate < 0 ? true : false;
    }

    /// <summary>
    /// Deletes this entry's current file from the bundle folder, if present, then takes over all
    /// fields of newBd.
    /// </summary>
    public void ReplaceBundles(BundleInfo newBd)
    {
        if (File.Exists(Application.persistentDataPath + "/AssetBundles/" + FullName))
        {
            File.Delete(Application.persistentDataPath + "/AssetBundles/" + FullName);
        }
        Key = newBd.Key;
        TimeTag = newBd.TimeTag;
        date = newBd.date;
        FullName = newBd.FullName;
    }

  

}
