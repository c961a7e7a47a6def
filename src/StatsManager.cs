/*
 * Holds named integer counters in statsList and routes earned currency into them. AddStats,
 * SetStats and IncStat create a missing key at zero and clamp results to zero or more. AddGems,
 * AddBalls and AddCoins credit the main balance and lifetime total, then a per-source counter
 * picked by TypeCollect, and coins also feed the prize fund. Static helpers match StatsNames and
 * SessionStats by enum name and store the dictionary as "key,value." text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StatsManager : MonoBehaviour 
{
	public enum TypeCollect
	{
		NONE,
		PICKED_RUN,
		KANGOBALL,
		INNAP,
		FORTUNE,
		OFF_ABO,
		BONUS_COINS,
		CLOVER,
		RECORD_DISTANCE,
		SOLD_BALLS,
		REWARDED_VIDEO,
		OVERTAKE_ABO,
		GIFT,
		TUTORIAL,
		CHALLENGE
	}//TYPE OF COIN COLECT

	public static StatsManager _ST;

	/// <summary>
	/// Missing keys read as 0 through GetStats; writers add them on first use.
	/// </summary>
	public Dictionary<StatsNames,int>  statsList = new Dictionary<StatsNames,int> ();

	// Use this for initialization
	void Awake () 
	{
		_ST = this;
	}//END AWAKE
	

	public void IncStat(StatsNames name)
	{
		AddStats(name,1);
	}//END
	public void SetStats(StatsNames name, int v)
	{
		if (!statsList.ContainsKey(name))   statsList.Add(name, 0);
		// Negative values are stored as 0.
		statsList[name] =  Mathf.Clamp( v,0,int.MaxValue);
	}//END
	public void AddStats(StatsNames name, int v)
	{
		if (!statsList.ContainsKey(name))   statsList.Add(name, 0);
		v +=statsList[name];
		statsList[name] =  Mathf.Clamp( v,0,int.MaxValue);

	}//END
	public int GetStats(StatsNames name)
	{
		if (!statsList.ContainsKey(name))  return 0;
		return statsList[name];
	}//END
	

	/// <summary>
	/// Stores v when it is higher than the current value. The first value for a new key is stored,
	/// but the method returns false, so it never counts as a new best.
	/// </summary>
	public bool SetBest(StatsNames name, int v)
	{
		if (!statsList.ContainsKey(name))
		{
			SetStats(name,v);
			return false;
		}
		if(statsList[name]<v) 
		{
			SetStats(name,v); 
			return true;
		}
		return false;
	}//END


	public void AddPrizeFund(int v)
	{
		AddStats(StatsNames.PRIZE_FUND, v);
	}//END
	
	public void ResetPrizeFund()
	{
		SetStats(StatsNames.PRIZE_FUND, 0);
	}//END
	


	public void AddGems(int v, TypeCollect type)
	{
		// Zero or negative amounts only lower MAIN_GEMS. Example: MAIN_GEMS 3 and AddGems(-5)
		// gives -2, which is clamped to 0.
		if (v<1)
		{
			DecGems(-v);
			return;
		}

		AddStats(StatsNames.TOTAL_COLLECTED_GEMS, v);
		AddStats(StatsNames.MAIN_GEMS, v);

		switch (type) {
			case TypeCollect.PICKED_RUN:
				AddStats(StatsNames.TOTAL_PICKED_GEMS, v);
			break;
			case TypeCollect.KANGOBALL:
				AddStats(StatsNames.TOTAL_KANGOBALL_GEMS, v);
			break;
			case TypeCollect.FORTUNE:
				AddStats(StatsNames.FORTUNE_GEMS, v);
			break;
			case TypeCollect.INNAP:
				AddStats(StatsNames.INNAP_GEMS, v);
			break;
			case TypeCollect.OVERTAKE_ABO:
			break;
			case TypeCollect.TUTORIAL:
			break;
			case TypeCollect.CHALLENGE:
				AddStats(StatsNames.TOTAL_CHALLENGE_GEMS, v);
				break;
		}
	}//END ADD COINS
	public void DecGems(int v)
	{
		AddStats(StatsNames.MAIN_GEMS, -v);
	}//END ADD COINS


	public void AddBalls(int v, TypeCollect type)
	{
		// Here v keeps its sign when passed to DecBall, which adds it unchanged to MAIN_BALLS.
		if (v<1)
		{
			DecBall(v);
			return;
		}
		
		AddStats(StatsNames.TOTAL_COLLECTED_BALLS, v);
		AddStats(StatsNames.MAIN_BALLS, v);
		
		switch (type) {
		case TypeCollect.PICKED_RUN:
			AddStats(StatsNames.TOTAL_PICKED_BALLS, v);
			break;
		case TypeCollect.OFF_ABO:
			AddStats(StatsNames.TOTAL_ABO_OFF_BALLS, v);
			break;
		case TypeCollect.FORTUNE:
			AddStats(StatsNames.FORTUNE_BALLS, v);
			break;
			
		}
	}//END ADD COINS
	public void DecBall(int v)
	{
		AddStats(StatsNames.MAIN_BALLS, v);
	}//END ADD COINS


	public void AddExtraEnergy(int v, TypeCollect type)
	{
		switch (type) {
			case TypeCollect.INNAP:
				AddStats(StatsNames.INNAP_ENERGY, v);
			break;
			case TypeCollect.REWARDED_VIDEO:
				AddStats(StatsNames.REWARDED_ENERGY, v);
			break;
		}
	}//END ADD EXTRA ENERGY


	public void AddCoins(int v, TypeCollect type)
	{
		if (v<1)
		{
			DecCoins(-v);
			return;
		}

		// Example: AddCoins(10, PICKED_RUN) adds 10 to PRIZE_FUND, TOTAL_COLLECTED_COINS,
		// MAIN_COINS and TOTAL_PICKED_COINS. With INNAP, the prize fund is skipped but both totals
		// still grow.
		if (type!=TypeCollect.TUTORIAL)
		{
			if (type!=TypeCollect.INNAP)
			{
			Debug.Log("ADD TO PRIZE FUND>"+v);
				AddPrizeFund(v);
			}
			AddStats(StatsNames.TOTAL_COLLECTED_COINS, v);
			AddStats(StatsNames.MAIN_COINS, v);
		}

		switch (type) {
			case TypeCollect.PICKED_RUN:
				AddStats(StatsNames.TOTAL_PICKED_COINS, v);
			break;
			case TypeCollect.KANGOBALL:
				AddStats(StatsNames.TOTAL_KANGOBALL_COINS, v);
			break;
			case TypeCollect.OFF_ABO:
				AddStats(StatsNames.TOTAL_ABO_OFF_COINS, v);
			break;
			case TypeCollect.FORTUNE:
				AddStats(StatsNames.FORTUNE_COINS, v);
			break;
			case TypeCollect.CLOVER:
			break;
			case TypeCollect.BONUS_COINS:
				AddStats(StatsNames.TOTAL_BONUS_COINS, v);
			break;
			case TypeCollect.RECORD_DISTANCE:
				AddStats(StatsNames.TOTAL_RECORD_DISTANCE_COINS, v);
			break;
			case TypeCollect.SOLD_BALLS:
			break;
			case TypeCollect.INNAP:
				AddStats(StatsNames.INNAP_COINS, v);
			break;
			// TUTORIAL skips the block above, so tutorial coins reach MAIN_COINS only through this
			// case.
			case TypeCollect.TUTORIAL:
				AddStats(StatsNames.MAIN_COINS, v);
			break;
			case TypeCollect.CHALLENGE:
				AddStats(StatsNames.TOTAL_CHALLENGE_COINS, v);
			break;
		}
	}//END ADD COINS
	public void DecCoins(int v)
	{
		AddStats(StatsNames.MAIN_COINS, -v);
	}//END ADD COINS


	/// <summary>
	/// Looks for the StatsNames member named prefix plus the SessionStats name, e.g. prefix "MAX_"
	/// with X matches "MAX_X". Returns NONE when no such member exists.
	/// </summary>
	public static StatsNames TempToRealStatsNames(SessionStats stat, string prefix)
	{
		StatsNames sn = StatsNames.NONE;
		string[] n = Enum.GetNames(typeof(StatsNames));
		foreach (string item in n) 
		{
			
			if (item== prefix+stat.ToString())
			{
				sn = (StatsNames)Enum.Parse(typeof(StatsNames), item);
			}
		}
		Debug.Log(stat + " >>> " + sn);
		return sn;
	}//END


	public static SessionStats StatsNamesToSessions(StatsNames stat)
	{
		SessionStats sn = SessionStats.NONE;
		string[] n = Enum.GetNames(typeof(SessionStats));
		// Replace removes "TOTAL_" and "MAX_" anywhere in the name, not only at the start.
		string s = stat.ToString().Replace("TOTAL_",string.Empty);
		s = s.ToString().Replace("MAX_",string.Empty);
		foreach (string item in n) 
		{
			
			if (item== s)
			{
				sn = (SessionStats)Enum.Parse(typeof(SessionStats), item);
			}
		}
		return sn;
	}//END


	/// <summary>
	/// Example: {3: 10, 5: 2} becomes "3,10.5,2.", with keys written as enum integers.
	/// </summary>
	public static string ConvertStatsListToString( Dictionary<StatsNames,int> d)
	{
		string ss = string.Empty;
		
		foreach (KeyValuePair<StatsNames, int> kv in d )
		{
			
			ss = ss + (int) kv.Key + "," + kv.Value + ".";
			
		}//END FOREACH
		
		return ss;
		
	}//END
	
	public static Dictionary<StatsNames,int> DecodeStatsString(string s)
	{
		Dictionary<StatsNames,int> d = new Dictionary<StatsNames,int> ();
		
		string[] sk1 =  s.Split(new string[]{"."},StringSplitOptions.RemoveEmptyEntries);
		
		foreach (string item in sk1) 
		{
			if (string.IsNullOrEmpty( item)) continue;
			string[] pk1 = item.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
			
			// Throws if a chunk lacks a comma or a number, and d.Add throws if the same key
			// appears twice.
			d.Add((StatsNames)(int.Parse(pk1[0])) , int.Parse(pk1[1]));
		}//END FOEACH
		
		return d;
	}//END

}//END STAMAGSER
