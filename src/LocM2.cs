/*
 * Loads the current language's text asset from Resources, splits it into named sections held in
 * string lists, and answers lookups by key or index into those lists. Start restores the language
 * saved in PlayerPrefs, or the system language when none is saved. SwitchNextLang cycles through
 * allLangs and saves the choice, and every language change reloads all sections, the font and the
 * logo through SetupLang.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LocM2 : MonoBehaviour {

	public List<TextAsset> locsList;

	/// <summary>
	/// Set in Awake to the latest instance so other scripts can reach it.
	/// </summary>
	public static LocM2 _LC2;

	[SerializeField] SystemLanguage lang = SystemLanguage.English;

	public List<string> textShopItems;
	public List<string> textShopItemsDescriptions;
	public List<string> textShopItemsLevelDescriptions;
	public List<string> textStatistics;
	public List<string> textTasks;
	public List<string> textMessages;

	public List<SystemLanguage> allLangs;

	public Font uFont;

	public Sprite logoFly;

	void Awake()
	{
		_LC2 = this;


		allLangs = new List<SystemLanguage>() {SystemLanguage.English, SystemLanguage.Russian};
	}

	// Use this for initialization
	void Start () {

		LoadCurrentLang();
	}

	public SystemLanguage GetCurrentLang()
	{
		return lang;
	}

	public void SwitchNextLang()
	{
		int n=0;
		// If lang is not in allLangs, n stays 0 and the next step picks index 1; from English (0)
		// it moves to Russian (1), and from Russian it wraps back to English.
		for(int i=0; i<allLangs.Count; i++)
		{
			if( lang == allLangs[i])
			{
				n=i;
				break;
			}
		}

		n++;

		if( n >= allLangs.Count )
			n=0;

		lang = allLangs[n];

		SetupLang();

		SaveCurrentLang();
	}

	void SaveCurrentLang()
	{
		string s = lang.ToString();
		PlayerPrefs.SetString("Lang",s);
	}

	void LoadCurrentLang()
	{
		string s = PlayerPrefs.GetString( "Lang");


		// With nothing saved, the system language is adopted and stored for later starts.
		if( string.IsNullOrEmpty(s) )
		{
			// system
			GetSystemLang();
			return;
		}

		// The saved string is the enum name written by SaveCurrentLang.
		lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), s);
		SetupLang();
	}

	public SystemLanguage GetSystemLang()
	{
		lang = Application.systemLanguage;

		SetupLang();

		SaveCurrentLang();


		return lang;
	}



	public void SetupLang()
	{
		ReadLocText (ChooseLang(lang));

		// Japanese gets the built-in Arial font; every other language clears uFont to null.
		if( lang == SystemLanguage.Japanese)
		{
			uFont = Resources.GetBuiltinResource (typeof(Font), "Arial.ttf") as Font;
		} else {
			uFont = null;
		}

		SetupLogoFly ();

	}

	void SetupLogoFly()
	{
		string s = "fly_ENG";

		switch (lang) {
		case SystemLanguage.Russian:
			s="fly_RUS";
			break;
		case SystemLanguage.Japanese:
			s="fly_JAP";
			break;
		case SystemLanguage.German:
			s="fly_DEU";
			break;
		}

		Sprite[] logos = Resources.LoadAll<Sprite>("Logo/logo_fly");

		// If no sprite has the chosen name, logoFly keeps its previous value.
		foreach(Sprite sp in logos)
		{
			if( sp.name == s)
			{
				logoFly = sp;
				break;
			}
		}
	}

	void ReadLocText(TextAsset text)
	{

		textShopItems = GetLocTex(text, "[shopItemsName]");
		textShopItemsDescriptions = GetLocTex(text, "[shopItemsDescriptions]");
		textShopItemsLevelDescriptions = GetLocTex(text, "[shopItemsLevelDescriptions]");
		textStatistics = GetLocTex(text, "[Statistics]");
		textTasks = GetLocTex(text, "[tasks]");
		textMessages = GetLocTex(text, "[messages]");
	}

	/// <summary>
	/// Collects the non-empty lines after the first line containing name, up to the next line
	/// starting with '['. Each kept line has literal /n turned into a newline and is trimmed.
	/// Example: lines [tasks], a=Run, [messages] give one entry a=Run; a missing section gives an
	/// empty list.
	/// </summary>
	List<string> GetLocTex(TextAsset text, string name)
	{
		bool finded = false;

		List<string> strings = new List<string>();

		string[] lines;
		lines = text.text.Split('\r');

		foreach(string s in lines)
		{
			if( !finded && s.Contains(name))
			{
				finded = true;
			}
			else if (s != string.Empty)
			{
				if (finded) 
				{
					if (s [0].ToString () == "[") {
						
						return strings;
					}
				}
				if (finded) 
				{
					if (s [0].ToString () != "[") 
					{
						string newS = s.Replace ("/n", "\n");

						strings.Add( newS.Trim() );
					}
				}
			}
		}

		return strings;
	}

	TextAsset ChooseLang(SystemLanguage lg)
	{
		string rez = lg.ToString();

		// Resource names match the enum name, except German, which loads De_1.
		switch (lg) 
		{
		case SystemLanguage.German:
			rez = "De_1";
			break;	
		}

		return GetLocalizationText(rez);
	}



	TextAsset GetLocalizationText(string name)
	{
		return Resources.Load("Localizations/" + name) as TextAsset;
	}

	public string GetLocText (string key, LocType type) {

		List<string> list = new List<string>();

		switch (type) {
		case LocType.ITEMS:
			list = textShopItems;
			break;
		
		case LocType.ITEMS_DESC:
			list = textShopItemsDescriptions;
			break;

		case LocType.ITEMS_LEVEL_DESC:
			list = textShopItemsLevelDescriptions;
			break;
		
		case LocType.MESSAGES:
			list = textMessages;
			break;
		case LocType.TASKS:
			list = textTasks;
			break;

		case LocType.STATS:
			list = textStatistics;
			break;
		}
			

		string rez = FindTextByKey(key, list);



		return rez.Trim();

	}

	/// <summary>
	/// Returns the text after the first '=' of the entry whose trimmed key matches, or an error
	/// text naming the key if none does.
	/// </summary>
	string FindTextByKey(string key, List<string> textList)
	{
		foreach(string s in textList)
		{
			string[] substr = s.Split('=');

			if( substr[0].Trim() == key.Trim() )
			{
				return substr[1];
			}
		}


		return "error, key> " +  key;
	}



	public string GetLocText (int id, LocType type) {

		List<string> list = new List<string>();

		switch (type) {
		case LocType.ITEMS:
			list = textShopItems;
			break;

		case LocType.ITEMS_DESC:
			list = textShopItemsDescriptions;
			break;

		case LocType.ITEMS_LEVEL_DESC:
			list = textShopItemsLevelDescriptions;
			break;

		case LocType.MESSAGES:
			list = textMessages;
			break;
		case LocType.TASKS:
			list = textTasks;
			break;

		case LocType.STATS:
			list = textStatistics;
			break;
		}

		// Unlike the key lookup, this returns the part after '=' untrimmed, or the whole line when
		// it has no '='.
		string rez = list [id];

		if( rez.Contains("=") )
		{
			string[] substr = rez.Split('=');

			Debug.Log("RESSS>>>>>>" + substr [1]);
			return substr [1];
		}

		return rez;
	}


}
