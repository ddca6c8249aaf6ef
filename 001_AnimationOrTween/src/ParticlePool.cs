/*
 * Reuses particle effect instances grouped per effect ID under child folders of this object.
 * LoadParticle builds a folder name from the ID, GetParFolder finds or creates that folder, and
 * GetPar returns an inactive child or instantiates the effect's prefab into the folder. Prefabs
 * loaded from Resources are cached in pool, and folder names in particleFolder, and Clear resets
 * both together with the folders.
 */
using System.Collections.Generic;
using UnityEngine;
public class ParticlePool : MonoBehaviour
{
    public static ParticlePool Inst;

    private Dictionary<ushort, GameObject> pool = new Dictionary<ushort, GameObject>();
    /// <summary>
    /// Names of the folders created so far. GetParFolder trusts this list and uses transform.Find
    /// only for names in it.
    /// </summary>
    private List<string> particleFolder = new List<string>();

    void Awake()
    {
        Inst = this;
        particleFolder.Clear();
    }

    void Update()
    {

    }

    public FXMotion LoadParticle(ushort parID)
    {
        if (parID == 0)
        {
            return null;
        }

        // Zero-pads to four digits: 12 gives "P0012", while 12345 gives "P12345".
        string parFolderName = "P" + parID.ToString("0000");
        Transform folder = GetParFolder(parFolderName);
        Transform fxTrans = GetPar(folder, parID);
        if (fxTrans)
        {
            return fxTrans.GetComponent<FXMotion>();
        }
        else
        {
            print("找不到特效!! ID: " + parID);
            return null;
        }
    }

    /// <summary>
    /// Same lookup as the overload above, but reports success as a bool. fx is left unchanged when
    /// parID is 0 or no effect is found.
    /// </summary>
    public bool LoadParticle(ushort parID, ref FXMotion fx)
    {
        if (parID == 0)
        {
            return false;
        }

        string parFolderName = "P" + parID.ToString("0000");
        Transform folder = GetParFolder(parFolderName);
        Transform fxTrans = GetPar(folder, parID);
        if (fxTrans)
        {
            fx = fxTrans.GetComponent<FXMotion>();
            return true;
        }
        else
        {
            print("找不到特效!! ID: " + parID);
            return false;
        }
    }

    public Transform GetParFolder(string parName)
    {
        if (particleFolder.Contains(parName))
        {
            return transform.Find(parName);
        }
        else //obj.name does not exist
        {
            GameObject temp = new GameObject(parName);
            temp.transform.parent = transform;
            particleFolder.Add(parName);
            temp.transform.localPosition = Vector3.zero;
            return temp.transform;
        }
    }

    private Transform GetPar(Transform folder, ushort parID)
    {
        // An instance counts as free only while it is inactive, so an effect is reused only after
        // whatever used it deactivates it.
        int total = folder.transform.childCount;
        for (int i = 0; i < total; i++)
        {
            Transform trans = folder.transform.GetChild(i);
            if (!trans.gameObject.activeSelf)
            {
                return trans;
            }
        }

        GameObject particle;
        // The prefab comes from Resources only when the folder has no children yet. After that it
        // is read from pool, so an ID whose first load failed keeps getting null.
        if (total > 0)
        {
            pool.TryGetValue(parID, out particle);
        }
        else
        {
            particle = (GameObject)Resources.Load("Particles/" + folder.name);
            if (!pool.ContainsKey(parID))
                pool.Add(parID, particle);
        }


        if (particle != null)
        {
            GameObject copy = (GameObject)Instantiate(particle);
            // The copy takes the folder's name and gets an FXMotion component, which LoadParticle
            // then reads. The copy is returned in whatever active state the prefab has.
            copy.name = folder.name;
            copy.transform.parent = folder.transform;
            copy.transform.localPosition = Vector3.zero;
            copy.AddComponent<FXMotion>();






            return copy.transform;
        }
        else
        {
            return null;
        }
    }
    public void Clear()
    {

        int total = transform.childCount;
        for (int i = 0; i < total; i++)
        {
            // Always destroys child 0, because DestroyImmediate detaches it at once and the next
            // child moves into index 0.
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        pool.Clear();
        // Clearing the name list makes GetParFolder create new folders instead of searching for
        // the destroyed ones.
        particleFolder.Clear();
    }
}
