/*
 * Drives the cabinet page: Awake publishes the instance statically, and Init clears the
 * change-cloth flags and preloads the view. Once loading is removed, it enters the locker module
 * before starting the view, and unlock events go to the UI first and then the view.
 */
using UnityEngine;

public class CabinetController : GamePageManager
{
    public static CabinetController Instance;
    public CabinetUi ui;
    public CabinetView view;

    void Awake(){
        Instance = this;
    }

    protected override void Init()
    {
        GameManager.Instance.isUiChangeCloth = false;
        GameManager.Instance.isChangeCloth = false;
        view.PreLoad();    
    }

    protected override void OnLoadingRemoved ()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_locker", false);
        view.StartUp();
    }

    protected override void OnUnlockContents ()
    {
        ui.UnlockContents();
        view.UnlockContents();
    }

    protected override void OnUnlockLevels ()
    {
        ui.UnlockLevels();
        view.UnlockLevels();
    }
}
