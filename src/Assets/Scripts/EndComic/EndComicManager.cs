/*
 * Prepares the ending comic page. Setup disables the skip button, shrinks it to zero scale and
 * preloads the panels; playback starts once loading is removed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class EndComicManager : GamePageManager {
	public EndComicView view;
	public Button skipBtn;
	public float skipOutTime = 0;

	protected override void Init()
	{
		skipBtn.enabled = false;
		skipBtn.transform.localScale = Vector3.zero;

		view.PreLoad();
	}


	protected override void OnLoadingRemoved(){

		ModuleManager.Instance.EnterModule("dailycare1.0_core_story_comic", false);
		view.StartUp();

	}




}
