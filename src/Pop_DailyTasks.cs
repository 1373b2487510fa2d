/*
 * Shows one tab of daily or weekly tasks, compares each against a progress counter array in
 * GameVars.bingo, and lets the player claim every finished task at once. The counter at index i
 * pairs with the task definition at index i from the task controller, and a counter of -1 marks a
 * task already claimed. Claim scans both tabs and hands the rewards to a reward overlay. It then
 * marks the counters, saves and rebuilds the list. Refresh always rebuilds the rows before setting
 * button states, and Update polls for a reset and redraws the countdown each frame.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

public class Pop_DailyTasks : UI_Screen_Base {
	 [SerializeField]
	 [Group("ProgressLinks")]
	 private Pop_RewardOverlay  rewardOverlayPrefab ;
         [SerializeField]
         [Group("ProgressLinks")]
	 private Canvas  canvas ;

	 [SerializeField] private	Pop_UI_DailyTaskItem  itemPrefab ;
	 [SerializeField] private	GameObject  taskListHolderGO ;
	 [SerializeField] private	Pop_TaskController  taskController ;
	 [SerializeField] private	TMPro.TextMeshProUGUI  textTimeRemaining ;
	 [SerializeField] private	Button  buttonDaily ;
	 [SerializeField] private	Button  buttonWeekly ;
	 [SerializeField] private	Button  buttonClaim ;

	 /// <summary>
	 /// Filled by Claim and reset on each call; entry k here lines up with entry k in the three
	 /// lists below.
	 /// </summary>
	 private    List<RewardItem>	 rewards = new List<RewardItem>();
	 private    List<Pop_UI_DailyTaskItem>  taskItems ;
	 /// <summary>
	 /// Selected tab: 0 picks the daily counters and task list, any other value the weekly ones.
	 /// </summary>
	 private    int  tasksIndex ;
          
	 /// <summary>
	 /// Parallel to rewards: for each claimed reward, the task's index within its list, the tab it
	 /// came from and its display title.
	 /// </summary>
	 private List<int>  taskIndices = new List<int>();
	 private List<int>  taskTypes = new List<int>();
	 private List<string> taskTitles = new List<string>();

	public override void InitScreen() {
		InitScreenBase();
		tasksIndex = 0;
		UIHelper.AddButton( buttonDaily, DailyPressed );
		UIHelper.AddButton( buttonWeekly, WeeklyPressed );
		UIHelper.AddButton( buttonClaim, ClaimPressed );

		InitTasks();
		Refresh();
		AutoPlayer.ScreenHasLoaded( this );

		TNAnalytics.LogScreen( name );

	}

	public	void  ClaimPressed(GameObject go ) {
		Claim();
	}
	private void  DailyPressed(GameObject go ) {

		tasksIndex = 0;
		Refresh();

	}
	private void  WeeklyPressed(GameObject go ) {
		tasksIndex = 1;
		Refresh();
	}

	/// <summary>
	/// Only 0 maps to daily; 1 or any other value maps to weekly, matching GetTasks so the counters
	/// and definitions come from the same tab.
	/// </summary>
	int[]    GetTaskLevels( int type ) {
		int[] levels;
		if (type == 0) {
			levels = GameVars.bingo.dailyTaskLevels;
		} else {
			levels = GameVars.bingo.weeklyTaskLevels;
		}
		return levels;
	}

	List<Pop_TaskDef>  GetTasks( int type ) {
		List<Pop_TaskDef>  taskList;
		if (type == 0) {
			taskList = taskController.dailyTasks;
		} else {
			taskList = taskController.weeklyTasks;
		}
		return taskList;
	}

	/// <summary>
	/// Claims across both tabs, not just the visible one. Example: daily counters [3, 5] against
	/// task values [3, 10] collect only task 0's reward, and counter 0 later becomes -1.
	/// </summary>
	void    Claim() {
		rewards = new List<RewardItem>();

		taskIndices = new List<int>();
		taskTypes = new List<int>();
		taskTitles = new List<string>();
		for (int type = 0; type < 2; type++) {
			int[] levels = GetTaskLevels (type);
			List<Pop_TaskDef>    taskList = GetTasks( type );


			for (int i = 0; i < taskList.Count; i++) {
				Pop_TaskDef taskDef = taskList [i];

				// Counters and tasks are read by the same index, so the counter array needs at
				// least as many entries as the task list.
				if (levels [i] >= taskList [i].value) {
					Debug.Log ("Task Complete " + taskDef.ToString ());
					rewards.Add(taskDef.reward  );
					
					taskIndices.Add (i);
					taskTypes.Add (type);
					taskTitles.Add( taskDef.GetDisplayString() );

				}
			}
		}


		// With nothing finished, nothing is shown, saved or refreshed.
		if (rewards.Count != 0) {
			 
			List<RewardItem> newRewards = new List<RewardItem>();
			List<string>  newTitles = new List<string> ();

			for (int i = 0; i < rewards.Count; i++) {
				RewardItem reward = rewards [i];
				newRewards.Add ( reward);
				newTitles .Add (taskTitles[i] );

				int[]  levels = GetTaskLevels( taskTypes[i] );
				// Writing -1 into the live counter array marks the task claimed; InitTasks then
				// draws it as complete and DoAdd stops advancing it.
				levels [ taskIndices [i]] = -1;
			}



			// The overlay is spawned under the canvas and gets titles and rewards in matching
			// order.
			Pop_RewardOverlay  overlay = Instantiate (rewardOverlayPrefab);
			overlay.InitFromButton ( canvas.transform, newTitles, newRewards );

			SaveData.SaveAll ();
			Refresh ();

		}


	}

	/// <summary>
	/// Rebuilds the rows, enables Claim only when the child availability marker reports something
	/// available, and leaves just the other tab's button clickable.
	/// </summary>
	void   Refresh() {
		InitTasks ();

		buttonClaim.interactable = false;
		var availableDisplay = buttonClaim.GetComponentInChildren<Pop_UIItemAvailable> ();
		if (availableDisplay.IsAvailable()) {
			buttonClaim.interactable = true;
		}

		buttonDaily.interactable = false;
		buttonWeekly.interactable = false;
		if (tasksIndex == 0) {
			buttonWeekly.interactable = true;
		} 
		if (tasksIndex == 1) {
			buttonDaily.interactable = true;
		}



	}


	 /// <summary>
	 /// Destroys every existing row under the holder before creating one per task of the current
	 /// tab, so repeated calls do not stack rows.
	 /// </summary>
	 void    InitTasks() {
		 Pop_UI_DailyTaskItem[]  items = taskListHolderGO.GetComponentsInChildren<Pop_UI_DailyTaskItem> ();

		 foreach (var item in items ){
			 Destroy (item.gameObject );
		 }

		taskItems = new List<Pop_UI_DailyTaskItem>();

		int[] levels = GetTaskLevels (tasksIndex);
		List<Pop_TaskDef>    taskList = GetTasks (tasksIndex);

		for (int i = 0; i < taskList.Count; i++) {
			Pop_UI_DailyTaskItem  newItem = Instantiate (itemPrefab);
			taskItems .Add (newItem);

			newItem.transform.SetParent (taskListHolderGO.transform);
			// Scale is reset after parenting so each row keeps unit scale under the holder.
			newItem.transform.localScale = new Vector3 (1, 1, 1);

			Pop_TaskDef  taskDef  = taskList[i]; 

			int  currentValue = levels[ i];
			int  taskValue = taskDef.value;
		
			bool   taskCompleted ;

			// A claimed task shows as full. Example: task value 10 with counter -1 reads "10 / 10"
			// with the completed flag set.
			if (currentValue == -1) {
				currentValue = taskValue;
				taskCompleted = true;
			} else {
				taskCompleted = false;
			}

			newItem.fillbarText.text = currentValue.ToString () + " / " + taskValue.ToString ();
			newItem.fillBarImage.fillAmount = TNUtils.ScaleTo (0, 1, 0, taskValue, currentValue);
			newItem.taskText.text = taskDef.GetDisplayString ();
			newItem.SetImageSprite( (int) taskDef.reward.rewardType);
			newItem.SetCompleted( taskCompleted );
			newItem.numGemsText.text = taskDef.reward.rewardValue.ToString ();
		}
	}
	
	/// <summary>
	/// Advances each unclaimed counter in both tabs by one, then saves and redraws; claimed (-1)
	/// counters stay as they are.
	/// </summary>
	private void DoAdd() {
		for (int i = 0; i < GameVars.bingo.dailyTaskLevels.Length; i++) {
			if (GameVars.bingo.dailyTaskLevels [i] != -1) {
				GameVars.bingo.dailyTaskLevels [i]++;
			}
		}

		for (int i = 0; i < GameVars.bingo.weeklyTaskLevels.Length; i++ ){
			if ( GameVars.bingo.weeklyTaskLevels[i] != -1) {
				GameVars.bingo.weeklyTaskLevels [i]++;
			}
		}

		SaveData.SaveAll ();
		Refresh ();
	}


	void   Update() {

			// When the controller reports a reset, the new counters are saved and the rows
			// redrawn.
			if (taskController.TestForReset ()) {
				SaveData.SaveAll ();
				Refresh ();
			}
			if (tasksIndex == 0) {
				TimeSpan  timeRemaining =GameVars.bingo.GetTimeUntilDailyTaskFinishes();
				var timeString = timeRemaining.Hours.ToString("#00") + ":" +
					timeRemaining.Minutes.ToString("#00") + ":" +
					timeRemaining.Seconds.ToString("#00");
				textTimeRemaining.text = "Time Remaining : " + timeString;
			} else  {
			
				TimeSpan  timeRemaining= GameVars.bingo.GetTimeUntilWeeklyTaskFinishes();
				// The weekly timer adds a days field: 1 day 3 h 5 min 9 s reads "1:03:05:09",
				// since "#00" pads to two digits and "#0" keeps at least one.
				var timeString = timeRemaining.Days.ToString("#0") + ":" +
					timeRemaining.Hours.ToString("#00") + ":" +
					timeRemaining.Minutes.ToString("#00") + ":" +
					timeRemaining.Seconds.ToString("#00");
				textTimeRemaining.text = "Time Remaining : " + timeString;

			}

	}
	
	
}
