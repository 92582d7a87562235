/*
 * Drives the soccer minigame's UI: the score and reset counters, a pause overlay with a play
 * button, a 3-2-1-ready-go countdown, the cloth and pants panels, and a skippable two-line
 * character intro before the ball game. m_showStep and m_canSkip track the intro, and NoSeeShow
 * reads them to jump ahead. Resuming hides the overlay and runs the countdown, and only then tells
 * the view to continue. Finishing starts the view's save coroutine, records map 6 progress and
 * loads the EndComic scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System ;

public class SoccerTrainingUi : CommonUIManager {

	public Text resetTimeText ;
	public Text scoreText ; 
	/// <summary>
	/// True only inside a window where the current dialog line may be skipped; timers open and
	/// close it, and a skip closes it.
	/// </summary>
	private bool m_canSkip ;

	public GameObject showBtn ;
	/// <summary>
	/// 1 while the first intro line is running and 2 once the second starts; NoSeeShow uses it to
	/// choose the next step.
	/// </summary>
	private int m_showStep;

	public Text countDownText;

	public Transform play ;
	public Transform mask ;
	/// <summary>
	/// Each countdown step checks this first; while it is true the chain stops and its callback
	/// never runs.
	/// </summary>
	public bool isPause;

	/// <summary>
	/// Dialog clone built by AlexD1 and reused by AlexD2 and both skip steps; AlexD2 creates one
	/// only if it is still null.
	/// </summary>
	Transform m_alexTrans ;
	public RectTransform clothIcons;
	public RectTransform pantsIcons;

    public void UnlockContents()
    {
        // Passing true includes inactive icons, so buttons on hidden panels are unlocked too.
        foreach (var item in clothIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in pantsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }

    public void UnlockLevels()
    {
    }

    public void OnSelectCloth()
    {
        ShowSecSelect(clothIcons);
    }

    public void OnSelectPants()
    {
        ShowSecSelect(pantsIcons);
    }
    public void OnRightClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // Kills any running tween on the panel first so the slide back to x = 0 starts cleanly;
        // the view handles the click only after the 0.75 s slide ends.
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, .75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            SoccerTrainingController.Instance.view.DealRightClick();
        });
    }

	public override void OnClickFinish () {
		AudioManager.Instance.PlaySoundEffect("UI/button_common") ;
		buttonFinish.transform.DOLocalMoveX(60, .5f).SetEase(Ease.InBack).OnComplete(()=>{
			PlayerPrefs.SetInt("GetMap", 6);
			int lv = PlayerPrefs.GetInt("DoneMap");
			// "DoneMap" only moves up: a stored 8 stays 8, while a stored 4 becomes 6.
			if(6 >= lv)
				PlayerPrefs.SetInt("DoneMap", 6);
			int rateUsCount = PlayerPrefs.GetInt("rateUs", 0);
			PlayerPrefs.SetInt("rateUs", rateUsCount + 1);
			HideFinishBtn();

            // The save coroutine runs on the view object, while the Loading prefab from Resources
            // is pointed at EndComic.
            SoccerTrainingController.Instance.view.StartCoroutine(SoccerTrainingController.Instance.view.Save());
            GameManager.Instance.isChangeCloth = true;
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "EndComic";



        });
		// Disabled as soon as the tween starts, so repeated clicks during the slide are ignored.
		buttonFinish.enabled = false;
	}
    public void SetResetTime(int value)
    {
        resetTimeText.text = value.ToString();
    }

    public void SetScoreTime(int value)
    {
        scoreText.text = value.ToString();
    }

    /// <summary>
    /// Shows 3, 2, 1, ready and go, each lasting one second through CountDownAni, so cb fires about
    /// five seconds after the call. If isPause becomes true at any step, the chain ends quietly and
    /// cb is never called.
    /// </summary>
    public void ShowCountDown(Action cb)
    {

        if (isPause)
        {
            return;
        }
            countDownText.text = "3";
            AudioManager.Instance.PlaySoundEffect("Tools/3");
            CountDownAni(countDownText.transform, () =>
            {
                if (isPause)
                {
                    return;
                }
                AudioManager.Instance.PlaySoundEffect("Tools/2");
                countDownText.text = "2";
                CountDownAni(countDownText.transform, () =>
                {
                    if (isPause)
                    {
                        return;
                    }
                    AudioManager.Instance.PlaySoundEffect("Tools/1");
                    countDownText.text = "1";
                    CountDownAni(countDownText.transform, () =>
                    {
                        if (isPause)
                        {
                            return;
                        }
                        AudioManager.Instance.PlaySoundEffect("Tools/Ready");
                        countDownText.text = "ready";
                        CountDownAni(countDownText.transform, () =>
                        {
                            if (isPause)
                            {
                                return;
                            }
                            AudioManager.Instance.PlaySoundEffect("Tools/GO");
                            countDownText.text = "go";
                            CountDownAni(countDownText.transform, () =>
                            {
                                    // Clears the text after "go" so the last word does not remain
                                    // once the fade has finished.
                                    countDownText.text = string.Empty;
                                    if (cb != null)
                                    {
                                        cb();
                                    }
                                });
                        });
                    });
                });
            });
    }

    /// <summary>
    /// Each step resets the text to 1.5x scale and opaque yellow, then over one second shrinks it
    /// to normal size and fades it out, and calls cb when the fade ends. Old tweens are killed
    /// first so a previous step's tween cannot override this one.
    /// </summary>
    void CountDownAni(Transform targetTrans, Action cb)
    {
        // When paused, the tweens are killed and the alpha is set to 0, so the text vanishes and
        // cb is skipped.
        if (isPause)
        {
            targetTrans.DOKill();
            targetTrans.GetComponent<Text>().DOKill();
            targetTrans.GetComponent<Text>().color = new Color(1, 1, 0, 0);
            return;
        }
        targetTrans.localScale = Vector3.one * 1.5f;
        targetTrans.GetComponent<Text>().color = new Color(1, 1, 0, 1);
        targetTrans.gameObject.SetActive(true);
        targetTrans.DOKill();
        targetTrans.DOScale(Vector3.one, 1f);
        targetTrans.GetComponent<Text>().DOKill();
        targetTrans.GetComponent<Text>().DOFade(0, 1f).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Turns off the play button's UIButtonDown so it cannot fire again during the 0.5 s hide. The
    /// view's RePauseGame runs only after the countdown reaches "go".
    /// </summary>
    public void ClickResume()
    {
        isPause = false;
        play.GetComponent<UIButtonDown>().enabled = false;
        ShowPause(false,()=> {
            ShowCountDown(() => {
                SoccerTrainingController.Instance.view.RePauseGame();
            });

        });
    }

    public void PauseGame()
    {
        // A finished game gets no pause overlay.
        if (SoccerTrainingController.Instance.view.IsOver())
        {
            return;
        }
        ShowPause(true);
        SoccerTrainingController.Instance.view.PauseGame();
    }
	/// <summary>
	/// Showing pops the play button in from zero scale and re-enables its UIButtonDown, and cb is
	/// ignored in that case. Hiding shrinks the button, and only after the 0.5 s tween deactivates
	/// the mask and button and calls cb.
	/// </summary>
	public void ShowPause(bool isShow , Action cb=null){
		if (isShow) {
			play.gameObject.SetActive(true);
			mask.gameObject.SetActive(true);
			play.localScale = Vector3.zero;
			play.DOScale(1, .5f).SetEase(Ease.OutBack);
			play.GetComponent<UIButtonDown>().enabled = true;
		} else {
			play.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(()=>{
				mask.gameObject.SetActive(false);
				play.gameObject.SetActive(false);
				if (cb != null) {
					cb();
				}
			});
		}
	}
    protected override void addListener()
    {
        AddButtonClick(play, ClickResume);
    }
    protected override void removeListener()
    {
        removeButtonClick(play, ClickResume);
    }
    #region ALex字幕
    /// <summary>
    /// First intro line: clones the dialog at (-600, 0), swaps four body slots to alternate
    /// objects, and speaks once the character is shown. Skipping is open from 1 s to 3 s, and the
    /// finger hint is visible during that window.
    /// </summary>
    void AlexD1()
    {
        m_alexTrans = CloneShowDialog("AlexLv6", new Vector2(-600, 0));
        SetTxtInfo(m_alexTrans, "Great,the best \ntime evertday!", new Vector2(87, 46));
        SetDialogInfo(m_alexTrans, new Vector2(243, 61), new Vector2(80, 74), new Vector2(80, 16), new Vector2(95, -30), true);
        SetCaracterInfo(m_alexTrans, "AlexLv6", "alex_breath_standup", .8f, new Vector2(188, -833), null);

        // Each slot pair hides one child and shows its alternate. The paths must match the prefab
        // hierarchy, or Find returns null and the following access throws.
        m_alexTrans.Find("Caracter/cObj/slots/kuku/kuku").gameObject.SetActive(false);
        m_alexTrans.Find("Caracter/cObj/slots/kuku/Hip").gameObject.SetActive(true);

        m_alexTrans.Find("Caracter/cObj/slots/arm_L/arm_L").gameObject.SetActive(false);
        m_alexTrans.Find("Caracter/cObj/slots/arm_L/armL").gameObject.SetActive(true);

        m_alexTrans.Find("Caracter/cObj/slots/arm_R/arm_R").gameObject.SetActive(false);
        m_alexTrans.Find("Caracter/cObj/slots/arm_R/armR").gameObject.SetActive(true);

        m_alexTrans.Find("Caracter/cObj/slots/alex_body/alex_body2").gameObject.SetActive(false);
        m_alexTrans.Find("Caracter/cObj/slots/alex_body/Body").gameObject.SetActive(true);

        ShowCaracter(m_alexTrans, () =>
        {
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv6_Greatthebesttimeeveryday");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv6/1 - Great, the best time everyday!");
            ScaleDialogOnly(m_alexTrans, true);

        });

        AfterTime(1, () =>
        {
            if (!m_canSkip)
            {
                SoccerTrainingController.Instance.view.FingerScaleByOne(new Vector3(2.5f, 1.85f), true);
                m_canSkip = true;
            }
        });
        AfterTime(3, () =>
        {
            SoccerTrainingController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            m_canSkip = false;

            ScaleDialogOnly(m_alexTrans, false);
        });
    }
    /// <summary>
    /// Second intro line, reusing the existing clone when there is one. Skipping is open from 0.5 s
    /// to 2.5 s after the start, without the finger hint.
    /// </summary>
    void AlexD2()
    {
        if (m_alexTrans == null)
        {
            m_alexTrans = CloneShowDialog("AlexLv6", new Vector2(600, 0));
            SetCaracterInfo(m_alexTrans, "AlexLv6", "alex_breath_standup", .8f, new Vector2(188, -833), null);
        }
       SetTxtInfo(m_alexTrans, "Come to watch \nmy soccer training", new Vector2(89, 46));
            SetDialogInfo(m_alexTrans, new Vector2(240, 61), new Vector2(80, 74), new Vector2(80, 16), new Vector2(95, -30), true);
        m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv6_Cometowatchmysoccertraining");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv6/2 - Come to watch my soccer training");
            ScaleDialogOnly(m_alexTrans, true);
       
        AfterTime(.5f, () =>
        {
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });
        AfterTime(2.5f, () =>
        {
            m_canSkip = false;
            ScaleDialogOnly(m_alexTrans, false);
        });
    }
    #endregion

    #region 开始
    /// <summary>
    /// Schedules the whole intro: the first dialog at 0 s, the second at 3.5 s, the character
    /// hidden at 6.5 s and the ball game at 7.5 s. showBtn and maskObj stay active until the game
    /// begins, and the finger is moved to the "Bear" sorting layer.
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);

        SoccerTrainingController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 1;
        AlexD1();
        AfterTime(3.5f, () =>
        {
            m_showStep = 2;
            AlexD2();
        });
       
        AfterTime(6.5f, () =>
        {
            HideCaracter(m_alexTrans);

        });
        AfterTime(7.5f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            SoccerTrainingController.Instance.view.BeginBallGame();
        });
       
    }
    /// <summary>
    /// Acts only while a skip window is open. It hides the finger and stops this component's
    /// coroutines, then step 1 jumps to the second line and step 2 jumps straight to hiding the
    /// character.
    /// </summary>
    public void NoSeeShow()
    {
        if (!m_canSkip)
        {
            return;
        }
        m_canSkip = false;
        SoccerTrainingController.Instance.view.FingerScaleByOne(Vector3.zero, false);
        if (m_showStep == 1)
        {
            StopAllCoroutines();
            ShowStep2();
        }
        else if(m_showStep == 2)
        {
            StopAllCoroutines();
            ShowStep3();
        }
    }

    /// <summary>
    /// Cuts the first voice line, hides its bubble and returns the character to the breathing
    /// animation before playing the second line. The character is hidden at 3 s and the game starts
    /// at 4 s, the same one-second gap used in ShowBegin.
    /// </summary>
    void ShowStep2()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv6/1 - Great, the best time everyday!");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }

        m_showStep = 2;
        AlexD2();
        AfterTime(3, () =>
        {
            HideCaracter(m_alexTrans);
        });
        AfterTime(4f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            SoccerTrainingController.Instance.view.BeginBallGame();
        });
    }

    /// <summary>
    /// Cuts the second voice line and hides the character straight away; the ball game starts one
    /// second later.
    /// </summary>
    void ShowStep3()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv6/2 - Come to watch my soccer training");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }
        HideCaracter(m_alexTrans);
        AfterTime(1f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            SoccerTrainingController.Instance.view.BeginBallGame();
        });

    }
    #endregion
}
