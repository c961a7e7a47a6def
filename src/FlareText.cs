/*
 * Queues short text messages and shows each one as an instance of a prefab, which later scrolls up
 * off the canvas and is destroyed. ShowMessage adds a message to messagesList and starts
 * ShowMessagesP and Timer if they are not already running. ShowMessagesP spawns each queued
 * message half a second apart and writes that message's time into the shared timer, which Timer
 * counts down each frame. Each ShowMessageP waits its own time and then for the shared timer to
 * reach zero before calling ScrollUp. Clear stops all coroutines and destroys every tracked
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FlareText : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Start, so calls made before this object's Start see null.
	/// </summary>
	public static FlareText _FT;
	public GameObject flareTextPrefab;
	public RectTransform flareGridPanel;
	public RectTransform canvas;
	public struct FlareMessage
	{
		public string message;
		public float time;
		public float size;
		public Color color;
	}
	/// <summary>
	/// Shared countdown: ShowMessagesP writes the latest message's time into it, Timer decrements
	/// it, and every shown message keeps waiting while it is above zero.
	/// </summary>
	private float timer;
	public List<FlareMessage> messagesList = new List<FlareMessage>();
	/// <summary>
	/// Every shown message is added here for Clear, and entries stay after ScrollUp destroys them,
	/// which is why Clear checks for null.
	/// </summary>
	List<RectTransform> rectList = new List<RectTransform>();

	private bool showMessages;
	private bool timerProcess;

	void Start()
	{
		_FT = this;
	}
	RectTransform CreateNewFlareText()
	{
		GameObject go = Instantiate(flareTextPrefab);
		return(go.GetComponent<RectTransform>());
	}
	RectTransform SetupFlareText(RectTransform f, string message)
	{
		// The prefab needs at least two Text children, and both receive the same string.
		Text[] texts = f.GetComponentsInChildren<Text>();
		texts[0].text = message;
		texts[1].text = message;

		if(LocM2._LC2.uFont != null)
		{
			foreach(Text t in texts)
			{
				t.font = LocM2._LC2.uFont;
			}
		}
		return(f);
	}

	public void ShowMessage(string text, float time, float size, Color color)
	{
		foreach(FlareMessage msg in messagesList)
		{
			// A new text is dropped if any queued message contains it as a substring. For example,
			// a queued "Level up!" blocks a later "Level".
			if(msg.message.Contains(text))return;
		}
		FlareMessage m = new FlareMessage();
		m.message = text;
		m.time = time;
		m.size = size;
		m.color = color;
		messagesList.Add(m);
		// The flags keep a second copy of either coroutine from starting while one is already
		// running.
		if(!showMessages)
			StartCoroutine(ShowMessagesP());
		if(!timerProcess)
			StartCoroutine(Timer());
	}
	public void ShowMessage(string text, float time)
	{
		foreach(FlareMessage msg in messagesList)
		{
			if(msg.message.Contains(text))return;
		}
		FlareMessage m = new FlareMessage();
		m.message = text;
		m.time = time;
		m.size = 0.7f;
		m.color = Color.white;
		messagesList.Add(m);
		if(!showMessages)
			StartCoroutine(ShowMessagesP());
		if(!timerProcess)
			StartCoroutine(Timer());
	}
	IEnumerator ShowMessagesP()
	{	
		showMessages = true;

		if(!timerProcess)
			StartCoroutine(Timer());

		yield return new WaitForEndOfFrame();
		// Count is read on every pass, so messages added during the half-second waits are still
		// shown before the list is cleared.
		for(int i =0; i < messagesList.Count; i++)
		{
			FlareMessage m = messagesList[i];
			StartCoroutine(ShowMessageP(m.message, m.time, m.size, m.color));

			timer = m.time;
			yield return new WaitForSeconds(0.5f);
		}
		messagesList.Clear();
		showMessages = false;
	}
	IEnumerator Timer()
	{
		timer = 1;
		timerProcess = true;
		while(timer >= 0)
		{
			timer -=  Time.deltaTime;
			yield return null;
		}
		timerProcess = false;
	}
	IEnumerator ShowMessageP(string text, float time, float size, Color color)
	{
		RectTransform r = SetupFlareText(CreateNewFlareText(), text);
		rectList.Add(r);
		r.SetParent(flareGridPanel, false);
		r.GetComponent<uTools.uTweenScale>().to = Vector3.one * size;

		Text t = r.GetChild(1).GetComponent<Text>();
		t.color = color; 

		// The font size shrinks as the text gets longer. For example, 10 characters at size 0.7
		// gives 512/7*0.7 = 51.2, so 51, and the result is clamped to 40–90.
		t.fontSize = Mathf.Clamp((int)((512f)/(text.Length * 0.7f)*size), 40,90);

		yield return new WaitForSeconds(time);
		while(timer > 0)
		{
			yield return null;
		}
		StartCoroutine(ScrollUp(r));
	}
	public void PreCache(string text)
	{
		StartCoroutine(PreCacheP(text));
	}
	IEnumerator PreCacheP(string text)
	{
		RectTransform r = CreateNewFlareText();
		r.GetChild(1).GetComponent<Text>().color = Color.white; 
		SetupFlareText(r, text);
		yield return null;
		DestroyImmediate(r.gameObject);
	}
	IEnumerator ScrollUp(RectTransform r)
	{
		// The rect is reparented to the canvas, keeping its world position, and moved first so it
		// draws behind its siblings. It then moves 500 units up with an ease over 0.3 s.
		r.SetParent(canvas);
		r.SetAsFirstSibling();
		float time = 0.3f;
		float start = r.position.y;
		float end = r.position.y + 500f;
		float t =0;
		while(t < 1)
		{
			float pos = EasingFunction.EaseInOutBack(start, end, t);
			r.position = new Vector3(r.position.x, pos);
			yield return null;
			t += Time.deltaTime / time;
		}
		Destroy(r.gameObject);
	}
	public void Clear()
	{
		// Stopping coroutines first prevents any running ScrollUp or ShowMessageP from touching
		// the objects destroyed below.
		StopAllCoroutines();
		foreach(RectTransform r in rectList)
		{
			if(r != null)
				Destroy(r.gameObject);
		}
		rectList.Clear();
		messagesList.Clear();
		showMessages = timerProcess = false;
	}
}
