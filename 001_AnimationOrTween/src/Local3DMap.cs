/*
 * Exposes a tile list through a static instance set in Start; Init replaces Tiles with a new empty
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Local3DMap : MonoBehaviour
{
    public static Local3DMap Inst;
    [HideInInspector]
    public List<HexCell> Tiles;

    private void Start()
    {
        Inst = this;
    }

    private void Update()
    {

    }

    public void Init(ushort MapID)
    {
        Tiles = new List<HexCell>();
    }
}
