/*
 * Connects the class minigame page to the shared page lifecycle: Init preloads the view, and once
 * loading is removed it enters the module and starts the view from the scene-lock callback.
 */
using UnityEngine;

public class ClassTimeController : GamePageManager
{
    public static ClassTimeController Instance;
    public ClassTimeUi ui = null;
    public ClassTimeView view = null;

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
        ModuleManager.Instance.EnterModule("dailycare1.0_minigame_class", false);
        ShowSceneLock("ClassTime", () =>
        {
            view.StartUp();
        });
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
    }

    /// <summary>
    /// Only the pause edge is handled here; resuming waits for the player to press the resume
    /// button.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ui.PauseGame();
        }
    }
}
