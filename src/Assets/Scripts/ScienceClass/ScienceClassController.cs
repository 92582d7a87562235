/*
 * Runs the science class page by preloading its view on init, then after loading entering its
 * module and starting the view through the scene lock callback, and passing unlocks to both UI and
 * view.
 */
using UnityEngine;

public class ScienceClassController : GamePageManager
{
    public static ScienceClassController Instance;
    public ScienveClassUi ui;
    public ScienceClassView view;

    void Awake()
    {
        // Each instance that wakes overwrites this static reference.
        Instance = this;
    }
    protected override void Init()
    {
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_cleaning_science", false);
        ShowSceneLock("ScienceClass", () =>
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
