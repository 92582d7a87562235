/*
 * Base for scene page controllers that fixes the start-up order: subscribe to unlock events, run
 * Init, replay unlocks already bought, then wait for any loading screen to leave before
 * OnLoadingRemoved. Subclasses override only the hooks they need.
 */
using UnityEngine;

public abstract class GamePageManager : MonoBehaviour
{
    void Start()
    {
        UnlockManager.instance.onUnlockContents += OnUnlockContents;
        UnlockManager.instance.onUnlockLevels += OnUnlockLevels;
        Init();
        if (Store.IsBought(Store.Contents))
        {
            OnUnlockContents();
        }
        if (Store.IsBought(Store.Levels))
        {
            OnUnlockLevels();
        }
        if (Loading.current != null)
        {
            Loading.current.PlayOut(OnLoadingRemoved);
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    /// <summary>
    /// Unsubscribes so the long-lived UnlockManager does not call into a destroyed page.
    /// </summary>
    void OnDestroy()
    {
        UnlockManager.instance.onUnlockContents -= OnUnlockContents;
        UnlockManager.instance.onUnlockLevels -= OnUnlockLevels;
    }

    protected virtual void Init() { }

    protected virtual void OnLoadingRemoved() { }

    protected virtual void OnUnlockContents() { }

    protected virtual void OnUnlockLevels() { }

    protected void ShowSceneLock(string sceneName, System.Action onUnlocked)
    {
        if (onUnlocked != null)
        {
            onUnlocked();
        }
    }
}
