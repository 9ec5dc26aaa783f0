using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does the engine's part: loads the Entry scene, taps the first level's node as a player would,
// plays through the tutorial, holds the gas until the run ends, and prints what the HUD and the
// settlement show. The game's own log goes to standard error.
Scenes.Register();
SceneManager.LoadScene("Entry");
EngineHost.Run(1);

foreach (LevelNode node in GameObject.Find("Canvas/MainPanel/Levels").GetComponentsInChildren<LevelNode>())
{
    if (node.specailLevelGroup == 1)
    {
        node.btn.onClick.Invoke();
    }
}
EngineHost.Run(1);
LevelInfo level = LevelManager.instance.curLevel;
Console.WriteLine("Level " + level.id + " (" + level.levelType + "): " + level.distance + " m in " + level.passTime + " s");

// The tutorial asks for steering first, then gas and brake; the run starts when it ends. The
// HUD's buttons call its handlers on press and release.
HUD hud = UIManager.instance.hud;
EngineHost.RunUntil(() => GameStateManager.state == GameState.NewBie, 10);
hud.OnSteer(1);
EngineHost.Run(1.6f);
hud.OnSteer(-1);
EngineHost.Run(1.6f);
hud.OnSteer(0);
hud.OnGas(true);
float gasStep = Time.time;
UINewBie tutorial = GameObject.Find("Global/Window/NewBie_UI").GetComponent<UINewBie>();
EngineHost.RunUntil(() => !tutorial.rightGO.activeSelf, 5);
Console.WriteLine("Tutorial's gas step ended after " + Math.Round(Time.time - gasStep, 1) + " s");
hud.OnGas(false);
hud.OnBrake(true);
EngineHost.RunUntil(() => !PlayerData.instance.newBie, 5);
hud.OnBrake(false);
hud.OnGas(true);

EngineHost.RunUntil(() => hud.settlement.gameObject.activeSelf, 300);
Console.WriteLine("Distance " + hud.txtDistance.text + " km, " + hud.txtTime.text + " s left, " + hud.txtSpeed.text + " km/h");
Console.WriteLine((hud.settlement.titleWin.gameObject.activeSelf ? "Win" : "Fail") + ": " + hud.settlement.txtGold.text + " gold paid, "
    + hud.settlement.txtDistance.text + ", " + PlayerData.instance.gold + " gold in all, groups open up to " + PlayerData.instance.curUnlockLevelGroup);
