/*
 * Drives the class minigame's on-screen layer: the progress bar, a chained 3-2-1-ready-go
 * countdown, the teacher's intro and ending dialogs, and the pause overlay. Each dialog sequence
 * sets m_showStep, opens a short skip window through m_canSkip and schedules its own finish with
 * AfterTime. NoSeeShow stops the component's coroutines and runs the ShowStep method that matches
 * m_showStep. Both endings record progress through PassLv and then load the Map scene. ClickResume
 * hides the pause overlay, replays the countdown and only then calls view.RePauseGame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;

public class ClassTimeUi : CommonUIManager
{
    public Text resetTimeText = null;
    public GameObject progressObj = null;
    public ProgressBar pBar = null;
    Transform m_smithTrans = null;
    /// <summary>
    /// Set true one second into each dialog and false when that dialog closes, so NoSeeShow acts
    /// only inside that window.
    /// </summary>
    bool m_canSkip = false;
    public GameObject showBtn = null;
    /// <summary>
    /// 1 for the intro, 2 for the bad ending, 3 for the good ending; NoSeeShow uses it to pick
    /// ShowStep2, 3 or 4.
    /// </summary>
    int m_showStep = 0;
    public Text countDownText = null;

    public Transform play = null;
    public Transform mask = null;
    /// <summary>
    /// Each countdown stage checks this flag, so setting it stops the chain at the next stage.
    /// ClickResume clears it.
    /// </summary>
    public bool isPause = false;

    public void UnlockContents()
    {
    }

    public void UnlockLevels()
    {
    }

    public void SetResetTime(int value)
    {
        resetTimeText.text = value.ToString();
    }

    public void HideGameProgress()
    {
        progressObj.SetActive(false);
        // The bar is reset on both hide and show, so a new round always starts empty.
        pBar.progress = 0.0f;
    }

    public void ShowGameProgress()
    {
        pBar.progress = 0.0f;
        progressObj.SetActive(true);
    }

    /// <summary>
    /// Clamps the input to 0..1 before applying it, e.g. 1.3 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void SetGameProgress(float v)
    {
        if (v < 0.0f)
            v = 0.0f;

        if (v > 1.0f)
            v = 1.0f;

        pBar.progress = v;
    }

    /// <summary>
    /// Each stage sets the text, plays its clip and runs one CountDownAni, which lasts one second;
    /// its completion starts the next stage. Five stages give about five seconds before cb runs. If
    /// the chain is paused at any stage, cb is never called.
    /// </summary>
    public void ShowCountDown(System.Action cb)
    {
        if (isPause)
            return;
        
        countDownText.text = "3";
        AudioManager.Instance.PlaySoundEffect("Tools/3", 1f, 0f);
        CountDownAni(countDownText.transform, () =>
        {
            if (isPause)
                return;
            AudioManager.Instance.PlaySoundEffect("Tools/2", 1f, 0f);
            countDownText.text = "2";
            CountDownAni(countDownText.transform, () =>
            {
                if (isPause)
                    return;
                AudioManager.Instance.PlaySoundEffect("Tools/1", 1f, 0f);
                countDownText.text = "1";
                CountDownAni(countDownText.transform, () =>
                {
                    if (isPause)
                        return;
                    AudioManager.Instance.PlaySoundEffect("Tools/Ready", 1f, 0f);
                    countDownText.text = "ready";
                    CountDownAni(countDownText.transform, () =>
                    {
                        if (isPause)
                            return;
                        AudioManager.Instance.PlaySoundEffect("Tools/GO", 1f, 0f);
                        countDownText.text = "go";
                        CountDownAni(countDownText.transform, () =>
                        {
                            // The innermost callback has no pause check: once the "go" animation
                            // has started, cb still runs.
                            countDownText.text = string.Empty;
                            if (cb != null)
                                cb();
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// When paused, it kills running tweens, makes the text transparent and returns without calling
    /// cb, which ends the chain. Otherwise the text shrinks from 1.5x to 1x and fades from opaque
    /// yellow to transparent over one second, and cb runs when the fade completes.
    /// </summary>
    void CountDownAni(Transform targetTrans, System.Action cb)
    {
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
        // Killing earlier tweens first stops a leftover scale or fade from fighting the new one.
        targetTrans.DOKill();
        targetTrans.DOScale(Vector3.one, 1.0f);
        targetTrans.GetComponent<Text>().DOKill();
        targetTrans.GetComponent<Text>().DOFade(0, 1.0f).OnComplete(() =>
        {
            if (cb != null)
                cb();
        });
    }

    /// <summary>
    /// Timeline: the teacher appears at once; at 1s the finger hint shows and skipping opens; at
    /// 2.5s the finger hides, skipping closes and the dialog shrinks.
    /// </summary>
    void SmithD1()
    {
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600.0f, 0.0f));

        SetTxtInfo(m_smithTrans, "No speaking at\nmy class.", new Vector2(-76.0f, 80.0f));
        SetDialogInfo(m_smithTrans, new Vector2(240.0f, 60.0f), new Vector2(-78.0f, 109.0f), new Vector2(-78.0f, 51.0f), new Vector2(-85.0f, 5.0f), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1.0f, new Vector2(-31.0f, -241.0f), null);
        // The talking animation, voice line and dialog pop all wait for ShowCaracter's callback.
        ShowCaracter(m_smithTrans, () =>
        {
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv3_no");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv3/1 - No speaking at my class", 1f, 0f);
            ScaleDialogOnly(m_smithTrans, true);
        });
        AfterTime(1.0f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0.0f), true);
            if (!m_canSkip)
                m_canSkip = true;
        });
        AfterTime(2.5f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            m_canSkip = false;
            ScaleDialogOnly(m_smithTrans, false);
        });
    }

    /// <summary>
    /// Same layout as SmithD1, but it closes at 4.2s to fit the longer line.
    /// </summary>
    void SmithD2()
    {
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600.0f, 0.0f));

        SetTxtInfo(m_smithTrans, "Alex!!! You’re both\ngoing to stay at\nschool after class.", new Vector2(-76.0f, 80.0f));
        SetDialogInfo(m_smithTrans, new Vector2(240.0f, 60.0f), new Vector2(-78.0f, 109.0f), new Vector2(-78.0f, 51.0f), new Vector2(-85.0f, 5.0f), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1.0f, new Vector2(-31.0f, -241.0f), null);
        ShowCaracter(m_smithTrans, () =>
        {
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv3_alex");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv3/2 - Alex!!! You’re both going to stay at school after class", 1f, 0f);
            ScaleDialogOnly(m_smithTrans, true);
        });
        AfterTime(1.0f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0.0f), true);
            if (!m_canSkip)
                m_canSkip = true;
        });
        AfterTime(4.2f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            m_canSkip = false;
            ScaleDialogOnly(m_smithTrans, false);
        });
    }

    /// <summary>
    /// Same timing as SmithD1, with the closing line.
    /// </summary>
    void SmithD3()
    {
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600.0f, 0.0f));

        SetTxtInfo(m_smithTrans, "Let’s say we\nhad a great time! ", new Vector2(-76.0f, 80.0f));
        SetDialogInfo(m_smithTrans, new Vector2(240.0f, 60.0f), new Vector2(-78.0f, 109.0f), new Vector2(-78.0f, 51.0f), new Vector2(-85.0f, 5.0f), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1.0f, new Vector2(-31.0f, -241.0f), null);
        ShowCaracter(m_smithTrans, () =>
        {
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv3_let");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv3/3 - Let’s say we had a great time!", 1f, 0f);
            ScaleDialogOnly(m_smithTrans, true);
        });
        AfterTime(1.0f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0.0f), true);
            if (!m_canSkip)
                m_canSkip = true;
        });
        AfterTime(2.5f, () =>
        {
            ClassTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            m_canSkip = false;
            ScaleDialogOnly(m_smithTrans, false);
        });
    }

    /// <summary>
    /// Timeline: SmithD1 runs from 0s, the teacher is hidden at 3s, and at 4s the button and mask
    /// are turned off and the view's RealStart begins play. A skip replaces the later steps with
    /// ShowStep2.
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);
        // The finger sprite is moved to the "Bear" sorting layer for the dialog sequence.
        ClassTimeController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 1;
        SmithD1();
        AfterTime(3.0f, () =>
        {
            HideCaracter(m_smithTrans, null);
        });
        AfterTime(4.0f,  () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            ClassTimeController.Instance.view.RealStart();
        });
    }

    /// <summary>
    /// Its times, 4.7s and 5.7s, follow SmithD2 closing its dialog at 4.2s: the teacher is hidden
    /// 0.5s later and the scene changes one second after that.
    /// </summary>
    public void ShowEndBad()
    {
        showBtn.SetActive(true);
        ClassTimeController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 2;
        SmithD2();
        AfterTime(4.7f, () =>
        {
            HideCaracter(m_smithTrans, null);
        });
        AfterTime(5.7f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            PassLv();   
            // Loads the Loading prefab from Resources and sets Map as the scene that follows.
            Loading t_loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            t_loading.nextScene = "Map";
        });
    }

    /// <summary>
    /// Uses the same timing as ShowBegin, but it ends by saving progress and loading Map rather
    /// than starting play.
    /// </summary>
    public void ShowEndGood()
    {
        showBtn.SetActive(true);
        ClassTimeController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 3;
        SmithD3();
        AfterTime(3.0f, () =>
        {
            HideCaracter(m_smithTrans, null);
        });
        AfterTime(4.0f,  () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            PassLv();
            Loading t_loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            t_loading.nextScene = "Map";
        });
    }

    /// <summary>
    /// Skip path for the intro. It stops the voice clip, collapses the dialog at once, returns the
    /// teacher to the breath animation and hides the teacher. After one second it does the same
    /// cleanup as ShowBegin's last step.
    /// </summary>
    void ShowStep2()
    {
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv3/1 - No speaking at my class");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        HideCaracter(m_smithTrans, null);
        AfterTime(1.0f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            ClassTimeController.Instance.view.RealStart();
        });
    }

    /// <summary>
    /// Skip path for the bad ending. It ends, like ShowEndBad, by saving progress and loading Map.
    /// </summary>
    void ShowStep3()
    {
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv3/2 - Alex!!! You’re both going to stay at school after class");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        HideCaracter(m_smithTrans, null);
        AfterTime(1.0f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            PassLv();
            Loading t_loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            t_loading.nextScene = "Map";
        });
    }

    /// <summary>
    /// Skip path for the good ending. It matches ShowStep3 except for the voice clip it stops.
    /// </summary>
    void ShowStep4()
    {
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv3/3 - Let’s say we had a great time!");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        HideCaracter(m_smithTrans, null);
        AfterTime(1.0f, () =>
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            PassLv();
            Loading t_loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            t_loading.nextScene = "Map";
        });
    }

    /// <summary>
    /// GetMap is always set to 3. DoneMap is raised to 3 only when the stored value is 3 or less: a
    /// stored 2 becomes 3, and a stored 5 stays 5. The rateUs counter goes up by one on every pass.
    /// </summary>
    void PassLv()
    {
        PlayerPrefs.SetInt("GetMap", 3);
        int doneMap = PlayerPrefs.GetInt("DoneMap", 0);
        if (3 >= doneMap)
        {
            PlayerPrefs.SetInt("DoneMap", 3);
        }
        int rateUsInt = PlayerPrefs.GetInt("rateUs", 0);
        PlayerPrefs.SetInt("rateUs", rateUsInt + 1);
    }

    /// <summary>
    /// Works only inside a dialog's skip window. Clearing m_canSkip first makes a second tap do
    /// nothing.
    /// </summary>
    public void NoSeeShow()
    {
        if (!m_canSkip)
            return;
        m_canSkip = false;
        ClassTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
        if (m_showStep == 1)
        {
            // Stopping the component's coroutines before the matching ShowStep runs keeps the
            // dialog's scheduled later steps from also running.
            StopAllCoroutines();
            ShowStep2();
        }
        else if (m_showStep == 2)
        {
            StopAllCoroutines();
            ShowStep3();
        }
        else if (m_showStep == 3)
        {
            StopAllCoroutines();
            ShowStep4();
        }
    }

    /// <summary>
    /// The resume button is disabled straight away so repeated taps cannot start a second
    /// countdown. The view resumes only after the overlay has shrunk and the full countdown has
    /// finished.
    /// </summary>
    public void ClickResume()
    {
        isPause = false;
        play.GetComponent<UIButtonDown>().enabled = false;
        ShowPause(false, () =>
        {
            ShowCountDown(() =>
            {
                ClassTimeController.Instance.view.RePauseGame();
            });
        });
    }

    /// <summary>
    /// Pausing is ignored once the view reports the game is over.
    /// </summary>
    public void PauseGame()
    {
        if (ClassTimeController.Instance.view.IsOver())
            return;
        ShowPause(true, null);
        ClassTimeController.Instance.view.PauseGame();
    }

    /// <summary>
    /// Showing pops the play button from 0 to full size over 0.5s and enables it; cb is ignored in
    /// that case. Hiding shrinks the button over 0.5s, then deactivates the mask and the button,
    /// and only then calls cb.
    /// </summary>
    public void ShowPause(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            play.gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
            play.localScale = Vector3.zero;
            play.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);
            play.GetComponent<UIButtonDown>().enabled = true;
        }
        else
        {
            play.DOScale(0.0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                play.gameObject.SetActive(false);
                if (cb != null)
                    cb();
            });
        }
    }

    /// <summary>
    /// Binds the play button to ClickResume; removeListener unbinds the same pair.
    /// </summary>
    protected override void addListener()
    {
        AddButtonClick(play, ClickResume, string.Empty, true);
    }

    protected override void removeListener()
    {
        removeButtonClick(play, ClickResume);
    }
}
