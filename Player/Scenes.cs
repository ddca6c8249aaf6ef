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
            Make("UICam_UI_Dep7", uiRoot.transform, typeof(Camera));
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
            GameObject startMonPos = Make("GameStartMonPos", null, typeof(TweenPosition));
            GameObject monPlace = Make("MonPlaceTween", null, typeof(TweenPosition));
            startMonPos.GetComponent<TweenPosition>().enabled = false;
            monPlace.GetComponent<TweenPosition>().enabled = false;
            GameObject[] lights = new GameObject[3];
            for (int i = 0; i < 3; i++) lights[i] = Make("llight_" + (i + 1), null, typeof(Light));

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

            Wake(uiRoot, alertCam, cams, mapOrigin, movePoints, startMonPos, monPlace);
            Wake(lights);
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
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            GameObject ai = Make("AIPlayer", null, typeof(AIPlayer));
            Wake(dirLight, spot, cam, ai);
        }
    }
}
