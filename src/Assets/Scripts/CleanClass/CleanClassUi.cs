/*
 * Drives the cleaning-classroom interface: the tool panels, the finish button, and Miss Smith's
 * intro and outro dialogs. The controller's Instance links this class to the view, which it asks
 * to return tools, animate the hint finger, fly in the dustbin tool and handle closing the
 * secondary panel. Each dialog runs on a timeline of AfterTime callbacks. m_canSkip opens a tap
 * window in which NoSeeShow, reached through the transparent showBtn, cuts the timeline short,
 * using m_showStep to pick the intro or outro skip path. The intro ends by flying in the dustbin
 * tool and the outro by loading the Map scene.
 */
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// 打扫教室的游戏UI层的控制类。
/// </summary>
public class CleanClassUi : CommonUIManager
{
    #region 字段


    /// <summary>
    /// 二级选择的黑板图标父节点。
    /// </summary>
    public RectTransform blackBoardIcons;
    /// <summary>
    /// 二级选择的旗帜图标父节点。
    /// </summary>
    public RectTransform flagIcons;
    /// <summary>
    /// 二级选择的椅子图标父节点。
    /// </summary>
    public RectTransform chairIcons;
    /// <summary>
    /// 二级选择的课桌图标父节点。
    /// </summary>
    public RectTransform deskIcons;
    /// <summary>
    /// 支线的对话物体的根节点变换组件。
    /// </summary>
    private Transform m_smithTrans;
    /// <summary>
    /// 是否对屏幕点击跳过对话。
    /// </summary>
    private bool m_canSkip;
    /// <summary>
    /// 跳过用的一个透明的Button物体。
    /// </summary>
    public GameObject showBtn;
    /// <summary>
    /// 现在的支线对话的步骤。
    /// </summary>
    private int m_showStep;

    #endregion

    #region CommonUIManager回调

    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Progress is saved only after the button's 0.5 s slide-out completes: GetMap is set to 2
        // and rateUs gets one more count.
        buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                PlayerPrefs.SetInt("GetMap", 2);
                int doneMap = PlayerPrefs.GetInt("DoneMap", 0);
                // DoneMap is only ever raised to 2 here, never lowered: a stored 0 or 1 becomes 2,
                // while a stored 3 stays 3.
                if (2 >= doneMap)
                {
                    PlayerPrefs.SetInt("DoneMap", 2);
                }
                int rate = PlayerPrefs.GetInt("rateUs", 0);
                PlayerPrefs.SetInt("rateUs", rate + 1);

