/*
 * Runs a first-run tutorial. ShowFirstRunPanel fills both panels with localized text, waits a
 * second, then shows the first-run panel. Closing that panel opens the shop prompt a frame later,
 * unless market item 7 is already bought. In that case it grants the reward, saves and loads scene
 * index 1. GoToShop grants the same reward but records a different first-run state and sets the
 * shop tutorial flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour 
{

	public Transform FirstRunPanel, FirstShopPanel;
	
	public void ShowFirstRunPanel()
	{
		StartCoroutine (Delay2 ());

	}

	public void ShowFirstShopPanel()
	{
		SoundList._SL.PlaySound (4);
		FirstShopPanel.gameObject.SetActive (true);
	}

	public void CloseFirstRunPanel()
	{
		// Item 7's bought state picks the branch below.
		bool ifOwned = GamesMarket._Market.GetMarketItem (7).bought;
		FirstRunPanel.gameObject.SetActive (false);
		SoundList._SL.PlaySound (1);
		
		if (!ifOwned) {
			StartCoroutine (Delay ());
		} else {
			// State 2 marks the tutorial done without the shop visit. GoToShop stores 1 instead.
			GameMem._GM.SetOptSaves(OptTypes.FIRSTRUN, 2);
			StatsManager._ST.AddCoins(3000, StatsManager.TypeCollect.TUTORIAL);
			StatsManager._ST.AddGems(1, StatsManager.TypeCollect.TUTORIAL);
			// The player is saved before the scene load, so the granted coins and gem are kept.
			LoadSave._LS.SavePlayer (string.Empty);

			Application.LoadLevel(MySceneManager._SceneM.scenes[1]);
		}
		
	}

	public void GoToShop()
	{
		GameMem._GM.SetOptSaves(OptTypes.FIRSTRUN, 1);
		GameMem._GM.tutorFirstShop = true;
		StatsManager._ST.AddCoins(3000, StatsManager.TypeCollect.TUTORIAL);
		StatsManager._ST.AddGems(1, StatsManager.TypeCollect.TUTORIAL);
		SoundList._SL.PlaySound (0);
		LoadSave._LS.SavePlayer (string.Empty);

		Application.LoadLevel(MySceneManager._SceneM.scenes[1]);
	}


	public void SetPanelsText()
	{
		FirstRunPanel.FindChild ("Win").FindChild ("Title").GetComponent<Text> ().text = LocM2._LC2.GetLocText ("notBad", LocType.STATS);
		FirstRunPanel.FindChild ("Win").FindChild ("Text").GetComponent<Text> ().text = LocM2._LC2.GetLocText ("youEarnGift", LocType.STATS);
		FirstRunPanel.FindChild ("Win").FindChild ("Button").FindChild ("Text").GetComponent<Text> ().text = LocM2._LC2.GetLocText ("gimmeThat", LocType.STATS);

		FirstShopPanel.FindChild ("Win").FindChild ("Text").GetComponent<Text> ().text = LocM2._LC2.GetLocText ("aboSayDJ", LocType.STATS);
		FirstShopPanel.FindChild ("Win").FindChild ("Button").FindChild ("Text").GetComponent<Text> ().text = LocM2._LC2.GetLocText ("toStore!", LocType.STATS);
	}

	IEnumerator Delay()
	{		
		// Waits one frame, so the shop panel appears on the frame after the first-run panel
		// closes.
		yield return null;
		ShowFirstShopPanel();
		yield break;
	}

	IEnumerator Delay2()
	{
		SetPanelsText ();
		yield return new WaitForSeconds(1);
		SoundList._SL.PlaySound (4);
		FirstRunPanel.gameObject.SetActive (true);
	}

}
