/*
 * Runs a collapsible button menu on the map screen. Start records where each button was placed in
 * the scene, then stacks them on the menu button and turns off their Button components.
 * OnMenuClick switches between ShowBtn and HideBtn. These stop any running tweens and slide the
 * buttons out to their saved spots or back onto the menu button. A Button is turned back on only
 * when its own show tween finishes. MusicShow reads the "audio" preference to pick which music
 * button is active, and the shop, rate, home and reset handlers open popups placed under the
 * object tagged "Canvas".
 */
using UnityEngine;
using DG.Tweening;

public class MapUi : MonoBehaviour 
{
	public RectTransform btnShop;
	public RectTransform btnMusic;
	public RectTransform btnRateus;
	public RectTransform btnMenu;
	public RectTransform btnHome;
	public RectTransform btnMusicOff;
	public RectTransform btnReset;
	public RectTransform btnMoreGame;

	/// <summary>
	/// Anchored positions as laid out in the scene, captured in Start before the buttons are moved.
	/// ShowBtn tweens back to these, and HideBtn collapses everything onto m_posMenu.
	/// </summary>
	private Vector2 m_posShop;
	private Vector2 m_posMusic;
	private Vector2 m_posRateus;
	private Vector2 m_posReset;
	private Vector2 m_posHome;
	private Vector2 m_posMenu;
	private Vector2 m_posMoreGame;
	
	/// <summary>
	/// Flips as soon as OnMenuClick is pressed, not when the tweens end, so a second click during
	/// an animation reverses it from wherever the buttons are.
	/// </summary>
	private bool m_isShow = false;
	private bool m_isAudioOn = false;

	private bool m_canClick = true;

	void Start ()
	{	
		m_posShop = btnShop.anchoredPosition;
		m_posMusic = btnMusic.anchoredPosition;
		m_posRateus = btnRateus.anchoredPosition;
		m_posHome = btnHome.anchoredPosition;
		m_posMenu = btnMenu.anchoredPosition;
		m_posReset = btnReset.anchoredPosition;
		m_posMoreGame = btnMoreGame.anchoredPosition;
		
		// Every button starts stacked on the menu button, so it seems to come out of it.
		// btnMoreGame rests at the music slot instead. btnMusicOff has no saved position and
		// shares m_posMusic.
		btnShop.anchoredPosition = m_posMenu;
		btnMusic.anchoredPosition = m_posMenu;
		btnMusicOff.anchoredPosition = m_posMenu;
		btnRateus.anchoredPosition = m_posMenu;
		btnHome.anchoredPosition = m_posMenu;
		btnReset.anchoredPosition = m_posMenu;
		btnMoreGame.anchoredPosition = m_posMusic;
		// While collapsed, the stacked buttons ignore clicks until their show tween completes.
		SetEnabled(btnShop.transform, false);
		SetEnabled(btnMusic.transform, false);
		SetEnabled(btnRateus.transform, false);
		SetEnabled(btnHome.transform, false);
		SetEnabled(btnReset.transform, false);
	}

