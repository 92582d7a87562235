/*
 * Controls the lunch minigame scene. Awake sets the static Instance, Init preloads the view, and
 * once loading ends it enters the module and starts the view through the scene lock. Unlock calls
 * are passed on to both ui and view.
 */
using MelrorixEnums;
using UnityEngine;

public class LunchTimeController : GamePageManager
{
	public static LunchTimeController Instance;

	public LunchTimeUi ui;

	public LunchTimeView view;

	private void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
		view.PreLoad();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_noncore_lunch");
		ShowSceneLock("LunchTime", delegate
		{
			view.StartUp();
		});
	}

	protected override void OnUnlockContents()
	{
		ui.UnlockContents();
		view.UnlockContents();
	}

	protected override void OnUnlockLevels()
	{
		ui.UnlockLevels();
		view.UnlockLevels();
	}
}
