/*
 * Builds and runs the hex-tile camp map that the player's slime walks on. InitTile reads the map's
 * CampMapData rows and lays them out nine per row, adding colliders, decorations and the slime,
 * then highlights the neighbours the slime may enter. On a mouse release, LateUpdate either
 * handles a click on the reward flyer or calls ClickTile, which acts on the clicked tile's
 * TileClass. A walk runs in MovementAnimation while LateUpdate steps the slime; ExcuBehaviourEnd
 * then applies the tile's effect and saves the position. SlimeAction, InLoad, Tiles and
 * OpenedBehaviourTiles are the shared state that gate these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// Expects one instance in the scene. Besides using this, some of its own code reaches state
/// through Inst, for example Inst.SlimeAction and Inst.RewardObj.
/// </summary>
public class LocalCampStage : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so the last LocalCampStage to wake is the one stored; nothing in this class
    /// clears it.
    /// </summary>
    public static LocalCampStage Inst;
    /// <summary>
    /// Every grid cell in row-major order, nine per row. It also holds the bare placeholders made
    /// for TileClass 12, so the index computed in ClickTile lands on the right cell. InitTile
    /// rebuilds it and LocalMapRelease replaces it with an empty list.
    /// </summary>
    private List<HexCellLocal> Tiles;
    /// <summary>
    /// Cells per row. InitTile uses it to split camps into rows, and ClickTile uses it to turn hex
    /// coordinates back into a Tiles index; both must agree or clicks resolve to the wrong tile.
    /// </summary>
    private const int RowTileCount = 9;
    public CharacterSlimeUnit SlimeUint;
    /// <summary>
    /// Tiles whose move mask is shown right now. ClickTile ignores any tile not in this list, so it
    /// is the set of cells the player can act on; FrameControl refills it after every walk.
    /// </summary>
    private List<HexCellLocal> OpenedBehaviourTiles;
    /// <summary>
    /// Set true at the end of InitTile; nothing in this class sets it back to false.
    /// </summary>
    public bool IsCampInitComplete;
    /// <summary>
    /// Holds the slime's cell from just before the latest MovementAnimation began.
    /// </summary>
    private HexCellLocal PreTile;
    /// <summary>
    /// Last tile passed to ClickTile, whatever its class. LateUpdate stops handling clicks while
    /// the mission dialogue is open, so this still points at the dialogue tile when
    /// MissioniYesClick reads it.
    /// </summary>
    private HexCellLocal ClickHexCell;
    /// <summary>
    /// Reward flyer currently shown, or null. While it is set, CheckRewardFlyAppearStart spawns no
    /// second flyer and only resets the counters, and LateUpdate tests clicks against RewardPlane.
    /// </summary>
    public GameObject RewardObj;
    /// <summary>
    /// Battles needed before a flyer may appear, compared with saveData.AdBattleCount; this class
    /// only resets that counter and never adds to it.
    /// </summary>
    private const byte REWARDFLY_APPEAR_BATTLECOUNTE = 10;
    /// <summary>
    /// Moves needed before a flyer may appear; ExcuBehaviourEnd adds one to saveData.AdMoveCount
    /// after each finished walk.
    /// </summary>
    private const byte REWARDFLY_APPEAR_MOVECOUNTE = 100;
    /// <summary>
    /// Seconds the flyer stays before RewardFlyReleaseFunc plays its exit clip.
    /// </summary>
    private float RewardOutTime = 30.0f;
    /// <summary>
    /// Drawn as 0 to 3 when a flyer spawns. It chooses the flyer's monster model, the two tip
    /// strings shown when it is clicked and the reward given after the ad.
    /// </summary>
    private int RewardType;
    /// <summary>
    /// Mission offered by the last Dialogue tile clicked; MissioniYesClick records it and
    /// MissioniNoClick drops it.
    /// </summary>
    private MissionData TakeMission;
    /// <summary>
    /// Tiles of TileClass 6 or 10. LateUpdate passes each one to BornEnemys every frame, so a
    /// defeated level can repopulate once its cooldown ends.
    /// </summary>
    private List<HexCellLocal> LevelTiles = new List<HexCellLocal>();
    /// <summary>
    /// Input gate: ClickTile acts only at none, and Move refuses while moveing.
    /// </summary>
    public enumSlimeAction SlimeAction = enumSlimeAction.none;
    /// <summary>
    /// True while a boss-info, mail or new-mail request waits for its callback. ClickTile and
    /// CheckPostState send nothing new until a callback clears it.
    /// </summary>
    private bool InLoad;

    /// <summary>
    /// Only none and moveing are assigned in this class.
    /// </summary>
    public enum enumSlimeAction
    {
        none,
        moveing,
        talking,
        fighting
    };

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// StartCoroutine runs InitTile at once up to its first yield, which sits inside the row loop.
    /// So the lists are rebuilt and the slime tile is chosen before the resets below run, and the
    /// tiles then appear one row per frame.
    /// </summary>
    public void Init(ushort localMapID)
    {
        StartCoroutine(InitTile(localMapID));
        TakeMission = null;
        ClickHexCell = null;
        SlimeAction = enumSlimeAction.none;
        GameMain.Inst.BattleType = EnumState.enumBattleType.Normal;
    }

    /// <summary>
    /// Runs 0.3 s after InitTile finishes, scheduled through CorutineInstance. It may spawn a
    /// reward flyer, then asks DBControlManager to check the server, passing CheckPostState as the
    /// callback that refreshes the mailbox.
    /// </summary>
    void WaitForInit()
    {
        CheckRewardFlyAppearStart();
        DBControlManager.Inst.CheckServerConnect(CheckPostState, false);
    }

    /// <summary>
    /// Rebuilds the whole map for localMapID. It first picks the slime's tile ID, then walks camps
    /// nine rows at a time, one grid row per frame, creating tile objects, colliders, decorations
    /// and the slime. At the end it points the camera at the slime and highlights its reachable
    /// neighbours.
    /// </summary>
    public IEnumerator InitTile(ushort localMapID)
    {
        Tiles = new List<HexCellLocal>();
        LevelTiles = new List<HexCellLocal>();
        OpenedBehaviourTiles = new List<HexCellLocal>();

        // 0 means no tile chosen yet. Each branch below falls back to the ID at index 22 of camps
        // when the remembered tile is not on this map.
        uint SlimeTileID = 0;
        List<CampMapData> camps = DataTableManager.GetLocalMapTiles(localMapID);

        // In town the slime's tile comes from GameMain.SlimePlaceTileInTown, elsewhere from the
        // saved LocalCampTileID. Either value is used only if a row with that ID exists in camps.
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            for (int i = 0; i < camps.Count; ++i)
            {
                if (camps[i].ID == GameMain.Inst.SlimePlaceTileInTown)
                {
                    SlimeTileID = GameMain.Inst.SlimePlaceTileInTown;
                    break;
                }
            }
            if (SlimeTileID == 0)
            {
                // The loop only matches i == 22, so this takes the ID of camps[22]; with 22 or
                // fewer rows SlimeTileID stays 0.
                for (int i = 0; i < camps.Count; ++i)
                {
                    if (i == 22)
                    {
                        SlimeTileID = camps[i].ID;
                        break;
                    }
                }
            }
        }
        else
        {
            // A saved ID of 0 means no tile is recorded for this map, so the fallback is used
            // directly. ExcuBehaviourEnd writes 0 when a teleport leaves the stage.
            if (GameMain.saveData.LocalCampTileID == 0)
            {
                for (int i = 0; i < camps.Count; ++i)
                {
                    if (i == 22)
                    {
                        SlimeTileID = camps[i].ID;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < camps.Count; ++i)
                {
                    if (camps[i].ID == GameMain.saveData.LocalCampTileID)
                    {
                        SlimeTileID = GameMain.saveData.LocalCampTileID;
                        break;
                    }
                }
                if (SlimeTileID == 0)
                {
                    for (int i = 0; i < camps.Count; ++i)
                    {
                        if (i == 22)
                        {
                            SlimeTileID = camps[i].ID;
                            break;
                        }
                    }
                }
            }
        }
        // Integer division, so rows past the last full group of nine are not built. For example,
        // 85 rows give zCount 9 and 81 tiles, leaving 4 rows unused.
        int zCount = camps.Count / RowTileCount;
        int TileCounter = 0;
        // Tiles are offset by this object's x only; z starts at 0 and y is fixed at 0, which the
        // slime's 0.7 and 1.4 heights assume.
        float OriginPos = transform.position.x;
        for (int z = 0; z < zCount; z++)
        {
            // One yield per row spreads object creation over frames. IsCampInitComplete stays
            // false until every row is built.
            yield return null;
            for (int x = 0; x < RowTileCount; x++)
            {
                Vector3 position;
                // Odd rows shift by half a cell: z * 0.5f - z / 2 (integer division) is 0 for even
                // z and 0.5 for odd z. For z = 3 that is 1.5 - 1 = 0.5, so column 2 sits at 2.5
                // cell widths, one width being innerRadius * 2.
                position.x = (x + z * 0.5f - z / 2) * (HexMetrics.innerRadius * 2f) + OriginPos;
                position.y = 0;
                // Rows are 1.5 outer radii apart, so neighbouring rows interlock.
                position.z = z * (HexMetrics.outerRadius * 1.5f);

                CampMapData tiledata = camps[TileCounter];

                //創建地圖物件
                GameObject TileObj = null;
                // TileClass 12 cells get no model or collider. A bare HexCellLocal without data is
                // still added, so Tiles keeps one entry per grid cell. TileCounter advances in
                // this branch and at the end of the other one.
                if (tiledata.TileClass==12)
                {
                    HexCellLocal HexData = new HexCellLocal();
                    Tiles.Add(HexData);

                    TileCounter++;
                }
                else
                {
                    // The tile model comes from ParmA. An empty ParmA, or a name for which
                    // GetModel returns null, falls back to ground_012.
                    if (!string.IsNullOrEmpty(tiledata.ParmA))
                    {
                        TileObj = GameMain.Inst.GetModel("Tile", tiledata.ParmA);
                        if (TileObj == null)
                        {
                            TileObj = GameMain.Inst.GetModel("Tile", "ground_012");
                        }
                    }
                    else
                    {
                        TileObj = GameMain.Inst.GetModel("Tile", "ground_012");
                    }

                    // The HexCellLocal component is added to the tile model itself, so
                    // HexData.transform is the tile's transform.
                    HexCellLocal HexData = TileObj.AddComponent<HexCellLocal>();

                    // Each tile gets a random yaw in 60° steps. Decorations below subtract this
                    // RotAngle from their own yaw; RotAngle 120 gives a monster yaw of 180 - 120 =
                    // 60.
                    int[] ROT_ANGLE = new int[] { 0, 60, 120, 180, 240, 300 };
                    int RandomIndex = Random.Range(0, ROT_ANGLE.Length);
                    int RotAngle = ROT_ANGLE[RandomIndex];
                    HexData.transform.rotation = Quaternion.Euler(HexData.transform.eulerAngles.x, RotAngle, 0);

                    // Ready, SlimeShelterC1 and TileSlot tiles get no MeshCollider here.
                    if(tiledata.TileClass==(int)EnumState.enumTileClass.Ready|| tiledata.TileClass == (int)EnumState.enumTileClass.SlimeShelterC1|| tiledata.TileClass == (int)EnumState.enumTileClass.TileSlot)
                    {
                    }
                    else if (tiledata.TileClass == (int)EnumState.enumTileClass.Tall)
                    {
                        // The collider goes on the first MeshRenderer child, else the first
                        // SkinnedMeshRenderer child, else the tile root. Tall tiles use GameMain's
                        // tall collision mesh, the rest the normal one; both are convex, and the
                        // click raycast in LateUpdate can hit them.
                        GameObject Meshhost;
                        if (TileObj.GetComponentInChildren<MeshRenderer>() != null)
                        {
                            Meshhost = TileObj.GetComponentInChildren<MeshRenderer>().gameObject;
                        }
                        else if (TileObj.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                        {
                            Meshhost = TileObj.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
                        }
                        else
                        {
                            Meshhost = TileObj.gameObject;
                        }
                        MeshCollider meshcollider = Meshhost.AddComponent<MeshCollider>();
                        meshcollider.sharedMesh = GameMain.Inst.TileTallMesh;
                        meshcollider.convex = true;
                    }
                    else
                    {
                        GameObject Meshhost;
                        if (TileObj.GetComponentInChildren<MeshRenderer>() != null)
                        {
                            Meshhost = TileObj.GetComponentInChildren<MeshRenderer>().gameObject;
                        }
                        else if (TileObj.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                        {
                            Meshhost = TileObj.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
                        }
                        else
                        {
                            Meshhost = TileObj.gameObject;
                        }
                        MeshCollider meshcollider = Meshhost.AddComponent<MeshCollider>();
                        meshcollider.sharedMesh = GameMain.Inst.TileNormalMesh;
                        meshcollider.convex = true;
                    }

                    // Init receives the row data before anything reads HexData.CData; the level
                    // branch below reads HexData.CData.ID.
                    HexData.Init(tiledata);

                    Tiles.Add(HexData);

                    // Each tile object is named after its map ID; ExcuBehaviourEnd compares these
                    // names for the tutorial trigger.
                    HexData.name = tiledata.ID.ToString();
                    // Tiles become children of this object, which is why DestoryMap removes them;
                    // the world position is assigned after parenting.
                    HexData.transform.SetParent(transform, false);
                    HexData.transform.position = position;
                    // Offset column and row become hex coordinates, which ClickTile later turns
                    // back into an index.
                    HexData.coordinates = HexCoordinates.FromOffsetCoordinates(x, z);

                    // The slime's tile gets the slime instead of a decoration, except that
                    // TileClass 3 still gets its ParmB model.
                    if (tiledata.ID == SlimeTileID)
                    {
                        //創建地圖 Slime
                        float SlimeTYoffset = 0;
                        // Slime height above the tile is 1.4 on classes 1 and 11 and 0.7
                        // elsewhere; MovementAnimation uses 1.4 only for class 1.
                        if (tiledata.TileClass == 1 || tiledata.TileClass == 11)
                        {
                            SlimeTYoffset = 1.4f;
                        }
                        else
                        {
                            SlimeTYoffset = 0.7f;
                        }

                        if (tiledata.TileClass == 3)
                        {
                            GameObject WaterObj = GameMain.Inst.GetModel("Tile", tiledata.ParmB);
                            if (WaterObj == null)
                            {
                                WaterObj = GameMain.Inst.GetModel("Tile", "ground_012");
                            }
                            HexData.SetDecorate(WaterObj);
                        }

                        // Reached only when a row matches SlimeTileID; if none does, SlimeUint is
                        // not replaced here.
                        GameObject SlimeModel = GameMain.Inst.toolGetSlimeFromData();

                        SlimeUint = SlimeModel.AddComponent<CharacterSlimeUnit>();
                        // Cell is the slime's current tile; HilightMoveHole, BornEnemys and
                        // ExcuBehaviourEnd read it.
                        SlimeUint.Cell = HexData;
                        Vector3 SlimePos;
                        SlimePos = new Vector3(HexData.transform.position.x, HexData.transform.position.y + SlimeTYoffset, HexData.transform.position.z);
                        SlimeUint.transform.position = SlimePos;
                    }
                    else
                    {
                        //創建地圖裝飾物
                        GameObject DecorateObj = null;
                        // A non-empty ParmB names a fixed decoration model and takes the place of
                        // any class-specific decoration below.
                        if (!string.IsNullOrEmpty(tiledata.ParmB))
                        {
                            DecorateObj = GameMain.Inst.GetModel("Tile", tiledata.ParmB);
                            if (DecorateObj == null)
                            {
                                DecorateObj = GameMain.Inst.GetModel("Tile", "ground_012");
                            }
                        }
                        else //關卡類裝飾
                        {
                            // Chests and glow tiles are skipped once their ID is in
                            // TreasureTakeRecord, so collected ones do not come back on reload.
                            if (tiledata.TileClass == 7)//金色寶箱
                            {
                                if (!GameMain.saveData.TreasureTakeRecord.Contains(tiledata.ID))
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Objects", "Treasure");
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Tile", "ground_012");
                                    }
                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);
                                }
                            }
                            else if (tiledata.TileClass == 14)//發光地格
                            {
                                if (!GameMain.saveData.TreasureTakeRecord.Contains(tiledata.ID))
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Particles", "GlowChance");
                                }
                            }
                            else if(tiledata.TileClass == 8)//一般 NPC
                            {
                                // The NPC stays only while its mission, ParmD, is neither taken
                                // nor completed. Missing MonsterData leaves the cell bare.
                                if(!GameMain.saveData.MissionActionRecord.Contains((ushort)tiledata.ParmD) && !GameMain.saveData.MissionCompleteRecord.Contains((ushort)tiledata.ParmD))
                                {
                                    MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                    if (MonsterTableData != null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                        if (DecorateObj == null)
                                        {
                                            DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                        }

                                        // A non-zero ParmE is a string-table ID for the monster's
                                        // own speech line.
                                        if (tiledata.ParmE != 0)
                                        {
                                            MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                            MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                        }
                                            NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                            NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Mission);

                                        DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);
                                    }
                                }
                            }
                            else if (tiledata.TileClass == 15) //傳送地格
                            {
                                // The teleport shows only when the newest stage is this map and
                                // has been completed; ExcuBehaviourEnd applies the same test
                                // before changing stage.
                                if (GameMain.saveData.NewestStageID == tiledata.LocalMapID && GameMain.saveData.CompleteNewestStageID == tiledata.LocalMapID)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Objects", "Teleport");
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Tile", "ground_012");
                                    }
                                }
                            }
                            else if (tiledata.TileClass == 19)
                            {
                                // TileClass 19 shows the teleport model with no condition.
                                DecorateObj = GameMain.Inst.GetModel("Models/Objects", "Teleport");
                                if (DecorateObj == null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Tile", "ground_012");
                                }
                            }
                            else if (tiledata.TileClass == 13) //隨機戰鬥NPC
                            {
                                // Chance NPCs are hidden once their ID is in ChanceTakeRecord;
                                // this class does not add to that list.
                                if (!GameMain.saveData.ChanceTakeRecord.Contains(tiledata.ID))
                                {
                                    MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                    DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }

                                    if (tiledata.ParmE != 0)
                                    {
                                        MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                        MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                    }

                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);
                                }
                            }
                            else if (tiledata.TileClass == 16 || tiledata.TileClass == 17 || tiledata.TileClass == 20 || tiledata.TileClass == 21) // NPC 接口
                            {
                                // These four classes show their monster whenever its MonsterData
                                // exists; the class only decides which hint icon type is attached.
                                MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                if (MonsterTableData != null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }
                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);

                                    if (tiledata.ParmE != 0)
                                    {
                                        MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                        MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                    }

                                    if (tiledata.TileClass == 16)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.AbilityTeach);
                                    }
                                    else if (tiledata.TileClass == 17)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.TalentTeach);
                                    }
                                    else if (tiledata.TileClass == 20)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.EmergencyMis);
                                    }
                                    else if (tiledata.TileClass == 21)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.WorldBoss);
                                    }
                                }
                            }
                            else if (tiledata.TileClass == 18) //隱藏地圖入口
                            {
                                // The secret-store NPC appears only while UI026_SecretStoreList
                                // reports the store open. ClickTile checks that flag and the
                                // decoration again before opening the store.
                                if(UI026_SecretStoreList.Inst.SecretStoreCheckInOpenTime())
                                {
                                    MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                    if (MonsterTableData != null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                        if (DecorateObj == null)
                                        {
                                            DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                        }
                                        DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);

                                        if (tiledata.ParmE != 0)
                                        {
                                            MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                            MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                        }

                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.SecretStore);
                                    }
                                }
                            }
                            else if (tiledata.TileClass == 22 || tiledata.TileClass == 24)
                            {
                                MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                if (MonsterTableData != null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }
                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);

                                    if (tiledata.ParmE != 0)
                                    {
                                        MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                        MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                    }
                                }
                            }
                            else if (tiledata.TileClass == 23)
                            {
                                // The WishPool model is shown whenever MonsterData for ParmC
                                // exists, though that data is not used further. The effect follows
                                // WishPoolItemWishCounter in steps of two (0–1, 2–3, 4–5, 6–7,
                                // 8–9), with a sixth effect for 10 and up or a negative count; a
                                // counter of 5 picks the third.
                                MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                if (MonsterTableData != null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Objects", "WishPool");
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }
                                    // Class 23 faces 135 - RotAngle, while class 25 uses 225 -
                                    // RotAngle.
                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 135 - RotAngle, 0f);

                                    FXMotion newFXMotion;
                                    if (GameMain.saveData.WishPoolItemWishCounter >= 0 && GameMain.saveData.WishPoolItemWishCounter < 2)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9829);
                                    }
                                    else if (GameMain.saveData.WishPoolItemWishCounter >= 2 && GameMain.saveData.WishPoolItemWishCounter < 4)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9830);
                                    }
                                    else if (GameMain.saveData.WishPoolItemWishCounter >= 4 && GameMain.saveData.WishPoolItemWishCounter < 6)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9831);
                                    }
                                    else if (GameMain.saveData.WishPoolItemWishCounter >= 6 && GameMain.saveData.WishPoolItemWishCounter < 8)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9832);
                                    }
                                    else if (GameMain.saveData.WishPoolItemWishCounter >= 8 && GameMain.saveData.WishPoolItemWishCounter < 10)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9833);
                                    }
                                    else
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9834);
                                    }
                                    // Parented to the pool model, so the effect moves with it.
                                    newFXMotion.transform.parent = DecorateObj.transform;
                                }
                            }
                            else if (tiledata.TileClass == 25)
                            {
                                // Same as class 23, except the effect follows
                                // WishPoolNSkillWishCounter.
                                MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                if (MonsterTableData != null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Objects", "WishPool");
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }
                                   DecorateObj.transform.rotation = Quaternion.Euler(0f, 225 - RotAngle, 0f);

                                    FXMotion newFXMotion;
                                    if (GameMain.saveData.WishPoolNSkillWishCounter >= 0 && GameMain.saveData.WishPoolNSkillWishCounter < 2)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9829);
                                    }
                                    else if (GameMain.saveData.WishPoolNSkillWishCounter >= 2 && GameMain.saveData.WishPoolNSkillWishCounter < 4)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9830);
                                    }
                                    else if (GameMain.saveData.WishPoolNSkillWishCounter >= 4 && GameMain.saveData.WishPoolNSkillWishCounter < 6)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9831);
                                    }
                                    else if (GameMain.saveData.WishPoolNSkillWishCounter >= 6 && GameMain.saveData.WishPoolNSkillWishCounter < 8)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9832);
                                    }
                                    else if (GameMain.saveData.WishPoolNSkillWishCounter >= 8 && GameMain.saveData.WishPoolNSkillWishCounter < 10)
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9833);
                                    }
                                    else
                                    {
                                        newFXMotion = ParticlePool.Inst.LoadParticle(9834);
                                    }
                                    newFXMotion.transform.parent = DecorateObj.transform;
                                }
                            }
                            else if (tiledata.TileClass == 26)
                            {
                                // The mailbox starts as the empty model. CheckNewMailComplete
                                // swaps it for the full model when the server reports new mail.
                                DecorateObj = GameMain.Inst.GetModel("Models/Objects", "mailboxPrefab");
                                DecorateObj.transform.rotation = Quaternion.Euler(0f, 90 - RotAngle, 0f);
                            }
                            else if (tiledata.TileClass == 6 || tiledata.TileClass == 10)
                            {
                                // Every class 6 or 10 tile is tracked for respawn, defeated or
                                // not. Its monster is shown only while the level is not in
                                // GeneralLevelWinID.
                                LevelTiles.Add(HexData);
                                if (!GameMain.saveData.GeneralLevelWinID.Contains(HexData.CData.ID))
                                {
                                    MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                    if (MonsterTableData != null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                        if (DecorateObj == null)
                                        {
                                            DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                        }

                                        if (tiledata.ParmE != 0)
                                        {
                                            MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                            MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                        }
                                        if (tiledata.TileClass == 9)
                                        {
                                            NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                            NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Store);
                                        }
                                        else if (tiledata.TileClass == 10)
                                        {
                                            NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                            NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Boss);
                                        }

                                        // The label is "LV." followed by the Difficult value of
                                        // the camp data whose ID is ParmD.
                                        NPCUnderTip NPCUnderTipComp = DecorateObj.AddComponent<NPCUnderTip>();
                                        NPCUnderTipComp.Init("LV." + DataTableManager.GetCampData(tiledata.ParmD).Difficult);

                                        DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);
                                    }
                                }
                            }
                            else if (tiledata.ParmC != 0)
                            {
                                // Any other class with a monster ID in ParmC gets that monster;
                                // Store and MapBOSS tiles also get a hint icon.
                                MonsterData MonsterTableData = DataTableManager.GetMonsterData(tiledata.ParmC);
                                if (MonsterTableData != null)
                                {
                                    DecorateObj = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                                    if (DecorateObj == null)
                                    {
                                        DecorateObj = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                    }

                                    if (tiledata.ParmE != 0)
                                    {
                                        MonsterTalkSelf MonsterTalk = DecorateObj.AddComponent<MonsterTalkSelf>();
                                        MonsterTalk.Init(DataTableManager.GetTableString(tiledata.ParmE));
                                    }
                                    if (tiledata.TileClass == (int)EnumState.enumTileClass.Store)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Store);
                                    }
                                    else if (tiledata.TileClass == (int)EnumState.enumTileClass.MapBOSS)
                                    {
                                        NPCTipHint NPCTipHintComp = DecorateObj.AddComponent<NPCTipHint>();
                                        NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Boss);
                                    }

                                    DecorateObj.transform.rotation = Quaternion.Euler(0f, 180 - RotAngle, 0f);
                                }
                            }
                        }

                        // Null here means the class had nothing to show or its condition hid it,
                        // and the tile stays bare.
                        if (DecorateObj != null)
                        {
                            HexData.SetDecorate(DecorateObj);
                        }
                    }
                    TileCounter++;
                }
            }
        }

        //重新定位攝影機
        InitCarema();

        //Display Can move tile
        HilightMoveHole();

        // Marks the map ready, then schedules WaitForInit after 0.3 s.
        IsCampInitComplete = true;
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.3f, WaitForInit);
    }

    /// <summary>
    /// Points the local-map camera's SmoothFollow at the slime. Without a slime it only prints a
    /// message, and the camera keeps its previous target.
    /// </summary>
    private void InitCarema()
    {
        if (SlimeUint != null && SlimeUint.transform)
        {
            GameMain.Inst.toolGet3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera).GetComponent<SmoothFollow>().SetTarget(SlimeUint.transform);
        }
        else
        {
            print("The slime target is null");
        }
    }

    /// <summary>
    /// Drops the lists and the reward flyer but does not destroy tile objects; DestoryMap does
    /// that. The forced garbage collection runs on this frame.
    /// </summary>
    public void LocalMapRelease()
    {
        Tiles = new List<HexCellLocal>();
        LevelTiles = new List<HexCellLocal>();
        OpenedBehaviourTiles = new List<HexCellLocal>();
        CurrentMoveHoles = new List<HexCellLocal>();
        if (RewardObj != null)
        {
            Destroy(RewardObj.gameObject);
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Turns a world hit point into a tile and acts on it. The point goes into this object's local
    /// space, then to hex coordinates, then to the index X + Z * 9 + Z / 2. For X 3 and Z 2 that is
    /// 3 + 18 + 1 = 22, the fifth cell of the third row. The tile is stored in ClickHexCell even if
    /// nothing else happens.
    /// </summary>
    public void ClickTile(Vector3 position)
    {
        position = transform.InverseTransformPoint(position);
        HexCoordinates coordinates = HexCoordinates.FromPosition(position);

        int h = coordinates.X + coordinates.Z * RowTileCount + coordinates.Z / 2;
        HexCellLocal Hex = Tiles[h];
        ClickHexCell = Hex;

        // Only an idle slime and a currently highlighted neighbour get past this check; clicks on
        // other tiles do nothing.
        if (SlimeAction == enumSlimeAction.none && OpenedBehaviourTiles.Contains(Hex))
        {
            // Plain walkable classes: the path is just the clicked neighbour.
            if (Hex.CData.TileClass == 0 || Hex.CData.TileClass == 1 || Hex.CData.TileClass == 4 || Hex.CData.TileClass == 5 || Hex.CData.TileClass == 7 || Hex.CData.TileClass == 3)
            {
                List<HexCellLocal> path = new List<HexCellLocal>();
                path.Add(Hex);
                Move(Hex, path);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.GeneralLevel)
            {
                // CheckGeneralLevelIsColddown is true while a won level is still cooling down,
                // when its monster is gone, so the slime just walks there. Otherwise the raid
                // dialog opens for the fight.
                if (CheckGeneralLevelIsColddown(Hex.CData.ID))
                {
                    List<HexCellLocal> path = new List<HexCellLocal>();
                    path.Add(Hex);
                    Move(Hex, path);
                }
                else
                {
                    UI014_LocalCamp.Inst.OpenRaids(Hex.CData, EnumState.enumBattleType.Normal);
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.MapBOSS)
            {
                if (CheckGeneralLevelIsColddown(Hex.CData.ID))
                {
                    List<HexCellLocal> path = new List<HexCellLocal>();
                    path.Add(Hex);
                    Move(Hex, path);
                }
                else
                {
                    UI014_LocalCamp.Inst.OpenRaids(Hex.CData, EnumState.enumBattleType.NormalBoss);
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Store)
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

                // A store tile's ParmD is its store table ID.
                StoreData data = DataTableManager.GetStoreData(Hex.CData.ParmD);
                UI000_Common.Inst.OpenMapStore(data);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Normal24)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing){return;}

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

                // The camp UI is released and the alpha mask starts; OpenWishItemNPCFinish shows
                // the wish-pool UI from the mask's callback.
                UI014_LocalCamp.Inst.ReleaseAll();
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, OpenWishItemNPCFinish);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Normal26)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing) { return; }

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

                UI014_LocalCamp.Inst.ReleaseAll();
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, OpenWishNSkillNPCFinish);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Teleport)
            {
                List<HexCellLocal> path = new List<HexCellLocal>();
                path.Add(Hex);
                Move(Hex, path);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Dialogue)
            {
                // A mission already taken or finished makes the tile walkable. Otherwise
                // TakeMission is set before the dialog opens, so the Yes callback can record it.
                if(GameMain.saveData.MissionActionRecord.Contains((ushort)Hex.CData.ParmD) || GameMain.saveData.MissionCompleteRecord.Contains((ushort)Hex.CData.ParmD))
                {
                    List<HexCellLocal> path = new List<HexCellLocal>();
                    path.Add(Hex);
                    Move(Hex, path);
                }
                else
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click01");

                    MissionData DataTa = DataTableManager.GetMissionData(Hex.CData.ParmD);
                    TakeMission = DataTa;

                    UI000_Common.Inst.OpenMissionStart(DataTa, MissioniYesClick, MissioniNoClick, false); 
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.ChanceNPC)
            {
                List<HexCellLocal> path = new List<HexCellLocal>();
                path.Add(Hex);
                Move(Hex, path);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.GlowTile)
            {
                List<HexCellLocal> path = new List<HexCellLocal>();
                path.Add(Hex);
                Move(Hex, path);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.AbilityTeach)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing) { return; }

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

                UI014_LocalCamp.Inst.ReleaseAll();
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, null);
                GameMain.Inst.ShowUI(UIMember.UI023_AbilitySelectHero);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.TalentTeach)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing) { return; }

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                UI014_LocalCamp.Inst.ReleaseAll();
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, OpenTalentFinish);
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.SecretStoreEnter)
            {
                // The store opens only in its open time and while the tile still has its
                // decoration. After SetSecretStoreDecorateDisable hides it, the tile is walked
                // onto instead.
                if (UI026_SecretStoreList.Inst.SecretStoreCheckInOpenTime() && Hex.GetDecorate()!=null)
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    UI026_SecretStoreList.Inst.Open();
                }
                else
                {
                    List<HexCellLocal> path = new List<HexCellLocal>();
                    path.Add(Hex);
                    Move(Hex, path);
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.EmergencyMission)
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                UI027_UrgentMissionList.Inst.Open();
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Boss)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing) { return; }

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                // With an empty Inherit_Pwd, server features are refused and a string-table
                // message is shown instead.
                if (GameMain.saveData.Inherit_Pwd == string.Empty)
                {
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50434), null);
                }
                else
                {
                    // InLoad stops a second click from sending a duplicate request;
                    // GetBossInfoComplete and GetBossInfoFault clear it.
                    if (!InLoad)
                    {
                        InLoad = true;
                        DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, GetBossInfoComplete, GetBossInfoFault);
                    }
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Post)
            {
                if (Inst.SlimeAction == enumSlimeAction.moveing) { return; }

                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                if (GameMain.saveData.Inherit_Pwd == string.Empty)
                {
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50434), null);
                }
                else
                {
                    if (!InLoad)
                    {
                        InLoad = true;
                        // GetMailComplete or GetMailFault clears InLoad.
                        DBControlManager.Inst.GetMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, GetMailComplete, GetMailFault);
                    }
                }
            }
            else if (Hex.CData.TileClass == (int)EnumState.enumTileClass.Teleport2)
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

                UI022_TeleportList.Inst.Open();
            }
        }
    }

    /// <summary>
    /// On boss-info success it switches to the login UI, then opens the world-boss page with the
    /// server string inside the mask callback. InLoad stays true until that callback runs.
    /// </summary>
    public void GetBossInfoComplete(string value)
    {
        UI014_LocalCamp.Inst.ReleaseAll();
        GameMain.Inst.ShowUI(UIMember.UI001_Login);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
        {
            UI032_WorldBossMainPage.Inst.Open(value);
            InLoad = false;
        });
    }

    private void GetBossInfoFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Asks for new mail only when the server is connected and no other request is pending;
    /// otherwise the mailbox keeps its current model.
    /// </summary>
    public void CheckPostState()
    {
        if (DBControlManager.Inst.IsServerConnected && !InLoad)
        {
            InLoad = true;
            DBControlManager.Inst.CheckNewMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, CheckNewMailComplete, CheckNewMailFault);
        }
    }

    /// <summary>
    /// On new mail, the first Post tile's decoration is swapped for the full mailbox model, and the
    /// loop stops at that tile.
    /// </summary>
    public void CheckNewMailComplete(string value)
    {
        InLoad = false;
        for (int i = 0; i < Tiles.Count; i++)
        {
            // Placeholder cells from TileClass 12 never got data, so the CData check skips them.
            if (Tiles[i] != null && Tiles[i].CData != null && Tiles[i].CData.TileClass == (int)EnumState.enumTileClass.Post)
            {
                GameObject MailObj = GameMain.Inst.GetModel("Models/Objects", "mailfullPrefab");

                Tiles[i].DeleteDecorate();
                Tiles[i].SetDecorate(MailObj);

                MailObj.transform.rotation = Quaternion.Euler(0f, 90 - (Tiles[i].transform.rotation.y), 0f);
                break;
            }
        }
    }

    /// <summary>
    /// On failure the first Post tile gets the empty mailbox model back.
    /// </summary>
    private void CheckNewMailFault(enumErrorCode value)
    {
        InLoad = false;
        for (int i = 0; i < Tiles.Count; i++)
        {
            if (Tiles[i] != null && Tiles[i].CData != null)
            {
                if (Tiles[i].CData.TileClass == (int)EnumState.enumTileClass.Post)
                {
                    GameObject MailObj = GameMain.Inst.GetModel("Models/Objects", "mailboxPrefab");

                    Tiles[i].DeleteDecorate();
                    Tiles[i].SetDecorate(MailObj);

                    MailObj.transform.rotation = Quaternion.Euler(0f, 90 - (Tiles[i].transform.rotation.y), 0f);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// On success the raw server string goes straight to UI042_MailList.
    /// </summary>
    public void GetMailComplete(string value)
    {
        InLoad = false;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI042_MailList.Inst.Open(value);
    }

    private void GetMailFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Alpha-mask callback for TalentTeach clicks; it sets UI017_Talent.FromEatMainOrLocalMap to 2
    /// before showing the talent UI.
    /// </summary>
    void OpenTalentFinish()
    {
        UI017_Talent.Inst.FromEatMainOrLocalMap = 2;
        GameMain.Inst.ShowUI(UIMember.UI017_Talent);
    }

    void OpenIllustraterFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI043_Illustrated);
    }

    /// <summary>
    /// Alpha-mask callback for Normal24 clicks.
    /// </summary>
    void OpenWishItemNPCFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI038_ItemWishPool);
    }

    /// <summary>
    /// Alpha-mask callback for Normal26 clicks.
    /// </summary>
    void OpenWishNSkillNPCFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI039_NSkillWishPool);
    }

    /// <summary>
    /// GeneralLevelColdDownTime runs parallel to GeneralLevelWinID: a won camp's cooldown sits at
    /// the same index. Values are DateTime tick deadlines at 10,000,000 per second, so the result
    /// is true while the deadline lies ahead; one set 600,000,000 ticks ahead stays true for 60 s.
    /// A camp not in the win list returns false.
    /// </summary>
    private bool CheckGeneralLevelIsColddown(uint CampID)
    {
        if (GameMain.saveData.GeneralLevelWinID.Contains(CampID))
        {
            long Cooldowntime = GameMain.saveData.GeneralLevelColdDownTime[GameMain.saveData.GeneralLevelWinID.IndexOf(CampID)];

            if (Cooldowntime - System.DateTime.Now.Ticks > 0)
            {
                return true;
            }
            else{return false;}
        }
        else{return false;}
    }

    /// <summary>
    /// Respawns a won level's monster once its cooldown has ended, unless the slime stands on that
    /// tile. The camp is removed from both parallel save lists, which also stops this from firing
    /// again on the next frame.
    /// </summary>
    private void BornEnemys(HexCellLocal HexData)
    {
        if (GameMain.saveData.GeneralLevelWinID.Contains(HexData.CData.ID) && !CheckGeneralLevelIsColddown(HexData.CData.ID))
        {
            if (SlimeUint != null)
            {
                if (SlimeUint.Cell != HexData)
                {
                    // RemoveAt uses the index looked up before Remove changes GeneralLevelWinID.
                    // Swapping these two lines would search for an ID that is already gone.
                    GameMain.saveData.GeneralLevelColdDownTime.RemoveAt(GameMain.saveData.GeneralLevelWinID.IndexOf(HexData.CData.ID));
                    GameMain.saveData.GeneralLevelWinID.Remove(HexData.CData.ID);

                    // If MonsterData is missing, the save lists are still cleared but nothing
                    // appears.
                    GameObject MonsterModel = null;
                    MonsterData MonsterTableData = DataTableManager.GetMonsterData(HexData.CData.ParmC);

                    if (MonsterTableData != null)
                    {
                        MonsterModel = GameMain.Inst.GetModel("Models/Monster", MonsterTableData.Model);
                        if (MonsterModel == null)
                        {
                            MonsterModel = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                        }

                        if (HexData.CData.ParmE != 0)
                        {
                            MonsterTalkSelf MonsterTalk = MonsterModel.AddComponent<MonsterTalkSelf>();
                            MonsterTalk.Init(DataTableManager.GetTableString(HexData.CData.ParmE));
                        }

                        if (HexData.CData.TileClass == 10)
                        {
                            NPCTipHint NPCTipHintComp = MonsterModel.AddComponent<NPCTipHint>();
                            NPCTipHintComp.Init(NPCTipHint.enumNPCHintType.Boss);
                        }

                        NPCUnderTip NPCUnderTipComp = MonsterModel.AddComponent<NPCUnderTip>();
                        NPCUnderTipComp.Init("LV." + DataTableManager.GetCampData(HexData.CData.ParmD).Difficult);

                        // The spawn plays the attack clip on the first Animator. It adds a
                        // TweenPosition to that object, copying from, to, duration and curve from
                        // GameMain's _MonPlaceTween.
                        MonsterModel.transform.GetComponentInChildren<Animator>().Play("attack");
                        TweenPosition Placeanimation = MonsterModel.transform.GetComponentInChildren<Animator>().gameObject.AddComponent<TweenPosition>();
                        Placeanimation.from = GameMain.Inst._MonPlaceTween.from;
                        Placeanimation.to = GameMain.Inst._MonPlaceTween.to;
                        Placeanimation.duration = GameMain.Inst._MonPlaceTween.duration;
                        Placeanimation.animationCurve = GameMain.Inst._MonPlaceTween.animationCurve;
                        Placeanimation.PlayForward();

                        // The tile's local yaw holds the random RotAngle from InitTile, so this
                        // matches the 180 - RotAngle facing used there.
                        MonsterModel.transform.rotation = Quaternion.Euler(0f, 180 - HexData.transform.localEulerAngles.y, 0f);
                    }

                    if (MonsterModel != null)
                    {
                        HexData.SetDecorate(MonsterModel);

                        // The spawn effect is looked up as 9900 offset by the monster's Attribute,
                        // and it is shown only if ParticlePool returns one.
                        ushort ParticleIndex = 9900;
                        ParticleIndex = (ushort)(ParticleIndex + MonsterTableData.Attribute);
                        FXMotion ParticleFX = ParticlePool.Inst.LoadParticle(ParticleIndex);
                        if (ParticleFX)
                        {
                            ParticleFX.transform.position = MonsterModel.transform.position;
                            ParticleFX.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Yes on the mission dialog hides the NPC on the clicked tile. For mission types 0 to 4, it
    /// appends the ID to MissionActionRecord and a progress of 0 to MissionCourseRecord, keeping
    /// both lists at the same index. Other types hide the NPC but record nothing, and TakeMission
    /// is not cleared.
    /// </summary>
    public void MissioniYesClick()
    {
        if (ClickHexCell != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click06");

            ClickHexCell.DisableDecorate();

            if (TakeMission.Type == 0)
            {
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == 1)
            {
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == 2)
            {
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type==3)
            {
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == 4)
            {
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }

            UI014_LocalCamp.Inst.ReviewUI();
        }
    }

    /// <summary>
    /// No forgets the offered mission and refreshes the camp UI; the NPC stays.
    /// </summary>
    public void MissioniNoClick()
    {
        TakeMission = null;
        UI014_LocalCamp.Inst.ReviewUI();

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
    }

    /// <summary>
    /// Hides the move mask of every tile still listed as open, where one exists.
    /// </summary>
    private void CloseTileMask()
    {
        for (int i = 0; i < OpenedBehaviourTiles.Count; i++)
        {
            if (OpenedBehaviourTiles[i].MoveTileMask)
            {
                OpenedBehaviourTiles[i].CloseMoveMask();
            }
        }
    }

    /// <summary>
    /// Replaces the clickable set. The old masks are hidden and the list cleared first; then each
    /// hole with a MoveTileMask is shown and added. A hole without a MoveTileMask is neither shown
    /// nor clickable.
    /// </summary>
    private void FrameControl(List<HexCellLocal> holes)
    {
        CloseTileMask();
        OpenedBehaviourTiles.Clear();

        for (int i = 0; i < holes.Count; i++)
        {
            if (holes[i].MoveTileMask)
            {
                holes[i].ShowMoveMask();
                OpenedBehaviourTiles.Add(holes[i]);
            }
        }
    }

    /// <summary>
    /// Neighbours of the slime's cell that it may enter, as found by the last HilightMoveHole.
    /// </summary>
    List<HexCellLocal> CurrentMoveHoles = new List<HexCellLocal>();

    /// <summary>
    /// Gets the slime's neighbours from a copy of Tiles, keeps those that IsCellTraversable accepts
    /// and drops duplicates, then hands them to FrameControl. SlimeUint and its Cell must already
    /// be set.
    /// </summary>
    public void HilightMoveHole()
    {
        CurrentMoveHoles = new List<HexCellLocal>();

        List<HexCellLocal> holes = SlimeUint.Cell.GetNeighbours(new List<HexCellLocal>(Tiles)).
            FindAll(SlimeUint.IsCellTraversable);

        for (int i = 0; i < holes.Count; i++)
        {
            if (!CurrentMoveHoles.Contains(holes[i]))
            {
                CurrentMoveHoles.Add(holes[i]);
            }
        }

        FrameControl(CurrentMoveHoles);
    }

    /// <summary>
    /// Per-step distance set by MovementAnimation and used by LateUpdate.
    /// </summary>
    float MaxMoveDis = 0f;
    /// <summary>
    /// Current cell's world x and z with the standing height; LateUpdate moves the slime toward it.
    /// </summary>
    Vector3 MoveTargetPos;
    /// <summary>
    /// Set by LateUpdate on arrival; MovementAnimation waits on it and then resets it.
    /// </summary>
    bool IsMoveGoal = false;

    /// <summary>
    /// Starts a walk along path unless the bag is full (a message is shown), path is null (an error
    /// is logged) or a walk is already running. Every call in this class passes a one-cell path.
    /// </summary>
    public virtual void Move(HexCellLocal destinationCell, List<HexCellLocal> path)
    {
        if (GameMain.Inst.CheckItemPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
            return;
        }

        if (path == null)
        {
            Debug.LogError("移動路徑是空的");
            return;
        }
        else
        {
            if (SlimeAction == enumSlimeAction.moveing)
            {
                print("Slime is moveing");
                return;
            }
            else{StartCoroutine(MovementAnimation(path));}
        }
    }

    /// <summary>
    /// Picks whether LateUpdate moves to height 1.4 or 0.7.
    /// </summary>
    bool IsOnTallGround;
    /// <summary>
    /// True while LateUpdate should step the slime toward MoveTargetPos.
    /// </summary>
    public bool IsStartMove = false;
    /// <summary>
    /// Walks the slime cell by cell: it faces each cell, sets the target and waits frame by frame
    /// for LateUpdate to report arrival. SlimeAction stays moveing from here until
    /// ExcuBehaviourEnd, which blocks ClickTile and Move.
    /// </summary>
    protected virtual IEnumerator MovementAnimation(List<HexCellLocal> path)
    {
        if (GameMain.saveData.SlimeType == 13)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/MoveFly");
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/MoveWalk");
        }
        SlimeAction = enumSlimeAction.moveing;
        SlimeUint.PlayAnim("move");

        //Item effect
        float SlimeItemAddSpeed = 1f;
        // An active item with UseClass 3 scales the walk time by 1 / ParamA; ParamA 2 halves the
        // time and so doubles the speed.
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemData UseItemData = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            if (UseItemData.UseClass == 3)
            {
                SlimeItemAddSpeed = 1f / UseItemData.ParamA;
            }
        }
        else
        {
            SlimeItemAddSpeed = 1f;
        }

        // Distance per cell, about √3. The step is that distance divided by the shortened clip
        // time, times fixedDeltaTime. A 0.9 s clip gives AniTime 0.2 s; with fixedDeltaTime 0.02,
        // MaxMoveDis is 1.732051 / 0.2 * 0.02 ≈ 0.173 per frame at 60 fps.
        float dis = 1.732051f;
        float AniTime = SlimeUint.GetAnimClipTime("move");
        AniTime = AniTime / 4.5f * SlimeItemAddSpeed;
        MaxMoveDis = dis / AniTime * Time.fixedDeltaTime;

        // Masks stay hidden for the whole walk; HilightMoveHole shows new ones afterwards.
        CloseTileMask();
        PreTile = SlimeUint.Cell;
        foreach (HexCellLocal Cell in path)
        {
            //角色面對Cell
            SlimeUint.Turned(Cell);

            // Only TileClass 1 uses the 1.4 height while walking.
            if (Cell.CData.TileClass == 1)
            {
                IsOnTallGround = true;
                MoveTargetPos = new Vector3(Cell.transform.position.x, 1.4f, Cell.transform.position.z);
            }
            else
            {
                IsOnTallGround = false;
                MoveTargetPos = new Vector3(Cell.transform.position.x, 0.7f, Cell.transform.position.z);
            }

            IsStartMove = true;
            // Cell changes at the start of the step, so BornEnemys already treats the destination
            // as occupied and will not spawn a monster under the arriving slime.
            SlimeUint.Cell = Cell;

            while (!IsMoveGoal)
            {
                yield return null;
            }

            IsMoveGoal = false;
            IsStartMove = false;
        }

        // After the last cell the slime faces forward and idles. New neighbours are highlighted,
        // then ExcuBehaviourEnd applies the tile's effect.
        SlimeUint.Anim.SetBool("ToMove", false);
        SlimeUint.Direction = CharacterSlimeUnit.Forward.forward; //任務結束時面向前方
        SlimeUint.SetCharacterForward(new Vector3(0f, (int)SlimeUint.Direction, 0f));
        SlimeUint.Anim.SetBool("ToMove", false);
        SlimeUint.PlayAnim("idle");

        //Display can move hole
        HilightMoveHole();

        StartCoroutine(ExcuBehaviourEnd());
    }

    /// <summary>
    /// Drives respawns, the walk step and clicks each frame. An open battle UI or any of the listed
    /// panels returns early, so walking, respawning and clicking all pause while one is shown.
    /// </summary>
    void LateUpdate()
    {
        if (UI003_Battle.Inst != null && UI003_Battle.Inst.gameObject.activeSelf)
        {
            return;
        }
        if (UI015_MissionList.Inst != null && UI015_MissionList.Inst.gameObject.activeSelf ||
            UI021_TeleportMark.Inst != null && UI021_TeleportMark.Inst.gameObject.activeSelf ||
            UI022_TeleportList.Inst != null && UI022_TeleportList.Inst.gameObject.activeSelf ||
            UI025_Hotel.Inst != null && UI025_Hotel.Inst.gameObject.activeSelf ||
            UI026_SecretStoreList.Inst != null && UI026_SecretStoreList.Inst.gameObject.activeSelf ||
            UI027_UrgentMissionList.Inst != null && UI027_UrgentMissionList.Inst.gameObject.activeSelf ||
            UI030_NewLession.Inst != null && UI030_NewLession.Inst.gameObject.activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetMissionDialogueObj().activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetMapStore().activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetGetPanel().activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetConfirmDialog().activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetServerLoadingPanel().activeSelf ||
            UI000_Common.Inst != null && UI000_Common.Inst.GetRewardPanel().activeSelf ||
            UI014_LocalCamp.Inst != null && UI014_LocalCamp.Inst.RaidsObj != null && UI014_LocalCamp.Inst.RaidsObj.gameObject.activeSelf ||
            UI042_MailList.Inst != null && UI042_MailList.Inst.gameObject.activeSelf)
        {
            return;
        }

        // Runs every frame; BornEnemys does nothing for levels that are not due.
        for (int i = 0; i < LevelTiles.Count; i++)
        {
            BornEnemys(LevelTiles[i]);
        }

        //buff移動 角色移動
        if (IsStartMove)
        {
            // Scales the step so walk speed holds below 60 fps. 60 / (int)FrameRate is integer
            // division, giving 1 at 31–60 fps, 2 at 21–30 and 3 at 16–20; 30.7 fps truncates to
            // 30, giving 2.
            float FrameRate;
            float CurrentFrameRate = 1.0f / Time.deltaTime;
            if (CurrentFrameRate > 60)
            {
                FrameRate = 60;
            }
            else
            {
                FrameRate = CurrentFrameRate;
            }

            if (SlimeUint != null)
            {
                if (IsOnTallGround)
                {
                    SlimeUint.transform.position = Vector3.MoveTowards(SlimeUint.transform.position, new Vector3(MoveTargetPos.x, 1.4f, MoveTargetPos.z), MaxMoveDis * (60 / (int)FrameRate));
                }
                else
                {
                    SlimeUint.transform.position = Vector3.MoveTowards(SlimeUint.transform.position, new Vector3(MoveTargetPos.x, 0.7f, MoveTargetPos.z), MaxMoveDis * (60 / (int)FrameRate));
                }

                // MoveTowards lands exactly on the target once it is within one step, so Unity's
                // approximate Vector3 equality turns true on the last step.
                if (SlimeUint.transform.position == MoveTargetPos)
                {
                    IsMoveGoal = true;
                }
            }
        }

        // On mouse release the reward flyer is tested first with the UI camera, and a hit on it
        // ends handling. Otherwise a ray from the 3D map camera picks the tile under the cursor.
        if (Input.GetMouseButtonUp(0))
        {
            Ray RewardClickRay = GameMain.Inst._UICameraCom.ScreenPointToRay(Input.mousePosition);
            RaycastHit RewardClickInfo;
            if (Physics.Raycast(RewardClickRay, out RewardClickInfo, 10000f))
            {
                if (Inst.RewardObj != null)
                {
                    // Only a collider named RewardPlane counts. The flyer is destroyed, and the
                    // reward panel opens with RewardType's two tip strings and ViewADs as its
                    // action.
                    if (RewardClickInfo.collider.name == "RewardPlane")
                    {
                        Destroy(Inst.RewardObj.gameObject);

                        string Tip1 = string.Empty;
                        string Tip2 = string.Empty;
                        if (RewardType == 0)
                        {
                            Tip1 = DataTableManager.GetTableString(50115);
                            Tip2 = DataTableManager.GetTableString(50116);
                        }                            
                        else if (RewardType == 1)
                        {
                            Tip1 = DataTableManager.GetTableString(50117);
                            Tip2 = DataTableManager.GetTableString(50118);
                        }
                        else if (RewardType == 2)
                        {
                            Tip1 = DataTableManager.GetTableString(50119);
                            Tip2 = DataTableManager.GetTableString(50120);
                        }
                        else if (RewardType == 3)
                        {
                            Tip1 = DataTableManager.GetTableString(50121);
                            Tip2 = DataTableManager.GetTableString(50122);
                        }
                        UI000_Common.Inst.OpenRewardPanel(RewardType, Tip1, Tip2, ViewADs);
                        return;
                    }
                }
            }

            Ray Click = GameMain.Inst.UI3DLocalMapCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit Click3DInfo;

            if (Physics.Raycast(Click, out Click3DInfo, 10000f))
            {
                ClickTile(Click3DInfo.point);
            }
        }
    }

    /// <summary>
    /// With a flyer already present, both counters are zeroed and nothing spawns. Otherwise 10
    /// battles or 100 moves spawn one. The type is drawn as 0 to 3, since Random.Range's int upper
    /// bound is exclusive, and its monster model goes inside a Reward_Cube on layer 20. The
    /// counters are zeroed and RewardFlyReleaseFunc is scheduled after RewardOutTime.
    /// </summary>
    public void CheckRewardFlyAppearStart()
    {
        if (RewardObj != null)
        {
            GameMain.saveData.AdBattleCount = 0;
            GameMain.saveData.AdMoveCount = 0;
        }
        else
        {
            if (GameMain.saveData.AdBattleCount >= REWARDFLY_APPEAR_BATTLECOUNTE || GameMain.saveData.AdMoveCount >= REWARDFLY_APPEAR_MOVECOUNTE)
            {
                string TexturePath = string.Empty;
                RewardType = Random.Range(0, 4);
                if (RewardType == 0)
                {
                    TexturePath = "monster_152";
                }
                else if (RewardType == 1)
                {
                    TexturePath = "monster_156";
                }
                else if (RewardType == 2)
                {
                    TexturePath = "monster_047";
                }
                else if (RewardType == 3)
                {
                    TexturePath = "monster_167";
                }
                else
                {
                    print("出現鳥妖的例外了");
                }

                RewardObj = GameMain.Inst.GetModel("Models/Others", "Reward_Cube");
                GameObject MonsterModel = GameMain.Inst.GetModel("Models/Monster", TexturePath);
                GameMain.Inst.toolSetChild(RewardObj, MonsterModel);
                NGUITools.SetLayer(RewardObj, 20);                

                GameMain.saveData.AdBattleCount = 0;
                GameMain.saveData.AdMoveCount = 0;
                CorutineInstance.Inst.TimeWaitEventStart(null, RewardOutTime, RewardFlyReleaseFunc);
            }
        }
    }

    /// <summary>
    /// Plays the exit clip on the flyer's first Animator and destroys it 1 s later. Both steps skip
    /// a flyer that was already clicked and destroyed.
    /// </summary>
    private void RewardFlyReleaseFunc()
    {
        if (RewardObj != null)
        {
            RewardObj.GetComponentInChildren<Animator>().Play("Reward_Out");
            CorutineInstance.Inst.TimeWaitEventStart(null, 1, RewardOutSide);
        }
    }

    public void RewardOutSide()
    {
        if (RewardObj != null)
        {
            Destroy(RewardObj.gameObject);
        }
    }

    /// <summary>
    /// Applies the effect of the tile a walk ended on, then saves the slime's tile, adds to the
    /// move count and refreshes the UI. Tile effects run only while SlimeAction is moveing.
    /// Teleport branches that change stage yield break, which leaves SlimeAction at moveing and
    /// skips the saving below.
    /// </summary>
    public IEnumerator ExcuBehaviourEnd() //切換狀態
    {
        if (SlimeAction == enumSlimeAction.moveing)
        {
            // Water plays the tile's decoration and costs the slime 1 HP.
            if (SlimeUint.Cell.CData.TileClass == (int)EnumState.enumTileClass.Water)
            {
                SlimeUint.Cell.PlayDecorate();
                SlimeUint.LessHp(1);
            }
            else if (SlimeUint.Cell.CData.TileClass == (int)EnumState.enumTileClass.Teleport)
            {
                // A teleport acts only when the newest stage is this map and is complete, the same
                // test that made its model visible.
                if (GameMain.saveData.NewestStageID == SlimeUint.Cell.CData.LocalMapID && GameMain.saveData.CompleteNewestStageID == SlimeUint.Cell.CData.LocalMapID)
                {
                    StageData data = DataTableManager.GetLastStage();
                    // Past the last stage, NewestStageID is clamped back to the last one and the
                    // stage is cleared.
                    if (GameMain.saveData.NewestStageID > data.ID)
                    {
                        GameMain.saveData.NewestStageID = data.ID;
                        GameMain.saveData.LocalCampTileID = 0;
                        GameMain.saveData.CurrentStageID = 0;

                        UI014_LocalCamp.Inst.ReleaseAll();
                        UI006_LocalMap.Inst.ClearStage();
                        yield break;
                    }
                    else if (data.ID == GameMain.saveData.NewestStageID)
                    {
                        // On the last stage, NewestStageID moves one past it. This branch does not
                        // yield break, so SlimeAction is reset below and the tile-saving step
                        // still writes the teleport tile's ID.
                        GameMain.saveData.LocalCampTileID = 0;
                        GameMain.saveData.CurrentStageID = 0;
                        UI014_LocalCamp.Inst.ReleaseAll();
                        UI006_LocalMap.Inst.ClearStage();

                        GameMain.saveData.NewestStageID++;
                    }
                    else if (data.ID > GameMain.saveData.NewestStageID)
                    {
                        // Before the last stage, the next stage is looked up as NewestStageID + 1.
                        // A different WorldID clears the stage, while the same world sets
                        // CurrentStageID to the next stage and calls NextStage. With no next stage
                        // data nothing changes and the code below runs.
                        StageData PreData = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
                        StageData NextData = DataTableManager.GetStageData(GameMain.saveData.NewestStageID + 1u);

                        if (NextData != null)
                        {
                            if (PreData.WorldID != NextData.WorldID)
                            {
                                GameMain.saveData.NewestStageID++;
                                GameMain.saveData.LocalCampTileID = 0;
                                GameMain.saveData.CurrentStageID = 0;
                                UI014_LocalCamp.Inst.ReleaseAll();
                                UI006_LocalMap.Inst.ClearStage();
                                yield break;
                            }
                            else
                            {
                                GameMain.saveData.CurrentStageID = (ushort)(GameMain.saveData.NewestStageID + 1);

                                GameMain.saveData.NewestStageID++;
                                GameMain.saveData.LocalCampTileID = 0;

                                UI014_LocalCamp.Inst.ReleaseAll();
                                UI006_LocalMap.Inst.NextStage();
                                yield break;
                            }
                        }
                    }
                    else
                    {
                        print("關卡有問題啊 !");
                    }
                }
            }
            else if (SlimeUint.Cell.CData.TileClass == (int)EnumState.enumTileClass.Chance)
            {
                // A chest opens once per tile ID. SlimeAction stays moveing through the 1.5 s of
                // waits, so clicks are ignored until the reward is given.
                if (!GameMain.saveData.TreasureTakeRecord.Contains(SlimeUint.Cell.CData.ID))
                {
                    // OpenTreasure gets the position of the slime's child named buff_1.
                    SlimeUint.Cell.OpenTreasure(SlimeUint.transform.Find("buff_1").transform.position);

                    yield return new WaitForSeconds(1f);

                    SoundManager.Inst.PlayAudio("Sound/Audio/OpenTreasure");

                    yield return new WaitForSeconds(0.5f);

                    CampMapData ClickMap = SlimeUint.Cell.CData;

                    // ParmC picks the reward kind and ParmD its amount or ID: 0 coin, 1 gold, 2
                    // HP, 3 energy, 4 an item, 5 a nature skill. Any other ParmC gives nothing but
                    // still marks the chest taken.
                    if (ClickMap.ParmC == 0)
                    {
                        GameMain.saveData.Coin += (int)(ClickMap.ParmD);
                        UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Coin, ClickMap.ParmD);
                    }
                    else if (ClickMap.ParmC == 1)
                    {
                        GameMain.saveData.Gold += (int)(ClickMap.ParmD);
                        UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Gold, ClickMap.ParmD);
                    }
                    else if (ClickMap.ParmC == 2)
                    {
                        GameMain.saveData.Hp += (int)(ClickMap.ParmD);
                        UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Hp, ClickMap.ParmD);
                    }
                    else if (ClickMap.ParmC == 3)
                    {
                        GameMain.saveData.Energy += (int)(ClickMap.ParmD);
                        UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Energy, ClickMap.ParmD);
                    }
                    else if (ClickMap.ParmC == 4)
                    {
                        ItemUnit NewItem = ItemManager.Inst.CreateItem(ClickMap.ParmD);
                        ItemManager.Inst.AddItem(NewItem);
                        UI000_Common.Inst.OpenGetItemPanel(NewItem.IData, 1);
                    }
                    else if (ClickMap.ParmC == 5)
                    {
                        NatureAbilityUnit NewSkill = NatureAbilityManager.Inst.CreateItem(ClickMap.ParmD);
                        NatureAbilityManager.Inst.AddItem(NewSkill);
                        UI000_Common.Inst.OpenGetNatureSkillPanel(NewSkill.SData, 1);
                    }

                    // The chest is hidden and recorded, so InitTile will not place it again.
                    SlimeUint.Cell.DisableDecorate();
                    GameMain.saveData.TreasureTakeRecord.Add(SlimeUint.Cell.CData.ID);
                }
            }

            SlimeAction = enumSlimeAction.none;
        }

        // The landing tile becomes the slime's start tile for the next InitTile; the town's is
        // kept in GameMain, the others in the save data.
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            GameMain.Inst.SlimePlaceTileInTown = SlimeUint.Cell.CData.ID;
        }
        else
        {
            GameMain.saveData.LocalCampTileID = SlimeUint.Cell.CData.ID;
        }

        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_2)
        {
            // Tile objects are named after their map IDs, so this checks for three specific tiles
            // while the second tutorial is unfinished.
            if (SlimeUint.Cell.gameObject.name == "920" || SlimeUint.Cell.gameObject.name == "921" || SlimeUint.Cell.gameObject.name == "922")
            {
                UI030_NewLession.Inst.Open("2_1");
            }
        }
        // Each finished walk counts toward the flyer's 100-move threshold.
        GameMain.saveData.AdMoveCount++;
        CheckRewardFlyAppearStart();
        UI014_LocalCamp.Inst.ReviewUI();
        yield return null;
    }

    /// <summary>
    /// Destroys every child of this object, including the tiles InitTile parented here. ChildCount
    /// is read first, and index 0 is used each time because DestroyImmediate removes the child at
    /// once and the rest shift down.
    /// </summary>
    public void DestoryMap()
    {
        int ChildCount = transform.childCount;
        for (int i = 0; i < ChildCount; i++)
        {
            DestroyImmediate(transform.GetChild(0).gameObject, true);
        }
    }

    /// <summary>
    /// Hides the decoration of the first SecretStoreEnter tile, after which ClickTile treats that
    /// tile as walkable.
    /// </summary>
    public void SetSecretStoreDecorateDisable()
    {
        for (int i = 0; i < Tiles.Count; i++)
        {
            if (Tiles[i] != null && Tiles[i].CData != null && Tiles[i].CData.TileClass == (int)EnumState.enumTileClass.SecretStoreEnter)
            {
                Tiles[i].DisableDecorate();
                break;
            }
        }
    }

    /// <summary>
    /// Hides the decoration of the first tile whose ID matches data. Null data or a Tiles list not
    /// yet built does nothing.
    /// </summary>
    public void SetBattleDecorateDisable(CampMapData data)
    {
        if (data != null && Tiles != null)
        {

            for (int i = 0; i < Tiles.Count; i++)
            {
                if (Tiles[i] != null)
                {
                    if (Tiles[i].CData != null)
                    {
                        if (Tiles[i].CData.ID == data.ID)
                        {
                            Tiles[i].DisableDecorate();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reward-panel action: shows a loading tip and asks ADManager whether a rewarded ad is ready.
    /// RewardLoadComplete or RewardLoadFault then hides the tip.
    /// </summary>
    public void ViewADs()
    {
        print("開始確認影片可否撥放");
        UI000_Common.Inst.ShowTipLoading(true);
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }

    /// <summary>
    /// With the ad ready it is played, and AdRewardPlayEnd grants the reward when it ends.
    /// </summary>
    private void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        UI000_Common.Inst.ShowTipLoading(false);
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }

    private void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);
    }

    /// <summary>
    /// Grants the reward for the RewardType drawn when the flyer spawned.
    /// </summary>
    private void AdRewardPlayEnd()
    {
        print("完成影片 給獎勵");
        if (RewardType == 0)
        {
            GameMain.Inst.funcSlimePowerFull();
        }
        else if (RewardType == 1)
        {
            GameMain.saveData.UseItemID = 0;
            GameMain.saveData.UseItemEndTime = 0;

            // The ad buff replaces any item effect. 18,000,000,000 ticks at 10,000,000 per second
            // is 1,800 s, so it lasts 30 minutes.
            GameMain.saveData.UseAdBuff = true;
            GameMain.saveData.UseAdBuffEndTime = System.DateTime.Now.Ticks + 18000000000;
        }
        else if (RewardType == 2)
        {
            GameMain.saveData.Coin += 30000;
        }
        else if (RewardType == 3)
        {
            GameMain.saveData.Gold += 15;
        }
        UI000_Common.Inst.ShowTipLoading(false);
        UI014_LocalCamp.Inst.ReviewUI();
    }
}
