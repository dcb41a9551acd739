// The start: it does the Unity player's part. It builds each scene's objects in code, wired as the
// Inspector would, loads build index 0 and relays the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Scene building and command handling share the engine's static state, so Boot must run before
/// Command, and each command runs only after the previous one's frames have finished.
/// </summary>
public static class Start
{
    /// <summary>
    /// The quit flag is checked before each read. Application.Quit sets it during a command's
    /// frames, so no later line is read once the game quits.
    /// </summary>
    public static void Main()
    {
        Boot();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && line != "quit")
            Command(line);
    }

    /// <summary>Lists the scenes in build order, loads the first and runs its first frame.</summary>
    public static void Boot()
    {
        // The list is cleared first so that Boot can run again, as each test does, without listing
        // the scenes twice. The order of the Add calls is the build index that Engine.Load and
        // Application.LoadLevel use.
        Engine.scenes.Clear();
        Engine.scenes.Add(("0Main", MainScene));
        Engine.scenes.Add(("1Levels", LevelsScene));
        // All three level scenes use one builder and differ only in the name of the object tagged
        // Respawn. They take build indices 2, 3 and 4.
        Engine.scenes.Add(("Level1", () => LevelScene("Village")));
        Engine.scenes.Add(("Level2", () => LevelScene("Cave")));
        Engine.scenes.Add(("Level3", () => LevelScene("Snow")));
        // The flag is reset because an earlier run in the same process may have quit.
        Engine.quit = false;
        Engine.Load(0);
        // Load only wakes the new objects with Awake. This first Frame gives them Start and their
        // first Update.
        Engine.Frame();
    }

    /// <summary>
    /// Runs one typed command, then one frame (wait: its frames). A scene loaded meanwhile gets its
    /// first frame too, as the player shows it.
    /// </summary>
    public static void Command(string line)
    {
        // RemoveEmptyEntries lets several spaces separate words. An empty line leaves w empty, so
        // w[0] throws IndexOutOfRangeException, which is reported below as an unknown command.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every command except wait advances one frame. A wait of s seconds gives round(s * 60)
        // frames, so "wait 0.5" gives 30 and "wait 0" or a negative wait gives none.
        int frames = 1;
        try
        {
            switch (w[0])
            {
                case "click":
                    // A named object without a Button makes GetComponent return null. The throw
                    // turns that into a message that the ArgumentException handler prints.
                    Button b = Named(w[1]).GetComponent<Button>() ?? throw new ArgumentException(w[1] + " is no button");
                    // A button that is hidden in the hierarchy or not interactable does nothing
                    // and says so, but the command's frame still runs.
                    if (b.gameObject.activeInHierarchy && b.interactable) b.onClick.Invoke();
                    else Console.WriteLine(w[1] + " can't be pressed");
                    break;
                // The key counts as pressed only during the next frame, because Frame clears it at
                // the end. Any key other than Escape falls to default.
                case "key" when w[1] == "Escape": Input.keyDown = KeyCode.Escape; break;
                case "wait": frames = (int)Math.Round(float.Parse(w[1]) * 60f); break;
                case "look": Look(); break;
                // Every word between "axis" and the last word forms the axis name, so "axis Mouse
                // X 5" sets "Mouse X" to 5. The value stays set across frames until it is set
                // again.
                case "axis": CrossPlatformInputManager.SetAxis(string.Join(' ', w[1..^1]), float.Parse(w[^1])); break;
                // The handler is found through its interface. An object without one is skipped
                // silently through ?., and the frame still runs.
                case "pointer" when w[1] == "enter": Named(w[2]).GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData()); break;
                case "pointer" when w[1] == "exit": Named(w[2]).GetComponent<IPointerExitHandler>()?.OnPointerExit(new PointerEventData()); break;
                case "touch":
                    // This stands in for physics: a trigger contact between two colliders.
                    Collider x = Named(w[1]).GetComponent<Collider>(), y = Named(w[2]).GetComponent<Collider>();
                    // A missing or disabled collider, or one that is inactive in the hierarchy,
                    // makes the touch do nothing, though the frame still runs.
                    if (x is not { enabled: true } || y is not { enabled: true } || !x.gameObject.activeInHierarchy || !y.gameObject.activeInHierarchy) break;
                    // Both objects get OnTriggerEnter, each with the other's collider, as a
                    // contact in the engine would give.
                    Engine.Send(x.gameObject, "OnTriggerEnter", y);
                    Engine.Send(y.gameObject, "OnTriggerEnter", x);
                    break;
                // This imitates an animation event on the first active Animator's object. The
                // words after the method name are parsed as ints and passed as arguments, so
                // "event EnableAttack1 1" calls EnableAttack1(1). A method the scripts lack is
                // skipped, and a wrong argument count is reported as an unknown command.
                case "event": Engine.Send(Animator().gameObject, w[1], w.Skip(2).Select(n => (object)int.Parse(n)).ToArray()); break;
                case "state":
                    Animator a = Animator();
                    // This plays the Animator entering a state: each of its state behaviours gets
                    // OnStateEnter with an empty state info and layer 0.
                    foreach (StateMachineBehaviour s in a.behaviours) s.OnStateEnter(a, new AnimatorStateInfo(), 0);
                    break;
                // The flag stays as set across frames until the next "ground" command.
                case "ground" when w[1] is "on" or "off": Named("Player").GetComponent<CharacterController>().isGrounded = w[1] == "on"; break;
                // Unknown words land here. So do known words whose second word fails their when
                // clause, and all are reported as unknown commands.
                default: throw new FormatException();
            }
        }
        catch (ArgumentException e) { Console.WriteLine(e.Message); return; }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or System.Reflection.TargetParameterCountException) { Console.WriteLine("unknown command: " + line); return; }
        // A failed command has already returned above and runs no frame. Engine.Load replaces the
        // objects list, so comparing references afterwards detects a scene load.
        List<GameObject> scene = Engine.objects;
        for (int i = 0; i < frames; i++) Engine.Frame();
        // A frame that loads a scene ends right after Load, so the new scene has only been woken.
        // One more frame gives it Start and its first Update, as the player would show it.
        if (Engine.objects != scene) Engine.Frame();
    }

    /// <summary>
    /// The match is on activeSelf, not activeInHierarchy, so a child under an inactive parent can
    /// still be named. Among objects with the same name, the first created wins.
    /// </summary>
    static GameObject Named(string name) =>
        Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// FindObjectOfType looks only at objects active in the hierarchy. In the level scenes, the
    /// Player is the only object given an Animator here.
    /// </summary>
    static Animator Animator() => UnityEngine.Object.FindObjectOfType<Animator>() ?? throw new ArgumentException("no Animator here");

    /// <summary>The player's heading in degrees, 0 to 360.</summary>
    public static float Heading(Transform t) => (MathF.Atan2(t.forward.x, t.forward.z) * 180f / MathF.PI + 360f) % 360f;

    /// <summary>
    /// Objects are listed in creation order. UI objects show their text, slider value, lock state
    /// and anchored position. Other objects show their world position, and the Player also shows
    /// its heading in whole degrees, where 359.6 rounds to 360 and % 360 turns that into 0.
    /// </summary>
    static void Look()
    {
        Console.WriteLine("scene " + Engine.scenes[Engine.loaded].name);
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            string s = o.name;
            Text text = o.GetComponent<Text>();
            Slider slider = o.GetComponent<Slider>();
            Button button = o.GetComponent<Button>();
            if (text != null) s += " \"" + text.text + "\"";
            if (slider != null) s += " " + slider.value.ToString("F3");
            if (button is { interactable: false }) s += " locked";
            if (o.transform is RectTransform r) s += " " + r.anchoredPosition;
            else if (text == null && slider == null && button == null)
                s += " " + o.transform.position + (o.tag == "Player" ? " heading " + MathF.Round(Heading(o.transform)) % 360f : "");
            Console.WriteLine(s);
        }
        // Prefs are read from the file afresh, so this line shows what has been saved, in file
        // order.
        Console.WriteLine("prefs " + string.Join(", ", PlayerPrefs.Load().Select(p => p.Key + " " + p.Value)));
        Console.WriteLine($"timeScale {Time.timeScale} volume {AudioListener.volume}");
    }

    /// <summary>
    /// The constructor adds the object to the scene list, so creation order here is the order that
    /// Look, Named and Find follow. An object made inactive before Load wakes the scene gets no
    /// Awake until it is activated.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.parent = parent.transform;
        if (!active) o.SetActive(false);
        return o;
    }

    static Button Press(string name, UnityAction click, GameObject parent = null, bool active = true)
    {
        Button b = Make(name, parent, active).AddComponent<Button>();
        // A null click adds no listener, so the button's onClick starts empty.
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    static void Sounder(GameObject o, string clip)
    {
        o.AddComponent<AudioSource>().clip = new AudioClip(clip);
    }

    static Slider Bar(string name, float value, bool active = true)
    {
        Slider s = Make(name, null, active).AddComponent<Slider>();
        s.value = value;
        return s;
    }

    /// <summary>
    /// The constructor added the object to the scene. Removing it keeps the template out of frames,
    /// Find and Wake, so it is used only through Instantiate, whose copies do join the scene.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var o = new GameObject(name);
        Engine.objects.Remove(o);
        return o;
    }

    /// <summary>
    /// The button listeners are bound to the Main component's methods before Load runs any Awake,
    /// as Inspector wiring would be.
    /// </summary>
    static void MainScene()
    {
        GameObject o = Make("Main");
        Main main = o.AddComponent<Main>();
        Sounder(o, "Click");
        Press("Play", main.GoLevels);
        Press("Sound", main.ChangeSound);
        Press("More", main.MoreGames);
        Press("Exit", main.ExitGame);
        main.soundX = Make("SoundX");
        Make("Ads").AddComponent<Ads>();
    }

    static void LevelsScene()
    {
        GameObject o = Make("Levels");
        Levels levels = o.AddComponent<Levels>();
        Sounder(o, "Click");
        // Adding a RectTransform replaces the Transform the constructor gave, so Border's
        // transform is this RectTransform.
        levels.border = Make("Border").AddComponent<RectTransform>();
        Press("Tab1", () => levels.SetArea(0));
        Press("Tab2", () => levels.SetArea(1));
        // Area2 starts inactive, which also hides every button placed under it.
        levels.areas = new[] { Make("Area1"), Make("Area2", null, false) };
        levels.levelButtons = new Button[12];
        levels.levelTexts = new GameObject[12];
        levels.locks = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            // n is a fresh variable in each pass, so each lambda captures its own level number. i
            // / 6 puts Button1 to Button6 under Area1 and Button7 to Button12 under Area2.
            int n = i + 1;
            Button b = Press("Button" + n, () => levels.GoLevel(n), levels.areas[i / 6]);
            levels.levelButtons[i] = b;
            // The Text and Lock children start inactive.
            levels.levelTexts[i] = Make("Text" + n, b.gameObject, false);
            levels.locks[i] = Make("Lock" + n, b.gameObject, false);
        }
    }

    static void LevelScene(string respawn)
    {
        GameObject manager = Make("Manager");
        GameManager m = manager.AddComponent<GameManager>();
        GamePositions positions = manager.AddComponent<GamePositions>();
        Sounder(manager, "Click");
        m.collectSound = new AudioClip("Coin");
        m.bloodSound = new AudioClip("Blood");
        // The respawn argument names the only object tagged Respawn in the scene.
        Make(respawn).tag = "Respawn";

        GameObject o = Make("Player");
        o.tag = "Player";
        Player p = o.AddComponent<Player>();
        o.AddComponent<AudioSource>();
        // The CharacterController is a Collider, so "touch Player ..." finds it as the Player's
        // collider.
        o.AddComponent<CharacterController>();
        // SetCanAttack is the Animator's only state behaviour, so the "state" command reaches it.
        o.AddComponent<Animator>().behaviours.Add(new SetCanAttack());
        p.moveSpeed = 5f;
        p.attack1 = Make("Attack1", o).AddComponent<SphereCollider>();
        p.attack2 = Make("Attack2", o).AddComponent<CapsuleCollider>();
        // Both attack colliders start disabled, so "touch Attack1 ..." does nothing until
        // something enables them.
        p.attack1.enabled = p.attack2.enabled = false;
        p.footSounder = Make("Feet", o).AddComponent<AudioSource>();
        p.footsteps = new[] { new AudioClip("Step1"), new AudioClip("Step2") };
        p.attackSounds = new[] { new AudioClip("Hit1"), new AudioClip("Hit2") };
        p.dieSound = new AudioClip("Die");

        // The camera is a child of the Player, so deactivating the Player hides it as well.
        GameObject camera = Make("Camera", o);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<TPCamera>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject path = Make("Path" + i);
            path.tag = "Path";
            // The four Path objects stand at x = 10, 20, 30 and 40, with y and z at 0.
            path.transform.position = new Vector3(i * 10f, 0f, 0f);
        }
        positions.coins = new List<GameObject>();
        for (int i = 1; i <= 13; i++)
        {
            // All thirteen coins start inactive and are handed to GamePositions in order, Coin1
            // first.
            GameObject coin = Make("Coin" + i, null, false);
            coin.tag = "Collect";
            coin.AddComponent<SphereCollider>();
            positions.coins.Add(coin);
        }
        // The template stays out of the scene. Its Enemy component gets Awake only in each
        // Instantiate copy.
        m.enemy = Prefab("Enemy");
        m.enemy.AddComponent<Enemy>();
        m.enemy.AddComponent<CapsuleCollider>();
        m.blood = Prefab("Blood");

        m.healthSlider = Bar("Health", 1f);
        m.coinSlider = Bar("Coins", 0f);
        m.peopleSlider = Bar("People", 0f, false);
        m.timeSlider = Bar("Time", 1f, false);
        m.missionText = Make("Mission").AddComponent<Text>();
        m.attack1Button = Press("AttackButton1", null);
        m.attack2Button = Press("AttackButton2", null);
        Press("Pause", m.SetPaused);
        // PlayerSprint sits on the Sprint button's object, where "pointer enter Sprint" looks for
        // the handler.
        Press("Sprint", null).gameObject.AddComponent<PlayerSprint>();
        m.pausedPanel = Make("Paused", null, false);
        Press("Resume", m.SetPaused, m.pausedPanel);
        // The panel is kept in a local so that its children can be parented to it below.
        GameObject panel = m.completedPanel = Make("Completed", null, false);
        m.completeText = Make("Complete", panel).AddComponent<Text>();
        m.stars = Make("Stars", panel, false);
        // Next and More start inactive inside the Completed panel.
        m.moreNext = new[] { Press("Next", m.NextLevel, panel, false).gameObject, Press("More", m.MoreGames, panel, false).gameObject };
        Press("Restart", m.RestartLevel, panel);
        Press("Menu", m.GoLevels, panel);
    }
}
