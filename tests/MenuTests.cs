/*
 * Drives the Entry scene and its menu windows through EngineHost, checking what a player sees and
 * what gets saved. Most tests launch through Launch, whose callback writes player data or
 * PlayerPrefs after Play.Fresh has cleared everything and before the scene loads. The tests then
 * read MainPanel and the singletons. EngineHost.Step advances the engine, and EngineHost.platform,
 * sdkCalls and exceptions steer or record what the game did. Day counters are compared against
 * Today, so saved days are written relative to it.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static int Today
    {
        get { return (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay); }
    }

    /// <summary>A returning player's launch into Entry, with saved state set first.</summary>
    static MainPanel Launch(Action saved)
    {
        Play.Fresh();
        // This is set before the callback runs, so a test can still override newBie inside it.
        PlayerData.instance.newBie = false;
        // The callback runs after Fresh, so whatever it writes is what the scene finds when it
        // starts.
        saved();
        return Load();
    }

    static MainPanel Load()
    {
        // Entry is loaded and then stepped twice before MainPanel is looked up, the same steps
        // Play.Entry takes. A test can call Load on its own to relaunch without clearing any
        // state.
        SceneManager.LoadScene("Entry");
        EngineHost.Step();
        EngineHost.Step();
        return Play.Find<MainPanel>("Canvas/MainPanel");
    }

    static bool Hidden(Component c)
    {
        // True when layer 0 of the component's Animator is in the state named Hidden. Windows are
        // checked this way rather than by activeSelf.
        return c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hidden");
    }

    /// <summary>
    /// Before any launch haveDailyPrize is 0. After the first launch the first-start key exists,
    /// the streak is 1, the last day is Today and one prize is pending. Going to Garage and back
    /// must reuse the same LevelManager and UIManager, and the streak must stay at 1 because it is
    /// still the same day.
    /// </summary>
    [Fact]
    public void LaunchMakesGlobalOnceKeepsItAcrossScenesAndCountsTheDay()
    {
        Play.Fresh();
        Assert.Equal(0, DailyPrizeManager.instance.haveDailyPrize);
        MainPanel main = Play.Entry();
        LevelManager levels = LevelManager.instance;
        UIManager ui = UIManager.instance;
        Assert.True(main.transform.parent.gameObject.activeSelf);
        Assert.True(PlayerPrefs.HasKey("FirstStartTime"));
        Assert.Equal(1, PlayerData.instance.continueStartDay);
        Assert.Equal(Today, PlayerData.instance.lastStartDay);
        Assert.Equal(1, DailyPrizeManager.instance.haveDailyPrize);

        SceneManager.LoadScene("Garage");
        EngineHost.Step();
        main = Load();
        // This is a reference comparison, so a second manager made by the reload would fail it
        // even if it held the same data.
        Assert.True(levels != null && levels == LevelManager.instance && ui == UIManager.instance);
        // A level from group 1001 is still found after the scene change, so the manager kept its
        // level data.
        Assert.NotNull(levels.GetLevelFromGroup(1001));
        Assert.True(main.transform.parent.gameObject.activeSelf);
        Assert.Equal(1, PlayerData.instance.continueStartDay);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// Each row flips both the newbie flag and music. A newbie sees both arrows and neither the
    /// gift button nor the challenge entry; a returning player sees the reverse.
    /// </summary>
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void MenuShowsGoldMusicArrowsAndGiftForThePlayer(bool newBie, bool music)
    {
        MainPanel main = Launch(() =>
        {
            PlayerData.instance.newBie = newBie;
            PlayerData.instance.gold = 120;
            GameStateManager.enableMusic = music;
        });
        Assert.Equal("120", main.txtCoin.text);
        // No reload or refresh follows this change, so the coin text has to track the gold value
        // by itself.
        PlayerData.instance.gold += 30;
        Assert.Equal("150", main.txtCoin.text);
        Assert.Equal(music, MusicManager.instance.bgMusic.isPlaying);
        Assert.Equal(newBie, main.newBieArrow.activeSelf);
        Assert.Equal(newBie, main.newBieArrow1.activeSelf);
        Assert.Equal(!newBie, main.giftBtn.activeSelf);
        Assert.Equal(!newBie, main.challengeGo.activeSelf);
        Assert.Equal(Color.white, main.giftBtn.GetComponent<Image>().color);
    }

    /// <summary>
    /// On Android with startLevel set, the daily panel opens at launch. After it is closed and the
    /// level list is opened, three Escape presses must, in turn, return to idle, show a toast and
    /// then show the exit prompt. Only those two SDK calls are kept from sdkCalls, and they must
    /// come in that order.
    /// </summary>
    [Fact]
    public void MenuOpensDailyPanelOnceEscapeClosesLevelsElseToastsThenExitsAndOpensWindows()
    {
        MainPanel main = Launch(() =>
        {
            EngineHost.platform = RuntimePlatform.Android;
            PlayerData.instance.startLevel = true;
        });
        Animator animator = main.GetComponent<Animator>();
        Assert.True(main.dailyPanel.activeSelf);
        main.dailyPanel.GetComponent<UIDailyPanel>().OnClose();
        main.ClickNext();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MainPanel-LevelIn"));
        Assert.False(main.giftBtn.activeSelf);
        // Each press gets its own step, so every key is read in a separate frame.
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Press(KeyCode.Escape);
            EngineHost.Step();
        }
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MainPanel-Idle"));
        Assert.True(main.giftBtn.activeSelf);
        Assert.False(main.dailyPanel.activeSelf);
        Assert.Equal(new[] { "ShowToast", "ShowExit" }, EngineHost.sdkCalls.Select(c => c.method).Where(m => m == "ShowToast" || m == "ShowExit"));

        main.OpenSettingWnd();
        main.OpenFreeGolds();
        Assert.True(UIManager.instance.settingWindow.activeSelf && UIManager.instance.freeGoldsWnd.gameObject.activeSelf);
        main.OpenGarage();
        // OpenGarage changes scene, so a step is needed before GaragePanel can be found.
        EngineHost.Step();
        Assert.NotNull(Play.Find<GaragePanel>("Canvas/GaragePanel"));
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// With group 2 unlocked, the first three level buttons must be white, green and white, and
    /// open, open and locked. Clicking a node loads its level and scene. In a returning player's
    /// menu the newbie node loads nothing, which leaves curLevel null and the scene on Entry. Only
    /// group 1001 also shows the common window with text 57.
    /// </summary>
    [Theory]
    [InlineData("Levels/Level2", false, 2, "Coast_Noon")]
    [InlineData("challengeGo/Level1001", false, 1001, "Coast_Night")]
    [InlineData("newBieLevel/Level-1", true, 1, "Coast_Noon")]
    [InlineData("newBieLevel/Level-1", false, 0, "Entry")]
    public void LevelNodesMarkCurrentAndLockedGroupsAndAClickLoadsTheLevel(string path, bool newBie, int id, string scene)
    {
        MainPanel main = Launch(() =>
        {
            PlayerData.instance.newBie = newBie;
            PlayerData.instance.UnlockLevel(2);
        });
        // This runs in every row before the grid is read, so all the checks below hold after
        // whatever it changes.
        main.ClickNewBieStart();
        EngineHost.Step();
        MultiImageButton[] grid = main.transform.Find("Levels").GetComponentsInChildren<MultiImageButton>();
        Assert.Equal(new[] { Color.white, Color.green, Color.white }, grid.Take(3).Select(b => b.GetComponent<Image>().color));
        Assert.Equal(new[] { true, true, false }, grid.Take(3).Select(b => b.interactable));

        LevelNode node = Play.Find<LevelNode>("Canvas/MainPanel/" + path);
        Assert.True(node.btn.interactable);
        node.btn.onClick.Invoke();
        EngineHost.Step();
        // When nothing loaded, curLevel is null and ?? 0 turns it into the 0 that the last row
        // expects.
        Assert.Equal(id, LevelManager.instance.curLevel?.id ?? 0);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        UICommonWnd wnd = UIManager.instance.commonWnd;
        Assert.Equal(id == 1001, wnd.gameObject.activeSelf && wnd.txtContent.text == Language.instance.GetText(57));
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// With vehicle 2 bought and in use, the garage button must show vehicleSprites[1]. The launch
    /// must also set the static showStartInterstitial flag, which Play.Fresh clears.
    /// </summary>
    [Fact]
    public void GarageButtonShowsTheVehicleInUseAndSetsTheStartInterstitialFlag()
    {
        Launch(() =>
        {
            PlayerData.instance.Buy(VehicleManager.instance.GetVehicleInfo(2));
            PlayerData.instance.curUseVehicle = 2;
        });
        UISelectGarage select = Play.Find<UISelectGarage>("Canvas/MainPanel/SelectGarage");
        Assert.Same(select.vehicleSprites[1], select.selectGarage.sprite);
        Assert.True(UISelectGarage.showStartInterstitial);
    }

    /// <summary>
    /// Returns one character per daily item in hierarchy order, inactive items included. The
    /// characters are 1 when the take button shows and is clickable, 2 when it shows but is not
    /// clickable, 0 when the taken flag shows, and ? otherwise.
    /// </summary>
    static string Days(MainPanel main)
    {
        return string.Concat(main.dailyPanel.GetComponentsInChildren<UIDailyItem>(true).Select(i =>
            i.btnTake.activeSelf ? (i.btnTake.GetComponent<Button>().interactable ? '1' : '2') : i.takenFlag.activeSelf ? '0' : '?'));
    }

    /// <summary>
    /// The saved state says yesterday was day 1 of the streak and that day's prize was taken. Today
    /// is therefore day 2: Days reads 0122222 and the second item pays 150. Taking it closes the
    /// panel, marks the day taken and greys the gift button. A relaunch must not reopen the panel,
    /// and pressing A in a reopened panel must change neither the days nor the gold.
    /// </summary>
    [Fact]
    public void DailyPanelPaysTodaysPrizeOnceShowsTheDaysClosesAndKeyAErasesNothing()
    {
        MainPanel main = Launch(() =>
        {
            PlayerPrefs.SetInt("LastStartDay", Today - 1);
            PlayerPrefs.SetInt("ContinueStartDay", 1);
            PlayerPrefs.SetInt("DailyCycle", Today - 1);
            PlayerPrefs.SetInt("DailyTaken", 1);
            PlayerData.instance.startLevel = true;
        });
        EngineHost.Step();
        Assert.Equal("0122222", Days(main));
        // Without the true argument only active items are returned, so index 1 here is the second
        // active item, which is today's.
        UIDailyItem today = main.dailyPanel.GetComponentsInChildren<UIDailyItem>()[1];
        Assert.Equal("150", today.txtGold.text);
        today.OnTake();
        // The callback set no gold, so a balance of exactly 150 means the prize is the only gold
        // paid.
        Assert.Equal(150, PlayerData.instance.gold);
        Assert.False(main.dailyPanel.activeSelf);
        Assert.Equal("0022222", Days(main));
        Assert.Equal(Color.gray, main.giftBtn.GetComponent<Image>().color);

        main = Load();
        Assert.False(main.dailyPanel.activeSelf);
        Assert.Equal(Color.gray, main.giftBtn.GetComponentInChildren<Text>().color);
        main.OpenDailyPanel();
        EngineHost.Step();
        EngineHost.Press(KeyCode.A);
        EngineHost.Step();
        Assert.Equal("0022222", Days(main));
        Assert.Equal(150, PlayerData.instance.gold);
    }

    [Fact]
    public void SettingsToggleSoundAndMusicAndTheHudFollowsTheControl()
    {
        MainPanel main = Play.Entry();
        GameStateManager.controllerType = ControllerType.Tilt;
        main.OpenSettingWnd();
        EngineHost.Step();
        UISetting setting = UIManager.instance.settingWindow.GetComponent<UISetting>();
        Assert.Equal(ControllerType.Tilt, GameStateManager.controllerType);
        Assert.Equal("开", setting.txtSound.text);
        // The sound label must change from its first text to the other one as the flag turns off.
        setting.OnToggleSound();
        Assert.False(GameStateManager.enableSound);
        Assert.Equal("关", setting.txtSound.text);
        setting.OnToggleMusic();
        Assert.False(MusicManager.instance.bgMusic.isPlaying);
        setting.OnToggleMusic();
        Assert.True(GameStateManager.enableMusic && MusicManager.instance.bgMusic.isPlaying);
        setting.touch.isOn = false;
        setting.OnSelect();

        LevelManager.instance.LoadLevel(LevelManager.instance.GetLevelFromGroup(1));
        Assert.True(EngineHost.RunUntil(() => UIManager.instance.hud != null, 1));
        HUD hud = UIManager.instance.hud;
        Assert.True(hud.tiltMode.activeSelf);
        Assert.False(hud.touchMode.activeSelf || hud.steerGO.activeSelf);
        hud.OpenSettingPanel();
        setting.touch.isOn = true;
        setting.OnSelect();
        Assert.True(hud.touchMode.activeSelf && hud.steerGO.activeSelf && !hud.tiltMode.activeSelf);
        setting.touch.isOn = false;
        setting.OnSelect();
        Assert.True(hud.tiltMode.activeSelf && !hud.steerGO.activeSelf && !hud.touchMode.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void CommonWindowShowsTextConfirmsTheLatestActionAndCancelHides()
    {
        Play.Entry();
        UICommonWnd wnd = UIManager.instance.commonWnd;
        // Each action appends its own letter, so the final string shows which actions ran and how
        // many times.
        string ran = "";
        wnd.Show("first", () => ran += "a");
        Assert.Equal("first", wnd.txtContent.text);
        wnd.Show(57, () => ran += "b");
        Assert.Equal(Language.instance.GetText(57), wnd.txtContent.text);
        Assert.True(wnd.gameObject.activeSelf);
        // The second Show replaced both the text and the action, so only b may run, and the window
        // then hides.
        wnd.OnDoSth();
        Assert.Equal("b", ran);
        Assert.True(Hidden(wnd));

        UICommonWnd free = UIManager.instance.freeGoldsWnd;
        // When the window is shown with a null action, OnDoSth is expected to leave it visible,
        // and only OnCancle hides it.
        free.Show("x", null);
        free.OnDoSth();
        Assert.False(Hidden(free));
        free.OnCancle();
        Assert.True(Hidden(free));
    }

    /// <summary>
    /// Halving colorMultiplier makes the expected tint the state colour times 0.5. Both child
    /// Graphics of the level button must carry that tint on their canvas renderer, in the disabled
    /// state and in the normal state.
    /// </summary>
    [Fact]
    public void MultiImageButtonTintsEveryChildGraphicForItsState()
    {
        Play.Entry();
        MultiImageButton btn = Play.Find<MultiImageButton>("Canvas/MainPanel/Levels/Level1");
        ColorBlock colors = btn.colors;
        colors.colorMultiplier = 0.5f;
        btn.colors = colors;
        Graphic[] graphics = btn.GetComponentsInChildren<Graphic>();
        Assert.Equal(2, graphics.Length);
        btn.interactable = false;
        Assert.All(graphics, g => Assert.Equal(colors.disabledColor * 0.5f, g.canvasRenderer.GetColor()));
        btn.interactable = true;
        Assert.All(graphics, g => Assert.Equal(colors.normalColor * 0.5f, g.canvasRenderer.GetColor()));
    }

    /// <summary>
    /// The saved SelectedModeIndex 0 to 3 picks the constant Level_1 to Level_4.
    /// </summary>
    [Theory]
    [InlineData(0, LorroFenUmengId.Level_1)]
    [InlineData(1, LorroFenUmengId.Level_2)]
    [InlineData(2, LorroFenUmengId.Level_3)]
    [InlineData(3, LorroFenUmengId.Level_4)]
    public void LevelIdNamesTheSavedMode(int mode, string name)
    {
        Play.Fresh();
        PlayerPrefs.SetInt("SelectedModeIndex", mode);
        Assert.Equal(name, LorroFenUmengId.CurLevelId);
    }

    /// <summary>
    /// Day offsets are relative to Today. A launch the day after the last one grows the streak by 1
    /// (2 to 3, 7 to 8), a launch on the same day keeps it at 3, and a three-day gap resets it to
    /// 1. CanTakeDailyPrize gives one digit for each day 1 to 7. In the first row, day 3 is the
    /// open one and day 2 reads 0; in the last two rows, day 1 is the open one.
    /// </summary>
    [Theory]
    [InlineData(-1, 2, -2, 2, 3, "2012222", 1)]
    [InlineData(0, 3, -2, 7, 3, "0002222", 2)]
    [InlineData(-3, 5, -7, 31, 1, "1222222", 1)]
    [InlineData(-1, 7, -7, 127, 8, "1222222", 1)]
    public void DailyPrizesFollowTheStreakOfConsecutiveDays(int last, int streak, int cycle, int taken, int newStreak, string states, int have)
    {
        // A fixed UTC instant is set before launch, and the launch must keep it rather than
        // overwrite it.
        DateTime first = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Launch(() =>
        {
            PlayerData.instance.firstStartTime = first;
            PlayerPrefs.SetInt("LastStartDay", Today + last);
            PlayerPrefs.SetInt("ContinueStartDay", streak);
            PlayerPrefs.SetInt("DailyCycle", Today + cycle);
            PlayerPrefs.SetInt("DailyTaken", taken);
        });
        Assert.Equal(first, PlayerData.instance.firstStartTime);
        Assert.Equal(newStreak, PlayerData.instance.continueStartDay);
        Assert.Equal(states, string.Concat(Enumerable.Range(1, 7).Select(DailyPrizeManager.instance.CanTakeDailyPrize)));
        Assert.Equal(have, DailyPrizeManager.instance.haveDailyPrize);
    }

    /// <summary>
    /// After unlocking 3 and then 2, group 3 stays open, so a lower unlock does not pull the mark
    /// back. Groups 4 and 7 stay closed, and 1001 is open regardless.
    /// </summary>
    [Theory]
    [InlineData(3, true)]
    [InlineData(4, false)]
    [InlineData(7, false)]
    [InlineData(1001, true)]
    public void GroupsOpenUpToTheUnlockedOneAndSpecialGroupsAlways(int group, bool open)
    {
        Play.Entry();
        PlayerData.instance.UnlockLevel(3);
        PlayerData.instance.UnlockLevel(2);
        Assert.Equal(open, PlayerData.instance.IsUnlock(group));
    }
}
