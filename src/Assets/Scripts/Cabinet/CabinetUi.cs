/*
 * Runs the cabinet scene's UI. The three category handlers open their icon panel through the base
 * class. OnRightClick and OnClickFinish tween out before handing control to CabinetController's
 * view, and OnClickFinish also records map and rating counters in PlayerPrefs. ShowBegin plays
 * five lines between Alex and Amanda on fixed AfterTime offsets, then restores the camera and map
 * objects and points the finger at the door; EndShow plays Miss Smith's line and Alex's reply,
 * then loads the Map scene. Each line opens a skip window through m_canSkip and records its number
 * in m_showStep, and NoSeeShow uses both to drop the pending schedule and jump to the next line
 * through a ShowStep method whose offsets are the originals minus the skipped time.
 */
using UnityEngine;
using DG.Tweening;

public class CabinetUi : CommonUIManager 
{
    /// <summary>
    /// Dialog clones made by CloneShowDialog for each speaker. They stay set after a line ends, so
    /// later lines reuse them and the ShowStep methods can stop the voice, hide the bubble and
    /// reset the animator of a cut line.
    /// </summary>
    Transform m_amandaTrans,m_alexTrans,m_smithTrans;

    public RectTransform stickerIcons;
    public RectTransform clothIcons;
    public RectTransform pantsIcons;

    /// <summary>
    /// True only inside each line's skip window. The window opens 0.5 or 1 s after the line starts
    /// and closes when its bubble scales away, so NoSeeShow ignores taps while it is false,
    /// including in the gaps between lines.
    /// </summary>
    bool m_canSkip;
    /// <summary>
    /// Number of the line now playing: 1 to 5 for ShowBegin's lines, 6 and 7 for EndShow's.
    /// NoSeeShow jumps from step n to ShowStep(n+1), and the skip schedules also set 6 at the hide
    /// and 7 at the end.
    /// </summary>
    int m_showStep;

    public GameObject showBtn;
    public GameObject camObj;
    public GameObject mapObj;

    /// <summary>
    /// The three category handlers differ only in which icon panel they pass to the base class
    /// ShowSecSelect.
    /// </summary>
    public void OnSelectSticker()
    {
        this.ShowSecSelect(stickerIcons);
    }

    public  void OnSelectCloth()
    {
         this.ShowSecSelect(clothIcons);
    }

    public  void OnSelectPants()
    {
         this.ShowSecSelect(pantsIcons);
    }

    public  void OnRightClick()
    {
       AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // DOKill(false) kills running tweens on the panel without completing them, so a slide
        // already in progress neither jumps to its end nor runs its OnComplete; only this new 0.75
        // s slide to anchor X 0 calls DealRightClick.
        secSelectTrans.DOKill(false);
      secSelectTrans.DOAnchorPosX(0,0.75f, false).SetEase(Ease.OutCubic).OnComplete(()=>
        {
            CabinetController.Instance.view.DealRightClick();
        });
    }

