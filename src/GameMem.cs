/*
 * Keeps settings across scene loads. On Awake it registers as _GM and reads SOUND and MUSIC from
 * PlayerPrefs, defaulting to on, plus MYAD. SaveSoundMusicMode writes the two flags back as 1 or
 * 0.
 */
using UnityEngine;

public class GameMem : MonoBehaviour
{
	public static GameMem _GM;

	public bool soundOn = true;
	public bool musicOn = true;
	public int myAd;

	public bool tutorFirstShop;
	public bool oldSettings;
	public bool mapNoFogOfWar;
	public bool moonAvaible;
	public IntroMenu.MenuState initMenuState = IntroMenu.MenuState.INIT;

	public ServisStatus fbInit;
	public ServisStatus playerInit;
	public ServisStatus playFabInit;

	void Awake()
	{
		_GM = this;
		DontDestroyOnLoad(gameObject);

		soundOn = PlayerPrefs.GetInt("SOUND", 1) == 1;
		musicOn = PlayerPrefs.GetInt("MUSIC", 1) == 1;
		myAd = PlayerPrefs.GetInt("MYAD");
	}

	public void SaveSoundMusicMode()
	{
		PlayerPrefs.SetInt("SOUND", soundOn ? 1 : 0);
		PlayerPrefs.SetInt("MUSIC", musicOn ? 1 : 0);
	}

	public int GetOptSaves(OptTypes type)
	{
		// The key is "OPT_" plus the enum name, such as OPT_FIRSTRUN. A missing key reads 0, which
		// IsFirstRun treats as the first run.
		return PlayerPrefs.GetInt("OPT_" + type);
	}

	public void SetOptSaves(OptTypes type, int v)
	{
		PlayerPrefs.SetInt("OPT_" + type, v);
	}

	public bool IsFirstRun()
	{
		return GetOptSaves(OptTypes.FIRSTRUN) == 0;
	}
}
