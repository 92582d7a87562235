/*
 * Drives the home screen's side buttons: Start records each button's laid-out anchored position
 * and moves the buttons out of place, and ShowOtherButtons later slides them back. It also binds
 * the sound toggle to a stored mute flag, and opens the shop popup, the privacy page and the
 * rate-us popup.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class HomeUI : MonoBehaviour {

    public RectTransform btnShop;
    public RectTransform btnSound;
    public RectTransform btnPrivacy;
    public RectTransform btnRateus;

    Vector2 m_shopPos;
    Vector2 m_soundPos;
    Vector2 m_privacyPos;
    Vector2 m_rateUsPos;

    void Start()
    {
        
        m_shopPos = btnShop.anchoredPosition;
        m_soundPos = btnSound.anchoredPosition;
        m_privacyPos = btnPrivacy.anchoredPosition;
        m_rateUsPos = btnRateus.anchoredPosition;
        // Sound and privacy move 200 units up, shop 200 left, and rate-us is put on the shop's
        // shifted position, so all four start away from their places.
        btnSound.anchoredPosition += Vector2.up * 200;
        btnPrivacy.anchoredPosition += Vector2.up * 200;

        btnShop.anchoredPosition += Vector2.left * 200;
        btnRateus.anchoredPosition = btnShop.anchoredPosition;

        // The stored audio value is 1 for sound on and 0 for muted, defaulting to 1; the toggle is
        // on when muted.
        int audioFlag = PlayerPrefs.GetInt("audio", 1);
        btnSound.GetComponent<Toggle>().isOn = (audioFlag == 0) ? true : false;
        btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);

        
    }

    public void ShowOtherButtons()
    {
        btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f);
        btnSound.DOAnchorPos(m_soundPos, 0.5f);
        // Shop and rate-us use OutBack, which overshoots slightly before settling; all four moves
        // take 0.5 s.
        btnShop.DOAnchorPos(m_shopPos, 0.5f).SetEase(Ease.OutBack);
        btnRateus.DOAnchorPos(m_rateUsPos, 0.5f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("Tools/fly");
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The popup is parented to the object tagged Canvas, then its scale and local position are
        // reset, since SetParent keeps world placement by default.
        Transform iapPopUp = Instantiate(Resources.Load<Transform>("IapPopUp"));
        iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUp.localScale = Vector3.one;
        iapPopUp.localPosition = Vector3.zero;
    }


    void OnAudioChange(bool isMuted)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.GetComponent<Toggle>().isOn = isMuted;
        // Muting saves 0 and sets the global AudioListener volume to 0; unmuting saves 1 and
        // restores full volume; Save writes the prefs at once.
        PlayerPrefs.SetInt("audio", (isMuted == true) ? 0 : 1);
        AudioListener.volume = (isMuted == true) ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void ShowPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL("http://www.privacy-site.example/privacy/");
    }

    public void ShowRateus()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RateUsPopUp rateUsPopUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        rateUsPopUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        rateUsPopUp.transform.localScale = Vector3.one;
        rateUsPopUp.transform.localPosition = Vector3.zero;
    }

}
