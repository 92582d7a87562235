/*
 * Shared base for UI screens. It drives a top progress bar fed by a broadcast event, a finish
 * button that slides in with a looping glow, a two-level sliding selection menu, dialog and
 * character popups cloned from a template, and helpers that attach click listeners. Awake looks up
 * the Progress/Bar, ShowPos and HidePos children under AnchorTop, and every progress method
 * depends on them. SetProgress plays a sound and tweens the bar width toward progress × 380.
 * Reaching full width hides the bar and dispatches a completion event once per show. Subclasses
 * hook extra listeners through addListener and removeListener, which OnEnable and OnDisable call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CommonUIManager : MonoBehaviour
{
    public RectTransform uiBar;
    //选中
    public RectTransform firSelectTrans; public RectTransform secSelectTrans;
    //滑动的父级
    public RectTransform secondContent; public RectTransform firstContent;
    //切换的背景item
    public List<RectTransform> barAboutIndex;
    public List<GameObject> barAboutBg;
    //换装用的
    public Button buttonFinish;
    public GameObject doneArrow;
    /// <summary>
    /// The arrow's start position, captured in Start. SetArrowMoveX restores it so repeated yoyo
    /// loops do not drift.
    /// </summary>
    Vector3 m_donePosOld;
    Transform m_progress;
    Transform m_topshowPos;
    Transform m_topHidePos;
    RectTransform m_progressBar;
    public Transform AnchorTop;
    /// <summary>
    /// Bar width at progress 1. SetProgress treats a width of 379 or more as full.
    /// </summary>
    private const float BAR_FULL_LENGTH = 380;
    public GameObject showObj;
    GameObject m_obj;
    public GameObject maskObj;
    /// <summary>
    /// Keeps the completion event to one dispatch until a finished show tween or SetCProgress
    /// clears the flag.
    /// </summary>
    bool m_isCompeleteProgress;
    /// <summary>
    /// The last progress value received. A different incoming value triggers the sound logic in
    /// SetProgress.
    /// </summary>
    public float curPValue;
    /// <summary>
    /// Seconds the progress sound has been flagged as playing. Update adds to it only while the bar
    /// is shown.
    /// </summary>
    float m_swabTime = 0;


    /// <summary>
    /// True from the end of the show tween until the end of the hide tween.
    /// </summary>
    bool m_isProgeress = false;
    /// <summary>
    /// Set when the progress sound starts. SetProgress clears it when it restarts a sound that has
    /// run for 1.5 s or more.
    /// </summary>
    bool m_playProgress = false;

    public virtual void OnClickFinish() { }


    private void Awake()
    {
        // When AnchorTop is unset, these lookups are skipped and the progress fields stay null.
        if (AnchorTop != null)
        {
            m_progress = AnchorTop.Find("Progress");
            if (m_progress)
            {
                m_progressBar = m_progress.Find("Bar").GetComponent<RectTransform>();
            }
            m_topshowPos = AnchorTop.Find("ShowPos");
            m_topHidePos = AnchorTop.Find("HidePos");
        }

    }

    private void Start()
    {

        if (doneArrow != null)
        {
            m_donePosOld = doneArrow.transform.localPosition;
        }

    }


    /// <summary>
    /// The button stays disabled through the 0.5 s delay and the 0.75 s slide to x = -120. It is
    /// enabled only on arrival, and then its glow image starts fading in and out without end.
    /// </summary>
    public void ShowFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.parent.DOKill();
        (buttonFinish.transform.parent as RectTransform).DOAnchorPosX(-120, 0.75f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOFade(1, 1).SetLoops(-1, LoopType.Yoyo);
        });
    }

    /// <summary>
    /// Slides the button's parent back to x = 0. After that it stops the glow loop and fades the
    /// glow out.
    /// </summary>
    public void HideFinishBtn()
    {
        SetArrowMoveX(doneArrow, false);
        buttonFinish.enabled = false;
        buttonFinish.transform.parent.DOKill();
        (buttonFinish.transform.parent as RectTransform).DOAnchorPosX(0, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOKill();
            buttonFinish.transform.parent.Find("glow").GetComponent<Image>().DOFade(0, 0.1f);
        });
    }

    public void SetArrowMoveX(GameObject arrow, bool isMoveShow = true)
    {
        // doneArrow is always reset to its saved start, even when a different arrow is passed in.
        // The arrow then either starts a 15-unit yoyo loop or is hidden.
        doneArrow.transform.localPosition = m_donePosOld;
        if (isMoveShow)
        {
            arrow.SetActive(true);
            arrow.transform.DOKill();
            float x = arrow.transform.localPosition.x;
            arrow.transform.DOLocalMoveX(x + 15, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            arrow.transform.DOKill();
            arrow.SetActive(false);
        }
    }

    public void SetProgress(float progress, string audioPath = "")
    {

        // Sound handling runs only when the value changed. Example: a change after the sound has
        // run 1.5 s stops it and plays it again. Changes within that window leave the running
        // sound alone.
        if (curPValue != progress)
        {
            if(m_playProgress && m_swabTime >= 1.5f){
                if(!string.IsNullOrEmpty(audioPath)){
                    AudioManager.Instance.StopSoundEffect(audioPath);
                }
                m_playProgress = false;

            }
            if (!m_playProgress)
            {
                if(!string.IsNullOrEmpty(audioPath)){
                    AudioManager.Instance.PlaySoundEffect(audioPath);
                }
                m_swabTime = 0;
                m_playProgress = true;
            }
        }
        curPValue = progress;

        // About the bar's current fraction of 380, since 1/380 ≈ 0.00263. Example: a width of 190
        // gives 0.4997, so a progress of 0.4 is ignored and the bar never shrinks.
        float fPerUnit = m_progressBar.sizeDelta.x * 0.00263f;
        if (progress > fPerUnit)
        {
            // Clamps overshoot so the width never exceeds 380.
            if (progress > 1)
            {
                progress = 1;
            }
            // Tweens the width over 0.15 s from its current value to progress × 380. Example: 0.5
            // gives 190.
            DOTween.To((x) => { m_progressBar.sizeDelta = new Vector2(x, m_progressBar.sizeDelta.y); }, m_progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f).OnComplete(() =>
            {
                // A width of 379 counts as full, so a value just under 380 still completes the
                // bar.
                if (m_progressBar.sizeDelta.x >= 379)
                {
                    if (!string.IsNullOrEmpty(audioPath))
                    {
                        AudioManager.Instance.StopSoundEffect(audioPath);
                    }
                    ShowProgress(false);
                    if (!m_isCompeleteProgress)
                    {
                        Messenger.DispatchEvent("EVENT_UIEVENT_OVER_PROGRESS");
                        m_isCompeleteProgress = true;
                    }
                }
            });
        }
    }

    public void ShowProgress(bool isShow)
    {
        // Kills any running move so a show can interrupt a hide, and the reverse.
        m_progress.DOKill();
        if (isShow)
        {
            m_progress.localPosition = m_topHidePos.localPosition;
            m_progress.gameObject.SetActive(true);
            Vector3 newV3 = m_progressBar.sizeDelta;
            newV3.x = 0;
            m_progressBar.sizeDelta = newV3;
            // The value passed equals curPValue, so the sound branch is skipped. Only the width is
            // refilled from zero.
            SetProgress(curPValue, "Tools/swab");
            m_progress.DOLocalMove(m_topshowPos.localPosition, 0.5f).OnComplete(() =>
            {
                // The completion flag is re-armed only after the bar has fully slid in.
                m_isCompeleteProgress = false;
                m_isProgeress = true;
            });
        }
        else
        {


            m_progress.DOLocalMove(m_topHidePos.localPosition, 0.5f).OnComplete(() =>
            {
                m_progress.gameObject.SetActive(false);
                m_isProgeress = false;
            });
        }
    }

    public void SetCProgress()
    {
        // Re-arms the completion event without moving the bar.
        m_isCompeleteProgress = false;
    }

    public Transform CloneShowDialog(string name, Vector2 pos)
    {
        // Copies the template as a sibling with the same size, placed at pos. The other Set
        // methods expect the template to hold Dialog (with Up, Down, Left, Right and Txt children)
        // and Caracter children.
        Transform tmp_diaTrans = Instantiate<Transform>(showObj.transform);
        tmp_diaTrans.parent = showObj.transform.parent;
        tmp_diaTrans.localScale = Vector3.one;
        tmp_diaTrans.GetComponent<RectTransform>().sizeDelta = showObj.GetComponent<RectTransform>().sizeDelta;
        tmp_diaTrans.GetComponent<RectTransform>().anchoredPosition = pos;
        tmp_diaTrans.name = name;
        return tmp_diaTrans;
    }

    /// <summary>
    /// Up and Down get the same size. Only the tail chosen by isLeft is moved to otherPos and kept
    /// active; the other tail is hidden.
    /// </summary>
    public void SetDialogInfo(Transform targetTrans, Vector2 wh, Vector2 upPos, Vector2 downPos, Vector2 otherPos, bool isLeft = false)
    {
        Transform tmp_trans = targetTrans.Find("Dialog");
        if (null == tmp_trans) { return; }
        RectTransform tmp_upTrans = tmp_trans.Find("Up").GetComponent<RectTransform>();
        RectTransform tmp_downTrans = tmp_trans.Find("Down").GetComponent<RectTransform>();
        if (null == tmp_upTrans || null == tmp_downTrans)
        {
            return;
        }
        tmp_upTrans.sizeDelta = wh;
        tmp_upTrans.anchoredPosition = upPos;
        tmp_downTrans.sizeDelta = wh;
        tmp_downTrans.anchoredPosition = downPos;

        GameObject tmp_left = tmp_trans.Find("Left").gameObject;
        GameObject tmp_right = tmp_trans.Find("Right").gameObject;

        if (null == tmp_left || null == tmp_right) { return; }

        if (isLeft)
        {
            tmp_left.GetComponent<RectTransform>().anchoredPosition = otherPos;
        }
        else
        {
            tmp_right.GetComponent<RectTransform>().anchoredPosition = otherPos;
        }
        tmp_left.SetActive(isLeft);
        tmp_right.SetActive(!isLeft);
    }

    public void SetCaracterInfo(Transform targetTrans, string caracterPath, string aniName, float scaleValue, Vector2 pos, System.Action<Transform> cb = null)
    {
        Transform tmp_caracterTrans = targetTrans.Find("Caracter");
        tmp_caracterTrans.GetComponent<RectTransform>().anchoredPosition = pos;
        GameObject tmp_tObj = null;
        // Loads the prefab from Resources and parents it at the Caracter origin with uniform
        // scale. It puts the armature on the "UI" sorting layer, plays aniName, and passes the
        // instance to cb.
        tmp_tObj = Instantiate(Resources.Load<GameObject>(caracterPath));
        if (null != tmp_tObj)
        {
            tmp_tObj.transform.parent = tmp_caracterTrans;
            tmp_tObj.transform.localPosition = Vector3.zero;
            tmp_tObj.transform.localScale = Vector3.one * scaleValue;
            tmp_tObj.GetComponent<Bone2D.Armature>().sortingLayerName = "UI";
            tmp_tObj.transform.GetComponent<Animator>().Play(aniName);
            tmp_tObj.name = "cObj";
            if (cb != null) { cb(tmp_tObj.transform); }
        }
    }

    public void SetTxtInfo(Transform targetTrans, string txt, Vector2 pos)
    {
        // Writes txt into the TextMesh on Dialog/Txt and places it at pos.
        Transform tmp_trans = targetTrans.Find("Dialog"); if (null == tmp_trans) { return; }
        RectTransform tmp_upTrans = tmp_trans.Find("Txt").GetComponent<RectTransform>(); if (tmp_upTrans == null) { return; }
        tmp_upTrans.GetComponent<TextMesh>().text = txt;
        tmp_upTrans.anchoredPosition = pos;

    }

    public void ShowCaracter(Transform targetTrans, System.Action cb)
    {
        // Slides the target to the origin over 0.5 s, then runs cb.
        targetTrans.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
        {
            if (cb != null) { cb(); }
        });
    }

    public void HideCaracter(Transform targetTrans, System.Action cb = null)
    {

        // Slides the target off to x = 1000 over 0.5 s, then runs cb if it is set.
        targetTrans.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000, 0), 0.5f).OnComplete(() =>
        {
            if (cb != null) { cb(); }
        });
    }

    public void ScaleDialogOnly(Transform targetTrans, bool isShow = false)
    {
        Transform tmp_dialog = targetTrans.Find("Dialog");
        if (isShow)
        {
            // Shown dialogs scale to 1.5. Hidden ones scale to 0 and are not deactivated.
            tmp_dialog.DOScale(1.5f, 0.5f);
        }
        else
        {
            tmp_dialog.DOScale(0, 0.5f);
        }
    }

    public void AfterTime(float time, System.Action call = null)
    {
        // Runs on this object, so StopAllCoroutines or deactivating the object cancels pending
        // callbacks.
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // Puts the shop popup under the object tagged Canvas and resets its scale and position.
        Transform iapPu = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
        iapPu.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPu.localScale = Vector3.one;
        iapPu.localPosition = Vector3.zero;
    }


    //显示0级bar
    public void ShowFirSelect()
    {
        // Resets the first-level scroll to the top, then slides that panel out to x = 287.
        firstContent.anchoredPosition = Vector2.zero;
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosX(287, 0.75f).SetEase(Ease.OutCubic);
    }
    //显示1级bar
    public void ShowSecSelect(RectTransform bar)
    {
        // The first panel retracts first. Only after that does the second level swap in the bar,
        // update the background and slide out to x = 485.
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // Clearing before reparenting keeps at most one bar under secondContent.
            ClearSecondbar();
            OnBarSelect(bar);
            bar.gameObject.SetActive(true);
            bar.SetParent(secondContent);//设置父级
            bar.localScale = Vector3.one;
            secondContent.anchoredPosition = Vector2.zero;
            secSelectTrans.DOKill();
            secSelectTrans.DOAnchorPosX(485, 0.75f).SetEase(Ease.OutCubic);
        });
    }
    /// <summary>
    /// The reverse of ShowSecSelect: the second panel retracts before the first slides back out.
    /// </summary>
    public void BackFirSelect()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(287, 0.75f).SetEase(Ease.OutCubic);
        });

    }
    /// <summary>
    /// Retracts both levels one after the other, each over 0.35 s instead of 0.75 s.
    /// </summary>
    public void HideFirSelect()
    {
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
            });
        });
    }
    //清空第二级的所有物体
    public void ClearSecondbar()
    {
        // Only the first child is parked, which is enough while ShowSecSelect keeps one bar at a
        // time. The bar returns under this object, off screen and inactive, ready for reuse.
        if (secondContent.childCount > 0)
        {
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(this.transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }


    //切换背景
    void OnBarSelect(RectTransform bar)
    {
        // The bar's index in barAboutIndex selects the background at the same index. Example: a
        // bar at index 2 turns every background off and then turns barAboutBg[2] on. An unlisted
        // bar leaves the backgrounds untouched.
        if (barAboutIndex == null || barAboutIndex.Count <= 0)
            return;
        int pos = -1;
        for (int i = 0; i < barAboutIndex.Count; i++)
        {
            if (bar == barAboutIndex[i])
            {
                pos = i;
                break;
            }
        }
        if (pos == -1)
        {
            return;
        }
        if (barAboutBg == null || barAboutBg.Count <= 0)
            return;
        foreach (GameObject t in barAboutBg)
        {
            t.SetActive(false);
        }
        // An index past the end of barAboutBg leaves every background off.
        if (pos >= 0 && pos < barAboutBg.Count)
        {
            barAboutBg[pos].SetActive(true);
        }
    }

    /// <summary>
    /// The Button overload keeps the default touch scaling on.
    /// </summary>
    protected void AddButtonClick(Button button, System.Action e, string soundPath = "")
    {
        if (button == null)
            return;
        AddButtonClick(button.transform, e, soundPath);
    }
    protected void AddButtonClick(Transform trans, System.Action e, string soundPath = "", bool needUITouchScale = true)
    {
        if (trans == null)
            return;
        // Reuses an existing UIButtonDown, so repeated calls stack listeners on one component.
        UIButtonDown buttonDown = trans.GetComponent<UIButtonDown>();
        if (buttonDown == null)
            buttonDown = trans.gameObject.AddComponent<UIButtonDown>();
        if (needUITouchScale && trans.GetComponent<UITouchScale>() == null)
            trans.gameObject.AddComponent<UITouchScale>();
        if (needUITouchScale && trans.GetComponent<UITouchScale>() != null)
            trans.GetComponent<UITouchScale>().enabled = true;
        buttonDown.AddListener(e, soundPath);
    }
    protected void removeButtonClick(Button button, System.Action e)
    {
        if (button == null)
            return;
        removeButtonClick(button.transform, e);
    }
    protected void removeButtonClick(Transform trans, System.Action e)
    {
        if (trans == null)
            return;
        UIButtonDown buttonDown = trans.GetComponent<UIButtonDown>();
        if (buttonDown == null)
            return;
        // Touch scaling is disabled even when other listeners remain on the button.
        if (trans.GetComponent<UITouchScale>() != null)
        {
            trans.gameObject.GetComponent<UITouchScale>().enabled = false;
        }
        buttonDown.RemoveListener(e);
    }
    protected void removeButtonAllClick(Button button)
    {
        if (button == null)
            return;
        removeButtonAllClick(button.transform);
    }
    protected void removeButtonAllClick(Transform trans)
    {
        if (trans == null)
            return;
        UIButtonDown buttonDown = trans.GetComponent<UIButtonDown>();
        if (buttonDown == null)
            return;
        // Clears every listener but leaves touch scaling as it was.
        buttonDown.RemoveAllListener();
    }




    // UI进度条的显示和隐藏 --------------------------
    protected virtual void OnEnable()
    {
        // Progress updates arrive only while this object is enabled. Overrides need to call the
        // base method to keep the subscription.
        Messenger.AddListener<float,string>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
        this.addListener();
    }

    protected virtual void OnDisable()
    {
        // Pairs with OnEnable so a disabled screen stops receiving progress updates.
        Messenger.RemoveListener<float,string>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
        this.removeListener();
    }

    protected virtual void addListener() { }
    protected virtual void removeListener() { }


    private void Update(){
        // Advances the timer that SetProgress uses to decide when to restart the progress sound.
        if(m_isProgeress && m_playProgress){
            m_swabTime += Time.deltaTime;
        }

    }
}
