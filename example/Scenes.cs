/*
 * Builds, in code, the objects the game's scripts look up by name or read from their fields, and
 * hands them to EngineHost under scene or prefab names. Register has to run first, because Entry
 * reads the _global object it stores. Most builders create plain objects with Go or Add, set the
 * fields that need a particular object or value, and then call Wire to make a named child for
 * every field still empty. Fields set before Wire are kept. Fields Wire creates only exist after
 * it returns, so later steps that use them come after it.
 */
using System;
using System.Reflection;
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the editor's scenes and prefabs hold, with just the objects the scripts look
/// up or bind, and blank placeholder art and sound: the Entry and Garage scenes, and the prefabs
/// that LevelManager loads. Register hands them to the engine stand-in.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set once by Register. Entry hands its transform to Bootstrap as globalTrans.
    /// </summary>
    static GameObject _global;

    public static void Register()
    {
        // This must be the first step: Entry reads _global, so a scene loaded before Register
        // finished would see null.
        _global = EngineHost.Prefab(null, Global);
        EngineHost.AddScene("Entry", Entry);
        EngineHost.AddScene("Garage", Garage);
        for (int id = 1; id <= 3; id++)
        {
            // The loop variable is shared by every iteration, so each lambda needs its own copy.
            // Without it, all three prefabs would call Motor(4), the value id has when the loop
            // ends.
            int vehicleId = id;
            EngineHost.Prefab("Model/Vehicle/motor" + vehicleId, () => Motor(vehicleId));
        }
        EngineHost.Prefab("Main Camera", MainCamera);
        EngineHost.Prefab("UI/Canvas", Canvas);
        EngineHost.Prefab("VehicleManager", Traffic);
    }

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A false worldPositionStays keeps the new object's local values. A null parent leaves it
        // at the root.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Fills each public field still unset that holds an object, a transform, a text, an image or
    /// blank sprites with a child named after the field, as the editor's inspector would bind it.
    /// </summary>
    static T Wire<T>(T c) where T : Component
    {
        // Only public instance fields are visited. A field of any type not listed below, or one
        // already holding a value, maps to null and is left as it is.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // A value type such as an int or bool never reads back as null, so it is always
            // skipped.
            object value = f.GetValue(c) != null ? null
                : t == typeof(Sprite) ? new Sprite { name = f.Name }
                : t == typeof(Sprite[]) ? new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() }
                : t == typeof(GameObject) ? Go(f.Name, c.transform)
                : t == typeof(Transform) || t == typeof(RectTransform) ? Go(f.Name, c.transform).transform
                : t == typeof(Text) || t == typeof(Image) ? Go(f.Name, c.transform).AddComponent(t)
                : (object)null;
            if (value != null)
            {
                f.SetValue(c, value);
            }
        }
        return c;
    }

    static AnimationTools Anim(GameObject go, params string[] stateOnTrigger)
    {
        Animator animator = go.AddComponent<Animator>();
        // The arguments come in trigger and state pairs: ("Hide", "Hidden") maps the Hide trigger
        // to the Hidden state. An odd count would throw at i + 1.
        for (int i = 0; i < stateOnTrigger.Length; i += 2)
        {
            animator.stateOnTrigger[stateOnTrigger[i]] = stateOnTrigger[i + 1];
        }
        return go.AddComponent<AnimationTools>();
    }

    static AudioSource Audio(GameObject go, bool loop = false)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz on one channel gives a clip of one second.
        source.clip = AudioClip.Create("blank", 44100, 1, 44100, false);
        source.loop = loop;
        return source;
    }

    static SpawnPool Pool(string poolName, Transform parent, params Transform[] prefabs)
    {
        SpawnPool pool = Add<SpawnPool>(poolName + "Pool", parent);
        pool.poolName = poolName;
        pool.prefabs.AddRange(prefabs);
        return pool;
    }

    static UICommonWnd Window(string name, Transform parent)
    {
        UICommonWnd wnd = Add<UICommonWnd>(name, parent, false);
        // This is set before Wire so that Wire keeps it instead of making a child for it.
        wnd.animation = Anim(wnd.gameObject, "Hide", "Hidden");
        return Wire(wnd);
    }

    /// <summary>The Global prefab Bootstrap makes once: managers, sounds and shared windows.</summary>
    static GameObject Global()
    {
        GameObject global = Go("Global");
        global.AddComponent<LevelManager>();
        UIManager ui = global.AddComponent<UIManager>();
        global.AddComponent<MusicManager>().bgMusic = Audio(global, true);
        SoundManger sound = global.AddComponent<SoundManger>();
        sound.countDownSound = Audio(global, true);
        sound.startSound = Audio(global);
        sound.eatCoinSound = Audio(global);
        sound.crashSound = Audio(global);

        Transform window = Go("Window", global.transform).transform;
        Add<Image>("CountDown", window, false);
        UINewBie newBie = Add<UINewBie>("NewBie_UI", window, false);
        newBie.animationTools = Anim(newBie.gameObject);
        Wire(newBie);
        ui.commonWnd = Window("CommonWnd", window);
        ui.freeGoldsWnd = Window("FreeGoldsWnd", window);
        UISetting setting = Add<UISetting>("SettingWindow", window, false);
        setting.touch = Add<Toggle>("Touch", setting.transform);
        setting.gravity = Add<Toggle>("Gravity", setting.transform);
        // Touch keeps the toggle's default value, while Gravity is turned off.
        setting.gravity.isOn = false;
        ui.settingWindow = Wire(setting).gameObject;
        // Wire creates loadingPanel, so it is hidden only after Wire returns. The hud field is of
        // type HUD, which Wire doesn't fill, so it stays unset.
        Wire(ui).loadingPanel.gameObject.SetActive(false);
        return global;
    }

    static void LevelNode(int group, Transform parent)
    {
        GameObject go = Go("Level" + group, parent);
        Image image = go.AddComponent<Image>();
        Add<Text>("Text", go.transform);
        go.AddComponent<MultiImageButton>().targetGraphic = image;
        // The group value tells the nodes apart: group 1 is the node that gets tapped for the
        // first level.
        go.AddComponent<LevelNode>().specailLevelGroup = group;
    }

    static void Entry()
    {
        Bootstrap bootstrap = Go("Bootstrap").AddComponent<Bootstrap>();
        bootstrap.globalTrans = _global.transform;
        // This object is named Canvas and starts inactive, which gives the lookup path
        // Canvas/MainPanel/Levels.
        bootstrap.startCanvas = Go("Canvas", null, false);

        MainPanel main = Add<MainPanel>("MainPanel", bootstrap.startCanvas.transform);
        Audio(main.gameObject);
        main.animtionTools = Anim(main.gameObject, "ShowLevel", "MainPanel-LevelIn", "HideLevel", "MainPanel-Idle");
        main.giftBtn = Add<Image>("GiftBtn", main.transform).gameObject;
        Add<Text>("Text", main.giftBtn.transform);

        UIDailyPanel daily = Add<UIDailyPanel>("DailyPanel", main.transform, false);
        daily.itemsPanel = Go("Items", daily.transform);
        for (int i = 1; i <= 7; i++)
        {
            UIDailyItem item = Add<UIDailyItem>("Item" + i, daily.itemsPanel.transform);
            item.btnTake = Add<Button>("BtnTake", item.transform).gameObject;
            Wire(item);
        }
        main.dailyPanel = daily.gameObject;
        // Wire creates newBieLevel and challengeGo. The nodes for groups -1 and 1001 are placed
        // under them below, so they sit outside Levels.
        Wire(main).newBieLevel.SetActive(false);

        Transform levels = Go("Levels", main.transform).transform;
        // Groups 1 to 6 are the only nodes under Levels, so a search of Levels' children finds no
        // others.
        for (int group = 1; group <= 6; group++)
        {
            LevelNode(group, levels);
        }
        LevelNode(-1, main.newBieLevel.transform);
        LevelNode(1001, main.challengeGo.transform);
        Wire(Add<UISelectGarage>("SelectGarage", main.transform));
    }

    static void Garage()
    {
        GaragePanel garage = Add<GaragePanel>("GaragePanel", Go("Canvas").transform);
        // The arrays are set before Wire so that it leaves them alone. Each holds three items, one
        // per vehicle attribute.
        garage.attrBars = new UIEnergyBar[3];
        garage.upgradeItems = new VehicleUpgradeItem[3];
        for (int i = 0; i < 3; i++)
        {
            garage.attrBars[i] = Wire(Add<UIEnergyBar>("AttrBar" + i, garage.transform));
            for (int j = 0; j < 10; j++)
            {
                // barTrans comes from the Wire call above. Each bar gets ten Item images.
                Add<Image>("Item" + j, garage.attrBars[i].barTrans);
            }
            garage.upgradeItems[i] = Wire(Add<VehicleUpgradeItem>("Upgrade" + i, garage.transform));
        }
        garage.uiSlider = Wire(Add<UISlider>("Slider", garage.transform));
        // Wire doesn't fill Image arrays, so the three points are set by hand here.
        garage.uiSlider.imgPoints = new[] { Add<Image>("Point1", garage.uiSlider.transform), Add<Image>("Point2", garage.uiSlider.transform), Add<Image>("Point3", garage.uiSlider.transform) };
        Wire(garage).TipPanel.SetActive(false);
    }

    static GameObject Motor(int id)
    {
        BikeControlEx bike = Add<BikeControlEx>("motor" + id, null);
        // Every motor prefab starts at the same spot.
        bike.transform.position = new Vector3(1.5f, 1f, 0);
        bike.gameObject.AddComponent<Rigidbody>();
        bike.handAnimation = Anim(Go("Hand", bike.transform));
        Wire(bike).mainBody.gameObject.AddComponent<Renderer>();
        // CameraControl copies viewTrans's world position every LateUpdate. This puts the camera 2
        // units up and 5 back along the bike's z axis.
        bike.viewTrans.localPosition = new Vector3(0, 2, -5);
        return bike.gameObject;
    }

    static GameObject MainCamera()
    {
        GameObject camera = Go("Main Camera");
        // This tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControl>();
        // It is added after CameraControl, as CameraShaker's summary asks. Its LateUpdate removes
        // its last offset only if the position is still where it left it.
        camera.AddComponent<CameraShaker>();
        return camera;
    }

    /// <summary>The level's canvas: the HUD with its panels, and the settlement.</summary>
    static GameObject Canvas()
    {
        GameObject canvas = Go("Canvas");
        UIAdapater adapter = canvas.AddComponent<UIAdapater>();
        HUD hud = adapter.hud = Add<HUD>("HUD", canvas.transform);
        // The adapter and the HUD share the same settlement object, which starts inactive until
        // the run's end shows it.
        hud.settlement = adapter.settlement = Wire(Add<UISettlement>("Settlement", canvas.transform, false));
        hud.pausePanel = Anim(Go("PausePanel", hud.transform, false), "Hide", "Hidden").transform;
        hud.gameOverPanel = Anim(Go("GameOverPanel", hud.transform, false), "Hide", "Hidden").transform;
        hud.questTipGo = Anim(Go("QuestTip", hud.transform, false), "Hide", "Hidden").gameObject;
        hud.progressFlag = Add<Image>("Flag", null).transform;
        hud.spawnPool = Pool("Gold", hud.transform, Go("GoldEffect").transform);
        // Wire runs after the panels and the pool are set, so those are kept. goldGO, endFlag and
        // windGo exist only from this call on.
        Wire(hud);
        hud.goldGO.transform.localPosition = new Vector3(0, 300, 0);
        hud.endFlag.anchoredPosition = new Vector2(349, 0);
        for (int i = 0; i < 3; i++)
        {
            Go("Wind" + i, hud.windGo.transform);
        }
        // Each of these starts hidden. They are all objects created by the Wire call above.
        foreach (GameObject hidden in new[] { hud.goldGO, hud.bestDistanceGO, hud.infoProgressGo, hud.rateGO, hud.effect.gameObject, hud.txtFloat.gameObject })
        {
            hidden.SetActive(false);
        }
        return canvas;
    }

    /// <summary>The traffic: the spawner with its pools, one car and one coin.</summary>
    static GameObject Traffic()
    {
        VehicleSpawner spawner = Go("VehicleManager").AddComponent<VehicleSpawner>();
        // Both pools start with no prefabs. The car and the coin are handed over separately
        // through vehiclePrefabs and coinPrefab.
        spawner.vehiclePool = Pool("Traffic", spawner.transform);
        spawner.coinPool = Pool("Coin", spawner.transform);
        VehicleObject car = Go("Car").AddComponent<VehicleObject>();
        car.gameObject.AddComponent<Collider>();
        spawner.vehiclePrefabs = new[] { car.transform };
        GameObject coin = Go("Coin");
        // The coin carries both the Coin tag and a Collider.
        coin.tag = "Coin";
        coin.AddComponent<Collider>();
        spawner.coinPrefab = coin.transform;
        return spawner.gameObject;
    }
}
