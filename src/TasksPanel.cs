/*
 * Drives a tasks pop-up. Loading and Toggle scale the panel to full size and fill three task rows
 * from TaskManager2's current list. A coroutine then slides the rows in one after another with
 * sounds and grows each row's earned stars. Off shrinks the panel, plays the row and star tweens
 * back, hides the buttons and star bar, and deactivates the object after a delay. When final is
 * set, Award fades the rows, moves earned stars into a level star bar (possibly raising the level
 * and running the fortune wheel), then refreshes the tasks and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class TasksPanel : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Awake; if several instances exist, the last one awakened is kept.
	/// </summary>
	public static TasksPanel _TP;

	/// <summary>
	/// Objects shown while the panel is open and hidden when it closes; EnableAmulet and
	/// DisableAmulet switch every entry together.
	/// </summary>
	public List<GameObject> toggleObjs = new List<GameObject>();

	public RectTransform tasksPanel;	
	/// <summary>
	/// Row tweens found in Start under the child "Panel"; the code indexes rows 0 to 2, so at least
	/// three are expected.
	/// </summary>
	uTweenPosition[] tasks;

	/// <summary>
	/// Set by Loading so the next ShowTasksP run stops after starting the star animations, with no
	/// buttons and no award; ShowTasksP clears it there.
	/// </summary>
	private bool loading = false;
	/// <summary>
	/// Set from outside before opening; it makes ShowTasksP hide the toggle objects, run Award and
	/// show buttons afterwards, and it is cleared once that sequence ends.
	/// </summary>
	public bool final = false;

	/// <summary>
	/// Mirrors the star bar state for ToggleStarsPanel; Off resets it to false because Off hides
	/// the bar.
	/// </summary>
	private bool starsPanelShowed = false;

	private void Awake()
	{
		_TP = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Zero scale marks the panel as closed; Toggle treats a localScale.x below 1 as closed.
		tasksPanel.localScale = Vector3.zero;
		tasks = tasksPanel.FindChild("Panel").GetComponentsInChildren<uTweenPosition>();

		SetupStarsPanel();

		DisableAmulet();
	}

	public void DisableAmulet()
	{
		foreach(var obj in toggleObjs)
		{
			obj.SetActive(false);
		}
	}

	public void EnableAmulet()
	{
		foreach(var obj in toggleObjs)
		{
			obj.SetActive(true);
		}
	}

	/// <summary>
	/// Закрываем меню
	/// </summary>
	public void Off()
	{
		tasksPanel.localScale = Vector3.zero;
		DisableAmulet();
		ShowTasks(false);
        HideStarsPanel();
		HideButtons();
		starsPanelShowed = false;
		// The one-second delay lets the reverse tweens play before the object is deactivated;
		// Loading and Toggle stop all coroutines first, so a pending deactivation cannot hide a
		// freshly opened panel.
		StartCoroutine(OffProcess());
	}

	//Конец закрытия меню
	IEnumerator OffProcess()
	{
		yield return new WaitForSeconds(1.0f);
		tasksPanel.gameObject.SetActive(false);
	}
	/// <summary>
	/// Показываем панель с результатом текущего забега
	/// </summary>
	public void Loading()
	{
		// Also stops any ShowTasksP, Award or OffProcess still running from an earlier open or
		// close.
		StopAllCoroutines();

		tasksPanel.gameObject.SetActive(true);
		UpdateHandle();
		tasksPanel.localScale = Vector3.one;
		EnableAmulet();

		loading = true;
		ShowTasks(true);
	}

	/// <summary>
	/// Включаем или выключаем меню
	/// </summary>
	public void Toggle()
	{
		StopAllCoroutines();

		if(tasksPanel.localScale.x < 1f)
		{
			tasksPanel.gameObject.SetActive(true);
			UpdateHandle();
			tasksPanel.localScale = Vector3.one;
			EnableAmulet();
			ShowTasks(true);
		}
		else
		{
			Off();			
		}
	}

	/// <summary>
	/// Показываем/спрятываем панель
	/// </summary>
	/// <param name="show">Если установлено true, то показываем панель, иначе скрываем панель</param>
	void ShowTasks(bool show = true)
	{
		if(!show)
		{
			// Each row tween is toggled here after having been played forward on open, so the rows
			// slide back out.
			foreach(var task in tasks)
			{
				task.Toggle();
			}
			
			ResetStars();
		}
		else
		{
			SetupAllTasks();
			StartCoroutine(ShowTasksP());			
		}
	}

	/// <summary>
	/// Процесс появления панели
	/// </summary>
	IEnumerator ShowTasksP()
	{
		if(final) DisableAmulet();

		// Waits of 0.1, 0.2 and 0.2 seconds stagger the three rows, followed by 0.3 seconds before
		// the closing sound.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.10f));
		tasks[0].Play();
		SoundList._SL.PlaySound(3);

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.20f));
		tasks[1].Play();
		SoundList._SL.PlaySound(3);

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.20f));
		tasks[2].Play();
		SoundList._SL.PlaySound(3);
		
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.30f));
		SoundList._SL.PlaySound(5);
		
		// Buttons appear here only for an ordinary open; a final run shows them after Award, and a
		// loading run shows none.
		if(!final && !loading) ShowButtons();

		// The three rows' star coroutines run side by side and are not awaited.
		for(int i = 0; i < 3; i++)
		{
			StartCoroutine(ShowTasksStars(i));
		}

		// The loading path ends here, leaving final and the toggle objects as they are.
		if(loading)
		{
			loading = false; yield break;
		}

		if(final)
		{
			yield return StartCoroutine(Award());
			ShowButtons();
		}

		EnableAmulet();
		final = false;
	}

	/// <summary>
	/// Процесс награждения после прохождения заданий
	/// </summary>
	IEnumerator Award()
	{
		// stars gathers, in task order, the first t.stars star tweens of each completed row;
		// completeList gathers one CanvasGroup per row (the inner "Panel" of a completed row, the
		// row itself otherwise) for the fade below.
		List<uTweenScale> stars = new List<uTweenScale>();
		List<CanvasGroup> completeList = new List<CanvasGroup>();
		
		int c = 0;
		// c pairs each task with the row at the same index, so the list must not be longer than
		// tasks.
		foreach(var t in TaskManager2._TM2.currentTaskList)
		{
			if(t.complete)
			{
				completeList.Add( tasks[c].transform.FindChild("Panel").GetComponent<CanvasGroup>() );

				uTweenScale[] ss = tasks[c].GetComponentsInChildren<uTweenScale>(); 
				for(int i = 0; i < t.stars;i++)
				{
					stars.Add(ss[i]);
				}
			}
			else
			{
				completeList.Add( tasks[c].GetComponent<CanvasGroup>() );
			}
			c++;
		}
		// With no earned stars there is no award, and ShowTasksP goes on to show the buttons.
		if(stars.Count == 0) yield break;			

		tasksPanel.FindChild("StoreButton").gameObject.SetActive(false);

		SoundList._SL.PlaySound(2);
		GameManager._GM.ResetSessionCounters();

		yield return new WaitForSeconds(1f);
		float time = 0.5f;

		// t climbs by deltaTime/0.5 per frame and stops past 1.1, so the groups fade from alpha 1
		// over about 0.55 seconds of game time.
		for(float t = 0f; t <= 1.1f; t +=  Time.deltaTime / time)
		{
			foreach(var cg in completeList)
			{
				cg.alpha = 1f - t;			
			}	
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
		RunnerMenu._RM.ToggleStarsPanel();
		yield return new WaitForSeconds(0.5f);

		int newS = 0; bool newLev = false;
		foreach(var t in TaskManager2._TM2.currentTaskList)
		{
			if(t.complete)
			{
				newS += t.stars;
			}
		}

		// p is the number of stars still missing after this award. Example: starsToNext 10,
		// currentStars 7, newS 5 gives p = -2, so newLev is true and newS becomes 3, the stars
		// that fill the current bar.
		int p = LevelManager._LM.charLevel.starsToNext - (LevelManager._LM.charLevel.currentStars + newS);
		if(p <= 0) 
		{ 
			newLev = true;
			newS += p;
			p *= -1;
		}

		RectTransform[] panelStars = GetStarsFromPanel();

		// Each step shrinks the last remaining row star, grows the bar star at index currentStars,
		// increments currentStars and refreshes the text; the loop breaks when newS reaches zero,
		// so on a level up the extra stars stay in the list.
		for(int i = stars.Count - 1; i >= 0; i--)
		{
			stars[i].Play(PlayDirection.Reverse);
			// Removes the tail, which is stars[i] itself because i counts down from the end.
			stars.RemoveAt(stars.Count - 1);
			yield return new WaitForSeconds(0.3f);
			panelStars[LevelManager._LM.charLevel.currentStars].GetChild(0).GetComponent<uTweenScale>().Play();
			LevelManager._LM.charLevel.currentStars++;
			UpdateHandle();
			yield return new WaitForSeconds(0.3f);
			
			newS--;
			if(newS == 0) break;
		}

		// Level up: count the stat (and send it to PlayFab when the player is initialised), hide
		// the bar, raise the level, rebuild the bar for the new star count, then run the fortune
		// wheel until wheelProcess clears.
		if(newLev)
		{
			yield return new WaitForSeconds(0.5f);

			StatsManager._ST.IncStat(StatsNames.TOTAL_LEVEL_UP);
			if(GameMem._GM.playerInit == ServisStatus.INIT) { PlayfabCloud._PC.UpdateStatistics("Level",StatsManager._ST.GetStats(StatsNames.TOTAL_LEVEL_UP)); }

			RunnerMenu._RM.ToggleStarsPanel();
			
			LevelManager._LM.SetNewLevel(LevelManager._LM.charLevel.levelCount + 1);

			Debug.Log("New Level!");
			yield return new WaitForSeconds(1f);

			SetupStarsPanel();
			// Destroy takes effect at the end of the frame, so waiting here keeps the old star
			// objects out of the next GetStarsFromPanel call.
			yield return null;

			Fortune._F.Init();
			while(Fortune._F.wheelProcess)
			{
				yield return null;				
			}

			// Read again because the previous RectTransforms belonged to the destroyed bar.
			panelStars = GetStarsFromPanel();
			RunnerMenu._RM.ToggleStarsPanel();
		}

		TaskManager2._TM2.SetNewTask();

		// Moves any leftover stars into the new bar; newS is already zero from the earlier break,
		// so here it goes negative and the loop runs until the list is empty.
		for(int i = stars.Count - 1; i >= 0; i--)
		{
			stars[i].Play(PlayDirection.Reverse);
			stars.RemoveAt(stars.Count - 1);
			yield return new WaitForSeconds(0.3f);
			panelStars[LevelManager._LM.charLevel.currentStars].GetChild(0).GetComponent<uTweenScale>().Play();
			LevelManager._LM.charLevel.currentStars++;
			UpdateHandle();
			yield return new WaitForSeconds(0.3f);
			
			newS--;
			if(newS == 0) break;
		}

		// Rows slide out, receive the new task texts with reset stars, and are shown again by
		// ShowTasks with final cleared, so the ordinary ending runs.
		foreach(var t in tasks)
		{
			t.Play(PlayDirection.Reverse);			
		}

		TaskManager2._TM2.SetNewTask();
		SetupAllTasks();

		yield return new WaitForSeconds(1f);

		foreach(var cg in completeList)
		{
			cg.alpha = 1f;		
		}

		RunnerMenu._RM.ToggleStarsPanel();
		yield return new WaitForSeconds(1f);
		final = false;
		ShowTasks(true);

		tasksPanel.FindChild("StoreButton").gameObject.SetActive(true);

		LoadSave._LS.SavePlayer(string.Empty);
	}

	enum PauseButtons
	{
		HOME,
		RESTART,
		RESUME,

		MAP
	}
	
	void ShowButtons()
	{		
		// A one-element array holds HOME, the enum's default value, so the main menu, unknown
		// menus and a missing GameManager get only the home button.
		PauseButtons[] bttns = new PauseButtons[1];

		if(GameManager._GM != null)
		{
			switch(GameManager._GM.gameMenu)
			{
				case GameManager.GameMenu.Game:
					bttns = new PauseButtons[]{PauseButtons.HOME, PauseButtons.RESTART, PauseButtons.RESUME};
				break;

				case GameManager.GameMenu.Kangoball:
					bttns = new PauseButtons[]{PauseButtons.HOME, PauseButtons.RESUME};
				break;

				case GameManager.GameMenu.MainMenu:
					bttns = new PauseButtons[1];
				break;

				case GameManager.GameMenu.Results:
					bttns = new PauseButtons[]{PauseButtons.MAP, PauseButtons.HOME, PauseButtons.RESTART};
				break;

				default:
					bttns = new PauseButtons[1];
				break;
			}
		}

		tasksPanel.FindChild("ButtonsPanel").GetComponent<uTweenPosition>().Play();

		Transform bPanel = tasksPanel.FindChild("ButtonsPanel").transform;
		//отключаем все кнопки
		for(int c = 0; c < bPanel.childCount; c++)
		{
			bPanel.GetChild(c).gameObject.SetActive(false);
		}
		
		//после - включаем активные кнопки
		foreach(var b in bttns)
		{
			if(b == PauseButtons.MAP)
			{
				tasksPanel.FindChild("ButtonsPanel").FindChild("ButtonMap").gameObject.SetActive(true);
				// The map notice is shown whenever IsAvaibleCells returns zero or more.
				bool actualCells = (WorldManager._WM.IsAvaibleCells() >= 0);

				tasksPanel.FindChild("ButtonsPanel").FindChild("ButtonMap").FindChild("Notice").gameObject.SetActive(actualCells);
			}

			if(b == PauseButtons.HOME) 
			{
				tasksPanel.FindChild("ButtonsPanel").FindChild("ButtonHome").gameObject.SetActive(true);
			}

			if(b == PauseButtons.RESTART) 
			{
				Transform restartButton = tasksPanel.FindChild("ButtonsPanel").FindChild("ButtonRestart").GetComponent<Transform>();
				restartButton.gameObject.SetActive(true);

				// Passes the restart button's energy label to EnergyManager2.AddUpdateText each
				// time the buttons are shown.
				EnergyManager2._EM2.AddUpdateText(restartButton.FindChild("Energy").GetChild(0).GetComponent<Text>());
			}

			if(b == PauseButtons.RESUME) 
			{
				tasksPanel.FindChild("ButtonsPanel").FindChild("ButtonPlay").gameObject.SetActive(true);
			}
		}
	}

	void HideButtons()
	{		
		tasksPanel.FindChild("ButtonsPanel").GetComponent<uTweenPosition>().Play(PlayDirection.Reverse);
	}

	/// <summary>
	/// Установка условий для выполнения процесса
	/// </summary>
	void SetupAllTasks()
	{
		for(int i = 0; i < 3; i++)
		{
			SetupTaskPanelText(i);
		}

		ResetStars();
	}

	/// <summary>
	/// Сброс всех звезд
	/// </summary>
	void ResetStars()
	{
		for(int i = 0; i < 3; i++)
		{
			SetupStars(i);			
		}
	}

	/// <summary>
	/// Сброс звезд для конкретной панели
	/// </summary>
	/// <param name="id">ID звезд</param>
	void SetupStars(int id)
	{
		// Expects at least three uTweenScale components under each row, taken in hierarchy order.
		uTweenScale[] stars = tasks[id].GetComponentsInChildren<uTweenScale>();

		for(int i = 0; i < 3; i++)
		{
			stars[i].Play(PlayDirection.Reverse);
		}
	}

	void SetupTaskPanelText(int id)
	{
		Task2 t = TaskManager2._TM2.currentTaskList[id]; 
		Text text = tasks[id].transform.FindChild("Panel").FindChild("TaskSign").FindChild("Text").GetComponent<Text>();

		bool first = true;
		// The description's second argument is false only for a single-session task when no
		// GameManager exists.
		if(t.oneSession && GameManager._GM == null) first = false;

		text.text = TaskManager2._TM2.GetFullDescription(t, first);
		
	}

	IEnumerator ShowTasksStars(int ID)
	{
		uTweenScale[] stars = tasks[ID].GetComponentsInChildren<uTweenScale>();
		// Every slot waits 0.1 seconds, even an unfilled one, so each row finishes in about 0.3
		// seconds.
		for(int i = 0; i < 3; i++)
		{
			if(i < TaskManager2._TM2.currentTaskList[ID].stars)
			{
				stars[i].Play(PlayDirection.Forward);		
			}
			
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
		}
	}



	/// <summary>
	/// Показать/спрятать панель с классом и звездами для левелов
	/// </summary>
	public void ToggleStarsPanel()
	{
		starsPanelShowed = !starsPanelShowed;

		if(starsPanelShowed)
		{
			ShowStarsPanel();
		}
		else
		{
			HideStarsPanel();
		}
	}
	
	/// <summary>
	/// Показать панельку
	/// </summary>
	public void ShowStarsPanel()
	{
		tasksPanel.FindChild("StarsPanel").GetComponent<uTweenPosition>().Play(PlayDirection.Forward);
	}

	/// <summary>
	/// Спрятать панельку
	/// </summary>
	public void HideStarsPanel()
	{
		tasksPanel.FindChild("StarsPanel").GetComponent<uTweenPosition>().Play(PlayDirection.Reverse);
	}

	/// <summary>
	/// Создание тех полей, которые должны будут помещаться
	/// </summary>
	void SetupStarsPanel()
    {
		RectTransform panel = tasksPanel.FindChild("StarsPanel").FindChild("StarsPanel").FindChild("Panel").GetComponent<RectTransform>();      

        UpdateHandle();

        // Children are removed from the end backwards; they are only gone at the end of the frame,
        // which is why Award waits a frame before reading the bar again.
        for(int i = panel.childCount - 1; i >= 0; i--)
        {
            Destroy(panel.GetChild(i).gameObject);           
        }


        // One empty-star prefab per star needed for the next level; stars below currentStars get
        // their inner star grown at once.
        int starCount = LevelManager._LM.charLevel.starsToNext;

        GameObject es = (GameObject)Resources.Load("GUI/StarEmpty");

        for(int i = 0; i < starCount; i++)
        {
            GameObject E = Instantiate(es);

            RectTransform E_RT = E.GetComponent<RectTransform>(); 

            E_RT.SetParent(panel, false);

            if(i < LevelManager._LM.charLevel.currentStars)
            {
                E_RT.GetChild(0).GetComponent<uTweenScale>().Play();
            }
		}

		SetupStarsGrid();
		
		Resources.UnloadUnusedAssets();
    }

	public void UpdateHandle()
	{
		RectTransform panel = tasksPanel.FindChild("StarsPanel").FindChild("StarsPanel").FindChild("Panel").GetComponent<RectTransform>();  
		tasksPanel.FindChild("StarsPanel").FindChild("Handler").FindChild("StatsPanel").FindChild("CoinsText").GetComponent<Text>().text = StatsManager._ST.GetStats(StatsNames.MAIN_COINS).ToString();
		tasksPanel.FindChild("StarsPanel").FindChild("Handler").FindChild("StatsPanel").FindChild("GemsText").GetComponent<Text>().text = StatsManager._ST.GetStats(StatsNames.MAIN_GEMS).ToString();
		tasksPanel.FindChild("StarsPanel").FindChild("Handler").FindChild("StatsPanel").FindChild("StarsText").GetComponent<Text>().text = LevelManager._LM.charLevel.levelCount + " (" + LevelManager._LM.charLevel.currentStars + "/" + LevelManager._LM.charLevel.starsToNext + ")";			
	}

    RectTransform[] GetStarsFromPanel()
    {
        RectTransform panel = tasksPanel.FindChild("StarsPanel").FindChild("StarsPanel").FindChild("Panel").GetComponent<RectTransform>();
		int c = panel.childCount;
        RectTransform[] ret = new RectTransform[c];

        for(int i = 0; i < c; i++)
        {
            ret[i] = panel.GetChild(i).GetComponent<RectTransform>();
        }

        return ret;
    }

    void SetupStarsGrid()
    {
        GridLayoutGroup grid = tasksPanel.FindChild("StarsPanel").FindChild("StarsPanel").FindChild("Panel").GetComponent<GridLayoutGroup>();   

		int count = LevelManager._LM.charLevel.starsToNext;
		Vector2 size = grid.GetComponent<RectTransform>().rect.size;

		bool countEven = (count % 2 == 0) ? true : false;
		Vector2 oldCellSize = grid.cellSize;

        float onePossibleSize = count * (oldCellSize.x + grid.spacing.x);
		
		Vector2 newSize = GetNewStarSize(size, count, grid.spacing, grid);
		// Cells are square with the chosen size, and the per-row count goes into constraintCount.
		grid.cellSize = new Vector2(newSize.x, newSize.x);
		grid.constraintCount = (int)newSize.y;
    }

	/// <summary>
	/// A row of n stars needs n*(size+spacing.x)+2*spacing.x, which must stay under the panel
	/// width. Example: 10 stars, spacing 5, width 700: at 80 that is 860, and at about 63.9 it is
	/// 699, giving (63.9, 10). The search tries one row down to 40, then two rows down to 20, then
	/// three rows from 50 down to 20, and returns (0, 0) when nothing fits.
	/// </summary>
	Vector2 GetNewStarSize(Vector2 size, int stars, Vector2 spacing, GridLayoutGroup grid)
	{
		Vector2 result = Vector2.zero;
		bool found = false;

		bool countEven = (stars % 2 == 0) ? true : false;

		float startSize = 80f;
		float endSize = 40f;

		float newSize = startSize;

		float oneRow = stars * (newSize + spacing.x) + spacing.x * 2f;
		if(oneRow < size.x) return new Vector2(newSize, stars);

		while(newSize > endSize)
		{
			newSize -= 0.1f;
			oneRow = stars * (newSize + spacing.x) + spacing.x * 2f;
			if(oneRow < size.x) return new Vector2(newSize, stars);		
		}

		Debug.Log("NO 1 ROW!");
		endSize = 20f;

		while(newSize > endSize)
		{
			newSize -= 0.1f;
			// (stars + 1) / 2 is half the count rounded up, for example 7 stars give 4 per row.
			oneRow = ((stars + 1)/2) * (newSize + spacing.x) + spacing.x * 2f;
			if(oneRow < size.x) return new Vector2(newSize, (stars + 1)/2);		
		}	

		Debug.Log("NO 2 ROW!");
		newSize = 50f;

		while(newSize > endSize)
		{
			newSize -= 0.1f;
			oneRow =  ((stars + 2)/3) * (newSize + spacing.x) + spacing.x * 2f;
			if(oneRow < size.x) return new Vector2(newSize, (stars + 2)/3);		
		}	

		return result;
	}
}
