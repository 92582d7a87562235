/*
 * Scene controller for the soccer minigame, reachable through a static Instance set in Awake. It
 * forwards base-class hooks to its UI and view. Init clears both cloth flags and preloads the
 * view, and after loading the view starts behind the scene lock.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SoccerTrainingController : GamePageManager {
	public static SoccerTrainingController Instance ;

	public SoccerTrainingUi ui  ; 
	public SoccerTrainingView view ;
	private void Awake(){
		Instance = this ; 
	}
	protected override void Init() {
        GameManager.Instance.isUiChangeCloth  = false ;
        GameManager.Instance.isChangeCloth = false;
		view.PreLoad();
	}
	protected override void OnLoadingRemoved() {
        ModuleManager.Instance.EnterModule("dailycare1.0_minigame_soccergame", false);
		ShowSceneLock("SoccerTraining",()=>{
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

    void OnApplicationPause(bool pauseStatus)
    {
        // Only going into pause is handled here; resuming comes from the UI's play button, which
        // runs a countdown first.
        if (pauseStatus)
        {
            ui.PauseGame();
        }
    }

}
