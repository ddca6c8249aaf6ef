/*
 * Sets up and tears down a grid battle in a Unity scene. CreateBattle and CreateBOSSBattle first
 * clear any earlier battle. They then load a map prefab, attach StageInfo to it, and build the
 * tiles and enemies. Each party member becomes a hidden, class-specific CharacterUnit stored in
 * StageInfo.PlayersInPack, action points are set, and the opening UI callbacks are scheduled. Two
 * coroutines then run a frame later: one preloads every unit's particle effects and the other
 * starts the battle music. During play, Update turns a left-button release into a raycast click on
 * the stage, and FixedUpdate spins the camera pivot from a horizontal touch drag. Other code
 * reaches this state through the static Inst field and the StageInfo singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the battle. Nothing in this class sets it back to
    /// null when ResetAllData destroys this object.
    /// </summary>
    public static BattleMain Inst;

    // --- Battle Setting Data ---
    public CampData cData;
    public MapData mData;

    // --- Battle Obj Reference ---
    public Transform CamLookTrans;
    public GameObject TreasureObj;
    public Animator TreasureAnim;
    public TweenPosition MonPlaceTween;
    public TweenPosition MonSkillBackTween;
    public TweenPosition ItemFlyTween;

    // --- Battle Record ---
    public const int BATTLE_ROUND_LIMIT = 10;   // 回合上限次數 
    public int BattleMaxRound = 10;
    /// <summary>
    /// Cleared to 0 by ResetAllData, together with the other battle totals.
    /// </summary>
    public int WorldBossLossHp = 0;
    public CharacterUnit CurrentSelectUnitToPlace;
    /// <summary>
    /// The key that CurrentSelectMon matches against each unit's PBData.Ability.UID.
    /// </summary>
    public uint CurrentSelectMonsterUID;
    public uint CurrentSelectSkillID;
    // ---------------------
    public Camera MainCam;
    public Camera ItemCam;
    public byte DropItemUpRate = 0;     // 最終掉落機率(1~100 %) 
    private GameObject stage;

    //for Test
    public bool ForceWinner = false;                                // 強制唯一贏得戰鬥
    //---------------
    public Dictionary<uint, int> KillMonsters = new Dictionary<uint, int>();
    public Dictionary<uint, int> BattleDropItem = new Dictionary<uint, int>();
    public int BattleMoney = 0;
    public uint BattleExp = 0;
    public uint CatchMonID = 0;
    /// <summary>
    /// FixedUpdate reads touch 0 and rotates the camera only while this is true.
    /// </summary>
    public bool IsKeyDown = false;
    public Vector3 KeyDownPos;
    public string BattleStageName;
    public GameObject ItemPool;
    private SlimeUnit sUnit = null;
    /// <summary>
    /// Holds horizontal touch deltas larger than 8 pixels, at most four of them. Rotation starts
    /// once three are stored. A left-button release that gets past Update's tutorial and rotation
    /// checks replaces it with an empty list, so each new drag must build up three large moves
    /// again.
    /// </summary>
    private List<float> MoveCounter = new List<float>();
    /// <summary>
    /// Set when the button goes down over an object named "Icon". The next release that reaches the
    /// check consumes it and skips the raycast, so the tap does not also click the tile behind the
    /// icon.
    /// </summary>
    private bool IsMouseDownInSkillIcon = false;    // 這個Bool是為了解決 :滑鼠在ICON上放下
    private float _StartX;
    /// <summary>
    /// Update ignores a click unless CamLookTrans.rotation equals this value under Unity's
    /// quaternion comparison. Clicks only register while the camera pivot is at this rotation.
    /// </summary>
    public Quaternion MapOrignRotation;
    /// <summary>
    /// Searches the benched PlayersInPack list during the placeMonster phase and the on-field
    /// Players list otherwise. It returns the first unit whose UID equals CurrentSelectMonsterUID,
    /// or null if none matches, because that is what List.Find returns.
    /// </summary>
    public CharacterUnit CurrentSelectMon
    {
        get
        {
            List<CharacterUnit> find = new List<CharacterUnit>();
            if (StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.placeMonster)
            {
                // Assigns StageInfo's own list rather than a copy; Find only reads it.
                find = StageInfo.Inst.PlayersInPack;
            }
            else
            {
                // Copies Players into the fresh local list before searching.
                find.AddRange(StageInfo.Inst.Players);
            }
            // The ternary yields the same bool as the comparison alone.
            CharacterUnit result = find.Find(x => x.PBData.Ability.UID == CurrentSelectMonsterUID ? true : false);
            return result;
        }
    }

    /// <summary>
    /// Inst is set first, then every reference is fetched from a fixed child path. If a child is
    /// renamed, Find returns null and the chained GetComponent or gameObject call throws.
    /// </summary>
    void Awake()
    {
        Inst = this;
        MainCam = transform.Find("CamLook/WorldCamera").GetComponent<Camera>();
        ItemCam = transform.Find("ItemCamera").GetComponent<Camera>();
        ItemPool = transform.Find("ItemPool").gameObject;
        MonPlaceTween = transform.Find("MonPlaceTween").GetComponent<TweenPosition>();
        MonSkillBackTween = transform.Find("MonSkillBackTween").GetComponent<TweenPosition>();
        ItemFlyTween = transform.Find("ItemFlyTween").GetComponent<TweenPosition>();

        CamLookTrans = transform.Find("CamLook");
        TreasureObj = transform.Find("Treasure").gameObject;
        // Takes the first Animator found on the Treasure object or any of its children.
        TreasureAnim = TreasureObj.GetComponentInChildren<Animator>();
    }

    public void CreateBattle(uint stageID, uint MapID, string StageName = "")
    {
        // Clears a previous battle before any new data is loaded.
        ResetAllData();
        // 設定戰場圖片
        cData = DataTableManager.GetCampData(stageID);
        mData = DataTableManager.GetMapData(MapID);
        BattleStageName = StageName;
        // The map is loaded from Resources under "Map/" and StageInfo is attached to the new
        // instance. The lines that follow reach it through StageInfo.Inst.
        stage = Instantiate(Resources.Load("Map/" + cData.Model)) as GameObject;
        stage.AddComponent<StageInfo>();

        // The performance setting switches both scene lights between soft shadows and none. The
        // lights are found by object name.
        if (GameMain.saveData.IsOpenPerformance)
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.Soft;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.Soft;
        }
        else
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.None;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.None;
        }

        // 先設定StageInfo 相關基本資料
        StageInfo.Inst.GameBg.mainTexture = CommonFunction.LoadTextureAsset("Bg/Battle/" + cData.MapBg);
        // Tiles must exist before enemies and the slime are placed, because the slime takes
        // StageInfo.Inst.Tiles[15].
        StageInfo.Inst.InitTile(mData);

        StageInfo.Inst.InitEnemy();

        // 創造場上玩家
        // Add Slime Begin
        GameObject Slime = GameMain.Inst.toolGetSlimeFromData();
        PlayerBaseUnit BattleSlime = PlayerBaseUnit.CreateEnemyPlayer(10000);
        sUnit = Slime.AddComponent<SlimeUnit>();
        sUnit.CharacterFaction = Faction.Player;
        sUnit.ListIndex = 999;
        sUnit.Cell = StageInfo.Inst.Tiles[15];
        sUnit.Init(BattleSlime);
        sUnit.name = "battle_slime";
        StageInfo.Inst.Players.Add(sUnit);
        // Add Slime End
        List<uint> rageIDs = GameMain.Inst.Partys[GameMain.saveData.NowPartyIndex];
        for (int i = 0; i < rageIDs.Count; i++)
        {
            if (rageIDs[i] == 0)
            {
                continue;
            }
            PlayerBaseUnit monster = GameMain.Inst.PlayerPack[rageIDs[i]];
            GameObject model = GameMain.Inst.GetModel("Models/Monster", monster.MData.Model);
            // Falls back to the monster_016 model when the monster's own model cannot be loaded.
            if (model == null) model = GameMain.Inst.GetModel("Models/Monster", "monster_016");
            CharacterUnit MonsterNpc = null;
            // Occupation picks the unit class: 1 Warrior, 2 Lancers, 3 Archar, 4 Shield, 5 Magic.
            // Any other value prints the error below and the slot is skipped.
            if(monster.MData.Occupation == 1)
            {
                MonsterNpc = model.AddComponent<WarriorUnit>();
            }
            else if(monster.MData.Occupation == 2)
            {
                MonsterNpc = model.AddComponent<LancersUnit>();
            }
            else if (monster.MData.Occupation == 4)
            {
                MonsterNpc = model.AddComponent<ShieldUnit>();
            }
            else if (monster.MData.Occupation == 3)
            {
                MonsterNpc = model.AddComponent<ArcharUnit>();
            }
            else if (monster.MData.Occupation == 5)
            {
                MonsterNpc = model.AddComponent<MagicUnit>();
            }
            if (MonsterNpc == null)
            {
                print("職業填寫有錯 : monster ID > " + monster.MData.ID + " , occu > " + monster.MData.Occupation);
                continue;
            }
            MonsterNpc.ListIndex = i;
            MonsterNpc.CharacterFaction = Faction.Player;
            MonsterNpc.Init(monster);
            // Benched units stay inactive until they are placed on the field.
            model.SetActive(false);
            StageInfo.Inst.PlayersInPack.Add(MonsterNpc);
        }

        // Level/30 adds one point per full 30 levels when Level is an integer type. For example,
        // level 59 gives 6 + 1 = 7 and level 60 gives 8. The battle starts with the bar full.
        StageInfo.Inst.APPoint_Max = 6 + (GameMain.saveData.Level / 30);
        StageInfo.Inst.APPoint_Cur = StageInfo.Inst.APPoint_Max;

        //**************************
        UI003_Battle.Inst.Init();
        CorutineInstance.Inst.TimeWaitEventStart(null, 1f, UI003_Battle.Inst.StartPanelStart);
        CorutineInstance.Inst.TimeWaitEventStart(null, 2.5f, UI003_Battle.Inst.StartNewLession);

        // Aims the camera at the pivot before the coroutines start; FixedUpdate later keeps
        // re-aiming it while dragging.
        MainCam.transform.LookAt(CamLookTrans);
        StartCoroutine(LoadParticle());
        StartCoroutine(LoadMusic());
    }

    /// <summary>
    /// 創造BOSS 戰鬥
    /// </summary>
    public void CreateBOSSBattle()
    {
        // Follows the same steps as CreateBattle, with these differences. The map comes from
        // WorldBossData.bossMap and the stage name from the boss monster's NameID. The prefab
        // (Map_01) and background (bt_04) are fixed. InitWorldBOSSEnemy places the enemies, and no
        // slime is created.
        ResetAllData();
        MonsterData md = DataTableManager.GetMonsterData(GameMain.Inst.WorldBossData.bossId);
        mData = DataTableManager.GetMapData(GameMain.Inst.WorldBossData.bossMap);
        BattleStageName = DataTableManager.GetTableString(md.NameID);
        stage = Instantiate(Resources.Load("Map/Map_01")) as GameObject;
        stage.AddComponent<StageInfo>();

        if (GameMain.saveData.IsOpenPerformance)
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.Soft;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.Soft;
        }
        else
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.None;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.None;
        }

        // 先設定StageInfo 相關基本資料
        StageInfo.Inst.GameBg.mainTexture = CommonFunction.LoadTextureAsset("Bg/Battle/bt_04");
        StageInfo.Inst.InitTile(mData);

        StageInfo.Inst.InitWorldBOSSEnemy();

        // Party construction is the same as in CreateBattle: zero slots are skipped, slot index
        // becomes ListIndex, and units are benched inactive.
        List<uint> rageIDs = GameMain.Inst.Partys[GameMain.saveData.NowPartyIndex];
        for (int i = 0; i < rageIDs.Count; i++)
        {
            if (rageIDs[i] == 0)
            {
                continue;
            }
            PlayerBaseUnit monster = GameMain.Inst.PlayerPack[rageIDs[i]];
            GameObject model = GameMain.Inst.GetModel("Models/Monster", monster.MData.Model);
            if (model == null) model = GameMain.Inst.GetModel("Models/Monster", "monster_016");
            CharacterUnit MonsterNpc = null;
            if (monster.MData.Occupation == 1)
            {
                MonsterNpc = model.AddComponent<WarriorUnit>();
            }
            else if (monster.MData.Occupation == 2)
            {
                MonsterNpc = model.AddComponent<LancersUnit>();
            }
            else if (monster.MData.Occupation == 4)
            {
                MonsterNpc = model.AddComponent<ShieldUnit>();
            }
            else if (monster.MData.Occupation == 3)
            {
                MonsterNpc = model.AddComponent<ArcharUnit>();
            }
            else if (monster.MData.Occupation == 5)
            {
                MonsterNpc = model.AddComponent<MagicUnit>();
            }
            if (MonsterNpc == null)
            {
                print("職業填寫有錯 : monster ID > " + monster.MData.ID + " , occu > " + monster.MData.Occupation);
                continue;
            }
            MonsterNpc.ListIndex = i;
            MonsterNpc.CharacterFaction = Faction.Player;
            MonsterNpc.Init(monster);
            model.SetActive(false);
            StageInfo.Inst.PlayersInPack.Add(MonsterNpc);
        }

        // Uses the same action point formula as CreateBattle: 6 plus one per 30 levels.
        StageInfo.Inst.APPoint_Max = 6 + (GameMain.saveData.Level / 30);
        StageInfo.Inst.APPoint_Cur = StageInfo.Inst.APPoint_Max;

        //**************************
        UI003_Battle.Inst.Init();
        CorutineInstance.Inst.TimeWaitEventStart(null, 1f, UI003_Battle.Inst.StartPanelStart);
        CorutineInstance.Inst.TimeWaitEventStart(null, 2.5f, UI003_Battle.Inst.StartNewLession);

        MainCam.transform.LookAt(CamLookTrans);
        StartCoroutine(LoadParticle());
        StartCoroutine(LoadMusic());
    }

    /// <summary>
    /// Waits one frame, then loads particles for every unit in PlayersInPack, Players and Enemys.
    /// For each unit it loads the start, hit and fly effects of three display entries plus one
    /// attribute effect, and deactivates each one so the pool already holds instances when skills
    /// first fire.
    /// </summary>
    private System.Collections.IEnumerator LoadParticle()
    {
        yield return null;
        FXMotion fx;
        for (int i = 0; i < StageInfo.Inst.PlayersInPack.Count; i++)
        {
            MonsterData mdCache = StageInfo.Inst.PlayersInPack[i].MData;
            DisplayData ddCache = DataTableManager.GetDisplayData(mdCache.Display1);
            fx = ParticlePool.Inst.LoadParticle(ddCache.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache2 = DataTableManager.GetDisplayData(mdCache.Display2);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache3 = DataTableManager.GetDisplayData(mdCache.Display3);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            // The attribute effect ID is 9900 plus the unit's attribute; for example, attribute 3
            // loads effect 9903.
            ushort fxID = 9900;
            fxID += mdCache.Attribute;
            ParticlePool.Inst.LoadParticle(fxID).gameObject.SetActive(false);
        }

        for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
        {
            MonsterData mdCache = StageInfo.Inst.Players[i].MData;
            DisplayData ddCache = DataTableManager.GetDisplayData(mdCache.Display1);
            fx = ParticlePool.Inst.LoadParticle(ddCache.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache2 = DataTableManager.GetDisplayData(mdCache.Display2);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache3 = DataTableManager.GetDisplayData(mdCache.Display3);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            ushort fxID = 9900;
            fxID += mdCache.Attribute;
            ParticlePool.Inst.LoadParticle(fxID).gameObject.SetActive(false);
        }

        for (int i = 0; i < StageInfo.Inst.Enemys.Count; i++)
        {
            MonsterData mdCache = StageInfo.Inst.Enemys[i].MData;
            // For enemies, the first display entry is resolved through GetDisplayID(Skill1) rather
            // than Display1.
            DisplayData ddCache = DataTableManager.GetDisplayData(mdCache.GetDisplayID(mdCache.Skill1));
            fx = ParticlePool.Inst.LoadParticle(ddCache.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache.FlyPar); // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache2 = DataTableManager.GetDisplayData(mdCache.Display2);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache2.FlyPar);    // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            DisplayData ddCache3 = DataTableManager.GetDisplayData(mdCache.Display3);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.StartPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.HitPar);
            if (fx != null) fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(ddCache3.FlyPar);    // Projectile
            if (fx != null) fx.gameObject.SetActive(false);

            ushort fxID = 9900;
            fxID += mdCache.Attribute;
            ParticlePool.Inst.LoadParticle(fxID).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame, then plays music only if music is enabled in the save data. Both NormalBoss
    /// and WorldBoss battles get the boss track.
    /// </summary>
    private System.Collections.IEnumerator LoadMusic()
    {
        yield return null;
        if (GameMain.saveData.MusicState)
        {
            if (GameMain.Inst.BattleType == EnumState.enumBattleType.NormalBoss || GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
            {
                SoundManager.Inst.PlayMusic("Sound/Music/BattleBoss");
            }
            else
            {
                SoundManager.Inst.PlayMusic("Sound/Music/Battle");
            }
        }
    }

    public void ResetAllData()
    {
        // Everything here runs only when a StageInfo exists, using Unity's object truth test. On a
        // first battle, nothing is reset.
        if (StageInfo.Inst)
        {
            UI003_Battle.Inst.ResetAllUI();
            DestroyImmediate(StageInfo.Inst);
            DestroyImmediate(stage);
            DestroyImmediate(TreasureObj);
            if (sUnit != null)
            {
                DestroyImmediate(sUnit.gameObject);
            }
            WorldBossLossHp = 0;

            StageInfo.Inst.ClearAllArrow();
            StageInfo.Inst.ClearAllTips();

            // Benched units are removed from Players before they are destroyed, so the next loop
            // does not destroy the same object again.
            for (int i = 0; i < StageInfo.Inst.PlayersInPack.Count; i++)
            {
                if (StageInfo.Inst.Players.Contains(StageInfo.Inst.PlayersInPack[i]))
                {
                    StageInfo.Inst.Players.Remove(StageInfo.Inst.PlayersInPack[i]);
                }
                DestroyImmediate(StageInfo.Inst.PlayersInPack[i].gameObject); // Destroy right now,Scene is not load unload yet
            }

            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                // Unity's null check is false for objects already destroyed, such as the slime
                // destroyed above, so those entries are skipped.
                if (StageInfo.Inst.Players[i] != null)
                {
                    DestroyImmediate(StageInfo.Inst.Players[i].gameObject); // Destroy right now,Scene is not load unload yet
                }

            }

            for (int i = 0; i < StageInfo.Inst.Enemys.Count; i++)
            {
                DestroyImmediate(StageInfo.Inst.Enemys[i].gameObject); // Destroy right now,Scene is not load unload yet
            }

            // Replaces the unit and obstacle lists with empty ones rather than clearing them.
            StageInfo.Inst.PlayersInPack = new List<CharacterUnit>();
            StageInfo.Inst.Players = new List<CharacterUnit>();
            StageInfo.Inst.Enemys = new List<CharacterUnit>();
            StageInfo.Inst.Obstacles = new List<ObstacleUnit>();
            // Both placement lists hold the same seven tiles, in reverse order of each other: 13,
            // 7, 18, 2, 8, 3, 14 versus 14, 3, 8, 2, 18, 7, 13.
            StageInfo.Inst.WarPlaceTileNumber = new List<byte>();
            StageInfo.Inst.WarPlaceTileNumber.Add(13);
            StageInfo.Inst.WarPlaceTileNumber.Add(7);
            StageInfo.Inst.WarPlaceTileNumber.Add(18);
            StageInfo.Inst.WarPlaceTileNumber.Add(2);
            StageInfo.Inst.WarPlaceTileNumber.Add(8);
            StageInfo.Inst.WarPlaceTileNumber.Add(3);
            StageInfo.Inst.WarPlaceTileNumber.Add(14);
            StageInfo.Inst.ArcharPlaceTileNumber = new List<byte>();
            StageInfo.Inst.ArcharPlaceTileNumber.Add(14);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(3);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(8);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(2);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(18);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(7);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(13);

            // Round counting restarts at 1, and time scale returns to normal speed in case the
            // battle changed it.
            StageInfo.Inst.RoundCounter = 1;
            KillMonsters.Clear();   // 清空資料
            BattleDropItem.Clear();
            BattleMoney = 0;
            BattleExp = 0;
            CatchMonID = 0;
            Time.timeScale = 1f;

            ParticlePool.Inst.Clear();

            UI003_Battle.Inst.ResetStartPanel();
            // Destroys this battle root object itself, along with its child cameras, tweens and
            // item pool.
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// When a drag has stored three deltas over 8 pixels, each fixed step re-aims the camera and
    /// then turns the pivot about Y by one eighth of the horizontal delta. For example, a 16-pixel
    /// delta turns it 2 degrees.
    /// </summary>
    void FixedUpdate()
    {
        if (IsKeyDown)
        {
            // Reads only the first touch.
            Vector2 Offset = Input.GetTouch(0).deltaPosition;
            if (Mathf.Abs(Offset.x) > 8f && MoveCounter.Count < 4)
                MoveCounter.Add(Mathf.Abs(Offset.x));
            if (MoveCounter.Count >= 3)
            {
                MainCam.transform.LookAt(CamLookTrans);
                CamLookTrans.Rotate(new Vector3(0, Offset.x / 8f, 0));
            }
        }
    }

    void Update()
    {
        if (UICamera.hoveredObject != null) // 若撞到100%會是null
        {
            // Hovering "Back" or "Yes" ends the frame early, so releases over those buttons never
            // reach the stage click below.
            if (UICamera.hoveredObject.name == "Back" || UICamera.hoveredObject.name == "Yes")
            {
                return;
            }
            if (UICamera.hoveredObject.name == "Icon" && Input.GetMouseButtonDown(0))
            {
                IsMouseDownInSkillIcon = true;
            }
        }
        if (Input.GetMouseButtonUp(0)) // 只能吃滑鼠左鍵
        {
            // While the NewLession tutorial panel is active, stage clicks pass only during lesson
            // "1_3_1".
            if (null != UI030_NewLession.Inst && UI030_NewLession.Inst.gameObject.activeSelf)
            {
                if (UI030_NewLession.Inst.CurrentLession != "1_3_1")
                {
                    return;
                }
            }

            // A click made while the pivot is away from its stored rotation is dropped, before the
            // drag counter is reset.
            if (MapOrignRotation != CamLookTrans.rotation)  return;


            MoveCounter = new List<float>();
            if (IsMouseDownInSkillIcon)
            {
                IsMouseDownInSkillIcon = false;
                return;
            }
            // Casts from Camera.main through the pointer against the tile, bgstage and npc layers,
            // up to 100 units away. ClickTile receives the world hit point, not the collider.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            string[] validLayers = { "tile", "bgstage", "npc" };
            int validLayerMask = LayerMask.GetMask(validLayers);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100f, validLayerMask))
            {
                StageInfo.Inst.ClickTile(hit.point);
            }
        }
    }

    /// <summary>
    /// Projects a world position onto the screen with MainCam, zeroes the depth, and converts it
    /// back through the current UI camera, giving a UI-space position over that spot. Returns the
    /// zero vector when MainCam is missing.
    /// </summary>
    public Vector3 TransPos(Vector3 pos)
    {
        //對Camera所見的3D選定Block的中心座標轉換為二維螢幕座標
        if (MainCam != null)
        {
            Vector3 MS3Pos = MainCam.WorldToScreenPoint(pos);
            MS3Pos.z = 0;
            return UICamera.currentCamera.ScreenToWorldPoint(MS3Pos);
        }
        else
            return Vector3.zero;
    }

    /// <summary>
    /// Maps occupation to a walk value: Warrior (1) and Shield (4) give 2; Lancers (2), Archar (3)
    /// and Magic (5) give 1. Any other value prints a message and returns 0.
    /// </summary>
    public int OccuTransWalk(byte occupation)
    {
        //重戰 -> 攻方 (前戰後重)
        if (occupation == 1)
        {
            return 2;
        }
        else if (occupation == 2)
        {
            return 1;
        }
        else if (occupation == 4)
        {
            return 2;
        }
        else if (occupation == 3)
        {
            return 1;
        }
        else if (occupation == 5)
        {
            return 1;
        }

        print("什麼職業都沒對應到");
        return 0;
    }
}
