/*
 * Lazily created singleton that forwards Store purchases of the Contents and Levels products to
 * its two unlock events. It subscribes to Store.Bought when first accessed, so purchases before
 * that raise no event.
 */
using UnityEngine;

public class UnlockManager
{
    static UnlockManager s_instance;

    public static UnlockManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new UnlockManager();
            }
            return s_instance;
        }
    }

    public event System.Action onUnlockContents;
    public event System.Action onUnlockLevels;

    UnlockManager()
    {
        Store.Bought += OnBought;
    }

    void OnBought(string product)
    {
        if (product == Store.Contents && onUnlockContents != null)
        {
            onUnlockContents();
        }
        if (product == Store.Levels && onUnlockLevels != null)
        {
            onUnlockLevels();
        }
    }

    public bool GetSideIconUnlockStatusByUi(UIToolIconButton btn)
    {
        return Store.IsBought(Store.Levels);
    }

    /// <summary>
    /// Removes three map keys from PlayerPrefs and saves, so later reads get their defaults.
    /// </summary>
    public void ResetMapLevel()
    {
        PlayerPrefs.DeleteKey("DoneMap");
        PlayerPrefs.DeleteKey("GetMap");
        PlayerPrefs.DeleteKey("SelectMap");
        PlayerPrefs.Save();
    }
}
