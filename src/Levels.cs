/*
 * Drives the level select screen. It opens the buttons up to the saved unlock value and shows one
 * of two button areas. On a choice, it saves the level number and loads the scene for that level's
 * area.
 */
using UnityEngine;
using UnityEngine.UI;

public class Levels : MonoBehaviour
{
    int levelLock;

    public RectTransform border;
    int activeArea;
    public GameObject[] areas;
    public Button[] levelButtons;
    public GameObject[] levelTexts;
    public GameObject[] locks;

    AudioSource sounder;

    void Start()
    {
        Time.timeScale = 1f;

        levelLock = PlayerPrefs.GetInt("LizardWarriorLock");
        // Button index i is level i + 1. For example, a stored value of 4 opens indices 0 to 3 and
        // locks 4 to 11, so every array needs 12 entries.
        for (int i = 0; i < 12; i++)
    	{
    		if(levelLock < i + 1)
            {
                levelButtons[i].interactable = false;
                locks[i].SetActive(true);
            }
            else
            {
                levelTexts[i].SetActive(true);
            }
        }

        // Unlock values above 6 open on the second area.
        if(levelLock > 6) SetAreaLast(1); else SetAreaLast(0);

        sounder = GetComponent<AudioSource>();
    }

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("0Main");
        }
	}

    public void SetArea(int i)
    {
        // Choosing the area already shown does nothing, not even the click sound.
        if (i == activeArea) return;
        sounder.Play();
        SetAreaLast(i);
    }

    void SetAreaLast(int i)
    {
        // activeArea starts at 0, so the first call from Start hides areas[0] before showing the
        // chosen area.
        border.anchoredPosition = new Vector2(i == 0 ? -200 : 200, 75);
        areas[activeArea].SetActive(false);
        areas[i].SetActive(true);
        activeArea = i;
    }

    public void GoLevel(int i)
    {
        sounder.Play();
        PlayerPrefs.SetInt("LizardWarriorLast", i);
        int scene = 1;
        // Levels 2, 5, 8 and 11 load Level2, levels 3, 6, 9 and 12 load Level3, and all others
        // load Level1.
        if (i == 2 || i == 5 || i == 8 || i == 11)
            scene = 2;
        else if (i == 3 || i == 6 || i == 9 || i == 12)
            scene = 3;
        Application.LoadLevel("Level" + scene);
    }
}
