/*
 * Runs a prize-wheel minigame. Init shows the panel, and after 0.5 s CreateWheel builds twelve 30°
 * segments, makes prizes from the prize fund and shuffles them onto the segments. StartRotation
 * turns the wheel slowly while ShowPrizes reveals the segments. RotateWheel then spins the wheel
 * through a Rigidbody2D until Fire1 is pressed, and lets drag stop it. Each time GetCurrent
 * reports a new segment, the screen is updated through SetColors. The final segment's prize is
 * granted by AddPrize, and wheelProcess is cleared when the panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// ID is the segment index set in SetPrizesToWheel. A count of -1 hides the number, and type
/// selects the reward in AddPrize.
/// </summary>
public class FortunePrize
{
	public int count;
	public int spriteID;
	public int type;
	public int ID;
}
public class Fortune : MonoBehaviour 
{
	public static Fortune _F;
	public GameObject segmentPrefab;
	public RectTransform wheelPanel;

	List<RectTransform> segments;
	List<UICircle> segmentsColors;
	List<FortunePrize> prizes;

	RectTransform root;

	Image screenImage;
	Text screenText;
	Color darkC;
	Color lightC;
	Color blueC;

	public bool wheelProcess;
	
	void Start()
	{
		_F = this;
		// These FindChild paths must exist under wheelPanel or Start throws.
		root = wheelPanel.FindChild("Root").GetComponent<RectTransform>();

		screenImage = wheelPanel.FindChild("Screen").FindChild("Panel").FindChild("Image").GetComponent<Image>();

		screenText = wheelPanel.FindChild("Screen").FindChild("Panel").FindChild("Text").GetComponent<Text>();

		darkC = GetHexColor(48, 90, 0,255);
		lightC = GetHexColor(83, 148, 10,255);
		blueC = GetHexColor(79, 138, 255,255);
	}
	public void Init()
	{
        wheelPanel.gameObject.SetActive(true);
        wheelProcess = true;

		StartCoroutine(StartDelay());
	}
	void CreatePrizes()
	{
		// For example, a fund of 3700 is floored to 3000 and divided by 5 to give 600. The coin
		// prizes are then 1200/i for i from 1 to 9: 1200, 600, 400, 300, 240, 200, 171, 150, 133.
		// Any fund below 1000 is treated as 1000.
		int pf = StatsManager._ST.GetStats(StatsNames.PRIZE_FUND);

		if(pf < 1000)
		{
			pf = 1000;
		}
		Debug.Log("Current Prize Fund>" + pf);
		pf = (int)(pf/1000f)*1000;//round
		pf /= 5;

		Debug.Log("Prize Fund>" + pf);

		// Exactly twelve prizes are made, nine coin (type 0) and three gem (type 2) worth 1, 3 and
		// 5, matching the twelve segments.
		prizes = new List<FortunePrize>();

		FortunePrize p;
		for(int i = 1; i < 10; i++)
		{
			p = new FortunePrize();
			p.type = 0;
			p.count = (pf*2)/i;
			p.spriteID = 0;
			prizes.Add(p);
		}
		p = new FortunePrize();
		p.type = 2;
		p.count = 1;
		p.spriteID = 2;
		prizes.Add(p);
		p = new FortunePrize();
		p.type = 2;
		p.count = 3;
		p.spriteID = 2;
		prizes.Add(p);
		p = new FortunePrize();
		p.type = 2;
		p.count = 5;
		p.spriteID = 2;
		prizes.Add(p);
	}
	void SetPrizesToWheel()
	{
		List<int> currentIds = new List<int>();
		// Each segment takes a random index that is still unused, so each of the twelve prizes
		// lands on exactly one segment.
		for(int i = 0; i < 12; i++)
		{
			currentIds.Add(i);
		}

		for(int i = 0; i < segments.Count; i++)
		{
			int curr = Random.Range(0,currentIds.Count);
			int nextInt = currentIds[curr];

			prizes[nextInt].ID = i;

			FortunePrize p = prizes[nextInt];
			segments[i].FindChild("Panel").GetChild(0).GetComponent<Image>().sprite = IconsManager._IM.icons[p.spriteID];
			if(p.count == -1)
			{
				segments[i].FindChild("Panel").GetChild(1).gameObject.SetActive(false);
			}
			else
			{
				segments[i].FindChild("Panel").GetChild(1).GetComponent<Text>().text = ""+p.count;
			}

			currentIds.RemoveAt(curr);
		}
	}
	IEnumerator StartDelay() 
	{
        yield return new WaitForSeconds(0.5f);
        CreateWheel();
    }
	void CreateWheel()
	{
		if(segments != null)
			foreach(RectTransform s in segments) Destroy(s.gameObject);
		segments = new List<RectTransform>();
		segmentsColors = new List<UICircle>();

		bool light = true;

		// The wheel starts at zero scale so the scale tween can grow it in.
		root.localScale = Vector3.zero;

		for(int i = 0; i < 12; i++)
		{
			RectTransform r = CreateNewSegment();
			r.SetParent(root,false);
			r.localPosition = Vector3.zero;
			r.localRotation = Quaternion.Euler(new Vector3(0,0, i*30));
			segments.Add(r);
			Color c = darkC;
			// Segments alternate between the dark and light greens.
			if(!light)
			{
				c = lightC;
			}
			UICircle cr = r.GetComponent <UICircle>();
			cr.color = c;
			segmentsColors.Add(cr);
			light = !light;
		}
		CreatePrizes();
		SetPrizesToWheel();

		root.GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
		wheelPanel.FindChild("Screen").GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);

		SoundList._SL.PlaySound(4);


        StartCoroutine(StartRotation());
		StartCoroutine(ShowPrizes());
	}
	bool startRot;
	/// <summary>
	/// The wheel turns at -0.1 degrees per frame until ShowPrizes clears startRot. Speed then rises
	/// by 0.1 per second until it passes 0.01, about 1.1 s, while RotateWheel runs alongside.
	/// </summary>
	IEnumerator StartRotation()
	{
		startRot = true;
		float speed = -0.1f;
		while(startRot)
		{
			root.Rotate(root.forward, speed);
			yield return null;
		}
		while(speed < 0.01f)
		{
			speed += Time.deltaTime * 0.1f;
			root.Rotate(root.forward, speed);
			yield return null;
		}
	}
	IEnumerator ShowPrizes()
	{
		yield return new WaitForSeconds(1);
		// Segments are revealed in reverse order, 0.3 s apart. The integer Random.Range excludes
		// its maximum, so the sound is 7 or 8.
		for(int i = segments.Count-1; i >= 0; i--)
		{
			segments[i].FindChild("Panel").GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Forward);
			SoundList._SL.PlaySound(Random.Range(7,9));
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(1);
		StartCoroutine(RotateWheel());
		startRot = false;
	}
	RectTransform CreateNewSegment()
	{
		GameObject go = Instantiate(segmentPrefab);
		return(go.GetComponent<RectTransform>());
	}
	Color GetHexColor(int r, int g, int b, int a)
	{
		return(new Color(r/255f,g/255f,b/255f,a/255f));
	}
	IEnumerator RotateWheel()
    {
    	float speed = 3;
    	bool stop = false;
    	int last = -1;

    	Rigidbody2D rb = root.GetComponent<Rigidbody2D>();

    	while(!stop)
    	{
			// The angular velocity is reset every frame to -360 degrees per second, so the speed
			// stays constant until Fire1 is pressed.
			rb.angularVelocity = -360f;

			if(Input.GetButtonDown("Fire1"))
			{
				stop = true;
			}

			int curr = GetCurrent();
			if(last != curr)
			{
				SetColors(curr);
				last = curr;
				SoundList._SL.PlaySound(11);
			}
			yield return null;
    	}
    	// A random 0–0.5 s delay and a random drag vary where the wheel stops. The loop below runs
    	// until the angular velocity is no longer negative.
    	yield return new WaitForSeconds(Random.Range(0,0.5f));

    	rb.angularDrag = Random.Range(0.4f, 0.6f);

    	SoundList._SL.PlaySound(2);

    	while(rb.angularVelocity < 0)
    	{
    		int curr = GetCurrent();
			if(last != curr)
			{
				SetColors(curr);
				last = curr;
				SoundList._SL.PlaySound(11);
			}
    		yield return null;
    	}

		// Every segment except the winning one shrinks away.
		for(int i = segments.Count-1; i >= 0; i--)
		{
			if(i != last)
				segments[i].FindChild("Panel").GetComponent<uTools.uTweenScale>().Play(uTools.PlayDirection.Reverse);
		}
		SoundList._SL.PlaySound(4);
		// The prize fund is reset before the prize is granted.
		StatsManager._ST.ResetPrizeFund();

		AddPrize(last);
		TasksPanel._TP.UpdateHandle();
		yield return new WaitForSeconds(2);

        wheelPanel.gameObject.SetActive(false);
        wheelProcess = false;
	}
	/// <summary>
	/// Handles types 0 to 4, but CreatePrizes only produces 0 (coins) and 2 (gems).
	/// </summary>
	void AddPrize(int id)
	{
		FortunePrize p = GetPrizeByID(id);
		switch(p.type)
		{
			case 0:
			StatsManager._ST.AddCoins(p.count, StatsManager.TypeCollect.FORTUNE);
			break;
			case 1:
			StatsManager._ST.AddBalls(p.count, StatsManager.TypeCollect.FORTUNE);
			break;
			case 2:
			StatsManager._ST.AddGems(p.count, StatsManager.TypeCollect.FORTUNE);
			break;
			case 3:
			StatsManager._ST.IncStat(StatsNames.FORTUNE_SLOTS);
			GamesMarket._Market.marketList[11].currentLevel++;
			break;
			case 4:
			StatsManager._ST.AddStats(StatsNames.FORTUNE_ENERGY, p.count);
			break;
		}
	}
	/// <summary>
	/// Only the entry equal to curr does anything: the screen shows that prize's icon, and its
	/// count unless the count is -1.
	/// </summary>
	void SetColors(int curr)
	{
		for(int i = 0; i < segmentsColors.Count; i++)
		{
			if(i == curr)
			{
				FortunePrize p = GetPrizeByID(curr);
				screenImage.sprite = IconsManager._IM.icons[p.spriteID];
				if(p.count == -1)
				{
					screenText.gameObject.SetActive(false);
				}
				else
				{
					screenText.text = "" + p.count;
					screenText.gameObject.SetActive(true);
				}
			}
		}
	}
	IEnumerator Test()
	{
		int last = -1;
		while(true)
		{
			int curr = GetCurrent();
			if(last != curr)
			{
				SetColors(curr);
			}
			yield return null;
		}
	}
	/// <summary>
	/// Maps the wheel's z angle into 30° slices, offset by 90°. For example, z=45 gives 135, then
	/// 360-135=225, then index 7, while z=0 gives index 9.
	/// </summary>
	int GetCurrent()
	{
		float value = (Mathf.Abs(root.rotation.eulerAngles.z)+90f);
		int curr = (int)(value/360f);
		float newValue = value - 360 * curr;
		newValue = Mathf.Abs(360 - newValue);
		return((int)(newValue/30));
	}
	/// <summary>
	/// Logs the problem and returns null when no prize has this ID.
	/// </summary>
	FortunePrize GetPrizeByID(int id)
	{
		for(int i = 0; i < prizes.Count; i++)
		{
			if(prizes[i].ID == id)
				return(prizes[i]);
		}
		Debug.Log("Error in " + id + " count>" + prizes.Count);
		return(null);
	}
}
