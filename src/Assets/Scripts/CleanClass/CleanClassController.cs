/*
 * Connects the cleaning-classroom scene to its page manager. Awake stores the object in the static
 * Instance, which other scripts use to reach its ui and view. The page-manager hooks preload the
 * view and pass unlock requests to both layers. After loading, the hooks enter the module and
 * start the view once the scene lock finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打扫教室的游戏总控制类。
/// </summary>
public class CleanClassController : GamePageManager
{
    #region 字段

    public static CleanClassController Instance;
    /// <summary>
    /// 打扫教室UI层的控制类。
    /// </summary>
    public CleanClassUi ui;
    /// <summary>
    /// 打扫教室游戏过程中的表现层。
    /// </summary>
    public CleanClassView view;

    #endregion

    #region Unity回调

    void Awake()
    {
        Instance = this;
    }

    #endregion

    #region GamePageManager回调

    protected override void Init()
    {
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_cleaning_classroom", false);
        // The skip button and view.StartUp wait for ShowSceneLock's callback, so nothing starts
        // before the lock display completes.
        ShowSceneLock("CleanClass", () =>
            {
                ui.showBtn.SetActive(true);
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

    #endregion
}
