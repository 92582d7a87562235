/*
 * Map page controller: preloads the view in Init, then once the loading screen goes, enters the
 * map module and starts the view; both unlock hooks do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class MapController : GamePageManager {

	[Space]
	public MapView view;
    public MapUi ui;

	protected override void Init ()
	{
        view.PreLoad();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_map");
		view.StartUp();
	}

	protected override void OnUnlockContents ()
	{

	}

    protected override void OnUnlockLevels()
    {
        
    }
}
