/*
 * Loads every data table from JSON resources at start, then rebuilds the contents of numbered tile
 * parent objects about every half second. Start calls LoadTableFromResources, which passes each
 * table's text to DataTableManager. Update counts elapsed time and, once it reaches 0.5 s, visits
 * each tiles parent. It empties the parent and instantiates new tile and decorator copies through
 * GetModel, using the names of the prefabs in the tiles and decoraters arrays as paths under
 * "Tile/". tiles and decoraters are read at the same index as tilesParents, so they need at least
 * as many entries.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class MapEditor : MonoBehaviour {

    public List<GameObject> aaa;
    public GameObject[] tiles;
    public GameObject[] decoraters;
    public GameObject[] tilesParents;
    /// <summary>
    /// Seconds gathered since the last rebuild; Update resets it to 0 after each rebuild.
    /// </summary>
    private float timer;
    // Use this for initialization
    void Start()
    {
        LoadTableFromResources();
    }

    private void ChagneTile(GameObject[] targets,bool IsTile)
    {


    }
    // Update is called once per frame
    void Update()
    {
        // With a deltaTime of 0.2, timer reads 0, 0.2, 0.4 and 0.6 at the start of each frame, so
        // the rebuild runs on the fourth frame.
        if (timer < 0.5f)
        {
            timer += Time.deltaTime;
        }
        else if (timer >= 0.5f)
        {
            ChagneTile(tiles, true);
            ChagneTile(tiles, false);


            for (int i = 0; i < tilesParents.Length; i++)
            {
                // These indices are never rebuilt, whatever their parent holds.
                if (i == 0 || i == 4 || i == 9 || i == 19 || i == 20 || i == 24)
                {
                    continue;
                }
                // A parent is rebuilt only when its object name is exactly its index as text, so
                // slot 7 needs an object named "7".
                if (tilesParents[i] != null && tilesParents[i].name == i.ToString())
                {

                    // Children are collected into a list before any Destroy call. Destroy takes
                    // effect at frame end, so the copies added below survive it.
                    List<GameObject> temp = new List<GameObject>();
                    GameObject targetTile = tilesParents[i];
                    int total = targetTile.transform.childCount;
                    for (int j = 0; j < total; j++)
                    {
                        temp.Add(targetTile.transform.GetChild(j).gameObject);
                    }
                    for (int j = 0; j < temp.Count; j++)
                    {
                        Destroy(temp[j].gameObject);
                    }
                    if (tiles[i])
                    {
                        GameObject obj = GetModel("Tile/" + tiles[i].name);
                        obj.transform.SetParent(targetTile.transform);
                        obj.transform.localPosition = new Vector3(0, 0, 0);

                    }
                    if (decoraters[i])
                    {
                        GameObject obj = GetModel("Tile/" + decoraters[i].name);
                        obj.transform.SetParent(tilesParents[i].transform);
                        obj.transform.localPosition = new Vector3(0, 0, 0);
                        // Local origin first puts the decorator on the parent, then its world
                        // height is pinned to 0.7 while x and z stay at the parent's.
                        obj.transform.position = new Vector3(obj.transform.position.x, 0.7f, obj.transform.position.z);
                    }

                }

            }

            timer = 0;
        }


    }
    private void LoadTableFromResources()
    {
        // Each EnumDataTables value maps through RetrieveEnum to a FileName, which is loaded from
        // "json/<FileName>". Tables whose text asset is not found are skipped with no message.
        foreach (EnumDataTables table in Enum.GetValues(typeof(EnumDataTables)))
        {
            EnumClassValue enumValue = CommonFunction.RetrieveEnum<EnumClassValue>(table);
            TextAsset tableText = Resources.Load("json/" + enumValue.FileName, typeof(TextAsset)) as TextAsset;

            if (tableText != null)
            {
                DataTableManager.Instance.LoadIntoTable(table, tableText.text);
            }
        }
    }
    /// <summary>
    /// Loads a resource by path and returns a new instance of it. On a missing path or a failed
    /// cast it prints the path and returns null.
    /// </summary>
    public GameObject GetModel(string Path)
    {
        UnityEngine.Object prefabs = Resources.Load(Path);
        if (prefabs != null)
        {
            GameObject copy = Instantiate(prefabs) as GameObject;
            if (copy != null)
            {
                return copy;
            }
            else
            {
                print("Instantiate 時出錯 " + Path);
            }
        }
        else
        {
            print("模型路徑有錯 " + Path);
        }

        return null;
    }
}