                HideFinishBtn();
                CleanClassController.Instance.view.GoBackTools();
            });
        // Disabling the button right away keeps a second tap during the tween from queuing the
        // save and GoBackTools twice.
        buttonFinish.enabled = false;
    }

    #endregion

    #region 对外公开方法

    /// <summary>
    /// 点击二级选择打叉按钮回调方法。
    /// </summary>
    public void OnRightClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Killing tweens already on the panel means a half-finished open slide cannot fight this
        // 0.75 s return to x = 0, and DealRightClick runs only once the panel is back.
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                CleanClassController.Instance.view.DealRightClick();
            });
    }

    /// <summary>
    /// 点击打开黑板的二级选择。
    /// </summary>
    public void OnSelectBlackBoard()
    {
        ShowSecSelect(blackBoardIcons);
    }

    /// <summary>
    /// 点击打开旗帜的二级选择。
    /// </summary>
    public void OnSelectFlag()
    {
        ShowSecSelect(flagIcons);
    }

    /// <summary>
    /// 点击打开椅子的二级选择。
    /// </summary>
    public void OnSelectChair()
    {
        ShowSecSelect(chairIcons);
    }

    /// <summary>
    /// 点击打开课桌的二级选择。
    /// </summary>
    public void OnSelectDesk()
    {
        ShowSecSelect(deskIcons);
    }

    /// <summary>
    /// 解锁物品图标。
    /// </summary>
    public void UnlockContents()
    {
        // Passing true includes inactive objects, so icons in panels that are currently hidden are
        // unlocked too.
        foreach (ToolIconButton toolIconBtn in blackBoardIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            toolIconBtn.Unlock();
        }
        foreach (ToolIconButton toolIconBtn in chairIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            toolIconBtn.Unlock();
        }
        foreach (ToolIconButton toolIconBtn in deskIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            toolIconBtn.Unlock();
        }
        foreach (ToolIconButton toolIconBtn in flagIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            toolIconBtn.Unlock();
        }
    }

    /// <summary>
    /// 解锁关卡。
    /// </summary>
    public void UnlockLevels()
    {
    }

    #endregion

    #region 支线

    /// <summary>
    /// 开始的对话。
    /// </summary>
    private void SmithD1()
    {
        // Timeline of the intro line: at 1 s the finger appears and taps start to count, and at
        // 5.5 s the finger and bubble hide and taps are ignored again. ShowBegin adds the later
        // steps.
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600, 0));
        SetTxtInfo(m_smithTrans, "Oh no, the classroom\nis in a mess!I need to\nclean it up!", new Vector2(-76, 80));
        SetDialogInfo(m_smithTrans, new Vector2(240, 60), new Vector2(-78, 109), new Vector2(-78, 51), new Vector2(-85, 5), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1, new Vector2(-31, -241));
        ShowCaracter(m_smithTrans, () =>
            {
                m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv2_ohno");
                AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv2/1 - oh no the classroom is in a mess");
                ScaleDialogOnly(m_smithTrans, true);
            });

        AfterTime(1, () =>
            {
                CleanClassController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0), true);
                if (!m_canSkip)
                {
                    m_canSkip = true;
                }
            });
        AfterTime(5.5f, () =>
            {
                CleanClassController.Instance.view.FingerScaleByOne(Vector3.zero, false);
                m_canSkip = false;
                ScaleDialogOnly(m_smithTrans, false);
            });
    }

    /// <summary>
    /// 第二句对话。
    /// </summary>
    private void SmithD2()
    {
        // Same layout as SmithD1 but with a shorter window: skipping is possible only from 1 s to
        // 2.5 s.
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600, 0));
        SetTxtInfo(m_smithTrans, "Now it’s time for\nclass to begin!", new Vector2(-76, 80));
        SetDialogInfo(m_smithTrans, new Vector2(240, 60), new Vector2(-78, 109), new Vector2(-78, 51), new Vector2(-85, 5), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1, new Vector2(-31, -241));
        ShowCaracter(m_smithTrans, () =>
            {
                m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv2_now");
                AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv2/2 - Now it’s time for class to begin!");
                ScaleDialogOnly(m_smithTrans, true);
            });

        AfterTime(1, () =>
            {
                CleanClassController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0), true);
                if (!m_canSkip)
                {
                    m_canSkip = true;
                }
            });
        AfterTime(2.5f, () =>
            {
                CleanClassController.Instance.view.FingerScaleByOne(Vector3.zero, false);
                m_canSkip = false;
                ScaleDialogOnly(m_smithTrans, false);
            });
    }

    /// <summary>
    /// 显示起始的支线对话。
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);
        // The finger sprite moves to the Bear sorting layer before the mask is turned on for the
        // dialog.
        CleanClassController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        // Step 1 makes NoSeeShow take the intro skip path, ShowStep2.
        m_showStep = 1;
        SmithD1();
        // Unskipped intro: the character hides at 6 s, and at 7 s the mask and skip button go away
        // and the dustbin tool flies in.
        AfterTime(6, () =>
            {
                HideCaracter(m_smithTrans);
            });
        AfterTime(7f, () =>
            {
                m_canSkip = false;
                showBtn.SetActive(false);
                maskObj.SetActive(false);
                CleanClassController.Instance.view.FlyDustbinTool();
            });
    }

    /// <summary>
    /// 跳过起始对话的显示。
    /// </summary>
    private void ShowStep2()
    {
        // The null check covers only stopping the voice and resetting the bubble and animation.
        // Zero scale hides the bubble at once, and the character returns to its breath loop before
        // hiding.
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv2/1 - oh no the classroom is in a mess");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        HideCaracter(m_smithTrans);
        // After a 1 s pause this ends just as ShowBegin's 7 s step does, so a skipped intro
        // reaches the same state.
        AfterTime(1, () =>
            {
                m_canSkip = false;
                showBtn.SetActive(false);
                maskObj.SetActive(false);
                CleanClassController.Instance.view.FlyDustbinTool();
            });
    }

    /// <summary>
    /// 对话触点的回调方法。
    /// </summary>
    public void NoSeeShow()
    {
        // Taps outside the window that the dialog methods open are ignored, and clearing the flag
        // at once makes a double tap count only once.
        if (!m_canSkip)
        {
            return;
        }
        m_canSkip = false;
        CleanClassController.Instance.view.FingerScaleByOne(Vector3.zero, false);

        if (m_showStep == 1)
        {
            // Every coroutine this component runs is stopped before the step-specific skip path
            // takes over. Any other m_showStep value only hides the finger.
            StopAllCoroutines();
            ShowStep2();
        }
        else if (m_showStep == 2)
        {
            StopAllCoroutines();
            ShowStep3();
        }
    }

    /// <summary>
    /// 显示第二句对话。
    /// </summary>
    public void ShowEnd()
    {
        showBtn.SetActive(true);
        CleanClassController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 2;
        SmithD2();
        // Unskipped outro: the character hides at 3 s, and at 4 s the overlay closes and a Loading
        // object from Resources is told to go to the Map scene.
        AfterTime(3, () =>
            {
                HideCaracter(m_smithTrans);
            });
        AfterTime(4, () =>
            {
                m_canSkip = false;
                showBtn.SetActive(false);
                maskObj.SetActive(false);
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "Map";
            });
    }

    /// <summary>
    /// 跳过第二句对话的显示。
    /// </summary>
    private void ShowStep3()
    {
        // Mirrors ShowStep2 for the outro line, ending after 1 s with the same Map load as
        // ShowEnd.
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv2/2 - Now it’s time for class to begin!");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        HideCaracter(m_smithTrans);
        AfterTime(1, () =>
            {
                m_canSkip = false;
                showBtn.SetActive(false);
                maskObj.SetActive(false);
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "Map";
            });
    }

    #endregion
}