    public  override void OnClickFinish()
    {
         AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // The button slides to local X 60 with an InBack ease over 0.5 s; the progress keys are
        // written and the characters sent back only when the slide completes.
        buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack).OnComplete(()=>
        {
            // 获取到map的图
            PlayerPrefs.SetInt("GetMap", 1);
            // DoneMap is raised to 1 only from 0 or 1, so a larger stored value is kept: 0 becomes
            // 1 and 3 stays 3.
            var doneMap = PlayerPrefs.GetInt("DoneMap", 0);
            if (doneMap <= 1)
            {
                PlayerPrefs.SetInt("DoneMap", 1);
            }
            // rateUs counts finishes, starting from 0 when the key is missing, so the first finish
            // stores 1.
            int _Uscount = PlayerPrefs.GetInt("rateUs", 0);
            PlayerPrefs.SetInt("rateUs", _Uscount + 1);

            this.HideFinishBtn();
            CabinetController.Instance.view.CaracterGoBack();
        });
        // Disabled right after the tween starts rather than in its callback, so it is already off
        // for the whole slide-out.
        buttonFinish.enabled = false;
    }

    /// <summary>
    /// First line of the opening show. The Alex clone enters from X -600, and its animation, voice
    /// and bubble start only when ShowCaracter's callback runs. The skip window spans 1 s to 2.5 s,
    /// the same span over which the view's FingerScaleByOne is called first with a vector and then
    /// with zero.
    /// </summary>
    void AlexD1()
    {
        m_alexTrans = CloneShowDialog( "Alex", new Vector2(-600, 0));
        SetTxtInfo(m_alexTrans, "Morning, Amanda.",new Vector2(-18,148));
        SetDialogInfo(m_alexTrans,new Vector2(220,61),new Vector2(-19,159),new Vector2(-19,136),new Vector2(6,90),true);
        SetCaracterInfo(m_alexTrans,"Alex","alex_breath_standup",0.7f,new Vector2(45,-512));
        ShowCaracter(m_alexTrans,()=>{
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv1_MorningAmanda");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv1/1 - Morning, Amanda");
            ScaleDialogOnly( m_alexTrans,true);
        });

        AfterTime(1,()=>{
            CabinetController.Instance.view.FingerScaleByOne(new Vector3(1.0f,3.76f,0f));
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });
        AfterTime(2.5f,()=>{
            m_canSkip = false;
            CabinetController.Instance.view.FingerScaleByOne(Vector3.zero,false);
            ScaleDialogOnly( m_alexTrans,false);
         });
    }

    /// <summary>
    /// Amanda answers from the right (X 600). This follows the same pattern as AlexD1 but without
    /// the finger calls, with a skip window from 1 s to 2.5 s after the line starts.
    /// </summary>
    void AmandaD1()
    {
        m_amandaTrans = CloneShowDialog("Amanda",new Vector2(600,0));
        SetTxtInfo(m_amandaTrans, "Hi Alex.",new Vector2(26,136));
        SetDialogInfo(m_amandaTrans,new Vector2(200,60),new Vector2(25,159),new Vector2(25,116),new Vector2(26,70),false);
        SetCaracterInfo(m_amandaTrans,"amanda","amand_breath",1.0f,new Vector2(152,-380));
        ShowCaracter(m_amandaTrans,()=>{
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_lv1_HiAlex");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Amanda/lv1/1 - Hi Alex");
            ScaleDialogOnly( m_amandaTrans,true);
        });

        AfterTime(1,()=>{
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(2.5f,()=>{
            m_canSkip = false;
            ScaleDialogOnly( m_amandaTrans,false);
        });
    }

    /// <summary>
    /// Reuses the Alex clone from AlexD1 when it exists and only clones a new one on the right,
    /// with its own character settings, when it is null. The clone is not shown again, so its text,
    /// bubble, animation and voice switch straight away. The skip window runs from 0.5 s to 3.5 s.
    /// </summary>
    void AlexD2()
    {
        if (m_alexTrans == null)
        {
            m_alexTrans = CloneShowDialog( "Alex", new Vector2(600, 0));
            SetCaracterInfo(m_alexTrans,"Alex","alex_breath_standup",0.8f,new Vector2(-18,46));
        }
       SetTxtInfo(m_alexTrans, "Take it easy.\nI only need to \ngrab some books.",new Vector2(6,144));
       SetDialogInfo(m_alexTrans,new Vector2(240,80),new Vector2(1,153),new Vector2(1,137),new Vector2(8,81),true);
       m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv1_Takeiteasy");
       AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv1/2 - Take it easy. I only need to grab some books");
        ScaleDialogOnly( m_alexTrans,true);

        AfterTime(0.5f,()=>{
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(3.5f,()=>{
            m_canSkip = false;
            ScaleDialogOnly( m_alexTrans,false);
        });
    }

    /// <summary>
    /// Same reuse rule for Amanda, but a fresh clone comes from the left. This is the longest line,
    /// with its window open from 0.5 s to 5 s.
    /// </summary>
    void AmandaD2()
    {
        if (m_amandaTrans == null)
        {
            m_amandaTrans = CloneShowDialog( "Amanda",  new Vector2(-600, 0));
            SetCaracterInfo(m_amandaTrans,"amanda","amand_breath",1.14f,new Vector2(152,-674));
        }
        SetTxtInfo(m_amandaTrans, "The class is \nabout to begin, \nyou better rush \nto get things ready.",new Vector2(6,144));
        SetDialogInfo(m_amandaTrans,new Vector2(240,80),new Vector2(1,159),new Vector2(1,130),new Vector2(8,74),false);
       m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_lv1_Theclassisabouttobegin");
       AudioManager.Instance.PlaySoundEffect("VO/Story/Amanda/lv1/2 - The class is about to begin, you better rush to get things ready");
        ScaleDialogOnly( m_amandaTrans,true);

        AfterTime(0.5f,()=>{
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(5.0f,()=>{
            m_canSkip = false;
            ScaleDialogOnly( m_amandaTrans,false);
        });
    }

    /// <summary>
    /// Last opening line. Like AlexD2, it reuses or creates the Alex clone, with a window from 0.5
    /// s to 3.5 s.
    /// </summary>
    void AlexD3()
    {
        if (m_alexTrans == null)
        {
            m_alexTrans = CloneShowDialog("Alex",new Vector2(600,0));
            SetCaracterInfo(m_alexTrans,"Alex","alex_breath_standup",0.8f,new Vector2(-18,46));
        }
        SetTxtInfo(m_alexTrans, "Oh, no... where is \nthe right one?",new Vector2(6,148));
        SetDialogInfo(m_alexTrans,new Vector2(240,80),new Vector2(1,156),new Vector2(1,139),new Vector2(8,83),true);
        m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_lv1_Ohnowhereis");
        AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv1/3 - Oh, no... where is the right one");
        ScaleDialogOnly( m_alexTrans,true);

        AfterTime(0.5f,()=>{
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(3.5f,()=>{
            m_canSkip = false;
           ScaleDialogOnly( m_alexTrans,false);
        });
    }
   
    /// <summary>
    /// Hides camObj and mapObj and puts the finger on the Bear sorting layer while the lines play.
    /// Lines start at 0, 3, 6, 11.5 and 15.5 s, each setting m_showStep first. Both characters hide
    /// at 19.5 s, and at 20.5 s the scene objects return and the view points the finger at the
    /// door.
    /// </summary>
    public void ShowBegin()
    {
        showBtn.SetActive(true);
        CabinetController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        camObj.SetActive(false);
        mapObj.SetActive(false);
        m_showStep = 1;
        AlexD1();

        AfterTime(3,()=>{
            m_showStep = 2;
            AmandaD1();
        });

        AfterTime(6,()=>{
            m_showStep = 3;
            AmandaD2();
        });

        AfterTime(11.5f,()=>{
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(15.5f,()=>{
            m_showStep = 5;
            AlexD3();
        });

        AfterTime(19.5f, () =>
        {
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });
        AfterTime(20.5f,()=>{

            m_canSkip = false;
            showBtn.SetActive(false);
            camObj.SetActive(true);
            mapObj.SetActive(true);
            CabinetController.Instance.view.FingerClickDoor();
        });
    }

    /// <summary>
    /// Alex's reply in the ending show. The clone's own Caracter child is switched off and the line
    /// animates the view's alexAnimotor instead, so only the bubble and voice come from the clone.
    /// The window runs from 1 s to 2.5 s.
    /// </summary>
    void AlexD4()
    {
        m_alexTrans = CloneShowDialog( "Alex",  new Vector2(-600, 0));
        SetTxtInfo(m_alexTrans, "Real quick! I'm\non the way!!", new Vector2(-69, 137));
        SetDialogInfo(m_alexTrans,new Vector2(180,61),new Vector2(-68,164),new Vector2(-68,109),new Vector2(-53,62),true);
        SetCaracterInfo(m_alexTrans,"Alex","alex_breath_standup",0.6f,new Vector2(-45,-788));
        m_alexTrans.Find("Caracter").gameObject.SetActive(false);

        ShowCaracter(m_alexTrans,()=>{
            CabinetController.Instance.view.alexAnimotor.Play("alex_lv1_Realquick");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv1/4 - Real quick! I'm on the way!!");
            ScaleDialogOnly( m_alexTrans,true);
        });
        AfterTime(1,()=>{
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

         AfterTime(2.5f,()=>{
            m_canSkip = false;
            ScaleDialogOnly( m_alexTrans,false);
        });
    }

    /// <summary>
    /// Miss Smith enters from the right. Her window spans 1 s to 4.5 s, the same span as the finger
    /// calls.
    /// </summary>
    void SmithD1()
    {
        m_smithTrans = CloneShowDialog("Smith", new Vector2(600, 0));
        SetTxtInfo(m_smithTrans, "Why are you still \nhere! Alex! You'll\nbe late for class.", new Vector2(-80, 151));
        SetDialogInfo(m_smithTrans,new Vector2(200,60),new Vector2(-85,168),new Vector2(-85,134),new Vector2(-25,88),false);
        SetCaracterInfo(m_smithTrans,"Smith","breath",0.9f,new Vector2(110,45));

        ShowCaracter(m_smithTrans,()=>{
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("lv1");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv1/1 - Why are you still here! Alex! You'll be late for class");
            ScaleDialogOnly( m_smithTrans,true);
        });

        AfterTime(1,()=>{
             CabinetController.Instance.view.FingerScaleByOne(new Vector3(0,3.8f,0f));
            if (!m_canSkip)
            {
                m_canSkip = true;
            }
        });

        AfterTime(4.5f,()=>{
            CabinetController.Instance.view.FingerScaleByOne(Vector3.zero,false);
            m_canSkip = false;
            ScaleDialogOnly( m_smithTrans,false);
        });
    }

    /// <summary>
    /// Uses the same scene setup as ShowBegin. Smith's line plays at 0 s (step 6) and Alex's reply
    /// at 5 s (step 7). At 8 s a Loading object is instantiated from Resources with Map as its next
    /// scene.
    /// </summary>
    public void EndShow()
    {
        showBtn.SetActive(true);
        CabinetController.Instance.view.finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
        camObj.SetActive(false);
        mapObj.SetActive(false);
        m_showStep = 6;
        SmithD1();

        AfterTime(5,()=>{
            m_showStep = 7;
            AlexD4();
        });

        AfterTime(8,()=>{
            m_canSkip = false;
            showBtn.SetActive(false);
            var loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "Map";
    
        });
    }

    /// <summary>
    /// Does nothing outside a skip window. Otherwise it closes the window, resets the finger with
    /// the same call the dialog end callbacks make, and starts the ShowStep for the next line. For
    /// example, a tap 2 s into ShowBegin finds step 1 with the window open and calls ShowStep2, so
    /// Amanda speaks at once instead of at 3 s.
    /// </summary>
    public void NoSeeShow()
    {
        if (!m_canSkip)
        {
            return;
        }
        // Closed at once, so a second tap before the next line's window opens is ignored.
        m_canSkip = false;
        CabinetController.Instance.view.FingerScaleByOne(Vector3.zero,false);
     
        // Each branch first stops every coroutine this component runs, then the called ShowStep
        // builds the remaining timeline anew from the cut point.
        if (m_showStep == 1)
        {
            this.StopAllCoroutines();
            ShowStep2();
        }
        else if (m_showStep == 2)
        {
            this.StopAllCoroutines();
            ShowStep3();
        }
        else if (m_showStep == 3)
        {
            this.StopAllCoroutines();
            ShowStep4();
        }
        else if (m_showStep == 4)
        {
            this.StopAllCoroutines();
            ShowStep5();
        }
        else if (m_showStep == 5)
        {
            this.StopAllCoroutines();
            ShowStep6();
        }
        else if (m_showStep == 6)
        {
            this.StopAllCoroutines();
            ShowStep7();
        }
        else if (m_showStep == 7)
        {
            this.StopAllCoroutines();
            ShowStep8();
        }
    }

    /// <summary>
    /// Cuts Alex's first line by stopping its voice, scaling its bubble to zero and returning the
    /// animator to its breathing state. It then replays ShowBegin's schedule from its 3 s mark with
    /// every offset 3 s earlier: 3, 8.5, 12.5, 16.5 and 17.5 s. Unlike ShowBegin's end, this end
    /// also sets step 7 and turns maskObj off.
    /// </summary>
    void ShowStep2()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv1/1 - Morning, Amanda");

            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }

        m_showStep = 2;
        AmandaD1();

        AfterTime(3,()=>{
            m_showStep = 3;
            AmandaD2();
        });

        AfterTime(8.5f,()=>{
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(12.5f,()=>{
            m_showStep = 5;
            AlexD3();
        });

        AfterTime(16.5f,()=>{
            m_showStep = 6;
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });


        AfterTime(17.5f,()=>{

            m_canSkip = false;
            showBtn.SetActive(false);
            this.m_showStep = 7;
            maskObj.SetActive(false);
            camObj.SetActive(true);
            mapObj.SetActive(true);
            CabinetController.Instance.view.FingerClickDoor();
        });
    }

     /// <summary>
     /// Cuts Amanda's first line and replays from ShowBegin's 6 s mark with offsets 6 s earlier:
     /// AlexD2 at 5.5 s, AlexD3 at 9.5 s, hide at 13.5 s and end at 14.5 s.
     /// </summary>
     void ShowStep3()
    {
      if (m_amandaTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Amanda/lv1/1 - Hi Alex");

            m_amandaTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_breath");
        }

        m_showStep = 3;

        AmandaD2();

        AfterTime(5.5f,()=>{
            m_showStep = 4;
            AlexD2();
        });

        AfterTime(9.5f,()=>{
            m_showStep = 5;
            AlexD3();
        });

        AfterTime(13.5f,()=>{
            m_showStep = 6;
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(14.5f,()=>{

             m_canSkip = false;
            showBtn.SetActive(false);
            this.m_showStep = 7;
            maskObj.SetActive(false);
            camObj.SetActive(true);
            mapObj.SetActive(true);
            CabinetController.Instance.view.FingerClickDoor();
        });
    }

    
    /// <summary>
    /// Cuts Amanda's second line, with offsets 11.5 s earlier: AlexD2 now, AlexD3 at 4 s, hide at 8
    /// s and end at 9 s.
    /// </summary>
    void ShowStep4()
    {
        if (m_amandaTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Amanda/lv1/2 - The class is about to begin, you better rush to get things ready");
            m_amandaTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_amandaTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("amand_breath");
        }

        m_showStep = 4;
        AlexD2();

        AfterTime(4,()=>{
            m_showStep = 5;
            AlexD3();
        });

        AfterTime(8,()=>{
            m_showStep = 6;
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(9,()=>{
            m_canSkip = false;
            showBtn.SetActive(false);
            this.m_showStep = 7;
            maskObj.SetActive(false);
             camObj.SetActive(true);
            mapObj.SetActive(true);
            CabinetController.Instance.view.FingerClickDoor();
        });
    }

    /// <summary>
    /// Cuts Alex's second line and treats ShowBegin's 15.5 s mark as zero: AlexD3 plays now, the
    /// hide follows at 4 s and the end at 5 s.
    /// </summary>
    void ShowStep5()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv1/2 - Take it easy. I only need to grab some books");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }

        m_showStep = 5;
        AlexD3();

        AfterTime(4,()=>{
            m_showStep = 6;
            HideCaracter(m_alexTrans);
            HideCaracter(m_amandaTrans);
        });

        AfterTime(5,()=>{
            m_canSkip = false;
            showBtn.SetActive(false);
            this.m_showStep = 7;
            maskObj.SetActive(false);
            camObj.SetActive(true);
            mapObj.SetActive(true);
            CabinetController.Instance.view.FingerClickDoor();
        });
    }

    /// <summary>
    /// Cuts Alex's last opening line. Both characters hide now and the scene is handed back 1 s
    /// later, matching the 1 s gap between ShowBegin's 19.5 s and 20.5 s steps.
    /// </summary>
    void ShowStep6()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv1/3 - Oh, no... where is the right one");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }

        m_showStep = 6;
        HideCaracter(m_alexTrans);
        HideCaracter(m_amandaTrans);

        AfterTime(1,()=>{
            m_canSkip = false;
            showBtn.SetActive(false);
            this.m_showStep = 7;
            maskObj.SetActive(false);
            camObj.SetActive(true);
            mapObj.SetActive(true);

            CabinetController.Instance.view.FingerClickDoor();
        });
    }

    /// <summary>
    /// Cuts Miss Smith's line. Alex's reply plays now and the Map load follows after 3 s, which is
    /// EndShow's 8 s end minus the 5 s start of the reply.
    /// </summary>
    void ShowStep7()
    {
         if (m_smithTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv1/1 - Why are you still here! Alex! You'll be late for class");

            m_smithTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_smithTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("breath");
        }
        m_showStep = 7;
        AlexD4();
        AfterTime(3,()=>{
            m_canSkip = false;
            showBtn.SetActive(false);
            maskObj.SetActive(false);
               var loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "Map";
        });
    }

     /// <summary>
     /// Cuts Alex's reply and loads the Map scene at once, with no further delay.
     /// </summary>
     void ShowStep8()
    {
        if (m_alexTrans != null)
        {
            AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv1/4 - Real quick! I'm on the way!!");
            m_alexTrans.Find("Dialog").transform.localScale = Vector3.zero;
            m_alexTrans.Find("Caracter/cObj").GetComponent<Animator>().Play("alex_breath_standup");
        }
        m_canSkip = false;
        showBtn.SetActive(false);
        maskObj.SetActive(false);
        var loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Map";
        
    }

    /// <summary>
    /// Calls Unlock on every ToolIconButton under the three icon panels. The true argument includes
    /// inactive children, so inactive icons are unlocked too.
    /// </summary>
    public void UnlockContents()
    {
        ToolIconButton[] icons = stickerIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton item in icons)
        {
            item.Unlock();
        }
         icons = clothIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton item in icons)
        {
            item.Unlock();
        }
         icons = pantsIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton item in icons)
        {
            item.Unlock();
        }
    }

    public void UnlockLevels()
    {
       
    }
}
