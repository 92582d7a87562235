/*
 * Lazily created singleton holding cross-scene flags (click gating, cloth-change state) and one
 * kept boy object; ResetAll destroys that object and restores every flag to its default.
 */
using UnityEngine;

public class GameManager
{
    static GameManager s_instance;

    public static GameManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameManager();
            }
            return s_instance;
        }
    }

    public bool isUiChangeCloth;
    public bool isChangeCloth;
    public bool canClick = true;
    public GameObject savedBoy;

    public void ResetAll()
    {
        if (savedBoy)
        {
            Object.Destroy(savedBoy);
        }
        savedBoy = null;
        isUiChangeCloth = false;
        isChangeCloth = false;
        canClick = true;
    }
}
