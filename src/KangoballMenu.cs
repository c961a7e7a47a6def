/*
 * Drives the match HUD: both sides' photo, name, score, round counter, remaining-ball icons and
 * the four bonus popups, plus the home and exit buttons. SetupInfo fills the header at match
 * start, SetupBalls builds the ball icons and UpdateBalls hides the used ones. Each bonus text is
 * shown by playing its uTweenScale forward, and HideGoalsText plays all four in reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class KangoballMenu : MonoBehaviour {

    public static KangoballMenu _KM;

    public enum Side
    {
        PLAYER,
        FRIEND
    }

	public  Image playerPhoto;
    public Image friendPhoto;
    public  Text playerName;
    public  Text friendName;
    public  Text playerScore;
    public Text friendScore;
    public Text roundText;
    public Text timerText;
    public RectTransform coolText;
    public RectTransform clearText;
    public RectTransform comboText;
    public RectTransform clearComboText;
    public Sprite[] ballsIcons;
    public GameObject imagePrefab;

    public GameObject finalPanel;

	// Use this for initialization
	void Start () 
    {
        // Assigned in Start rather than Awake, so _KM is null until this object's Start has run.
        _KM = this;
	}

    public void SetupInfo(UserFB p, UserFB f)
    {
        SetPhoto(Side.PLAYER, p.ICON);
        SetPhoto(Side.FRIEND, f.ICON);

        SetName(Side.PLAYER, p.NAME);
        SetName(Side.FRIEND, f.NAME);

        SetScore(Side.PLAYER, 0);
        SetScore(Side.FRIEND, 0);
    }

    public void SetPhoto(Side side, Sprite sprite)
    {
        if (side == Side.PLAYER)
            playerPhoto.sprite = sprite;
        if (side == Side.FRIEND)
            friendPhoto.sprite = sprite;
    }

    public void SetName(Side side, string name)
    {
        if (side == Side.PLAYER)
            playerName.text = name;
        if (side == Side.FRIEND)
            friendName.text = name;
    }

    public void SetScore(Side side, int score)
    {
        if (side == Side.PLAYER)
            playerScore.text = score.ToString();
        if (side == Side.FRIEND)
            friendScore.text = score.ToString();
    }

    public void SetRound(int round, int allRounds)
    {
        roundText.text = "Round " + round.ToString() + "/" + allRounds.ToString();
    }

    public void SetCool(int v)
    {
        coolText.GetComponent<Text>().text = "Cool! +" + v.ToString();
        // The text is set before the tween plays, so the popup grows with its new value already in
        // place.
        coolText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
    }

    public void SetClear(int v)
    {
        clearText.GetComponent<Text>().text = "Clear! +" + v.ToString();
        clearText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
    }

    public void SetCombo(int count, int v)
    {
        comboText.GetComponent<Text>().text = "Combo! x" + count.ToString() + " +" + v.ToString();
        comboText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
    }

    public void SetClearCombo(int count, int v)
    {
        clearComboText.GetComponent<Text>().text = "Clear combo! x" + count.ToString() + " +" + v.ToString();
        clearComboText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
    }

    public void HideGoalsText()
    {
        // Plays every popup's scale tween backwards at once, including popups that were never
        // shown.
        coolText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Reverse);
        clearText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Reverse);
        comboText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Reverse);
        clearComboText.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Reverse);
    }

    public void HomeButton()
    {
        KangaballChallenge._KC.StopAll();
        Application.LoadLevel("untro");
    }

    /// <summary>
    /// Ball icons live under the first child of each photo, and icon i stays visible while i &gt;=
    /// throws. Example: five icons and 2 player throws hide icons 0 and 1 and show icons 2 to 4.
    /// </summary>
    public void UpdateBalls(int playerThrow, int friendThrow)
    {
        Transform player = playerPhoto.transform.GetChild(0);
        Transform friend = friendPhoto.transform.GetChild(0);

        // The player's icon count bounds the loop for both sides, so the friend's container needs
        // at least as many icons.
        for ( int i = player.childCount-1 ; i >= 0  ; i--)
        {
            player.GetChild(i).gameObject.SetActive(i >= playerThrow);
            friend.GetChild(i).gameObject.SetActive(i >= friendThrow);
        }
    }

    public void SetupBalls(int b)
    {
        Transform player = playerPhoto.transform.GetChild(0);
        Transform friend = friendPhoto.transform.GetChild(0);

        // Each call adds b more icons per side, sprite 0 for the player and sprite 1 for the
        // friend, appended to any icons already there.
        for (int i = 0; i < b; i++)
        {

            Image im = Instantiate(imagePrefab).GetComponent<Image>();
            im.sprite = ballsIcons[0];
            im.transform.SetParent(player);

            im = Instantiate(imagePrefab).GetComponent<Image>();
            im.sprite = ballsIcons[1];
            im.transform.SetParent(friend);
        }
    }

    public void ExitButton()
    {
        // Only raises the challenge's exit flag; what happens next is left to KangaballChallenge.
        KangaballChallenge._KC.exit = true;
    }
}
