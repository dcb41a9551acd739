/*
 * Runs one level. It reads the saved level number and applies that level's mode, timings and
 * player spawn. It then spawns pooled enemies and drains the health bar each frame. Player calls
 * CollectCoin and KilledEnemy, which advance the coin or kill slider. Reaching the target, running
 * out of health, falling below the area's height limit or letting the kill timer expire all lead
 * into GameFinished, which acts only once per level. Awake must run SetLevel before counting coins
 * and spawning, because SetLevel overwrites the inspector values and switches on the coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Collect ends in a win when every coin that was active at the start is picked up. KillPeople
    /// ends in a win when enemyToKill kills happen before the SetTimer countdown ends.
    /// </summary>
    public enum Mode
    {
        Collect, KillPeople
    }
    public Mode mode;

    /// <summary>
    /// These inspector values are only defaults: for saved levels 1 to 12, SetLevel overwrites
    /// every field from here to timeBetweenSpawns.
    /// </summary>
    [Header("MANAGER"), Range(0, 100)]
    public int enemyToKill;
    [Range(50, 250)]
    public int killTime;

    /// <summary>
    /// This is the fraction of the health slider drained per second. For example, 0.02 empties a
    /// full bar in 50 seconds if there is no kill.
    /// </summary>
    [Range(0.01f, 0.5f), Space(5)]
    public float healthTimer;

    [Range(0, 20), Space(5)]
    public int firstEnemyCount = 5;
    [Range(0, 50)]
    public int maximumEnemyAlive;
    [Range(0f, 10f)]
    public float timeBetweenSpawns = 5f;

    private int killedEnemy;
    /// <summary>
    /// Enemies spawned minus enemies killed. Update only spawns more while this is below
    /// maximumEnemyAlive.
    /// </summary>
    private int activeEnemy;
    /// <summary>
    /// Seconds accumulated toward the next spawn. It stops growing while at the cap but keeps its
    /// value, and it resets to zero only after a spawn.
    /// </summary>
    private float spawnTime;

    /// <summary>
    /// Both pools reuse the first inactive instance and otherwise grow by one Instantiate. They
    /// never shrink.
    /// </summary>
    List<GameObject> enemyPool = new List<GameObject>();
    List<GameObject> bloodPool = new List<GameObject>();

    /// <summary>
    /// Raises each blood effect 2 units above the position passed to KilledEnemy.
    /// </summary>
    Vector3 bloodOffset = new Vector3(0f, 2f, 0f);

    [Header("SLIDERS"), Space(5)]
    public Slider healthSlider;
    public Slider coinSlider;
    public Slider peopleSlider;
    public Slider timeSlider;
    /// <summary>
    /// Counted in Awake after SetLevel has enabled the level's coins.
    /// </summary>
    private int totalCoin;
    private int collectedCoin;

    [Header("HUD OBJECTS"), Space(5)]
    public GameObject pausedPanel;
    public GameObject completedPanel;
    public GameObject stars;
    public GameObject[] moreNext;
    public Text completeText;
    public Text missionText;
    public Button attack1Button;
    public Button attack2Button;
    private bool paused;
    /// <summary>
    /// Set by the first GameFinished call. It stops Update and makes every later GameFinished call
    /// return at once.
    /// </summary>
    private bool gameFinished;

    [Header("SOUND"), Space(5)]
    public AudioClip collectSound;
    public AudioClip bloodSound;
    private AudioSource sounder;

    [Header("PREFABS"), Space(5)]
    public GameObject blood;
    public GameObject enemy;
    /// <summary>
    /// Transforms of every object tagged Path, found at Awake. CreateEnemy picks one at random, so
    /// at least one must exist.
    /// </summary>
    private Transform[] paths;
    private int currentLevel;

    GameObject playerObject;
    GamePositions positions;
    Transform playerTransform;
    /// <summary>
    /// Height below which the player counts as fallen and dies, chosen by RespawnPos.
    /// </summary>
    float respawnPos;

    #region LEVELS

    void SetLevel()
    {
        currentLevel = PlayerPrefs.GetInt("LizardWarriorLast");
        // Levels 1, 4, 7 and 10 use Village positions, 2, 5, 8 and 11 use Cave, and 3, 6, 9 and 12
        // use Snow, the same grouping Levels.GoLevel uses to pick a scene. A saved value of 0 or
        // anything outside 1 to 12 falls to default and keeps the inspector settings and the
        // player's scene placement.
        switch (currentLevel)
        {
            case 1: SetStats(Mode.Collect, 0, 50, 0.01f, 20, 30, 5f, 3, positions.VillagePos(2), positions.VillageDir(2)); break;
            case 4: SetStats(Mode.KillPeople, 15, 170, 0.02f, 15, 35, 3f, 0, positions.VillagePos(3), positions.VillageDir(3)); break;
            case 7: SetStats(Mode.Collect, 0, 50, 0.03f, 15, 20, 5f, 9, positions.VillagePos(4), positions.VillageDir(4)); break;
            case 10: SetStats(Mode.KillPeople, 30, 190, 0.03f, 10, 30, 5f, 0, positions.VillagePos(5), positions.VillageDir(5)); break;
            case 2: SetStats(Mode.KillPeople, 10, 150, 0.01f, 10, 25, 4f, 0, positions.CavePos(5), positions.CaveDir(5)); break;
            case 5: SetStats(Mode.Collect, 0, 50, 0.02f, 15, 25, 9f, 7, positions.CavePos(4), positions.CaveDir(4)); break;
            case 8: SetStats(Mode.KillPeople, 25, 170, 0.03f, 5, 30, 3f, 0, positions.CavePos(3), positions.CaveDir(3)); break;
            case 11: SetStats(Mode.Collect, 0, 50, 0.04f, 10, 20, 8f, 13, positions.CavePos(2), positions.CaveDir(2)); break;
            case 3: SetStats(Mode.Collect, 0, 50, 0.01f, 15, 25, 7f, 5, positions.SnowPos(3), positions.SnowDir(3)); break;
            case 6: SetStats(Mode.KillPeople, 20, 180, 0.02f, 10, 20, 5f, 0, positions.SnowPos(1), positions.SnowDir(1)); break;
            case 9: SetStats(Mode.Collect, 0, 50, 0.03f, 10, 20, 9f, 11, positions.SnowPos(6), positions.SnowDir(6)); break;
            case 12: SetStats(Mode.KillPeople, 35, 200, 0.04f, 15, 25, 4f, 0, positions.SnowPos(5), positions.SnowDir(5)); break;
            default: break;
        }
    }
    /// <summary>
    /// Copies one level's settings over the inspector fields, then places the player and turns it
    /// (transformY is a yaw in degrees). It activates CoinCount random coins only in Collect mode,
    /// so KillPeople rows pass 0.
    /// </summary>
    void SetStats(Mode mod, int EnemyToKill, int KillTime, float HealthTimer, int FirstEnemyCount, int MaximumEnemyAlive, float TimeBetweenSpawns, int CoinCount, Vector3 pos, float transformY)
    {
        mode = mod;
        enemyToKill = EnemyToKill;
        killTime = KillTime;
        healthTimer = HealthTimer;
        firstEnemyCount = FirstEnemyCount;
        maximumEnemyAlive = MaximumEnemyAlive;
        timeBetweenSpawns = TimeBetweenSpawns;

        playerObject.transform.position = pos;
        playerObject.transform.eulerAngles = new Vector3(0, transformY, 0);
        if (mod == Mode.Collect) positions.EnableCoins(CoinCount);

        // Detaches the main camera so it no longer follows any parent transform.
        Camera.main.transform.parent = null;
    }

    #endregion

    void Awake()
    {
        // Time.timeScale persists across scene loads, so a level restarted or left from the pause
        // panel would otherwise stay frozen at 0.
        Time.timeScale = 1f;
        playerObject = GameObject.FindWithTag("Player");
        playerTransform = playerObject.transform;
        // Needs an object tagged Respawn in the scene.
        respawnPos = RespawnPos();

        Player p = playerObject.GetComponent<Player>();

        // The HUD attack buttons call straight into the player's attack methods.
        attack1Button.onClick.AddListener(p.Attack1);
        attack2Button.onClick.AddListener(p.Attack2);

        sounder = GetComponent<AudioSource>();
        // This must come before SetLevel, because SetStats calls positions.
        positions = GetComponent<GamePositions>();

        SetLevel();

        if (mode == Mode.Collect)
        {
            // FindGameObjectsWithTag returns only active objects, so this counts exactly the coins
            // SetLevel just enabled.
            totalCoin = GameObject.FindGameObjectsWithTag("Collect").Length;
            SetCoinSlider();
            missionText.text = "FIND <color=#ffff00ff>" + totalCoin + " COINS</color> TO UNLOCK NEW LEVEL!\nKILL <color=#ff0000ff>PEOPLE</color> TO STAY ALIVE!";
        }
        else
        {
            peopleSlider.gameObject.SetActive(true);
            timeSlider.gameObject.SetActive(true);
            missionText.text = "KILL <color=#ff0000ff>" + enemyToKill + " PEOPLE</color> IN <color=#ffff00ff>" + killTime + "</color> SECONDS!";
            // Started by name so GameFinished can stop it by the same name on a win.
            StartCoroutine("SetTimer");
            SetPeopleSlider();
        }
        // Invoke runs on scaled time, so a pause delays hiding the mission text.
        Invoke("DisableMissionText", 4.0f);

        GameObject[] ps = GameObject.FindGameObjectsWithTag("Path");
        paths = new Transform[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            paths[i] = ps[i].transform;
        // The first wave spawns directly and is not limited by maximumEnemyAlive; Update only adds
        // more while activeEnemy is below the cap.
        for (int i = 0; i < firstEnemyCount; i++)
            CreateEnemy();
    }

    void Update()
    {
        // After a win or loss nothing below runs, including the Escape pause toggle.
        if (gameFinished) return;

        // For example, with timeBetweenSpawns at 5 one enemy spawns roughly every 5 seconds while
        // under the cap. Time already accumulated carries over until the next spawn.
        if (maximumEnemyAlive > activeEnemy)
        {
            spawnTime += Time.deltaTime;
            if (spawnTime > timeBetweenSpawns)
            {
                CreateEnemy();
                spawnTime = 0f;
            }
        }
        // deltaTime is 0 while paused, so health does not drain.
        healthSlider.value -= healthTimer * Time.deltaTime;
        if (healthSlider.value <= 0f || playerTransform.position.y < respawnPos)
            GameFinished(false, "DEAD!");

        // Update still runs at time scale 0, so Escape also unpauses.
        if (Input.GetKeyDown(KeyCode.Escape))
            SetPaused();
    }

    IEnumerator SetTimer()
    {
        yield return new WaitForSeconds(2.0f);
        // Example with killTime 150: timerSteps is 749 and i runs from 748 down to 0. That is 749
        // waits of 0.2 s, so time runs out 149.8 s after the first 2 s delay, with the slider
        // falling from 748/749 to 0.
        int timerSteps = killTime * 5 - 1;
        for (int i = timerSteps - 1; i > -1; i--)
        {
            yield return new WaitForSeconds(0.2f);
            timeSlider.value = (float)i / timerSteps;
        }
        // A win stops this coroutine first, and GameFinished's guard ignores any late call.
        GameFinished(false, "TIME'S UP!");
    }

    public void SetPaused()
    {
        paused = !paused;
        pausedPanel.SetActive(paused);
        // Time scale 0 also freezes the WaitForSeconds in SetTimer and pending Invoke calls.
        Time.timeScale = paused ? 0 : 1;
    }

    void GameFinished(bool win, string text)
    {
        if (gameFinished) return;
        gameFinished = true;

        // Set Player
        playerObject.GetComponent<Player>().GameFinished(win);

        // Set Text
        completeText.text = text;

        if (win)
        {
            stars.SetActive(true);
            // The stored unlock value only advances when this level is the newest unlocked one, so
            // replaying an earlier level unlocks nothing. For example, if the stored value is 4,
            // winning level 4 sets it to 5 and winning level 2 leaves it at 4.
            int newLevel = PlayerPrefs.GetInt("LizardWarriorLock");
            if (newLevel == currentLevel)
                PlayerPrefs.SetInt("LizardWarriorLock", newLevel + 1);
            if (mode == Mode.KillPeople)
                StopCoroutine("SetTimer");
        }
        // moreNext[0] shows on a win and moreNext[1] on a loss, so the array needs both entries.
        moreNext[win ? 0 : 1].SetActive(true);
        // The completed panel appears after a 3 second scaled-time delay.
        Invoke("SetScreen", 3.0f);
    }

    void SetScreen()
    {
        completedPanel.SetActive(true);
    }

    public void CreateEnemy()
    {
        // Counted before placement. KilledEnemy holds the only decrement.
        activeEnemy++;
        GameObject obj = GetPooledEnemy();
        int randomPath = Random.Range(0, paths.Length);
        // Integer Random.Range excludes its upper bound, so each X and Z offset is -2, -1, 0 or 1.
        Vector3 v = new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
        obj.transform.position = paths[randomPath].position + v;
        obj.SetActive(true);
    }

    GameObject GetPooledEnemy()
    {
        for (int i = 0; i < enemyPool.Count; i++)
            if (!enemyPool[i].activeInHierarchy)
                return enemyPool[i];
        GameObject obj = Instantiate(enemy);
        enemyPool.Add(obj);
        return obj;
    }

    GameObject GetPooledBlood()
    {
        for (int i = 0; i < bloodPool.Count; i++)
            if (!bloodPool[i].activeInHierarchy)
                return bloodPool[i];
        GameObject obj = Instantiate(blood);
        bloodPool.Add(obj);
        return obj;
    }

    public void CollectCoin()
    {
        // The pickup sound plays in both modes, but only Collect mode counts the coin.
        sounder.PlayOneShot(collectSound);
        if (mode == Mode.Collect)
        {
            collectedCoin++;
            SetCoinSlider();
        }
    }

    void SetCoinSlider()
    {
        // Example: 3 of 20 coins gives 0.15. If no coins are active, the call from Awake sees 0 ==
        // 0 and the level ends as a win at once.
        coinSlider.value = (float)collectedCoin / totalCoin;
        if (collectedCoin == totalCoin)
            GameFinished(true, "COMPLETE!");
    }

    public void KilledEnemy(Vector3 pos)
    {
        sounder.PlayOneShot(bloodSound);
        GameObject obj = GetPooledBlood();
        obj.transform.position = pos + bloodOffset;
        obj.SetActive(true);

        activeEnemy--;
        // Every kill refills health to full in either mode, which is the only way health is
        // restored.
        healthSlider.value = 1f;
        if (mode == Mode.KillPeople)
        {
            killedEnemy++;
            SetPeopleSlider();
        }
    }

    void SetPeopleSlider()
    {
        // Example: 6 of 15 kills gives 0.4. As with coins, an enemyToKill of 0 ends the level as a
        // win from Awake.
        peopleSlider.value = (float)killedEnemy / enemyToKill;
        if (killedEnemy == enemyToKill)
            GameFinished(true, "COMPLETE!");
    }

    public void GoLevels()
    {
        sounder.Play();
        Application.LoadLevel("1Levels");
    }

    public void RestartLevel()
    {
        sounder.Play();
        // Reloads the current build index; SetLevel then reads the same saved level number.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void NextLevel()
    {
        sounder.Play();
        // Level 12 is the last one and returns to the main menu.
        if(currentLevel == 12)
            Application.LoadLevel("0Main");
        else
        {
            // Saves the next level number so SetLevel in the loaded scene picks it up.
            PlayerPrefs.SetInt("LizardWarriorLast", currentLevel + 1);
            int i = Application.loadedLevel;
            // Build index 4 wraps back to 2, so consecutive levels cycle through build indices 2,
            // 3 and 4.
            Application.LoadLevel(i == 4 ? 2 : i + 1);
        }
    }

    void DisableMissionText()
    {
        missionText.gameObject.SetActive(false);
    }

    public void MoreGames()
    {
        // Integer Random.Range(0, 33) yields 0 to 32, one case each, so default is never reached.
        switch (Random.Range(0, 33))
        {
            case 0: Application.OpenURL("market://search?q=ixrono,demon,simulator,3D"); break;
            case 1: Application.OpenURL("market://search?q=ixrono,evil,watcher,simulation,3D"); break;
            case 2: Application.OpenURL("market://search?q=ixrono,golem,simulator,3D"); break;
            case 3: Application.OpenURL("market://search?q=ixrono,oak,tree,simulation,3D"); break;
            case 4: Application.OpenURL("market://search?q=ixrono,spider,simulator,3D"); break;
            case 5: Application.OpenURL("market://search?q=ixrono,giant,rat,simulation,3D"); break;
            case 6: Application.OpenURL("market://search?q=ixrono,giant,viper,simulator,3D"); break;
            case 7: Application.OpenURL("market://search?q=ixrono,dire,wolf,simulation,3D"); break;
            case 8: Application.OpenURL("market://search?q=ixrono,dragonide,simulator,3D"); break;
            case 9: Application.OpenURL("market://search?q=ixrono,hydra,simulation,3D"); break;
            case 10: Application.OpenURL("market://search?q=ixrono,lizard,warrior,simulator,3D"); break;
            case 11: Application.OpenURL("market://search?q=ixrono,mountain,dragon,simulation,3D"); break;
            case 12: Application.OpenURL("market://search?q=ixrono,wyvern,simulator,3D"); break;
            case 13: Application.OpenURL("market://search?q=ixrono,ghoul,simulation,3D"); break;
            case 14: Application.OpenURL("market://search?q=ixrono,mummy,simulator,3D"); break;
            case 15: Application.OpenURL("market://search?q=ixrono,skeleton,knight,simulation,3D"); break;
            case 16: Application.OpenURL("market://search?q=ixrono,undead,simulator,3D"); break;
            case 17: Application.OpenURL("market://search?q=ixrono,vampire,simulation,3D"); break;
            case 18: Application.OpenURL("market://search?q=ixrono,cyclop,simulator,3D"); break;
            case 19: Application.OpenURL("market://search?q=ixrono,goblin,simulation,3D"); break;
            case 20: Application.OpenURL("market://search?q=ixrono,kobold,simulator,3D"); break;
            case 21: Application.OpenURL("market://search?q=ixrono,ogre,simulation,3D"); break;
            case 22: Application.OpenURL("market://search?q=ixrono,brutal,orc,simulator,3D"); break;
            case 23: Application.OpenURL("market://search?q=ixrono,troll,simulation,3D"); break;
            case 24: Application.OpenURL("market://search?q=ixrono,worm,simulator,3D"); break;
            case 25: Application.OpenURL("market://search?q=ixrono,raptor,dino,simulation,3D"); break;
            case 26: Application.OpenURL("market://search?q=ixrono,raptor,queen,simulator,3D"); break;
            case 27: Application.OpenURL("market://search?q=ixrono,tripod,monster,simulation,3D"); break;
            case 28: Application.OpenURL("market://search?q=ixrono,chimera,simulator,3D"); break;
            case 29: Application.OpenURL("market://search?q=ixrono,griffon,simulation,3D"); break;
            case 30: Application.OpenURL("market://search?q=ixrono,harpy,simulator,3D"); break;
            case 31: Application.OpenURL("market://search?q=ixrono,manticore,simulation,3D"); break;
            case 32: Application.OpenURL("market://search?q=ixrono,werewolf,simulator,3D"); break;
            default: break;
        }
    }

    /// <summary>
    /// The Respawn object's name, not its position, picks the fall height: -25 for Cave, 0 for
    /// Apocal and Village, and -10 for any other name.
    /// </summary>
    float RespawnPos()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Respawn");
        switch (go.transform.name)
        {
            case "Apocal": return 0f;
            case "Cave": return -25f;
            case "Village": return 0f;
            default: return -10f;
        }
    }
}
