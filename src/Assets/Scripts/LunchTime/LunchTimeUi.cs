/*
 * Runs the lunch-time scene's UI: category buttons, a finish button, and two timed dialogue
 * sequences. The category buttons open a secondary icon panel. The finish button either returns to
 * the map or starts the eating phase. ShowBegin plays four lines of dialogue on an AfterTime
 * schedule, advancing m_showStep as it goes, and then calls RealStartGame; ShowEnd plays one line
 * and then calls EatFood. While a line is speaking, m_canSkip is open, and NoSeeShow uses it to
 * jump to the next step and rerun the rest of the schedule.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LunchTimeUi : CommonUIManager
{
    /// <summary>
    /// Dialogue instances cloned by the D1/D2 methods; the skip steps and HideCaracter read them
    /// later, and AlexD2/AmandaD2 reuse an existing one instead of cloning again.
    /// </summary>
    Transform m_amandaTrans;
    Transform m_alexTrans;
    Transform m_smithTrans;
    /// <summary>
    /// Set from shortly after a line starts until its bubble shrinks; NoSeeShow ignores taps
    /// outside that window.
    /// </summary>
    bool m_canSkip = false;

    int m_showStep = 0; // 0 1 2 3 4 5

    /// <summary>
    /// Active only while a dialogue sequence is running; every path that ends a sequence
    /// deactivates it again.
    /// </summary>
    public GameObject showBtn;

    /// <summary>
    /// Panels passed to ShowSecSelect by the category buttons; UnlockContents also scans them for
    /// icon buttons.
    /// </summary>
    public RectTransform tableIcons;
    public RectTransform cupCakeIcons;
    public RectTransform fruitIcons;
    public RectTransform plateIcons;

    #region 玩家自己选择


    public void OnTableSelect()
    {
        ShowSecSelect(tableIcons);
    }

    public void OnCupCakeSelect()
    {
        ShowSecSelect(cupCakeIcons);
    }

    public void OnFruitSelect()
    {
        ShowSecSelect(fruitIcons);
    }

    public void OnPlateSelect()
    {
        ShowSecSelect(plateIcons);
    }

    /// <summary>
    /// Kills any running tween on secSelectTrans first so it does not fight the 0.75 s slide back
    /// to x = 0; the view is told the selection is complete only when that slide ends.
    /// </summary>
    public void OnRightClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            LunchTimeController.Instance.view.OnCompeleteSelectClick();
        });
    }

    
    /// <summary>
    /// Disabling the button runs at once, before the 0.5 s slide ends, so a second tap cannot queue
    /// another completion callback.
    /// </summary>
    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

        buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
        {
            // 在玩游戏的时候是可以点击的，判断还有没有获得内容
            if (LunchTimeController.Instance.view.IsAllOver())
            {
                // Marks map 4 as reached; DoneMap is only raised, so a stored 2 becomes 4 while a
                // stored 6 stays 6.
                PlayerPrefs.SetInt("GetMap", 4);
                int doneMap = PlayerPrefs.GetInt("DoneMap", 0);

                if(4 >= doneMap)
                {
                    PlayerPrefs.SetInt("DoneMap", 4);
                }

                // Counts finished plays under the "rateUs" key.
                int rateUs = PlayerPrefs.GetInt("rateUs", 0);
                PlayerPrefs.SetInt("rateUs", rateUs + 1);
                HideFinishBtn();

                Loading loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "Map";
            }
            else
            {
                // Otherwise the view is flagged as over and the eating phase begins instead of
                // leaving the scene.
                HideFinishBtn();
                LunchTimeController.Instance.view.SetOverValue(true);
                LunchTimeController.Instance.view.BeginEatLunch();
            }
        });

        buttonFinish.enabled = false;
    }


    #endregion

    #region 对白
    /// <summary>
    /// Alex speaks from the left (x = -600). The voice, talk animation and bubble start only once
    /// ShowCaracter's callback fires. The skip window runs from 1 s to 2.5 s, when the bubble
    /// closes.
    /// </summary>
    void AlexD1()
    {
        m_alexTrans = CloneShowDialog("Alex", new Vector2(-600, 0));
        SetTxtInfo(m_alexTrans, "It’s totally the \nsame every day.", new Vector2(-18, 46));
        SetDialogInfo(m_alexTrans, new Vector2(243, 61), new Vector2(-19, 74), new Vector2(-19, 16), new Vector2(-14, -30), true);
        SetCaracterInfo(m_alexTrans, "Alex", "alex_breath_standup", 0.8f, new Vector2(45, -833));

        ShowCaracter(m_alexTrans, delegate
        {
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv4_Itstotallythesameeveryday");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv4/1 - It’s totally the same every day", 1);
            ScaleDialogOnly(m_alexTrans, true);
        });

        AfterTime(1, delegate
        {
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(2.5f, delegate
        {
            m_canSkip = false;
            ScaleDialogOnly(m_alexTrans, false);
        });
    }

    /// <summary>
    /// Amanda's opening line, from the right. Between 1 s and 4 s the finger hint and the skip
    /// window are open together, and both close when the bubble shrinks.
    /// </summary>
    void AmandaD1()
    {
        m_amandaTrans = CloneShowDialog("Amanda", new Vector2(600, 0));
        SetTxtInfo(m_amandaTrans, "I’m so hungry, \nI can’t wait for\nlunch.", new Vector2(26, 26));
        SetDialogInfo(m_amandaTrans, new Vector2(200, 60), new Vector2(25, 54), new Vector2(25, -4), new Vector2(26, -50), false);
        SetCaracterInfo(m_amandaTrans, "amanda", "amand_breath", 1.14f, new Vector2(152, -674));

        ShowCaracter(m_amandaTrans, delegate
        {
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_lv4_Imsohungry");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Amanda/lv4/1 - I’m so hungry, I can’t wait for lunch", 1);
            ScaleDialogOnly(m_amandaTrans, true);
        });

        AfterTime(1, delegate
        {
            LunchTimeController.Instance.view.FingerScaleByOne(new Vector3(1.25f, 2, 0), true);
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(4, delegate
        {
            m_canSkip = false;
            LunchTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            ScaleDialogOnly(m_amandaTrans, false);
        });
    }

    /// <summary>
    /// Reuses the Alex instance from AlexD1 when it exists; otherwise it clones one. ShowCaracter
    /// is not called here, so the animation and voice start immediately. Skippable from 0.5 s to
    /// 2.5 s.
    /// </summary>
    void AlexD2()
    {
        if (m_alexTrans == null)
        {
            m_alexTrans = CloneShowDialog("Alex", new Vector2(600, 0));
            SetCaracterInfo(m_alexTrans, "Alex", "alex_breath_standup", 0.8f, new Vector2(-18, 46));
        }

        SetTxtInfo(m_alexTrans, "No way...", new Vector2(6, 71));
        SetDialogInfo(m_alexTrans, new Vector2(240, 80), new Vector2(1, 106), new Vector2(1, 29), new Vector2(8, -27), true);
        m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv4_Noway");
        AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv4/2 - No way..", 1);
        ScaleDialogOnly(m_alexTrans, true);

        AfterTime(0.5f, delegate
        {
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(2.5f, delegate
        {
            m_canSkip = false;
            ScaleDialogOnly(m_alexTrans, false);
        });
    }

    /// <summary>
    /// Same reuse rule as AlexD2, applied to Amanda; the longer line keeps the skip window open
    /// from 0.5 s to 5 s.
    /// </summary>
    void AmandaD2()
    {
        if(m_amandaTrans == null)
        {
            m_amandaTrans = CloneShowDialog("Amanda", new Vector2(-600, 0));
            SetCaracterInfo(m_amandaTrans, "amanda", "amand_breath", 1.14f, new Vector2(152, -674));
        }

        SetTxtInfo(m_amandaTrans, "That’s not true. \nI heard we need \nto make some of \nthe food by \nourselves today.", new Vector2(6, 71));
        SetDialogInfo(m_amandaTrans, new Vector2(240, 80), new Vector2(1, 106), new Vector2(1, 29), new Vector2(8, -27), false);
        m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_lv4_ThatsnottrueIheardwe");
        AudioManager.Instance.PlaySoundEffect("VO/Story/Amanda/lv4/2 - That’s not true. I heard we need to make some of the food by ourselves today", 1);
        ScaleDialogOnly(m_amandaTrans, true);

        AfterTime(0.5f, delegate
        {
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(5, delegate
        {
            m_canSkip = false;
            ScaleDialogOnly(m_amandaTrans, false);
        });
    }

    /// <summary>
    /// The teacher's warning shown by ShowEnd; the finger hint and skip window are open from 1 s to
    /// 3.5 s.
    /// </summary>
    private void SmithD1()
    {

        m_smithTrans = CloneShowDialog("Smith", new Vector2(600, 0));
        SetTxtInfo(m_smithTrans, "Don’t waste any \nof the food! I’m \nwatching you!", new Vector2(-76, 80));
        SetDialogInfo(m_smithTrans, new Vector2(240, 60), new Vector2(-78, 109), new Vector2(-78, 51), new Vector2(-85, 5), false);
        SetCaracterInfo(m_smithTrans, "Smith", "breath", 1, new Vector2(-31, -241));

        ShowCaracter(m_smithTrans, delegate
        {
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv4");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv4/1 - Don’t waste any of the food! I’m watching you!", 1);
            ScaleDialogOnly(m_smithTrans, true);
        });

        AfterTime(1, delegate
        {
            LunchTimeController.Instance.view.FingerScaleByOne(new Vector3(0.48f, 2.5f, 0), true);
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(3.5f, delegate
        {
            LunchTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);
            m_canSkip = false;
            ScaleDialogOnly(m_smithTrans, false);
        });
    }
    #endregion
    /// <summary>
    /// Opening timeline: Amanda at 0 s, Alex at 4.5 s, Amanda at 7.5 s, Alex at 13 s, both hidden
    /// at 16 s, play starts at 17 s. m_showStep tracks which line is current so that NoSeeShow
    /// knows where to resume.
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);
        // Moves the finger sprite to the "Bear" sorting layer while the mask is shown.
        LunchTimeController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);

        m_showStep = 1;
        AmandaD1();

        AfterTime(4.5f, delegate
        {
            m_showStep = 2;
            AlexD1();
        });

        AfterTime(7.5f, delegate
        {
            m_showStep = 3;
            AmandaD2();
        });

        AfterTime(13, delegate
        {
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(16, delegate
        {
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(17, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.RealStartGame();
        });
    }


    /// <summary>
    /// 没看路演
    /// </summary>
    public void NoSeeShow()
    {
        // A tap outside a speaking line does nothing.
        if (!m_canSkip)
        {
            return;
        }

        // Closing the window first means a second quick tap cannot skip two steps at once.
        m_canSkip = false;
        LunchTimeController.Instance.view.FingerScaleByOne(Vector3.zero, false);

        // 这个地方说明是第一步
        if (m_showStep == 1)
        {
            // Stops the coroutines running on this component before the step method starts its own
            // shortened schedule. For example, a tap during Alex's first line (step 2) goes to
            // ShowStep3.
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
        else if (m_showStep == 4)
        {
            StopAllCoroutines(); 
            ShowStep5();
        }
        else if (m_showStep == 5)
        {
            StopAllCoroutines(); 
            ShowStep6();
        }
    }

    /// <summary>
    /// Silences Amanda's first line, collapses its bubble and returns her to the breathing loop. It
    /// then replays the remaining timeline shifted back by 4.5 s, when AlexD1 would have started:
    /// 7.5 → 3, 13 → 8.5, 16 → 11.5, 17 → 12.5.
    /// </summary>
    void ShowStep2()
    {
        if (m_amandaTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Amanda/lv4/1 - I’m so hungry, I can’t wait for lunch");
            m_amandaTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_breath");
        }

        m_showStep = 2;
        AlexD1();

        AfterTime(3, delegate
        {
            m_showStep = 3;
            AmandaD2();
        });

        AfterTime(8.5f, delegate
        {
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(11.5f, delegate
        {
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(12.5f, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.RealStartGame();
        });
    }

    /// <summary>
    /// Cuts Alex's first line, then runs the rest shifted by 7.5 s: 13 → 5.5, 16 → 8.5, 17 → 9.5.
    /// </summary>
    void ShowStep3()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv4/1 - It’s totally the same every day");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }

        m_showStep = 3;
        AmandaD2();

        AfterTime(5.5f, delegate
        {
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(8.5f, delegate
        {
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(9.5f, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.RealStartGame();
        });
    }

    /// <summary>
    /// Cuts Amanda's second line and shifts by 13 s: the hide at 16 becomes 3 and the game start at
    /// 17 becomes 4.
    /// </summary>
    void ShowStep4()
    {
        if (m_amandaTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Amanda/lv4/2 - That’s not true. I heard we need to make some of the food by ourselves today");
            m_amandaTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_breath");
        }

        m_showStep = 4;
        AlexD2();

        AfterTime(3, delegate
        {
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(4, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.RealStartGame();
        });
    }

    /// <summary>
    /// Skipping the final line has nothing left to play, so both characters are hidden at once and
    /// the game starts 1 s later.
    /// </summary>
    void ShowStep5()
    {
        if(m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv4/2 - No way..");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }
        HideCaracter(m_alexTrans);
        HideCaracter(m_amandaTrans);
        AfterTime(1, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.RealStartGame();
        });
    }

    /// <summary>
    /// Closing sequence, with step 5 so that a skip routes to ShowStep6. Smith is hidden at 4 s and
    /// the view's EatFood runs at 5 s.
    /// </summary>
    public void ShowEnd()
    {
        showBtn.SetActive(true);
        LunchTimeController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        maskObj.SetActive(true);
        m_showStep = 5;
        SmithD1();

        AfterTime(4, delegate
        {
            HideCaracter(m_smithTrans);
        });

        AfterTime(5, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.EatFood();
        });
    }

    /// <summary>
    /// Cuts Smith's line, hides him, and calls EatFood 1 s later, matching the last second of
    /// ShowEnd.
    /// </summary>
    void ShowStep6()
    {
        if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv4/1 - Don’t waste any of the food! I’m watching you!");
            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }

        HideCaracter(m_smithTrans);

        AfterTime(1, delegate
        {
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
            LunchTimeController.Instance.view.EatFood();
        });
    }

    #region 解锁新的食物
    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive children, so icons in hidden
    /// panels or slots are unlocked too. Unlock is called on every ToolIconButton under the four
    /// panels.
    /// </summary>
    public void UnlockContents()
    {
        var plateArray = plateIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var p in plateArray)
        {
            p.Unlock();
        }

        var tableArray = tableIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var t in tableArray)
        {
            t.Unlock();
        }

        var fruitArray = fruitIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var f in fruitArray)
        {
            f.Unlock();
        }

        var cupcakeArray = cupCakeIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var c in cupcakeArray)
        {
            c.Unlock();
        }
    }
    #endregion

    #region 解锁新的游戏
    public void UnlockLevels()
    {

    }
    #endregion
}
