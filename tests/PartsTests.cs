/*
 * Covers the garage purchase flow, the SDK and ad managers, the pooled spawn examples and small
 * scene components. Each test starts from Play.Fresh, Play.Entry or the Garage helper. Components
 * are built in code on new GameObjects, and EngineHost.Step, Run and RunUntil advance engine time
 * so timed behaviour can be checked. Gold and PlayerPrefs are read back to confirm that failed
 * purchases leave them unchanged, and EngineHost.sdkCalls shows which SDK methods were called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Launches Entry first so the managers exist, and sets gold before Garage loads so the panel
    /// starts from that amount. The scene is then stepped twice before the panel is looked up.
    /// </summary>
    static GaragePanel Garage(int gold)
    {
        Play.Entry();
        PlayerData.instance.gold = gold;
        SceneManager.LoadScene("Garage");
        EngineHost.Step();
        EngineHost.Step();
        return Play.Find<GaragePanel>("Canvas/GaragePanel");
    }

    static Transform Prefab(string name)
    {
        // Passes EngineHost.Prefab a factory that makes an empty GameObject with the given name,
        // and returns its transform for fields that take a prefab.
        return EngineHost.Prefab(null, () => new GameObject(name)).transform;
    }

    static Transform[] Kids(Component c)
    {
        // Returns direct children only, in sibling order, as an array so tests can call Single on
        // them or index them.
        return Enumerable.Range(0, c.transform.childCount).Select(c.transform.GetChild).ToArray();
    }

    /// <summary>
    /// 2200 gold buys the 2000 vehicle and leaves 200, which pays for one level of attribute 0.
    /// That level gives level 2, value 190, gold 0, a next price of 400 and the bar text 190/270.
    /// The 5000 vehicle costs more than 2200, so trying to buy it only opens the tip panel.
    /// </summary>
    [Fact]
    public void GarageBrowsesBuysUsesAndUpgradesVehiclesForGold()
    {
        GaragePanel g = Garage(2200);
        g.OnPrev();
        g.OnNext();
        Assert.Equal("2000", g.txtPrice.text);
        g.OnNext();
        g.OnNext();
        Assert.Equal("5000", g.txtPrice.text);
        // The slider test at the end shows that pointSprites[0] marks the current point, so the
        // third point is current here.
        Assert.Same(g.uiSlider.pointSprites[0], g.uiSlider.imgPoints[2].sprite);
        g.OnBuy();
        Assert.True(g.TipPanel.activeSelf);
        g.OnPrev();
        g.OnBuy();
        Assert.NotNull(PlayerData.instance.GetBoughtVehicle(2));
        Assert.Equal("200", g.txtGold.text);
        g.OnUse();
        Assert.Equal(2, PlayerData.instance.curUseVehicle);
        Assert.True(g.useFlag.activeSelf);
        g.OnLevelUp(0);
        VehicleInfo v = PlayerData.instance.GetBoughtVehicle(2);
        Assert.Equal(0, PlayerData.instance.gold);
        Assert.Equal(2, v.attrLevel[0]);
        Assert.Equal(190f, v.attr[0]);
        Assert.Equal("400", g.upgradeItems[0].txtGold.text);
        Assert.Equal("<color=#FEB201FF>190</color>/270", g.attrBars[0].txtDesc.text);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// 1999 is one short of the 2000 vehicle, and 99 gold is tried on attribute 0. Neither attempt
    /// buys anything or moves gold. The tip must still show at 1.9 s and be gone at 2.1 s.
    /// </summary>
    [Theory]
    [InlineData(-1, 1999)]
    [InlineData(0, 99)]
    public void GarageWithTooLittleGoldChangesNothingAndShowsTheTipForTwoSeconds(int attr, int gold)
    {
        GaragePanel g = Garage(gold);
        // A negative attr selects the purchase path: step to the next vehicle and try to buy it.
        if (attr < 0)
        {
            g.OnNext();
            g.OnBuy();
        }
        else
        {
            g.OnLevelUp(attr);
        }
        Assert.Null(PlayerData.instance.GetBoughtVehicle(2));
        Assert.Equal(1, PlayerData.instance.GetBoughtVehicle(1).attrLevel[0]);
        Assert.Equal(gold, PlayerData.instance.gold);
        Assert.True(g.TipPanel.activeSelf);
        EngineHost.Run(1.9f);
        Assert.True(g.TipPanel.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(g.TipPanel.activeSelf);
    }

    /// <summary>
    /// The same calls and callbacks run on Android and on Linux, and the answers must reach the
    /// lists the same way on both. Only Android may record SDK calls, including one whose only
    /// argument is exit. ExitCallback must not quit by itself; only a video success carrying
    /// INTERSECT_CUSTOM_EXIT requests a quit.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android)]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    public void SdkIsCalledOnlyOnAndroidAndItsAnswersReachTheGame(RuntimePlatform platform)
    {
        Play.Fresh();
        EngineHost.platform = platform;
        // Success and failure ids from the callbacks are collected here in arrival order.
        var succ = new List<int>();
        var fail = new List<int>();
        LorroFenAdManager ads = LorroFenAdManager.Instance;
        LorroFenSdkManager.Instance.ShowInterstitial(false, "gift", 3, 9, null, fail.Add);
        ads.PlayLorroFenVideo("free", false, succ.Add);
        ads.InPurchasing("p", "n", "d", 6);
        ads.Redeem("code");
        ads.GoToMarket();
        LorroFenSdkCallback cb = Play.Find<LorroFenSdkCallback>("Global");
        cb.VedioPlayedCallback("succ_3");
        cb.PayCallBack("succ_5");
        cb.PayCallBack("fail_6");
        cb.CheckPayCallBack("succ_7");
        cb.UseRedemptionCodeCallbackSucc("8");
        cb.UseRedemptionCodeCallbackFail("2");
        cb.GotoMarketCallback("");
        cb.GotoMarketCallback("");
        cb.ExitCallback();
        Assert.Equal(new[] { 3, 5, 7, 8 }, succ);
        Assert.Equal(new[] { 2 }, fail);
        Assert.Equal(2000, PlayerPrefs.GetInt("Currency"));
        bool android = platform == RuntimePlatform.Android;
        string[] wanted = { "ShowInterstitial", "ShowVideo", "Pay", "UseRedemptionCode", "GotoMarket" };
        // Intersect keeps only the wanted names, each once and in the order of wanted, so the
        // order of the recorded calls does not matter. Off Android the result must be empty.
        Assert.Equal(android ? wanted : new string[0], wanted.Intersect(EngineHost.sdkCalls.Select(c => c.method)));
        Assert.Equal(android, EngineHost.sdkCalls.Count > 0);
        Assert.Equal(android, EngineHost.sdkCalls.Exists(c => c.args.SequenceEqual(new[] { "exit" })));
        Assert.False(EngineHost.quitRequested);
        LorroFenSdkManager.Instance.InvokeVideoSuccCallback(LorroFenSdkManager.INTERSECT_CUSTOM_EXIT);
        Assert.True(EngineHost.quitRequested);
    }

    /// <summary>
    /// Each row runs 200 s and then the row's wait, so the requests start at 200 s, 200 s, 350 s or
    /// 450 s of engine time. Below 240 s a gap of 100 s is enough and 89 s is not. Above it, 121 s
    /// is enough and 100 s is not.
    /// </summary>
    [Theory]
    [InlineData(0, 89, false)]
    [InlineData(0, 100, true)]
    [InlineData(150, 100, false)]
    [InlineData(250, 121, true)]
    public void InterstitialRepeatsOnlyAfter90sOr120sOnce240sPassedSinceStartAndItsCloseIsAlwaysCalled(float wait, float gap, bool shows)
    {
        Play.Fresh();
        EngineHost.platform = RuntimePlatform.Android;
        EngineHost.Run(200, 0.5f);
        LorroFenSdkManager sdk = LorroFenSdkManager.Instance;
        EngineHost.Run(wait, 0.5f);
        var closed = new List<int>();
        var reward = new List<int>();
        sdk.ShowLorroFenVideo("free", false, reward.Add);
        // The first and third requests must show in every row, because two gaps separate the third
        // from the first; only the second depends on the row. A refused request's close id 4 is
        // already in closed after the loop, which is why closed holds one 4 only when the second
        // request did not show.
        for (int i = 0; i < 3; i++)
        {
            EngineHost.sdkCalls.Clear();
            sdk.ShowInterstitial(false, "pause", 3, 4, closed.Add);
            Assert.Equal(i != 1 || shows, EngineHost.sdkCalls.Exists(c => c.method == "ShowInterstitial"));
            EngineHost.Run(gap, 0.5f);
        }
        Assert.Equal(shows ? new int[0] : new[] { 4 }, closed);
        // The played callback for 4 adds another 4, and the forced request (first argument true)
        // adds 5 right away in both cases.
        Play.Find<LorroFenSdkCallback>("Global").InterstitialPlayedCallback("4");
        sdk.ShowInterstitial(true, "pause", 3, 5, closed.Add);
        Assert.Equal(shows ? new[] { 4, 5 } : new[] { 4, 4, 5 }, closed);
        Assert.Empty(reward);
    }

    /// <summary>
    /// Console.Error is captured so the example scripts' log lines can be checked, and it is
    /// restored before those asserts. The clip is 22050 samples at 44100 Hz, which is 0.5 s,
    /// matching the particle duration. Both spawned objects must therefore be inactive after 0.9 s
    /// and active again 1.2 s later, with still one child per pool. DeleteAndCreateInSameFrame must
    /// keep replacing the tC_Made pool under the same name.
    /// </summary>
    [Fact]
    public void PoolExamplesSpawnReuseAndDespawnAndPoolsAreRemadeInOneFrame()
    {
        Play.Fresh();
        TextWriter err = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        new GameObject("Listener").AddComponent<OnCreatedDelegateExample>();
        AudioSource snd = Prefab("Snd").gameObject.AddComponent<AudioSource>();
        snd.clip = AudioClip.Create("c", 22050, 1, 44100, false);
        snd.gameObject.AddComponent<OnSpawnedExample>();
        SpawnPool audio = new GameObject("Audio").AddComponent<SpawnPool>();
        audio.gameObject.AddComponent<ReallySimpleAudioSpawner>().prefab = snd;
        SpawnPool fx = new GameObject("tC_Fx").AddComponent<SpawnPool>();
        ReallySimpleParticleSpawner fxSpawner = new GameObject("FxSpawner").AddComponent<ReallySimpleParticleSpawner>();
        fxSpawner.poolName = "tC_Fx";
        fxSpawner.prefab = Prefab("Fx").gameObject.AddComponent<ParticleSystem>();
        fxSpawner.prefab.duration = 0.5f;
        SpawnPool made = Prefab("tC_Made").gameObject.AddComponent<SpawnPool>();
        // Because poolPrefab is a prefab carrying a SpawnPool named tC_Made, every pool made from
        // it registers under that name.
        new GameObject("Remake").AddComponent<DeleteAndCreateInSameFrame>().poolPrefab = made;
        EngineHost.Step();
        SpawnPool first = PoolManager.Pools["tC_Made"];
        Assert.True(Kids(audio).Single().GetComponent<AudioSource>().isPlaying);
        Assert.True(Kids(fx).Single().gameObject.activeSelf);
        EngineHost.Run(0.9f);
        Assert.False(Kids(audio).Single().gameObject.activeSelf);
        Assert.False(Kids(fx).Single().gameObject.activeSelf);
        EngineHost.Run(1.2f);
        Assert.True(Kids(audio).Single().gameObject.activeSelf);
        Assert.True(Kids(fx).Single().gameObject.activeSelf);
        SpawnPool second = PoolManager.Pools["tC_Made"];
        // Unity's == treats a destroyed object as null, so first == null means the old pool was
        // destroyed, not that the variable was cleared.
        Assert.True(first == null && second != null);
        Assert.Empty(EngineHost.exceptions);
        EngineHost.Run(2);
        // By now the Audio pool is expected to be destroyed too, and tC_Made must hold yet another
        // instance.
        Assert.True(audio == null && second == null && PoolManager.Pools["tC_Made"] != null);
        Console.SetError(err);
        Assert.Contains("Delegate ran for pool Audio", log.ToString());
        Assert.Contains("OnSpawned running for 'Snd001' in pool 'Audio'", log.ToString());
        Assert.Contains("OnDespawned unning for 'Snd001' in pool 'Audio'", log.ToString());
    }

    /// <summary>
    /// The prefab lasts 4 s. After 5 s the single emitter is inactive, and after 2 s more that same
    /// child is active again. 1.4 s later a second child has appeared while the first is inactive.
    /// </summary>
    [Fact]
    public void ParticleWaitTestReusesTheFinishedEmitterAndDespawnsTheNextAfterTwoSeconds()
    {
        Play.Fresh();
        SpawnPool pool = new GameObject("tC_Wait").AddComponent<SpawnPool>();
        ParticleWaitTest test = new GameObject("Wait").AddComponent<ParticleWaitTest>();
        test.particlesPoolName = "tC_Wait";
        test.particleSystemPrefab = Prefab("Fx").gameObject.AddComponent<ParticleSystem>();
        test.particleSystemPrefab.duration = 4;
        EngineHost.Run(5);
        Assert.False(Kids(pool).Single().gameObject.activeSelf);
        EngineHost.Run(2);
        Assert.True(Kids(pool).Single().gameObject.activeSelf);
        EngineHost.Run(1.4f);
        Assert.Equal(new[] { false, true }, Kids(pool).Select(t => t.gameObject.activeSelf));
    }

    /// <summary>
    /// Random is seeded so placement repeats from run to run. The object stays inactive while
    /// fields are set, because Unity delays Awake on an inactive object's components until it is
    /// activated. Children are split into two sides by the sign of z, and no cell may hold two of
    /// them. 20 trees on a 2 by 3 grid fill all 6 cells of each side. With 3 or 4 trees on a 4 by 5
    /// grid, each side must still get a House.
    /// </summary>
    [Theory]
    [InlineData(3, 4, false)]
    [InlineData(20, 2, true)]
    public void TreeSpawnerPutsSceneryOnFreeCellsOfBothSides(int trees, int grid, bool full)
    {
        Play.Fresh();
        UnityEngine.Random.InitState(1);
        GameObject go = new GameObject("Trees");
        go.SetActive(false);
        TreeSpawner s = go.AddComponent<TreeSpawner>();
        s.treePrefab = Prefab("Tree");
        s.stonePrefab = Prefab("Stone");
        s.housePrefab = Prefab("House");
        s.houseProb = 10000;
        s.ROW = grid;
        s.COL = grid + 1;
        s.minTreeCount = trees;
        s.maxTreeCount = trees + 1;
        go.SetActive(true);
        EngineHost.Step();
        foreach (int side in new[] { 1, -1 })
        {
            var cells = Kids(s).Where(t => Math.Sign(t.localPosition.z) == side).ToList();
            Assert.Equal(cells.Count, cells.Select(t => (t.localPosition.x, t.localPosition.z)).Distinct().Count());
            if (full)
            {
                Assert.Equal(grid * (grid + 1), cells.Count);
            }
            else
            {
                Assert.Contains(cells, t => t.name.StartsWith("House"));
            }
        }
        // Trees sit at height 0.65 and other pieces at 0, and x must lie from -7 up to but not
        // including 7.
        Assert.All(Kids(s), t => Assert.True(t.localPosition.y == (t.name.StartsWith("Tree") ? 0.65f : 0) && Math.Abs(t.localPosition.x) <= 7 && t.localPosition.x < 7));
    }

    [Fact]
    public void ObjectSpawnerShowsItsObjectWithItsProbability()
    {
        Play.Fresh();
        UnityEngine.Random.InitState(7);
        var all = Enumerable.Range(0, 300).Select(i => new GameObject("O").AddComponent<ObjectSpawner>()).ToList();
        // Index modulo 3 times 5000 gives 100 spawners at each of 0, 5000 and 10000.
        all.ForEach(o => o.prob = all.IndexOf(o) % 3 * 5000);
        EngineHost.Step();
        Func<int, int> shown = p => all.Count(o => o.prob == p && o.gameObject.activeSelf);
        // Probability 0 must show none and 10000 must show all; with the fixed seed, 5000 must
        // show between 35 and 65.
        Assert.Equal(new[] { 0, 100 }, new[] { shown(0), shown(10000) });
        Assert.InRange(shown(5000), 35, 65);
    }

    [Fact]
    public void SmallPartsPlayMusicOnceFollowTargetsFillBarsMarkSlidersAndRegisterTheHud()
    {
        // Garage(0) only provides a loaded scene with the managers and the garage panel.
        GaragePanel g = Garage(0);
        MusicManager m = MusicManager.instance;
        // With looping off, the track must have stopped 1.2 s after the first PlayMusic even with
        // a second call in between, and a later call must start it again.
        m.bgMusic.loop = false;
        m.StopMusic();
        m.PlayMusic();
        EngineHost.Run(0.6f);
        m.PlayMusic();
        EngineHost.Run(0.6f);
        Assert.False(m.bgMusic.isPlaying);
        m.PlayMusic();
        Assert.True(m.bgMusic.isPlaying);
        m.StopMusic();
        Assert.False(m.bgMusic.isPlaying);

        // LookAtTargetUI must copy its target's position on every step, including after the target
        // moves.
        LookAtTargetUI look = new GameObject("Look").AddComponent<LookAtTargetUI>();
        look.target = new GameObject("Target").transform;
        look.target.position = new Vector3(1, 2, 3);
        EngineHost.Step();
        Assert.Equal(new Vector3(1, 2, 3), look.transform.position);
        look.target.position = new Vector3(4, 5, 6);
        EngineHost.Step();
        Assert.Equal(new Vector3(4, 5, 6), look.transform.position);

        UIEnergyBar bar = g.attrBars[0];
        // Show(3, 100, 200) must fill 3 cells and write 130 out of 200. SetIndex(1) must give the
        // middle point pointSprites[0] and the others pointSprites[1].
        bar.Show(3, 100, 200);
        Assert.Equal(3, Kids(bar.barTrans).Count(t => t.GetComponent<UnityEngine.UI.Image>().sprite == bar.fullSprite));
        Assert.Equal("<color=#FEB201FF>130</color>/200", bar.txtDesc.text);
        g.uiSlider.SetIndex(1);
        Assert.Equal(new[] { 1, 0, 1 }, g.uiSlider.imgPoints.Select(i => Array.IndexOf(g.uiSlider.pointSprites, i.sprite)));

        // The HUD's object stays inactive, yet Init must still register that HUD with UIManager.
        GameObject hudGo = new GameObject("Hud");
        hudGo.SetActive(false);
        UIAdapater adapter = new GameObject("Adapter").AddComponent<UIAdapater>();
        adapter.hud = hudGo.AddComponent<HUD>();
        adapter.Init();
        Assert.Same(adapter.hud, UIManager.instance.hud);
    }
}
