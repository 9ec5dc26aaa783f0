using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : IDisposable
{
    public void Dispose()
    {
        Assert.Empty(EngineHost.exceptions);
    }

    static BikeControlEx Bike
    {
        get { return BikeControlEx.instance; }
    }

    /// <summary>
    /// Tests pin an event's timing by pairing a false Until over one window with a true one over
    /// the next: 2.9 s false, then 0.2 s true, places the event between 2.9 and 3.1 s.
    /// </summary>
    static bool Until(Func<bool> done, float seconds)
    {
        return EngineHost.RunUntil(done, seconds);
    }

    static bool Running()
    {
        return GameStateManager.state == GameState.Running;
    }

    /// <summary>
    /// Speeds are given in km/h and stored divided by three, the ratio at which the HUD shows a
    /// moveSpeed of 31 as "93"; 600 km/h gives 200. The gas stays held.
    /// </summary>
    static void Speed(float kmh)
    {
        Bike.maxSpeed = Bike.moveSpeed = kmh / 3;
        Bike.gasPressed = true;
    }

    static void At(float x, float z)
    {
        Bike.transform.position = new Vector3(x, 1, z);
    }

    /// <summary>
    /// Tests give a negative speed for oncoming traffic and a positive one for traffic going the
    /// bike's way, and pass the returned Collider to Hit.
    /// </summary>
    static Collider Car(float x, float z, float speed)
    {
        VehicleObject car = new GameObject("Car").AddComponent<VehicleObject>();
        car.transform.position = new Vector3(x, 0, z);
        car.speed = speed;
        return car.gameObject.AddComponent<Collider>();
    }

    /// <summary>
    /// Sends OnTriggerEnter to the bike in place of a physics trigger; the collider is looked up on
    /// the component, so a coin's Transform can be passed.
    /// </summary>
    static void Hit(Component other)
    {
        Bike.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    static bool Shown(Component c)
    {
        return c.gameObject.activeSelf;
    }

    static Transform[] Live(Transform pool)
    {
        return Enumerable.Range(0, pool.childCount).Select(pool.GetChild).Where(t => Shown(t)).ToArray();
    }

    /// <summary>
    /// Zeroing the clock runs out the time limit; the game-over panel must then appear within 0.1
    /// s.
    /// </summary>
    static HUD Fail(int group)
    {
        HUD hud = Play.Level(group);
        LevelManager.instance.time = 0;
        Assert.True(Until(() => Shown(hud.gameOverPanel), 0.1f));
        return hud;
    }

    /// <summary>
    /// Tests that inspect EngineHost.sdkCalls call this first.
    /// </summary>
    static void Android()
    {
        EngineHost.platform = RuntimePlatform.Android;
        LorroFenSdk sdk = new LorroFenSdk();
        sdk.Init();
        LorroFenSdkManager.Instance.CurLorroFenSdk = sdk;
    }

    // As the SDK answers: a call of LorroFenSdkCallback's method.
    static void VideoAnswer(string answer)
    {
        new GameObject("Sdk").AddComponent<LorroFenSdkCallback>().VedioPlayedCallback(answer);
    }

    [Fact]
    public void EnteringALevelBuildsTheRunCountsDownAndAWinPaysUnlocksAndSettles()
    {
        Play.Entry();
        LevelManager.instance.LoadLevel(LevelManager.instance.GetLevelFromGroup(1));
        Image countDown = Play.Find<Image>("Global/Window/CountDown");
        List<int> shown = new List<int>();
        // Each distinct countdown sprite index is noted once, however many frames show it, until
        // the run starts.
        Assert.True(Until(() =>
        {
            int n = Shown(countDown) ? Array.IndexOf(UIManager.instance.hud.countDownSprites, countDown.sprite) : -1;
            if (n >= 0 && (shown.Count == 0 || shown[shown.Count - 1] != n))
            {
                shown.Add(n);
            }
            return GameStateManager.state == GameState.Running;
        }, 6));
        Assert.Equal(new[] { 3, 2, 1, 0 }, shown);
        Assert.False(Shown(countDown));
        Assert.Same(Bike.viewTrans, Camera.main.GetComponent<CameraControl>().viewTrans);
        Assert.NotNull(VehicleSpawner.instance);
        HUD hud = UIManager.instance.hud;
        Assert.True(Shown(hud));

        // A moveSpeed of 200 wins group 1 within 10 s; the win pays 100 gold, unlocks group 2 and
        // leaves bestDistance at 0.
        Speed(600);
        Assert.True(Until(() => Shown(hud.settlement), 10));
        Assert.True(Shown(hud.settlement.titleWin));
        Assert.Equal(100, PlayerData.instance.gold);
        Assert.Equal(2, PlayerData.instance.curUnlockLevelGroup);
        Assert.Equal(0, PlayerData.instance.bestDistance);
    }

    /// <summary>
    /// Group 2 wins at 600 km/h with 60 s, but not at 117 km/h or in 4 s; group 3 wins at 900 km/h
    /// in 4 s, but not at 600 km/h in 2 s; group 5 fails with 0.1 s. A loss leaves the unlock at
    /// group 1 and gold at 0.
    /// </summary>
    [Theory]
    [InlineData(2, 600f, 60f, true)]
    [InlineData(2, 117f, 60f, false)]
    [InlineData(2, 600f, 4f, false)]
    [InlineData(3, 900f, 4f, true)]
    [InlineData(3, 600f, 2f, false)]
    [InlineData(5, 600f, 0.1f, false)]
    public void EachLevelTypePassesOnlyOnItsGoal(int group, float kmh, float time, bool win)
    {
        HUD hud = Play.Level(group);
        LevelManager.instance.time = time;
        Speed(kmh);
        Assert.True(Until(() => Shown(hud.settlement) || Shown(hud.gameOverPanel), 60));
        Assert.Equal(win, Shown(hud.settlement));
        Assert.Equal(win ? group + 1 : 1, PlayerData.instance.curUnlockLevelGroup);
        Assert.Equal(win ? LevelManager.instance.curLevel.prize : 0, PlayerData.instance.gold);
    }

    [Theory]
    [InlineData(0f, 3.46f)]
    [InlineData(5f, 5f)]
    public void EndlessEndsOnlyOnACrashPayingTenAKmAndKeepingTheRoundedBest(float best, float kept)
    {
        HUD hud = Play.Level(6);
        PlayerData.instance.bestDistance = best;
        // The expected 34 and 3.46 fit a z near 3456.7 after one second at moveSpeed 100, read at
        // 1000 units a km. That gives ten gold for each whole km, and the best rounded to two
        // places unless the stored best (5 in the second row) is higher.
        At(1.5f, 3356.7f);
        Speed(300);
        EngineHost.Run(1);
        Assert.True(Running());
        // No remaining-time display here, and the game-over title is text 50 where a timed failure
        // shows text 22.
        Assert.False(hud.remainTimeGO.activeSelf);
        Hit(Car(1.5f, Bike.posZ + 2, 5));
        Assert.True(Until(() => Shown(hud.gameOverPanel), 1.1f));
        Assert.Equal(Language.instance.GetText(50), hud.txtGameOverTitle.text);
        hud.OnEnd();
        Assert.True(Until(() => Shown(hud.settlement), 1.1f));
        Assert.True(Shown(hud.settlement.titleFail));
        Assert.Equal(34, PlayerData.instance.gold);
        EngineHost.Run(8);
        Assert.Equal(34, PlayerData.instance.gold);
        Assert.Equal(kept, PlayerData.instance.bestDistance);
    }

    [Fact]
    public void TheHudsButtonsAndTheTiltDriveTheBikeWhichCoastsWhenReleased()
    {
        HUD hud = Play.Level(1);
        Bike.moveSpeed = 10;
        // From 10, the gas adds 4 in a second (14) and the brake takes 6 in half a second (8);
        // coasting then loses 2 and then 1 over two seconds.
        hud.OnGas(true);
        EngineHost.Run(1);
        Assert.Equal(14, Bike.moveSpeed, 2);
        hud.OnGas(false);
        hud.OnBrake(true);
        EngineHost.Run(0.5f);
        Assert.Equal(8, Bike.moveSpeed, 2);
        hud.OnBrake(false);
        EngineHost.Run(1);
        Assert.Equal(6, Bike.moveSpeed, 2);
        EngineHost.Run(1);
        Assert.Equal(5, Bike.moveSpeed, 2);

        float x = Bike.posX;
        // The tilt points right while the button steers left; the bike still leans 4 degrees and
        // moves left more than 2, so the tilt plays no part until controllerType is Tilt, where -3
        // reads as a full -1.
        EngineHost.acceleration = new Vector3(1, 0, 0);
        hud.OnSteer(-0.5f);
        EngineHost.Run(1);
        Assert.Equal(4, Mathf.DeltaAngle(0, Bike.transform.eulerAngles.z), 1);
        Assert.True(Bike.posX < x - 2);

        hud.OnSteer(0);
        GameStateManager.controllerType = ControllerType.Tilt;
        EngineHost.acceleration = new Vector3(-3, 0, 0);
        x = Bike.posX;
        EngineHost.Run(0.5f);
        Assert.Equal(-1, Bike.steerAmount);
        Assert.True(Bike.posX < x - 2);
    }

    /// <summary>
    /// At x ±9, a bike at 90 km/h is set back to ±7.26 without crashing; at 100 km/h it crashes and
    /// stays where it is.
    /// </summary>
    [Theory]
    [InlineData(-9f, 90f, false)]
    [InlineData(-9f, 100f, true)]
    [InlineData(9f, 90f, false)]
    [InlineData(9f, 100f, true)]
    public void AtTheRoadEdgeTheBikeIsHeldBelowCrashSpeedAndCrashesAbove(float x, float kmh, bool crashes)
    {
        Play.Level(1);
        Speed(kmh);
        At(x, 50);
        EngineHost.Step();
        Assert.Equal(crashes, Bike.crash);
        Assert.Equal(crashes ? x : Math.Sign(x) * 7.26f, Bike.posX, 3);
    }

    /// <summary>
    /// The car sits at x 1.5, z 13. Straight behind it, the bike is put at z 10.3 and keeps its x;
    /// 0.5 to either side, it keeps its z and is pushed out to 1.2 from the car's x (2.7 or 0.3).
    /// </summary>
    [Theory]
    [InlineData(1.5f, 10f, 1.5f, 10.3f)]
    [InlineData(2f, 12f, 2.7f, 12f)]
    [InlineData(1f, 12f, 0.3f, 12f)]
    public void ALightHitStopsTheBikeBehindOrBesideTheVehicle(float x, float z, float hitX, float hitZ)
    {
        Play.Level(1);
        Speed(60);
        At(x, z);
        Hit(Car(1.5f, 13, 5));
        Assert.Equal(0, Bike.moveSpeed);
        Assert.Equal(hitX, Bike.posX, 3);
        Assert.Equal(hitZ, Bike.posZ, 3);
        EngineHost.Run(0.4f);
        Assert.Equal(0, Bike.moveSpeed);
        Assert.False(Bike.crash);
    }

    /// <summary>
    /// At 60 km/h only an oncoming car crashes the bike, since a same-way car at that speed is a
    /// light hit; at 100 km/h either kind does.
    /// </summary>
    [Theory]
    [InlineData(60f, -5f)]
    [InlineData(100f, 5f)]
    public void AnOncomingVehicleOrAnyHitAboveCrashSpeedCrashes(float kmh, float carSpeed)
    {
        HUD hud = Play.Level(1);
        Speed(kmh);
        Hit(Car(1.5f, Bike.posZ + 1, carSpeed));
        Assert.True(Bike.crash);
        Assert.Equal(GameState.Finished, GameStateManager.state);
        Assert.True(Shown(hud.effect));
    }

    [Fact]
    public void ACrashRespawnsTheBikeAfterThreeSecondsBlinkingAndIgnoringCrashesMeanwhile()
    {
        HUD hud = Play.Level(1);
        Speed(120);
        At(9, 50);
        EngineHost.Step();
        float time = LevelManager.instance.time;
        Renderer body = Bike.mainBody.GetComponent<Renderer>();
        // The body stays visible for 2.9 s and first hides in the next 0.2 s, with the bike back
        // at x 1.5 and the run going.
        Assert.False(Until(() => !body.enabled, 2.9f));
        Assert.True(Until(() => !body.enabled, 0.2f));
        Assert.False(Bike.crash);
        Assert.False(Shown(hud.effect));
        Assert.True(Running());
        Assert.Equal(time - 3, LevelManager.instance.time, 2);
        Assert.Equal(1.5f, Bike.posX);
        // An oncoming hit right after the respawn is ignored; 1.2 s later, with the body shown,
        // the same hit crashes.
        Hit(Car(1.5f, Bike.posZ + 1, -5));
        Assert.False(Bike.crash);
        EngineHost.Run(1.2f);
        Assert.True(body.enabled);
        Hit(Car(1.5f, Bike.posZ + 1, -5));
        Assert.True(Bike.crash);
    }

    [Fact]
    public void CoinsAreCollectedOnceAtAnySpeedFlyToTheCounterAndAGoldLevelPaysThem()
    {
        HUD hud = Play.Level(4);
        Speed(600);
        VehicleSpawner spawner = VehicleSpawner.instance;
        Transform coin = null;
        // Each coin is hidden as soon as it is hit; hitting the last one again neither counts nor
        // crashes.
        for (int i = 0; i < 3; i++)
        {
            coin = spawner.coinPool.Spawn(spawner.coinPrefab, Bike.position, Quaternion.identity);
            Hit(coin);
            Assert.False(Shown(coin));
        }
        Hit(coin);
        Assert.False(Bike.crash);
        Assert.Equal(3, LevelManager.instance.goldCollection);
        Assert.Equal("3", hud.txtGold.text);
        // The first child of the HUD's spawn pool is the coin flying to the counter, gone within
        // 2.1 s; the gold level then pays the 3 coins.
        Transform fly = hud.spawnPool.transform.GetChild(0);
        Assert.True(Shown(fly));
        Assert.True(Until(() => !Shown(fly), 2.1f));
        Assert.True(Until(() => Shown(hud.settlement), 10));
        Assert.True(Shown(hud.settlement.titleWin));
        Assert.Equal(3, PlayerData.instance.gold);
    }

    [Fact]
    public void TrafficAndCoinsStayAheadOfTheBike()
    {
        Play.Level(6);
        VehicleSpawner spawner = VehicleSpawner.instance;
        Speed(300);
        EngineHost.Run(5);
        // After 5 s at 300 km/h, each pool has something more than 75 ahead and nothing more than
        // 21 behind or 300 ahead. The coin pool holds only Coin-tagged items, and the vehicle pool
        // holds at least one item that isn't.
        foreach (Transform pool in new[] { spawner.vehiclePool.transform, spawner.coinPool.transform })
        {
            Transform[] live = Live(pool);
            Assert.Contains(live, t => t.position.z > Bike.posZ + 75);
            Assert.All(live, t => Assert.InRange(t.position.z, Bike.posZ - 21, Bike.posZ + 300));
            Assert.Equal(pool == spawner.coinPool.transform, live.All(t => t.tag == "Coin"));
        }

        // With one lane, the next spot falls on the vehicle kept there, and is skipped.
        Transform kept = Live(spawner.vehiclePool.transform)[0];
        spawner.laneCount = 1;
        spawner.vehicleGap = 1000;
        At(0, Bike.posZ + 200);
        kept.position = new Vector3(0, 0, Bike.posZ + 30);
        EngineHost.Step();
        Assert.Single(Live(spawner.vehiclePool.transform));
    }

    [Fact]
    public void EachVehicleGoingTheBikesWayPassedCountsAnOvertakeAndTheFifthPassesTheLevel()
    {
        HUD hud = Play.Level(5);
        // Same-way cars at speed 1 run from 1 behind to 2 ahead, with oncoming cars at x -5. The
        // display then reads "1", one short of the five the level needs, so all four same-way cars
        // counted and the oncoming ones did not.
        for (int i = 1; i <= 4; i++)
        {
            Car(1.5f, Bike.posZ + i - 2, 1);
            Car(-5f, Bike.posZ + i, -5);
        }
        Speed(30);
        EngineHost.Run(0.5f);
        Assert.Equal("1", hud.txtExtra.text);
        Assert.True(Running());
        Car(1.5f, Bike.posZ - 1, 1);
        Assert.True(Until(() => Shown(hud.settlement), 0.3f));
        // The fifth car, placed just behind, ends the level within 0.3 s and pays 250.
        Assert.Equal(250, PlayerData.instance.gold);
    }

    [Fact]
    public void TheHudShowsTheRunAndPausesWithEscapeUntilACountdownEnds()
    {
        HUD hud = Play.Level(3);
        Bike.moveSpeed = 31;
        At(1.5f, 1000);
        // At moveSpeed 31 and z 1000, the HUD reads 93 km/h and 1 km, and level 3's clock is
        // between 74 and 75.
        EngineHost.Run(0.04f);
        Assert.Equal("93", hud.txtSpeed.text);
        Assert.Equal("1", hud.txtDistance.text);
        Assert.Equal(LevelManager.instance.time.ToString("F1"), hud.txtTime.text);
        Assert.InRange(LevelManager.instance.time, 74, 75);
        Image[] flags = hud.progressBar.GetComponentsInChildren<Image>();
        Assert.Equal(new[] { hud.flagOn, hud.flagOff }, flags.Select(f => f.sprite));
        // The wind effect shows at 93 km/h and hides at 87 km/h.
        Assert.True(hud.windGo.activeSelf);
        Bike.moveSpeed = 29;
        EngineHost.Step();
        Assert.False(hud.windGo.activeSelf);

        EngineHost.Press(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown(hud.pausePanel));
        float z = Bike.posZ;
        EngineHost.Run(1);
        Assert.Equal(z, Bike.posZ);
        hud.OnContinue();
        Assert.Equal(1, Time.timeScale);
        // Continue restores timeScale at once, but the run resumes only after a countdown of 4.9
        // to 5.1 s.
        Assert.False(Until(Running, 4.9f));
        Assert.True(Until(Running, 0.2f));

        hud.OnPause();
        hud.BackToEntryScene();
        EngineHost.Run(0.04f);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(GameObject.Find("Canvas/MainPanel"));
    }

    [Fact]
    public void AFailureShowsTheReviveBarThenTheSettlementAfterEightSeconds()
    {
        HUD hud = Fail(1);
        Assert.Equal(Language.instance.GetText(22), hud.txtGameOverTitle.text);
        EngineHost.Run(2.5f);
        Assert.InRange(hud.reciprocalBar.rectTransform.sizeDelta.x, 260, 300);
        // The settlement stays hidden until 8.5 s after Fail returns, then shows within the next
        // second.
        Assert.False(Until(() => Shown(hud.settlement), 6));
        Assert.True(Until(() => Shown(hud.settlement), 1));
        Assert.True(Shown(hud.settlement.titleFail));
    }

    [Fact]
    public void ReviveByVideoHidesTheGameOverAddsTenSecondsAndRunsAgain()
    {
        HUD hud = Fail(1);
        Android();
        hud.OnPlayVideo();
        Assert.Contains(EngineHost.sdkCalls, c => c.method == "ShowVideo" && c.args.Contains(LorroFenSdk.PAGE_FAIL));
        Assert.True(Shown(hud.gameOverPanel));
        // Answer succ_2 counts one revive, sets the clock to 10 s and restarts the run after 0.9
        // to 1.1 s.
        VideoAnswer("succ_2");
        Assert.False(Shown(hud.gameOverPanel));
        Assert.Equal(1, PlayerData.instance.reviveCount);
        Assert.Equal(10, LevelManager.instance.time, 2);
        Assert.False(Until(Running, 0.9f));
        Assert.True(Until(Running, 0.2f));
        EngineHost.Run(8.5f);
        Assert.False(Shown(hud.settlement));
        Assert.True(Running());
    }

    [Fact]
    public void AnotherVideoAnswerDoesNotReviveAndLeavesTheChoiceToThePlayer()
    {
        HUD hud = Fail(1);
        hud.OnPlayVideo();
        VideoAnswer("succ_3");
        // After succ_3 the panel waits 9 s without the settlement, so only OnEnd leads there.
        EngineHost.Run(9);
        Assert.True(Shown(hud.gameOverPanel));
        Assert.False(Shown(hud.settlement));
        Assert.Equal(0, PlayerData.instance.reviveCount);
        Assert.Equal(GameState.Finished, GameStateManager.state);
        hud.OnEnd();
        Assert.True(Until(() => Shown(hud.settlement), 1.1f));
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(4, 1)]
    public void RevivesCountAgainstTheLivesThenAFailureGoesStraightToTheSettlement(int group, int lives)
    {
        // Group 1 allows two revives and group 4 one. Running out the clock again shows the
        // game-over panel only while a revive is left; after the last one, the settlement follows
        // directly.
        HUD hud = Fail(group);
        for (int i = 1; i <= lives; i++)
        {
            hud.OnPlayVideo();
            VideoAnswer("succ_2");
            Assert.Equal(i, PlayerData.instance.reviveCount);
            Assert.True(Until(Running, 1.1f));
            LevelManager.instance.time = 0;
            EngineHost.Step();
            EngineHost.Step();
            Assert.Equal(i < lives, Shown(hud.gameOverPanel));
        }
        Assert.True(Until(() => Shown(hud.settlement), 1.1f));
        Assert.True(Shown(hud.settlement.titleFail));
        // The restart button shows for group 1 only; OnReset restarts within 6 s and clears the
        // revive count.
        Assert.Equal(group == 1, Shown(hud.settlement.restartFail));
        hud.OnReset();
        Assert.True(Until(Running, 6));
        Assert.Equal(0, PlayerData.instance.reviveCount);
    }

    [Fact]
    public void TheSettlementAsksAnInterstitialAndLeadsToTheNextLevelARestartOrTheGarage()
    {
        HUD hud = Play.Level(1);
        Android();
        Speed(600);
        Assert.True(Until(() => Shown(hud.settlement), 10));
        // The interstitial is asked with "success" after this win, and later with "failed" after
        // the loss.
        Assert.Contains(EngineHost.sdkCalls, c => c.method == "ShowInterstitial" && c.args.Contains("success"));
        Assert.Equal("100", hud.settlement.txtGold.text);
        Assert.True(Shown(hud.settlement.nextWin));

        hud.settlement.GoToNextLevel();
        Assert.True(Until(Running, 6));
        Assert.Equal(2, LevelManager.instance.curLevel.group);
        hud = UIManager.instance.hud;
        LevelManager.instance.time = 0;
        Assert.True(Until(() => Shown(hud.gameOverPanel), 0.1f));
        hud.OnEnd();
        Assert.True(Until(() => Shown(hud.settlement), 1.1f));
        Assert.Contains(EngineHost.sdkCalls, c => c.method == "ShowInterstitial" && c.args.Contains("failed"));
        Assert.True(hud.settlement.failCup.activeSelf);

        hud.settlement.Reset();
        Assert.True(Until(Running, 6));
        Assert.Equal(2, LevelManager.instance.curLevel.group);
        UIManager.instance.hud.settlement.OpenGarage();
        EngineHost.Step();
        Assert.NotNull(GameObject.Find("Canvas/GaragePanel"));
    }

    /// <summary>
    /// Group 3 with a span of 0 counts a win or a loss (5 to 6, 4 to 5); group 1 or a span of 1
    /// counts nothing. The prompt shows only for the win that brings the count to 6.
    /// </summary>
    [Theory]
    [InlineData(3, 0, true, 5, 6, true)]
    [InlineData(3, 0, true, 4, 5, false)]
    [InlineData(3, 0, false, 5, 6, false)]
    [InlineData(1, 0, true, 5, 5, false)]
    [InlineData(3, 1, true, 5, 5, false)]
    public void FinishingFromGroupThreeOnceTheSpanHasPassedCountsTowardsARatePromptOnAWinPastFive(int group, int spanDays, bool win, int before, int count, bool prompt)
    {
        HUD hud = Play.Level(group);
        PlayerData.instance.rateFinishLevelCount = before;
        PlayerData.instance.rateSpanPassDays = spanDays;
        if (win)
        {
            Speed(900);
        }
        else
        {
            LevelManager.instance.time = 0;
            EngineHost.Step();
            hud.OnEnd();
        }
        Assert.True(Until(() => Shown(hud.settlement), 10));
        Assert.Equal(count, PlayerData.instance.rateFinishLevelCount);
        Assert.Equal(prompt, hud.rateGO.activeSelf);
    }

    [Fact]
    public void ANewbieCountdownOpensTheTutorialWhichStepsBySteeringAndTimeThenStartsTheRun()
    {
        Play.Entry(true);
        LevelManager.instance.LoadLevel(LevelManager.instance.GetLevelFromGroup(1));
        // With Entry(true), group 1's countdown leads to the NewBie state instead of Running.
        Assert.True(Until(() => GameStateManager.state == GameState.NewBie, 6));
        UINewBie newBie = Play.Find<UINewBie>("Global/Window/NewBie_UI");
        Assert.True(Shown(newBie));
        EngineHost.Press(KeyCode.Escape);
        HUD hud = UIManager.instance.hud;
        // Steering right for 3.1 s brings rightGO and hides the tilt text, while Escape has left
        // timeScale at 1. Then 3.1 s of gas brings leftGO, and the run starts within 4.1 s,
        // clearing the newbie flag and the mask.
        hud.OnSteer(0.5f);
        EngineHost.Run(3.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(newBie.rightGO.activeSelf);
        Assert.False(newBie.txtTiltGO.activeSelf);
        hud.OnSteer(0);
        hud.OnGas(true);
        EngineHost.Run(3.1f);
        Assert.True(newBie.leftGO.activeSelf && !newBie.rightGO.activeSelf);
        hud.OnGas(false);
        Assert.True(PlayerData.instance.newBie);
        Assert.True(Until(Running, 4.1f));
        Assert.False(PlayerData.instance.newBie);
        Assert.False(newBie.blackMask.activeSelf);
    }
}
