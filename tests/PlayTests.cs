// Plays the game through the start's scenes and typed commands, and checks what the game's own code
// computed. Engine state is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test resets the state with Fresh or Level and drives the game only through Start.Command
/// strings. It then reads the results from objects, sliders, texts, saved prefs and printed lines.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// One writer serves the whole test. Printed cuts out only what was written during its own
    /// action.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>A first start in an empty folder, with the level lock saved if given.</summary>
    string[] Fresh(int levelLock = 0)
    {
        // Deleting the file resets every saved key. Static engine values that the game changes
        // outlive a test, so they are reset by hand.
        File.Delete("playerprefs.txt");
        if (levelLock > 0) PlayerPrefs.SetInt("LizardWarriorLock", levelLock);
        AudioListener.volume = 1f;
        Time.timeScale = 1f;
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y" })
            CrossPlatformInputManager.SetAxis(axis, 0f);
        // Output is redirected before Boot so that the boot's own lines are captured.
        Console.SetOut(output);
        return Printed(Start.Boot);
    }

    /// <summary>Enters level n as a player does: its last-level key set, then its scene loaded.</summary>
    void Level(int n, int levelLock = 12)
    {
        Fresh(levelLock);
        PlayerPrefs.SetInt("LizardWarriorLast", n);
        // Levels 1, 4, 7 and 10 use index 2, levels 2, 5, 8 and 11 use index 3, and so on. For
        // example, level 11 gives 2 + 10 % 3 = 3. The Last key is saved before the load so that
        // the scene can read it when it starts.
        Engine.Load(2 + (n - 1) % 3);
        // Load only wakes the scene, so this frame gives it Start, as Start.Command does after a
        // load.
        Engine.Frame();
    }

    string[] Printed(Action action)
    {
        // The length of the output so far marks where this action's output begins. Lines are split
        // on '\n' and empty ones are dropped.
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString()[from..].Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    string[] Run(params string[] commands) => Printed(() => Array.ForEach(commands, Start.Command));

    void CollectAll()
    {
        // The coin list is taken once, before any touch, while every coin to collect is still
        // active.
        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("Collect"))
            Run("touch Player " + coin.name);
    }

    void Kill(int count)
    {
        // The kills below rely on Attack1 staying enabled after this single event.
        Run("event EnableAttack1 1");
        for (int i = 0; i < count; i++)
        {
            while (GameObject.Find("Enemy(Clone)") == null) Run("wait 1");
            Run("touch Attack1 Enemy(Clone)");
        }
    }

    /// <summary>
    /// Unlike Start's Named, this finds an object whatever its active state, so hidden panels and
    /// buttons can be checked. It throws if no object has the name.
    /// </summary>
    static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);
    static bool Shown(string name) => Obj(name).activeInHierarchy;
    static float Bar(string name) => Obj(name).GetComponent<Slider>().value;
    static string Said(string name) => Obj(name).GetComponent<Text>().text;
    static bool Pressable(string name) => Obj(name).GetComponent<Button>().interactable;
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// Killed clones stay in the scene deactivated, so only active ones are counted.
    /// </summary>
    static GameObject[] Enemies() => Engine.objects.Where(o => o.name == "Enemy(Clone)" && o.activeSelf).ToArray();
    static Transform Player => Obj("Player").transform;
    static Animator Animator => Obj("Player").GetComponent<Animator>();

    [Fact]
    public void FirstStartUnlocksOnlyLevelOne()
    {
        Fresh();
        // An absent key reads as 0, so the lock of 1 must have been saved during boot.
        Assert.Equal(1, Pref("LizardWarriorLock"));
        Assert.Equal(0, Pref("LizardWarriorLast"));
        Run("click Play");
        Assert.True(Pressable("Button1"));
        Assert.False(Pressable("Button2"));
    }

    [Fact]
    public void AdShowsOnceALevelIsWon()
    {
        // Fresh returns the boot's printed lines. The ad is expected only when the saved lock is 2
        // or more.
        Assert.DoesNotContain("ad", Fresh());
        Assert.DoesNotContain("ad", Fresh(1));
        Assert.Contains("ad", Fresh(2));
    }

    [Fact]
    public void PlayOpensTheLevelSelect()
    {
        Fresh();
        Assert.Equal(new[] { "sound Click", "scene 1Levels" }, Run("click Play"));
    }

    [Fact]
    public void SoundMutesAndUnmutes()
    {
        Fresh();
        Assert.False(Shown("SoundX"));
        Run("click Sound");
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Shown("SoundX"));
        Run("click Sound");
        Assert.Equal(1f, AudioListener.volume);
        Assert.False(Shown("SoundX"));
    }

    [Fact]
    public void MoreGamesOpensTheStore()
    {
        Fresh();
        Assert.Equal(new[] { "url market://search?q=pub:ixrono" }, Run("click More"));
    }

    [Fact]
    public void ExitQuitsTheStart()
    {
        File.Delete("playerprefs.txt");
        Console.SetOut(output);
        // The "look" line must never run, because the quit frame sets Engine.quit before Main
        // reads again.
        Console.SetIn(new StringReader("click Exit\nlook\n"));
        Start.Main();
        Assert.Equal(new[] { "scene 0Main", "quit" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void OnlyUnlockedLevelsCanBePressed()
    {
        Fresh(3);
        Run("click Play");
        for (int n = 1; n <= 12; n++)
        {
            // With lock 3, exactly the first three levels show their text, and the rest show their
            // lock.
            Assert.Equal(n <= 3, Pressable("Button" + n));
            Assert.Equal(n <= 3, Obj("Text" + n).activeSelf);
            Assert.Equal(n > 3, Obj("Lock" + n).activeSelf);
        }
        // The locked button prints its refusal and loads nothing.
        Assert.Equal(new[] { "Button4 can't be pressed" }, Run("click Button4"));
    }

    [Fact]
    public void TabsSwitchAreas()
    {
        Fresh(3);
        Run("click Play");
        Assert.True(Shown("Area1"));
        Assert.False(Shown("Area2"));
        // The border sits at x -200 for the first area and at 200 for the second.
        Assert.Equal(-200f, Obj("Border").GetComponent<RectTransform>().anchoredPosition.x);
        // Choosing the area already shown prints nothing, not even the click sound.
        Assert.Empty(Run("click Tab1"));
        Assert.Equal(new[] { "sound Click" }, Run("click Tab2"));
        Assert.False(Shown("Area1"));
        Assert.True(Shown("Area2"));
        Assert.Equal(200f, Obj("Border").GetComponent<RectTransform>().anchoredPosition.x);

        // With lock 7, the select screen opens on Area2, which holds levels 7 to 12.
        Fresh(7);
        Run("click Play");
        Assert.True(Shown("Area2"));
        Assert.Equal(200f, Obj("Border").GetComponent<RectTransform>().anchoredPosition.x);
    }

    [Fact]
    public void ChoosingALevelSavesItAndOpensItsScene()
    {
        for (int n = 1; n <= 12; n++)
        {
            Fresh(12);
            // With lock 12 the screen opens on Area2, so levels 1 to 6 need Tab1 first. "look"
            // fills the slot for the others without changing anything.
            Run("click Play", n <= 6 ? "click Tab1" : "look");
            // Level n opens scene Level((n - 1) % 3 + 1); for example, level 8 opens Level2.
            Assert.Equal(new[] { "sound Click", "scene Level" + ((n - 1) % 3 + 1) }, Run("click Button" + n));
            Assert.Equal(n, Pref("LizardWarriorLast"));
        }
    }

    [Fact]
    public void EscapeGoesBackToTheMenu()
    {
        Fresh();
        Run("click Play");
        // Escape on the level select loads the menu with no click sound.
        Assert.Equal(new[] { "scene 0Main" }, Run("key Escape"));
    }

    [Fact]
    public void TheSavedLevelSetsUpTheScene()
    {
        Level(1);
        GameManager manager = Obj("Manager").GetComponent<GameManager>();
        Assert.Equal(GameManager.Mode.Collect, manager.mode);
        Assert.Equal(0.01f, manager.healthTimer);
        Assert.Equal(new Vector3(222.44f, 17.62f, 299.86f), Player.position);
        Assert.Equal(230f, Start.Heading(Player), 0.01f);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Collect").Length);
        // Level 1 is a collect level whose mission asks for the three coins that are shown.
        Assert.StartsWith("FIND <color=#ffff00ff>3 COINS</color>", Said("Mission"));
        Assert.False(Shown("People") || Shown("Time"));
        // The mission text hides between 3.9 and 4.1 seconds after the level starts, that is,
        // between 234 and 246 frames.
        Run("wait 3.9");
        Assert.True(Shown("Mission"));
        Run("wait 0.2");
        Assert.False(Shown("Mission"));

        Level(2);
        Assert.Equal(GameManager.Mode.KillPeople, Obj("Manager").GetComponent<GameManager>().mode);
        // Level 2 is a kill level: ten people in 150 seconds, with the People and Time bars shown.
        Assert.Equal("KILL <color=#ff0000ff>10 PEOPLE</color> IN <color=#ffff00ff>150</color> SECONDS!", Said("Mission"));
        Assert.True(Shown("People") && Shown("Time"));
    }

    [Fact]
    public void CollectingEveryCoinWins()
    {
        Level(1);
        string[] coins = GameObject.FindGameObjectsWithTag("Collect").Select(c => c.name).ToArray();
        Assert.Equal(new[] { "sound Coin" }, Run("touch Player " + coins[0]));
        Assert.False(Obj(coins[0]).activeSelf);
        // One coin of three fills a third of the Coins bar.
        Assert.Equal(1f / 3f, Bar("Coins"), 0.0001f);
        Run("touch Player " + coins[1], "touch Player " + coins[2]);
        Assert.Equal("COMPLETE!", Said("Complete"));
    }

    [Fact]
    public void KillingEnoughPeopleWins()
    {
        Level(2);
        Run("wait 10", "event EnableAttack1 1");
        GameObject enemy = GameObject.Find("Enemy(Clone)");
        Vector3 at = enemy.transform.position;
        Assert.Equal(new[] { "sound Blood" }, Run("touch Attack1 Enemy(Clone)"));
        Assert.False(enemy.activeSelf);
        // The blood copy appears 2 units above the killed enemy's position.
        Assert.Equal(at + new Vector3(0f, 2f, 0f), GameObject.Find("Blood(Clone)").transform.position);
        Assert.Equal(1f, Bar("Health"), 0.001f);
        // Each kill adds a tenth to the People bar, and health is not lowered in this span.
        Assert.Equal(0.1f, Bar("People"), 0.0001f);
        // Nine more kills reach the ten that the mission asks for.
        Kill(9);
        Assert.Equal("COMPLETE!", Said("Complete"));
    }

    [Fact]
    public void TheClockRunsOutInAKillLevel()
    {
        Level(2);
        // The Time bar holds at 1 for about two seconds and then falls. A 0.5 s wait later leaves
        // it between 0.99 and 0.999.
        Run("wait 1.9");
        Assert.Equal(1f, Bar("Time"));
        Run("wait 0.5");
        Assert.InRange(Bar("Time"), 0.99f, 0.999f);
        // The waits add up to more than 150 seconds, and one kill of ten cannot win, so the clock
        // ends the level.
        Run("wait 80");
        Kill(1);
        Run("wait 70");
        Assert.Equal(0f, Bar("Time"));
        Assert.Equal("TIME'S UP!", Said("Complete"));
    }

    [Fact]
    public void EnemiesSpawnNearPathsUpToTheCapAndAreReused()
    {
        Level(2);
        Vector3[] paths = GameObject.FindGameObjectsWithTag("Path").Select(p => p.transform.position).ToArray();
        // Ten enemies are placed at load, each within 2 units in x and z of one of the four paths.
        Assert.Equal(10, Enemies().Length);
        Assert.All(Enemies(), e => Assert.Contains(paths, p =>
            Math.Abs(e.transform.position.x - p.x) <= 2f && Math.Abs(e.transform.position.z - p.z) <= 2f));
        // One more enemy comes about every four seconds, up to a cap of 25.
        Run("wait 4.1");
        Assert.Equal(11, Enemies().Length);
        Run("wait 60");
        Assert.Equal(25, Enemies().Length);
        Kill(1);
        // A killed enemy is deactivated, not removed. The next spawn reuses it, so the scene never
        // holds more than 25 clones.
        Assert.Equal(24, Enemies().Length);
        Run("wait 4.1");
        Assert.Equal(25, Enemies().Length);
        Assert.Equal(25, Engine.objects.Count(o => o.name == "Enemy(Clone)"));
    }

    [Fact]
    public void HealthRunsOutOrThePlayerFalls()
    {
        // Level 11's health runs out between 24.9 and 25.1 seconds.
        Level(11);
        Run("wait 24.9");
        Assert.Equal("", Said("Complete"));
        Run("wait 0.2");
        Assert.Equal("DEAD!", Said("Complete"));

        Level(1);
        // Without ground, the player falls and dies within half a second.
        Run("ground off", "wait 0.5");
        Assert.Equal("DEAD!", Said("Complete"));
    }

    [Fact]
    public void PauseStopsTime()
    {
        Level(2);
        // Pausing sets timeScale to 0, which makes deltaTime 0, so timers, spawns and bars all
        // hold. Even the mission text, which hides at about 4 s, stays shown.
        Run("wait 3", "click Pause");
        float health = Bar("Health"), time = Bar("Time");
        Assert.True(Shown("Paused"));
        Assert.Equal(0f, Time.timeScale);
        Run("wait 10");
        Assert.Equal(health, Bar("Health"));
        Assert.Equal(time, Bar("Time"));
        Assert.Equal(10, Enemies().Length);
        Assert.True(Shown("Mission"));
        Run("click Resume");
        Assert.False(Shown("Paused"));
        Assert.Equal(1f, Time.timeScale);
        // Escape in a level opens the pause panel again.
        Run("key Escape");
        Assert.True(Shown("Paused"));
    }

    [Fact]
    public void TheEndShowsOnceAndUnlocks()
    {
        Level(1, 1);
        CollectAll();
        // Winning level 1 with lock 1 raises the lock to 2, shows the stars and Next, and stops
        // the Player script.
        Assert.Equal(2, Pref("LizardWarriorLock"));
        Assert.True(Obj("Stars").activeSelf && Obj("Next").activeSelf);
        Assert.False(Obj("More").activeSelf);
        Assert.False(Player.GetComponent<Player>().enabled);
        // The Completed panel appears between 2.9 and 3.1 seconds after the win.
        Run("wait 2.9");
        Assert.False(Shown("Completed"));
        Run("wait 0.2");
        Assert.True(Shown("Completed"));

        Level(1, 1);
        // A death prints only the die animation and its sound, shows More instead of Next, and
        // leaves the lock unchanged.
        Assert.Equal(new[] { "animation Die", "sound Die" }, Run("ground off", "wait 0.5"));
        Assert.True(Obj("More").activeSelf);
        Assert.False(Obj("Stars").activeSelf || Obj("Next").activeSelf);
        Assert.Equal(1, Pref("LizardWarriorLock"));
    }

    [Fact]
    public void AfterTheEndTheButtonsLeave()
    {
        Level(1, 1);
        CollectAll();
        Run("wait 3");
        // Next loads the following level and saves it as the last level played.
        Assert.Contains("scene Level2", Run("click Next"));
        Assert.Equal(2, Pref("LizardWarriorLast"));

        // Level 12 needs 35 kills, and Next after the last level goes to the menu.
        Level(12);
        Kill(35);
        Run("wait 3");
        Assert.Contains("scene 0Main", Run("click Next"));

        Level(2);
        Run("ground off", "wait 3.5");
        // The end panel's More opens a different store search than the main menu's More.
        Assert.Contains(Run("click More"), l => l.StartsWith("url market://search?q=ixrono,"));
        Assert.Contains("scene Level2", Run("click Restart"));
        Run("ground off", "wait 3.5");
        Assert.Contains("scene 1Levels", Run("click Menu"));
    }

    [Fact]
    public void EndRules_OnlyTheHighestLevelUnlocksAndASecondEndChangesNothing()
    {
        // Winning a level below the lock keeps the lock at 3.
        Level(1, 3);
        CollectAll();
        Assert.Equal(3, Pref("LizardWarriorLock"));

        // Once the player is dead, later kills neither complete the level nor unlock another.
        Level(2, 2);
        Run("ground off", "wait 0.5");
        Kill(10);
        Assert.Equal("DEAD!", Said("Complete"));
        Assert.False(Obj("Stars").activeSelf);
        Assert.Equal(2, Pref("LizardWarriorLock"));
    }

    [Fact]
    public void InAKillLevelACoinOnlySounds()
    {
        Level(2);
        // Coins start inactive in a kill level, so the test shows one by hand.
        Obj("Coin1").SetActive(true);
        Assert.Equal(new[] { "sound Coin" }, Run("touch Player Coin1"));
        Assert.Equal(0f, Bar("Coins"));
        Assert.Equal("", Said("Complete"));
    }

    [Fact]
    public void ACaveLevelKillsLowerThanAVillage()
    {
        Level(2);
        // The cave level kills lower: after 0.4 s the player is below -20 yet still alive.
        Run("ground off", "wait 0.4");
        Assert.True(Player.position.y < -20f);
        Assert.Equal("", Said("Complete"));
        Run("wait 0.2");
        Assert.Equal("DEAD!", Said("Complete"));
    }

    [Fact]
    public void MovingGoesTheCamerasWay()
    {
        Level(1);
        // The first second is left out of the measure. The next second at moveSpeed 5 should move
        // the player 5 units along +z.
        Run("axis Vertical 1", "wait 1");
        Vector3 from = Player.position;
        Run("wait 1");
        Assert.Equal(0f, Player.position.x - from.x, 0.05f);
        Assert.Equal(5f, Player.position.z - from.z, 0.05f);
        Assert.True(Player.forward.z > 0.999f);
        Assert.Equal(1f, Animator.GetFloat("Speed"));
        Run("axis Vertical 0");
        from = Player.position;
        Run("wait 1");
        Assert.Equal(from, Player.position);
        Assert.Equal(0f, Animator.GetFloat("Speed"));
    }

    [Fact]
    public void SprintAddsHalfWhileHeld()
    {
        Level(1);
        Run("axis Vertical 1", "wait 1", "pointer enter Sprint");
        Vector3 from = Player.position;
        Run("wait 1");
        // Sprint adds half: 5 × 1.5 gives 7.5 units in one second.
        Assert.Equal(7.5f, (Player.position - from).magnitude, 0.05f);
        Assert.Equal(1.5f, Animator.GetFloat("Speed"));
        Run("pointer exit Sprint");
        Assert.Equal(1f, Animator.GetFloat("Speed"));
    }

    [Fact]
    public void LookingTurnsTheCameraAroundThePlayer()
    {
        Level(1);
        TPCamera camera = Obj("Camera").GetComponent<TPCamera>();
        // Mouse X is held at 5 for a single frame, and with MouseSensitivity 2 the camera turns by
        // 10 degrees.
        Run("axis Mouse X 5", "axis Mouse X 0");
        Assert.Equal(10f, Start.Heading(camera.transform), 0.01f);
        // Mouse Y at -100 for one frame gives 200 degrees, which is clamped to Y_MaxLimit. This
        // shows the vertical input is applied inverted.
        Run("axis Mouse Y -100", "axis Mouse Y 0");
        Assert.Equal(camera.Y_MaxLimit, camera.mouseY);
        Run("axis Vertical 1", "wait 1");
        // After the camera's LateUpdate, the camera stays exactly distance units behind the player
        // along its forward.
        Assert.Equal(Player.position - camera.transform.forward * camera.distance, camera.transform.position);
    }

    [Fact]
    public void AttacksWaitForTheAnimator()
    {
        Level(1);
        // A second click before the state behaviour runs gives nothing. "state" allows the next
        // attack again.
        Assert.Equal(new[] { "animation Attack0", "sound Hit1" }, Run("click AttackButton1"));
        Assert.Empty(Run("click AttackButton1"));
        Run("state");
        Assert.Equal(new[] { "animation Attack1", "sound Hit2" }, Run("click AttackButton2"));
        Player player = Player.GetComponent<Player>();
        Run("event EnableAttack2 1");
        Assert.True(player.attack2.enabled);
        Run("event EnableAttack2 0");
        Assert.False(player.attack2.enabled);
    }

    [Fact]
    public void FootstepsAtMostEveryThirdOfASecond()
    {
        Level(1);
        // A second step within the same third of a second is silent.
        Assert.StartsWith("sound Step", Assert.Single(Run("event PlayFootStep")));
        Assert.Empty(Run("event PlayFootStep"));
        Run("wait 0.3");
        Assert.StartsWith("sound Step", Assert.Single(Run("event PlayFootStep")));
    }

    [Fact]
    public void PlayerRules_AngleWrapDiagonalClampAndNothingAfterTheEnd()
    {
        Level(1);
        // 185 × 2 = 370 degrees wraps to 10.
        Run("axis Mouse X 185", "axis Mouse X 0");
        Assert.Equal(10f, Obj("Camera").GetComponent<TPCamera>().mouseX, 0.001f);
        // Diagonal input has length about 1.41, but Speed is held at 1.
        Run("axis Horizontal 1", "axis Vertical 1");
        Assert.Equal(1f, Animator.GetFloat("Speed"));

        Run("axis Horizontal 0", "axis Vertical 0");
        CollectAll();
        Vector3 at = Player.position;
        // After the win, neither footsteps nor movement input have any effect.
        Assert.Empty(Run("event PlayFootStep", "axis Vertical 1", "wait 1"));
        Assert.Equal(at, Player.position);
    }
}
