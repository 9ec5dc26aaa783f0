using System;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: a fresh stand-in with the example's scenes and prefabs, and the steps a
/// player takes to reach a screen.
/// </summary>
static class Play
{
    /// <summary>Clears the stand-in and the game's singletons, as a new launch would find them.</summary>
    public static void Fresh()
    {
        EngineHost.Clear();
        foreach (Type type in typeof(LevelManager).Assembly.GetTypes())
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsInitOnly && !f.IsLiteral && !f.FieldType.IsValueType && !type.IsGenericTypeDefinition)
                {
                    f.SetValue(null, null);
                }
            }
        }
        GameStateManager.state = GameState.Finished;
        UISelectGarage.showStartInterstitial = false;
        Scenes.Register();
    }

    /// <summary>A launch into the Entry scene, as a new player or, with newBie false, a returning one.</summary>
    public static MainPanel Entry(bool newBie = false)
    {
        Fresh();
        PlayerData.instance.newBie = newBie;
        SceneManager.LoadScene("Entry");
        EngineHost.Step();
        EngineHost.Step();
        return Find<MainPanel>("Canvas/MainPanel");
    }

    public static T Find<T>(string path)
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    /// <summary>Loads the group's level and steps through the countdown until the run goes.</summary>
    public static HUD Level(int group)
    {
        Entry();
        LevelManager.instance.LoadLevel(LevelManager.instance.GetLevelFromGroup(group));
        EngineHost.Step();
        Assert.True(EngineHost.RunUntil(() => GameStateManager.state == GameState.Running, 10));
        return UIManager.instance.hud;
    }

    /// <summary>Holds the gas until the run ends; true when the settlement shows a win.</summary>
    public static bool Ride(float maxSeconds = 120)
    {
        UIManager.instance.hud.OnGas(true);
        UISettlement settlement = UIManager.instance.hud.settlement;
        Assert.True(EngineHost.RunUntil(() => settlement.gameObject.activeSelf, maxSeconds));
        return settlement.titleWin.gameObject.activeSelf;
    }
}
