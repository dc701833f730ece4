using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvbeVan.GGJ2018Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine with the scenes as examples/Play builds them, and plays through its commands.
public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadSceneAsync("GameScene");
    }

    /// <summary>Runs the commands as a player types them and reads the status line they end with.</summary>
    static Dictionary<string, string> Play(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(Program.Run(command), command);
        return Regex.Matches(Program.Status(), "(\\w+)=(?:\"([^\"]*)\"|(\\S*))").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value + m.Groups[3].Value);
    }

    static Dictionary<string, string> NewGame(params string[] commands)
    {
        Play("wait 1", "button 0", "wait 140");
        return Play(commands);
    }

    static void SaveLevel(int level) { PlayerPrefs.SetString("PlayerData", "{\"CurrentLevel\":" + level + "}"); }

    [Fact]
    public void SplashFadesInThenLoadsTheGameScene()
    {
        SceneManager.LoadSceneAsync("Splash");
        Assert.Equal("0.00", Play("wait 30")["alpha"]);
        Assert.InRange(float.Parse(Play("wait 30")["alpha"]), 0.4f, 0.6f);
        Assert.Equal("Splash", Play("wait 150")["scene"]);
        var status = Play("wait 60");
        Assert.Equal(("GameScene", "Menu"), (status["scene"], status["panel"]));
    }

    [Fact]
    public void MenuHidesContinueWithoutASavedLevel()
    {
        SaveLevel(0);
        Assert.Equal("hidden", Play("wait 1")["continue"]);
    }

    [Fact]
    public void NewGameStartsLevelOneOnTheGameplayPanel()
    {
        SaveLevel(1);
        var status = NewGame();
        Assert.Equal(("Gameplay", "Level 1", "no"), (status["panel"], status["level"], status["transition"]));
    }

    [Fact]
    public void ContinueStartsTheSavedLevel()
    {
        SaveLevel(1);
        Assert.Equal("shown", Play("wait 1")["continue"]);
        var status = Play("button 1", "wait 140");
        Assert.Equal(("Gameplay", "Level 2", "1"), (status["panel"], status["level"], status["left"]));
    }

    [Fact]
    public void PanelChangesWithItsColourBehindTheTransition()
    {
        Assert.Equal("#B7C3D3FF", Play("wait 1")["bg"]);
        var status = Play("button 0", "wait 30");
        Assert.Equal(("Menu", "yes", "GameButton"), (status["panel"], status["transition"], status["sounds"]));
        status = Play("wait 40");
        Assert.Equal(("Gameplay", "#523CA8FF", "yes"), (status["panel"], status["bg"], status["transition"]));
        Assert.Equal("no", Play("wait 70")["transition"]);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedThroughPlayerPrefsAsJson()
    {
        Play("wait 1");
        GameController game = GenericSingleton<GameController>.instance;
        game.PlayerData.CurrentLevel = 1;
        game.PlayerDataManipulation(PlayerDataState.Save);
        Assert.Equal("{\"CurrentLevel\":1}", PlayerPrefs.GetString("PlayerData"));
        game.PlayerData.CurrentLevel = 0;
        game.PlayerDataManipulation(PlayerDataState.Load);
        Assert.Equal(1, game.PlayerData.CurrentLevel);
    }

    [Fact]
    public void AllThirteenSoundsLoadAndPlay()
    {
        SFX[] sounds = Enum.GetValues<SFX>();
        foreach (SFX sound in sounds)
            GenericSingleton<GameController>.instance.PlaySound(sound);
        Assert.Equal(13, sounds.Length);
        Assert.Equal(string.Join(",", sounds), Play("wait 1")["sounds"]);
    }

    [Fact]
    public void PoolReusesItsCopiesMakesMoreWhenEmptyAndTakesParticlesBack()
    {
        ObjectPooler pooler = GenericSingleton<ObjectPooler>.instance;
        Transform[] premade = Enumerable.Range(0, pooler.transform.childCount).Select(pooler.transform.GetChild).Where(t => t.gameObject.name.StartsWith("PlayerSwapPar")).ToArray();
        GameObject[] made = Enumerable.Range(0, 3).Select(a => pooler.CreateObject(PooledObjectsEnum.PlayerSwapPar, new Vector2(a, 1f), Quaternion.identity)).ToArray();
        Assert.Equal(2, premade.Length);
        Assert.Equal(premade.Select(t => t.gameObject), made.Take(2));
        Assert.DoesNotContain(made[2].transform, premade);
        Assert.All(made, p => Assert.True(p.activeSelf && p.transform.parent == null));
        Play("wait 31");
        Assert.All(made, p => Assert.True(!p.activeSelf && p.transform.parent == pooler.transform));
        Assert.Contains(pooler.CreateObject(PooledObjectsEnum.PlayerSwapPar, Vector2.zero, Quaternion.identity), made);
    }

    [Fact]
    public void LevelStartsWithTheUnitsAtTheirPointsAndTheFirstSelected()
    {
        var status = NewGame();
        Assert.Equal(("0", "0.00,0.00", "2", "0.00", "yes"), (status["unit"], status["pos"], status["left"], status["reception"], status["lacking"]));
        List<PhoneUnitScript> units = GenericSingleton<GameplayController>.instance.CurrentPhoneUnits;
        Assert.Equal((-4f, false), (units[1].transform.position.x, units[1].SetSelected));
        Assert.Equal((0f, 0f, -10f), (Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z));
    }

    [Fact]
    public void SelectedUnitMovesAndJumpsOnlyFromTheGround()
    {
        var status = NewGame("hold Right 31");
        Assert.Equal(("2.50,0.00", "5.00,0.00"), (status["pos"], status["vel"]));
        status = Play("hold Jump 1");
        Assert.Equal(("0.00,15.00", "UnitJump"), (status["vel"], status["sounds"]));
        status = Play("wait 5", "hold Jump 1");
        Assert.Equal(("0.00,15.00", ""), (status["vel"], status["sounds"]));
    }

    [Fact]
    public void ClickingAnotherUnitSwapsToIt()
    {
        var status = NewGame("click -4 0");
        Assert.Equal(("1", "-4.00,0.00", "SwapUnit"), (status["unit"], status["pos"], status["sounds"]));
        Assert.False(GenericSingleton<GameplayController>.instance.CurrentPhoneUnits[0].SetSelected);
    }

    [Fact]
    public void ClickingTheGroundOrTheSelectedUnitChangesNothing()
    {
        var status = NewGame("click 2 -1", "click 0 0");
        Assert.Equal(("0", "0.00,0.00", ""), (status["unit"], status["pos"], status["sounds"]));
        Assert.True(GenericSingleton<GameplayController>.instance.CurrentPhoneUnits[0].SetSelected);
    }

    [Fact]
    public void ClickingATransmissionLocksAndUnlocksIt()
    {
        var status = NewGame("click -8 4");
        Assert.Equal(("-8.00,4.00/open", "HubUnLocked"), (status["T2"], status["sounds"]));
        status = Play("click -8 4");
        Assert.Equal(("-8.00,4.00/locked", "HubLocked"), (status["T2"], status["sounds"]));
    }

    [Fact]
    public void RightMouseDrawsTheUnlockedTransmissionsToTheUnit()
    {
        var status = NewGame("hold Mouse1 10");
        Assert.Equal(("7.40,5.55/open", "-8.00,4.00/locked", "TransmissionAttract*10"), (status["T1"], status["T2"], status["sounds"]));
        status = Play("click 7.4 5.55", "hold Mouse1 10");
        Assert.Equal(("7.40,5.55/locked", "HubLocked"), (status["T1"], status["sounds"]));
    }

    [Fact]
    public void WalkingOverTheMessagesCollectsThem()
    {
        var status = NewGame("hold Right 40");
        Assert.Equal(("1", "GetMessage"), (status["left"], status["sounds"]));
        Assert.Single(Object.FindObjectsOfType<ParticleScript>(), p => p.gameObject.name.StartsWith("MessageGetParticle"));
        status = Play("hold Right 30");
        Assert.Equal(("0", "GetMessage,MessageSent"), (status["left"], status["sounds"]));
        Assert.Empty(GameObject.FindGameObjectsWithTag("CollectForEnd"));
    }

    [Fact]
    public void TransmissionOnTheSatelliteFillsTheBarAndWinsTheLevel()
    {
        var status = NewGame("hold Right 96", "wait 1", "hold Mouse1 26");
        Assert.Equal(("0.00", "yes", ""), (status["reception"], status["lacking"], status["warning"]));
        status = Play("hold Mouse1 1");
        Assert.Equal(("1.00", "no", "Messages are sent!"), (status["reception"], status["lacking"], status["warning"]));
        Assert.Equal("TransmissionAttract,SatelliteConnect,LevelFinished", status["sounds"]);
        status = Play("wait 270");
        Assert.Equal(("Level 2", "0.00,0.00", "{\"CurrentLevel\":1}"), (status["level"], status["pos"], PlayerPrefs.GetString("PlayerData")));
    }

    [Fact]
    public void HarmedUnitsExplodeAndTheLevelRestarts()
    {
        var status = NewGame("hold Mouse1 120");
        Assert.Equal(("Fluctuated", "-", "PlayerExplode"), (status["warning"], status["pos"], status["sounds"].Split(',').Last()));
        Assert.Equal(2, Object.FindObjectsOfType<ParticleScript>().Count(p => p.gameObject.name.StartsWith("PlayerDeadParticle")));
        status = Play("wait 200");
        Assert.Equal(("", "0.00,0.00", "8.00,6.00/open", "2"), (status["warning"], status["pos"], status["T1"], status["left"]));
    }

    [Fact]
    public void InterferenceAndClosedDoorsHarmAsWell()
    {
        Assert.Equal(("Interference", "UnitJump,Interference,PlayerExplode"), Harm(NewGame("hold Right 132", "hold Jump 5")));
        Assert.Equal(("Fluctuated", "PlayerExplode"), Harm(Play("wait 200", "hold Left 120")));
        Assert.Equal(("Interference", "Interference,PlayerExplode"), Harm(Play("wait 200", "hold Right 132", "hold Mouse1 80")));
    }

    static (string, string) Harm(Dictionary<string, string> status) { return (status["warning"], string.Join(",", status["sounds"].Split(',').Where(s => !s.StartsWith("GetMessage") && !s.StartsWith("MessageSent") && !s.StartsWith("TransmissionAttract")))); }

    [Fact]
    public void TransmissionOverTheLockOpensTheBluetoothDoorWithOneSound()
    {
        var status = NewGame("click -4 0", "hold Left 48", "click -8 4", "hold Mouse1 12");
        Assert.Equal("-10.00,0.00", status["door"]);
        status = Play("hold Mouse1 8");
        Assert.Equal("TransmissionAttract*2,BluetoothPanel,TransmissionAttract*6", status["sounds"]);
        Assert.Equal(("-10.00,3.00", ""), (Play("wait 120")["door"], Play("wait 1")["sounds"]));
    }

    [Fact]
    public void EscapeReturnsToTheMenuButNotDuringATransition()
    {
        Play("wait 1", "button 0", "wait 80");
        var status = Play("hold Escape 1");
        Assert.Equal(("Gameplay", "yes", ""), (status["panel"], status["transition"], status["sounds"]));
        status = Play("wait 60", "hold Escape 1", "wait 150");
        Assert.Equal(("Menu", "#B7C3D3FF", "GameButton"), (status["panel"], status["bg"], status["sounds"]));
    }

    [Fact]
    public void WinningTheLastLevelShowsFinishWhoseButtonReturnsToTheMenu()
    {
        SaveLevel(1);
        var status = Play("wait 1", "button 1", "wait 140", "hold Right 20", "wait 300");
        Assert.Equal(("Finish", "#B7C3D3FF"), (status["panel"], status["bg"]));
        status = Play("button 0", "wait 150");
        Assert.Equal(("Menu", "shown", "GameButton"), (status["panel"], status["continue"], status["sounds"]));
    }

    [Fact]
    public void EditorHelpersFillTheLevelCardsAndPanels()
    {
        LevelCardsController levels = Object.FindObjectsOfType<LevelCardsController>()[0];
        LevelCard level1 = levels.transform.GetChild(0).GetComponent<LevelCard>();
        Assert.Equal((2, false), (levels.GetLevelsCount, level1.gameObject.activeSelf));
        Assert.Equal(new[] { "Start", "Point" }, level1.PlayerPoints.Select(p => p.gameObject.name));
        Assert.Equal(new[] { "T1", "T2" }, level1.Transmissions.Select(t => t.gameObject.name));
        Assert.Equal((2, 1, 1), (level1.GetItemsForEndLength, level1.Satellites.Count, level1.BluetoothObjects.Length));
        Transform panels = GenericSingleton<PanelsController>.instance.transform;
        Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(a => panels.GetChild(a).gameObject.activeSelf));
        GenericSingleton<PanelsController>.instance.ChangePanel(Panels.Gameplay);
        GenericSingleton<PanelsController>.instance.ResetPanels();
        GenericSingleton<PanelsController>.instance.ChangePanel(Panels.Finish);
        Assert.Equal(new[] { false, false, true, true }, Enumerable.Range(0, 4).Select(a => panels.GetChild(a).gameObject.activeSelf));
    }

    [Fact]
    public void ResetLevelCardWithoutAStartingPointLeavesItsListsAsTheyWere()
    {
        Object.FindObjectsOfType<LevelCardsController>()[0].transform.GetChild(0).gameObject.SetActive(true);
        LevelCard card = new GameObject("Level").AddComponent<LevelCard>();
        var error = new StringWriter();
        TextWriter standardError = Console.Error;
        Console.SetError(error);
        card.ResetLevelCard();
        Console.SetError(standardError);
        Assert.Equal("Error: Insert a starting point first!", error.ToString().Trim());
        Assert.Empty(card.PlayerPoints);
        Assert.Null(card.Transmissions);
    }

    [Fact]
    public void MessagesSatelliteRingsAndTheSelectedUnitAnimate()
    {
        NewGame();
        Transform message = GameObject.FindGameObjectsWithTag("CollectForEnd")[0].transform;
        Transform satellite = GameObject.FindGameObjectsWithTag("Satellite")[0].transform;
        Transform ring = GameObject.FindGameObjectsWithTag("Interference")[0].transform.GetChild(0);
        Transform wobble = GenericSingleton<GameplayController>.instance.CurrentPhoneUnits[0].transform.GetChild(0).GetChild(0);
        var frames = Enumerable.Range(0, 130).Select(a => { Play("wait 1"); return (message: message.localScale.x, satellite: satellite.localScale.x, wobble: wobble.eulerAngles.z); }).ToList();
        Assert.True(frames.Min(f => f.message) < 0.85f && frames.Max(f => f.message) > 1.15f);
        Assert.True(frames.Min(f => f.satellite) >= 1f && frames.Max(f => f.satellite) > 1.09f);
        Assert.True(ring.eulerAngles.z > 200f);
        Assert.True(frames.Select(f => f.wobble).Distinct().Count() > 100 && frames.All(f => Math.Abs(f.wobble) <= 8f));
    }

    [Fact]
    public void FastActionCallsEachCallbackOnceInTheOrderAdded()
    {
        var calls = new List<string>();
        Action a = () => calls.Add("a"), b = () => calls.Add("b"), c = () => calls.Add("c");
        var none = new FastAction();
        none.Add(a);
        none.Add(b);
        none.Add(a);
        none.Add(c);
        none.Remove(b);
        none.Call();
        Action<int> one1 = n => calls.Add("x" + n), one2 = n => calls.Add("y" + n);
        var one = new FastAction<int>();
        one.Add(one2);
        one.Add(one1);
        one.Add(one2);
        one.Call(1);
        one.Remove(one2);
        one.Call(2);
        Action<int, int> pair = (x, y) => calls.Add("p" + x + y);
        var two = new FastAction<int, int>();
        two.Add(pair);
        two.Add(pair);
        two.Call(3, 4);
        two.Remove(pair);
        two.Call(5, 6);
        Assert.Equal(new[] { "a", "c", "y1", "x1", "x2", "p34" }, calls);
        calls.Clear();
        Action once = null;
        once = () => { calls.Add("once"); none.Remove(once); };
        none = new FastAction();
        none.Add(once);
        none.Add(c);
        none.Call();
        none.Call();
        Action<int> onceOne = null;
        onceOne = n => { calls.Add("once" + n); one.Remove(onceOne); };
        one.Add(onceOne);
        one.Add(one2);
        one.Call(7);
        Action<int, int> oncePair = null;
        oncePair = (x, y) => { calls.Add("once" + x + y); two.Remove(oncePair); };
        two.Add(oncePair);
        two.Add(pair);
        two.Call(8, 9);
        Assert.Equal(new[] { "once", "c", "c", "x7", "once7", "y7", "once89", "p89" }, calls);
    }

    [Fact]
    public void ASecondPersistentSingletonDestroysItself()
    {
        GameController first = GenericSingleton<GameController>.instance;
        SceneManager.LoadSceneAsync("GameScene");
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<GameController>()));
        Assert.Same(first, GenericSingleton<GameController>.instance);
        Assert.Single(Object.FindObjectsOfType<ObjectPooler>());
    }
}
