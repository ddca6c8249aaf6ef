// The start's scene builders: the objects and components the game's code looks up in each scene.
using System;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("FirstSence", FirstSence);
            EngineHost.RegisterScene("Login", Login);
            EngineHost.RegisterScene("Main", MainScene);
            EngineHost.RegisterScene("Battle", Battle);
            EngineHost.RegisterScene("TestMain", TestMainScene);
            EngineHost.RegisterScene("ParticleViewr", ParticleViewrScene);
            EngineHost.RegisterScene("MapEditor", MapEditorScene);
            EngineHost.RegisterScene("HexMapEditor", HexMapEditorScene);
        }

        /// <summary>A root or child object, built inactive; the builder activates the roots at the end, as a scene load wakes its objects.</summary>
        static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            else go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A panel placed in the scene from its prefab (a blank placeholder carrying the panel's class).</summary>
        static GameObject Prefab(string path, Transform parent)
        {
            var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), parent);
            go.name = go.name.Replace("(Clone)", "");
            return go;
        }

        /// <summary>A prefab that holds a scene of its own (the intro and the ending): its top objects, which the director finds by name.</summary>
        static void PrefabScene(string path)
        {
            var prefab = (GameObject)Resources.Load(path);
            foreach (string top in new[] { "Main Camera", "Monsters", "Particles" }) prefab.transform.Find(top);
        }

        /// <summary>A prefab's numbered children under parent ("0", "1", ...): the rows its panel's Awake counts (world areas, languages, team slots).</summary>
        static void PrefabChildren(string path, string parent, int count, Type part = null)
        {
            var prefab = (GameObject)Resources.Load(path);
            for (int i = 0; i < count; i++)
            {
                Transform row = prefab.transform.Find(parent + "/" + i);
                if (part != null) row.GetComponent(part);
            }
        }

        /// <summary>A prefab's rarity marks under parent: row i the star sprite of rarity i + 1, which the panel shows alone.</summary>
        static void PrefabRares(string path, string parent)
        {
            var prefab = (GameObject)Resources.Load(path);
            for (int i = 0; i < 5; i++)
                prefab.transform.Find(parent + "/" + i).GetComponent<UISprite>().spriteName = "rare_" + (i + 1).ToString("00");
        }

        /// <summary>A prefab's named nodes (the stage nodes of each world area on the local map).</summary>
        static void PrefabNodes(string path, params string[] nodes)
        {
            var prefab = (GameObject)Resources.Load(path);
            foreach (string node in nodes) prefab.transform.Find(node);
        }

        /// <summary>A prefab's tween at child, still until its panel plays it, whose end calls the panel's method (the prefab's wiring).</summary>
        static void PrefabTweenEnd(string path, string child, string method)
        {
            var prefab = (GameObject)Resources.Load(path);
            TweenAlpha tween = prefab.transform.Find(child).GetComponent<TweenAlpha>();
            tween.enabled = false;
            tween.onFinished = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(prefab.GetComponent<MonoBehaviour>(), method) };
        }

        static void Wake(params GameObject[] roots)
        {
            foreach (GameObject go in roots) go.SetActive(true);
        }

        /// <summary>The first scene: the expansion-file gate.</summary>
        static void FirstSence()
        {
            GameObject root = Make("StartPage");
            GameObject alert = Make("AlertLabel", root.transform, typeof(UILabel));
            GameObject btn = Make("ClickToLoad", root.transform, typeof(BoxCollider));
            GameObject fb = Make("FBBtn", root.transform);
            StartPage page = root.AddComponent<StartPage>();
            page.AlertLabel = alert.GetComponent<UILabel>();
            page.BtnCollider = btn.GetComponent<BoxCollider>();
            page.FBBtn = fb;
            Wake(root);
        }

        /// <summary>The login scene: GameMain and everything its Awake finds, the UI root with the common and login panels.</summary>
        static void Login()
        {
            GameObject uiRoot = Make("UI Root", null, typeof(UIRoot));
            uiRoot.GetComponent<UIRoot>().manualHeight = 720;
            Make("UICam_UI_Dep7", uiRoot.transform, typeof(Camera), typeof(UICamera)).GetComponent<Camera>().orthographic = true;
            PrefabChildren("UI/UI000_Common", "LanguagePanel/Languages", 3);
            PrefabChildren("UI/UI002_Main", "MainPanel/Worlds", 9);
            // Each world button's open mark and its "New" tag on the newest area.
            Transform worlds = ((GameObject)Resources.Load("UI/UI002_Main")).transform.Find("MainPanel/Worlds");
            for (int i = 0; i < 9; i++)
            {
                Transform world = worlds.Find(i.ToString());
                world.Find("NewIcon").GetComponent<UISprite>().spriteName = "icon_area_open";
                world.Find("NewLabel").GetComponent<UILabel>().text = "New";
            }
            PrefabChildren("UI/UI005_WorldMap", "Areas", 9);
            // The team screen's five member spots, apart from each other and from the origin as laid out in the prefab.
            for (int i = 0; i < 5; i++) ((GameObject)Resources.Load("UI/UI004_BattleTeam")).transform.Find("playerPos/" + i).localPosition = new Vector3(i + 1, 0, 0);
            PrefabChildren("UI/UI007_TeamEdit", "Team", 5);
            PrefabChildren("UI/UI013_EatMaterialEdit", "Team", 5);
            PrefabChildren("UI/UI000_Common", "GetSlimeAtkItem/Items", 8);
            PrefabChildren("UI/UI017_Talent", "TalentObj", 9);
            PrefabChildren("UI/UI017_Talent", "TelentSkill", 3);
            PrefabChildren("UI/UI017_Talent", "SkillInfo/Skills", 5);
            // The farm's eating effect holds a spot for each of the five fed materials, as in the prefab.
            Transform eatFx = ((GameObject)Resources.Load("Particles/P9819")).transform;
            for (int i = 0; i < 5; i++) eatFx.Find("EatItem_" + i);
            PrefabChildren("UI/UI014_LocalCamp", "RaidsPanel/AreaLists/Areas", 5);
            PrefabChildren("UI/UI014_LocalCamp", "RaidsPanel/MidBoard/Items", 6);
            PrefabChildren("UI/UI014_LocalCamp", "RaidsPanel/GameWin/Contant/treasure/frame/obj", 6, typeof(BoxCollider));
            PrefabChildren("UI/UI003_Battle", "GameWin/Contant/NormalObj/players", 5);
            PrefabChildren("UI/UI003_Battle", "GameWin/Contant/treasure/frame/obj", 6, typeof(BoxCollider));
            PrefabTweenEnd("UI/UI003_Battle", "GameStart/Banner", "GameStartFinished");
            PrefabTweenEnd("UI/UI003_Battle", "MainPanel/Turned/YourTurn", "TurnUIShowEnd");
            PrefabTweenEnd("UI/UI003_Battle", "MainPanel/Turned/EnemyTurn", "TurnUIShowEnd");
            PrefabChildren("UI/UI000_Common", "MissionDialog/RewardObjs", 1);
            PrefabChildren("UI/UI036_Explore", "AreaLists/Areas", 8);
            PrefabChildren("UI/UI036_Explore", "MidBoard/Items", 4);
            PrefabChildren("UI/UI036_Explore", "SearchPanel/Members", 5);
            PrefabChildren("UI/UI037_SearchMemberEdit", "Team", 5);
            PrefabChildren("UI/UI032_WorldBossMainPage", "QuesPanel/Labels", 4);
            PrefabChildren("UI/UI036_Explore", "QuesPanel/Labels", 6);
            PrefabChildren("UI/UI040_AttributeTrial", "QuesPanel/Labels", 4);
            PrefabRares("UI/UI004_BattleTeam", "CharaInfo/ChaRareObj");
            PrefabRares("UI/UI008_MemberInfo", "CharaInfo/ChaRareObj");
            PrefabRares("UI/UI009_MemberDetials", "ChaRareObj");
            PrefabRares("UI/UI019_EatChoseMon", "AbObjNew/ChaRareObj");
            PrefabRares("UI/UI024_AbilitySelectToMon", "ChaRareObj");
            PrefabRares("UI/UI044_IllustratorDetials", "ChaRareObj");
            PrefabRares("UI/UI003_Battle", "MainPanel/CharaInfo/ChaRareObj");
            PrefabRares("UI/UI035_WorldBossExchange", "GachaPanel/Treasure/ChaRareObj");
            // The battle info's five good-buff rows, each with its "buff" icon.
            PrefabChildren("UI/UI003_Battle", "MainPanel/CharaInfo/goolBuffs/Buffs", 5);
            // Each settings slide-out's toggle starts closed, with the sprite SettingOpen reads.
            foreach (string panel in new[] { "UI002_Main", "UI013_EatMaterialEdit", "UI014_LocalCamp", "UI015_MissionList", "UI017_Talent", "UI019_EatChoseMon",
                "UI022_TeleportList", "UI026_SecretStoreList", "UI027_UrgentMissionList", "UI029_Shop", "UI042_MailList" })
                ((GameObject)Resources.Load("UI/" + panel)).transform.Find("UpPanel/SetObj").GetComponent<UISprite>().spriteName = "Main_Top_Setting_off";
            // The team screen's page marks, one for each of the three teams; the current one lights its "Enable" mark.
            for (int i = 0; i < 3; i++) ((GameObject)Resources.Load("UI/UI004_BattleTeam")).transform.Find("MainPageIndex/" + i + "/Enable").GetComponent<UISprite>().spriteName = "page_on";
            PrefabChildren("UI/UI044_IllustratorDetials", "DropItemsObj", 3, typeof(UISprite));
            PrefabNodes("UI/UI034_WorldBossBonusList", "BoardList/Board0", "BoardList/Board1", "BoardList/Board2", "BoardList/Board3", "BoardList/Board4",
                "BoardList/Board5", "BoardList/Board6", "BoardList/Board7", "BoardList/Board8", "BoardList/Board9");
            PrefabChildren("UI/UI035_WorldBossExchange", "UpBoard/ExchangeItems", 3);
            PrefabChildren("UI/UI035_WorldBossExchange", "BoardLists", 10);
            PrefabChildren("UI/UI042_MailList", "MailContentObj/RewardObjs", 5);
            PrefabNodes("UI/UI006_LocalMap", "Stages/0/60001", "Stages/0/60002", "Stages/1/60003", "Stages/1/60004");
            // The map store's board template carries its StoreSlot, as in the prefab, so each clone wakes with it.
            ((GameObject)Resources.Load("UI/UI000_Common")).transform.Find("MapStore/StoreBoard").gameObject.AddComponent<StoreSlot>();
            // The mail list's row template carries its MailSlot likewise.
            ((GameObject)Resources.Load("UI/UI042_MailList")).transform.Find("Board").gameObject.AddComponent<MailSlot>();
            // The flying reward's plane has the collider the camp's tap ray looks for by name.
            ((GameObject)Resources.Load("Models/Others/Reward_Cube")).transform.Find("RewardPlane").gameObject.AddComponent<BoxCollider>();
            Prefab("UI/UI000_Common", uiRoot.transform);
            Prefab("UI/UI001_Login", uiRoot.transform);
            Prefab("UI/UI005_WorldMap", uiRoot.transform);
            Make("UI041_SkipOP", uiRoot.transform);

            GameObject alertCam = Make("UICameraAlertDepth21", null, typeof(Camera));
            GameObject cams = Make("CameraCollection");
            foreach (string cam in new[] { "UI3DCamera", "UI3DLocalMapCamera", "UI3DMissionLogCamera", "UI3DIAPCamera", "UI3DSlimeEatCamera" })
                Make(cam, cams.transform, typeof(Camera));
            cams.transform.Find("UI3DLocalMapCamera").gameObject.AddComponent<UnityStandardAssets.Utility.SmoothFollow>();
            GameObject mapOrigin = Make("MapOriginPos", null, typeof(LocalCampStage));
            GameObject movePoints = Make("SlimeMovePoints");
            // The farm slime's walk points; the first is its home.
            for (int i = 0; i < 2; i++)
                Make("Point" + i, movePoints.transform).transform.position = new Vector3(i * 2, 0, 0);
            GameObject startMonPos = Make("GameStartMonPos", null, typeof(TweenPosition));
            GameObject monPlace = Make("MonPlaceTween", null, typeof(TweenPosition));
            startMonPos.GetComponent<TweenPosition>().enabled = false;
            monPlace.GetComponent<TweenPosition>().enabled = false;
            // The lights GameMain keeps for the graphics setting hang under the kept camera collection.
            for (int i = 0; i < 3; i++) Make("llight_" + (i + 1), cams.transform, typeof(Light));

            GameObject main = Make("GameMain", null, typeof(CorutineInstance), typeof(SoundManager), typeof(ParticlePool),
                typeof(DBControlManager), typeof(ADManager), typeof(DrameniaDebug), typeof(SolvariaDebug),
                typeof(CacheSceneManager), typeof(CacheMainSceneManager), typeof(IAPManager));
            GameObject atlases = Make("AtlasCollection", main.transform);
            foreach (string atlas in new[] { "HeadIcon_Atlas", "AbilitySkill_Atlas", "ItemIcon_Atlas", "UI002_Main_Atlas", "UI000_Common_Atlas" })
                Make(atlas, atlases.transform, typeof(UIAtlas));
            SoundManager sound = main.GetComponent<SoundManager>();
            sound.ASource = main.AddComponent<AudioSource>();
            sound.MSource = main.AddComponent<AudioSource>();
            main.AddComponent<GameMain>();
            PrefabScene("OPED/OP");
            PrefabScene("OPED/ED");

            Wake(uiRoot, alertCam, cams, mapOrigin, movePoints, startMonPos, monPlace);
            Wake(main);
        }

        /// <summary>The main scene holds nothing the code finds by name: the UI comes along under the kept "UI Root".</summary>
        static void MainScene()
        {
        }

        /// <summary>The battle scene: its lights, the main camera the board's taps go through, and the AI player.</summary>
        static void Battle()
        {
            GameObject dirLight = Make("Directional light", null, typeof(Light));
            GameObject spot = Make("Spotlight", null, typeof(Light));
            GameObject cam = MainCamera();
            GameObject ai = Make("AIPlayer", null, typeof(AIPlayer));
            // The board prefab's inspector value: the camera pivot's resting rotation, which board taps require.
            ((GameObject)Resources.Load("Map/BattleMain")).GetComponent<BattleMain>().MapOrignRotation = Quaternion.identity;
            Wake(dirLight, spot, cam, ai);
        }

        /// <summary>The camera that Camera.main finds (the ray of a tap on the board or a tool scene's plane starts there).</summary>
        static GameObject MainCamera()
        {
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            return cam;
        }

        /// <summary>The particle previews' UI: the effect list (its first row the template the code clones) and the name label.</summary>
        static GameObject EffectListUI()
        {
            GameObject uiRoot = Make("UI Root");
            GameObject popup = Make("PopupList", uiRoot.transform, typeof(UIButton));
            Make("Label", popup.transform, typeof(UILabel));
            GameObject view = Make("Scroll View", popup.transform, typeof(UIScrollView));
            view.SetActive(false);
            GameObject grid = Make("Grid", view.transform, typeof(UIGrid));
            Make("Label", Make("Item", grid.transform).transform, typeof(UILabel));
            Make("name", uiRoot.transform, typeof(UILabel));
            return uiRoot;
        }

        /// <summary>The particle preview with categories: the lists, the ground plane a tap spawns on, the camera and the fps overlay.</summary>
        static void TestMainScene()
        {
            GameObject uiRoot = EffectListUI();
            GameObject classes = Make("ClassList", uiRoot.transform);
            Make("Label", classes.transform, typeof(UILabel));
            GameObject view = Make("Scroll View", classes.transform);
            view.SetActive(false);
            // The category rows, named by page index as ClassListItemClick reads them.
            for (int i = 0; i < 3; i++) Make(i.ToString(), view.transform);
            GameObject cam = MainCamera();
            GameObject plane = Make("Plane", null, typeof(BoxCollider));
            GameObject main = Make("TestMain", null, typeof(TestMain));
            main.GetComponent<TestMain>().Cam = cam;
            GameObject fps = Make("FPSDisplay", null, typeof(FPSDisplay));
            Wake(uiRoot, cam, plane, main, fps);
        }

        /// <summary>The particle viewer: the effect list, the ground plane a tap spawns on and the camera.</summary>
        static void ParticleViewrScene()
        {
            GameObject uiRoot = EffectListUI();
            GameObject cam = MainCamera();
            GameObject plane = Make("Plane", null, typeof(BoxCollider));
            GameObject viewer = Make("ParticleViewr", null, typeof(ParticleViewr));
            viewer.GetComponent<ParticleViewr>().Cam = cam;
            Wake(uiRoot, cam, plane, viewer);
        }

        /// <summary>The map editor on the 5x5 battle board: the tile parents named by index, laid out as StageInfo lays the board,
        /// with the tile and decoration models set on each (map 6001's ground; a rock on the middle tile).</summary>
        static void MapEditorScene()
        {
            GameObject board = Make("Map");
            var parents = new GameObject[25];
            var tiles = new GameObject[25];
            var decorations = new GameObject[25];
            for (int i = 0; i < 25; i++)
            {
                int x = i % 5, z = i / 5;
                parents[i] = Make(i.ToString(), board.transform);
                parents[i].transform.localPosition = new Vector3((x + z * 0.5f - z / 2) * Mathf.Sqrt(3), 0f, z * 1.5f);
                tiles[i] = (GameObject)Resources.Load("Tile/ground_012");
            }
            decorations[12] = (GameObject)Resources.Load("Tile/rock_01");
            GameObject editor = Make("MapEditor", null, typeof(MapEditor));
            MapEditor map = editor.GetComponent<MapEditor>();
            map.tilesParents = parents;
            map.tiles = tiles;
            map.decoraters = decorations;
            Wake(board, editor);
        }

        /// <summary>The hex map editor: the camera, the grid with its cell prefab (a camp tile with a collider and its editor
        /// content) and the editor with its colour palette.</summary>
        static void HexMapEditorScene()
        {
            GameObject cam = MainCamera();
            HexCellLocal cell = Resources.Load<HexCellLocal>("HexCellLocal");
            cell.GetComponent<MeshCollider>();
            cell.GetComponent<HexCellEditorContent>();
            GameObject grid = Make("HexGrid", null, typeof(HexGrid));
            grid.GetComponent<HexGrid>().cellPrefab = cell;
            GameObject editor = Make("HexMapEditor", null, typeof(HexMapEditor));
            HexMapEditor paint = editor.GetComponent<HexMapEditor>();
            paint.colors = new[] { new Color(1f, 1f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), Color.white };
            paint.hexGrid = grid.GetComponent<HexGrid>();
            Wake(cam, grid, editor);
        }
    }
}
