/*
 * Home scene page: Awake publishes itself as Instance, Init preloads the view, and the view starts
 * once the loading screen is gone.
 */
using UnityEngine;

public class HomeController : GamePageManager
{
    public static HomeController Instance;

    public HomeView view;
    public HomeUI uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        view.StartUp();
    }
}
