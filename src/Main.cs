/*
 * Main menu: seeds the save keys on first launch and keeps the sound-off icon in step with the
 * global volume. It shows Ads only once more than level 1 is unlocked.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	AudioSource sounder;
	public GameObject soundX;

    void Start()
    {
    	// First launch: level 1 is unlocked and the last level is 0.
    	if(!PlayerPrefs.HasKey("LizardWarriorLock"))
    	{
    		PlayerPrefs.SetInt("LizardWarriorLock", 1);
            PlayerPrefs.SetInt("LizardWarriorLast", 0);
    	}
    	sounder = GetComponent<AudioSource>();
    	SetSoundIcon();

        int levelLock = PlayerPrefs.GetInt("LizardWarriorLock");
        if (levelLock > 1)
        {
            // Requires an object named Ads carrying an Ads component.
            GameObject.Find("Ads").GetComponent<Ads>().Show();
        }
    }

    public void GoLevels()
    {
        sounder.Play();
        Application.LoadLevel("1Levels");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void MoreGames()
   	{
        Application.OpenURL("market://search?q=pub:ixrono");
   	}

   	public void ChangeSound()
   	{
   		// Any nonzero volume counts as on and becomes 0, and 0 becomes 1. AudioListener.volume is
   		// global, not tied to this scene.
   		AudioListener.volume = AudioListener.volume == 0 ? 1 : 0;
   		SetSoundIcon();
   	}

   	void SetSoundIcon()
   	{
   		soundX.SetActive(AudioListener.volume == 0);
   	}
}