	public void ShowBtn(float Speed)
	{
		// Killing without completing lets a show take over a half-finished hide from the current
		// position, and stops that hide's OnComplete from deactivating a button that is now shown.
		btnShop.DOKill(false);
		btnMusic.DOKill(false);
		btnRateus.DOKill(false);
		btnHome.DOKill(false);
		btnReset.DOKill(false);
		btnMoreGame.DOKill(false);

		// Picks which one of btnMusic and btnMusicOff is active from the saved setting. Both are
		// tweened below, but only the active one is seen.
		MusicShow();

		btnShop.gameObject.SetActive(true);
		btnRateus.gameObject.SetActive(true);
		btnHome.gameObject.SetActive(true);
		btnReset.gameObject.SetActive(true);
		
		btnShop.DOAnchorPos(m_posShop, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnShop.transform, true);
		});
		btnMusic.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnMusic.transform, true);
		});
		btnMusicOff.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnMusicOff.transform, true);
		});
		btnRateus.DOAnchorPos(m_posRateus, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnRateus.transform, true);
		});
		btnHome.DOAnchorPos(m_posHome, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnHome.transform, true);
		});
		btnReset.DOAnchorPos(m_posReset, Speed).SetEase(Ease.OutBack).OnComplete(() => {
			SetEnabled(btnReset.transform, true);
		});
		
		btnMoreGame.DOAnchorPos(m_posMoreGame, Speed).SetEase(Ease.OutBack);
	}
	
	public void HideBtn(float Speed)
	{
		btnShop.DOKill(false);
		btnMusic.DOKill(false);
		btnRateus.DOKill(false);
		btnHome.DOKill(false);
		btnReset.DOKill(false);
		btnMoreGame.DOKill(false);
		
		// Unlike ShowBtn this uses no ease. Each button is deactivated and its Button disabled
		// only once it reaches the menu position.
		btnShop.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
			btnShop.gameObject.SetActive(false);
			SetEnabled(btnShop.transform, false);
		});
		btnMusic.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
			btnMusic.gameObject.SetActive(false);
			SetEnabled(btnMusic.transform, false);
		});
		btnMusicOff.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
			btnMusicOff.gameObject.SetActive(false);
			SetEnabled(btnMusicOff.transform, false);
		});
		btnRateus.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
			btnRateus.gameObject.SetActive(false);
			SetEnabled(btnRateus.transform, false);
		});
		btnHome.DOAnchorPos(m_posMenu,Speed).OnComplete(() => {
			btnHome.gameObject.SetActive(false);
			SetEnabled(btnHome.transform, false);
		});
		btnReset.DOAnchorPos(m_posMenu, Speed).OnComplete(() => {
			btnReset.gameObject.SetActive(false);
			SetEnabled(btnReset.transform, false);
		});
		btnMoreGame.DOAnchorPos(m_posMusic, Speed);
	}

	/// <summary>
	/// Only the Button component is toggled, and the GameObject's active state is left to the
	/// callers. A transform with no Button is skipped.
	/// </summary>
	public void SetEnabled(Transform trans, bool isEnabled = false)
	{
		if(trans.GetComponent<UnityEngine.UI.Button>() != null)
		{
			trans.GetComponent<UnityEngine.UI.Button>().enabled = isEnabled;
		}
	}

	public void MusicShow()
	{
		// A missing "audio" key reads as 1, so a fresh install counts as audio on.
		m_isAudioOn = PlayerPrefs.GetInt("audio", 1) == 1;
		if(m_isAudioOn == true)
		{
			btnMusicOff.gameObject.SetActive(false);
			btnMusic.gameObject.SetActive(true);
		}
		else
		{
			btnMusicOff.gameObject.SetActive(true);
			btnMusic.gameObject.SetActive(false);
		}
	}

	void OnAudioChange(bool isMuted)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);
		PlayerPrefs.SetInt("audio", isMuted == true ? 0 : 1);
		AudioListener.volume = (isMuted == true ? 0 : 1);
		PlayerPrefs.Save();
	} 

	public void OnMenuClick(){
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);
		// Both directions use a fixed duration of 0.5.
		if(m_isShow == false)
		{
			ShowBtn(0.5f);
			m_isShow = true;
		}
		else
		{
			HideBtn(0.5f);
			m_isShow = false;
		}
	}

	public void OnShopClick()
	{
		if(!m_canClick)
		{
			return;
		}

		m_canClick = false;

		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

		// Loaded from a Resources folder and placed under the "Canvas" object. Scale and local
		// position are then reset, so the popup sits centred at unit scale.
		Transform prefab =Resources.Load<Transform>("IapPopUp");
		
		Transform iap = Instantiate(prefab);
		iap.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		iap.localScale = Vector3.one;
		iap.localPosition = Vector3.zero;

		m_canClick = true;
	}

	public void OnRateusClick(){
		if(!m_canClick)
		{
			return;
		}

		m_canClick = false;

		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);
		RateUsPopUp Rate = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		Rate.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		Rate.transform.localScale = Vector3.one;
		Rate.transform.localPosition = Vector3.zero;
		
		m_canClick = true;
	}

	public void OnMusicClick(){
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);
		// Flips the cached flag, which MusicShow last set. The new value is saved and applied to
		// the listener volume.
		m_isAudioOn = !m_isAudioOn;
		PlayerPrefs.SetInt("audio", m_isAudioOn == true ? 1 : 0);
		AudioListener.volume = (m_isAudioOn == true ? 1 : 0);
		PlayerPrefs.Save();
		// Refreshes which music button is visible so it matches the toggled value.
		MusicShow();
	} 

	public void OnHomeClick()
	{
		if(!m_canClick)
		{
			return;
		}

		m_canClick = false;

		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

		BackMapAlertPopController Confirm = BackMapAlertPopController.CreateAlert();
		
		Confirm.OnChangeWord(false);
		m_canClick = true;
		
		// Only a true answer creates a Loading object aimed at "HomePage". A false answer leaves
		// the map as it is.
		Confirm.Show((bool value) => {
			if(value)
			{				
				Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
				loading.nextScene = "HomePage";
				
			}
		});
		
	}

	public void OnResetClick()
	{
		if(!m_canClick)
		{
			return;
		}

		m_canClick = false;

        AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

        ConfirmPopUpController Confirm = ConfirmPopUpController.CreateAlert();
        m_canClick = true;
        // On yes, the map unlock state and all game data are reset first, and only then is Loading
        // created to return to "HomePage".
        Confirm.Show("Are you sure you want to reset this game?", (bool isYes) => {
            if(isYes == true)
            {
				UnlockManager.instance.ResetMapLevel();

				GameManager.Instance.ResetAll();

				 Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            	 loading.nextScene = "HomePage";
            }
        });
	}
}
