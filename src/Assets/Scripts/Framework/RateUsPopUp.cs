/*
 * Rate-us pop-up: rating stores rateUsOk = 1 in PlayerPrefs and saves at once; closing only plays
 * the sound and destroys it.
 */
using UnityEngine;

public class RateUsPopUp : MonoBehaviour
{
    public void OnRateClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        PlayerPrefs.SetInt("rateUsOk", 1);
        PlayerPrefs.Save();
        Destroy(gameObject);
    }

    public void OnCloseClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Destroy(gameObject);
    }
}
