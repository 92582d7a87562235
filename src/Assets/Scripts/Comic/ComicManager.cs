/*
 * Comic page controller: Init disables and hides skipBtn and preloads the view; once the loading
 * screen goes, it enters the comic module and starts playback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ComicManager : GamePageManager {

	public ComicView view;

	public Button skipBtn;

	public float skipOutTime;

	protected override void Init ()
	{
		skipBtn.enabled = false;
		skipBtn.transform.localScale = Vector3.zero;
		view.PreLoad();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_core_story_comic");
		view.StartUp();
	}

}
