/*
 * Shows one shared dialog panel with text, and for shop items a localized title, an icon and a
 * coin or gem price button. Callers pass their Transform, and the Yes, No and YesGems handlers
 * send "SetAnswer" back to it with 1, 0 or 2, then hide the panel. _D is only assigned in Start,
 * so it is null for any caller that runs before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog2 : MonoBehaviour {
	
	public static Dialog2 _D;
	
	public RectTransform dialogPanel;
	public Text text;
	public RectTransform gemsButton;
	public RectTransform coinsButton;
	
	/// <summary>
	/// Receives "SetAnswer". Only the overloads that take a Transform set it, and Close clears it.
	/// </summary>
	private Transform asker;
	
	
	// Use this for initialization
	void Start () {
		_D = this;
	}
	
	public void Yes(){
		if (asker != null) asker.SendMessage("SetAnswer",1);
		Close ();
	}
	
	public void No(){
		if (asker != null) asker.SendMessage("SetAnswer",0);
		Close ();
	}

	public void YesGems(){
		if (asker != null) asker.SendMessage("SetAnswer",2);
		Close ();
	}
	
	public void Open(){
		dialogPanel.gameObject.SetActive(true);
		
	}
	
	public void SetDialog(string t){
		SetText(t);
		Open ();
	}
	
	public void SetDialog(string t, Transform a){
		SetText(t);
		Open ();
		// The one-argument SetDialog does not touch asker, so an asker left from an earlier dialog
		// would still get the answer.
		asker = a;
	}

	void SetTitle(string t){
		// The caption is looked up by child path on every call, so renaming that hierarchy breaks
		// it with a null reference.
		Text textComponent = dialogPanel.FindChild ("WinPanel/CaptionText").GetComponent<Text>();
		textComponent.text = t;
	}

	public void SetDialogPrice(string t, Transform a, int type, int priceCoins, int priceGems, ShopItem item){
		SetText(t);
		SetTitle(LocM2._LC2.GetLocText(item.locName, LocType.ITEMS));
		SetPrice(t, priceCoins, priceGems, type, item);
		SetImage(item.iconID);
		Open ();
		asker = a;
	}

	
	public void Close(){
		asker = null;
		dialogPanel.gameObject.SetActive(false);
	}

	void SetImage(int id){
		// item.iconID indexes the market icon list directly, and an id past its end throws.
		dialogPanel.FindChild("PhotoPanel/Border/Photo").GetComponent<Image>().sprite = GamesMarket._Market.iconsList[id];
	}
	
	public void SetText(string t){
		text.text = t;
	}
	
	public void SetPrice(string t, int priceCoins, int priceGems, int type, ShopItem item){
		text.text = t;
		coinsButton.FindChild("Text").GetComponent<Text>().text = priceCoins.ToString();
		gemsButton.FindChild("Text").GetComponent<Text>().text = priceGems.ToString();
		// Type 0 shows coins only and 1 shows gems only. Type 2 shows coins, and adds gems only
		// when the price is positive and affordable: priceGems 5 with 3 gems leaves gems hidden.
		switch (type){
		case 0:
			coinsButton.gameObject.SetActive(true);
			gemsButton.gameObject.SetActive(false);
			break;
		case 1:
			coinsButton.gameObject.SetActive(false);
			gemsButton.gameObject.SetActive(true);
			break;
		case 2:
			if (priceCoins > StatsManager._ST.GetStats(StatsNames.MAIN_COINS)){
			}
			coinsButton.gameObject.SetActive(true);
			gemsButton.gameObject.SetActive(false);
			if (priceGems > 0 && priceGems <= StatsManager._ST.GetStats(StatsNames.MAIN_GEMS)){
				gemsButton.gameObject.SetActive(true);		
			}
			
			
			break;
		}
		// These run after the switch, so the final visibility follows only whether item.ID is 11.
		coinsButton.gameObject.SetActive(item.ID != 11);
		gemsButton.gameObject.SetActive(item.ID == 11);
	} 
	
}
