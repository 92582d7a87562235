/*
 * Drives a three-stage cabinet tidying scene: after the door collider is pressed the toolbar flies
 * in, the player drags items onto drop colliders, and each touch release runs every Deal handler,
 * which acts only when the drag listeners have set its trigger flag or selection. Finished tools
 * show a RightSpr check mark under their toolbar slot, and UnlockStep2 and UnlockStep3 read those
 * marks to decide which tools stay locked. Book and schedule drops open two pop-up sorting games
 * with their own counters. Stickers are placed and pinch-edited in Update, and the final pants
 * choice saves a persistent copy of the character and shows the finish button.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CabinetView : CommonViewManager
{
    public SpriteRenderer bgSpr;
    public SpriteRenderer cabinetSpr;
    public Transform toolsTrans;
    /// <summary>
    /// Toolbar items whose hints and lock state are handled together; each tool is passed to
    /// LocalByDifOne with this list, and the whole list goes to UnLockTools when a stage opens.
    /// </summary>
    public List<Transform> useToolsTransList;
    public Transform dustbinTrans;
    public Transform towelTrans;
    public Transform clothTrans;
    public Transform ballTrans;
    public Transform shoesTrans;
    public Transform bookTrans;
    public Transform scheduleTrans;
    public Transform stickerTrans;
    public Transform cclothTrans;
    public Transform cpantsTrans;
    public BoxCollider2D dustbinBc2d;
    public BoxCollider2D garbageBc2d;
    public BoxCollider2D garbage1Bc2d;
    public BoxCollider2D garbage2Bc2d;
    public BoxCollider2D garbage3Bc2d;
    public BoxCollider2D garbage4Bc2d;
    public BoxCollider2D clothBc2d;
    public BoxCollider2D ballBc2d;
    public BoxCollider2D shoesBc2d;
    public BoxCollider2D bookBc2d;
    public BoxCollider2D sgBookBc2d;
    public BoxCollider2D scheduleBc2d;
    public BoxCollider2D cclothBc2d;
    public BoxCollider2D cpantsBc2d;
    /// <summary>
    /// Drop slots for the schedule game, matched by index to sgGame2List; ScheduleAboutLister
    /// indexes both lists 0 to 4 directly, so each needs at least five entries.
    /// </summary>
    public List<BoxCollider2D> sgScheduleBc2dList;
    public List<Transform> garbageTransList;
    /// <summary>
    /// Drop flags read by the Deal methods in OnUp; each is passed by ref to ToolDoLister and
    /// cleared by its Deal method as soon as the drop is handled, so one release is processed once.
    /// </summary>
    bool m_dustbinTrigger;
    bool m_garbageTrigger;
    bool m_clothTrigger;
    bool m_ballTrigger;
    bool m_shoesTrigger;
    bool m_bookTrigger;
    bool m_sgBookTrigger;
    bool m_scheduleTrigger;
    bool m_sgScheduleTrigger;
    bool m_stickerTrigger;
    bool m_cclothTrigger;
    bool m_cpantsTrigger;
    /// <summary>
    /// Common parent each dropped item is moved under before its placement tween, so the
    /// DOLocalMove targets in the Deal methods are in this transform's local space.
    /// </summary>
    public Transform saveParentTrans;
    /// <summary>
    /// Pieces picked from a list (garbage, game-one books, schedule tags); each list shares one
    /// field, and its Deal method tweens the piece and then sets the field back to null.
    /// </summary>
    Transform m_garbageSelectTrans;
    Transform m_sg1BookSelectTrans;
    Transform m_sgScheduleSelectTrans;
    public Transform trueClothTrans;
    /// <summary>
    /// Towel wipe progress saved when the towel drag ends and fed back into SetProgress by the
    /// towel's first LocalByDifOne callback, so the bar resumes from where the last drag stopped
    /// instead of restarting.
    /// </summary>
    float clipValue;
    public GameObject maskObj;
    public Transform sgTrans;
    /// <summary>
    /// Pieces of game one (books) and game two (schedule tags); each piece's name picks both its
    /// target slot and its reset position.
    /// </summary>
    public List<Transform> sgGame1List;
    public List<Transform> sgGame2List;
    /// <summary>
    /// Targets for the three counting loops: 4 garbage pieces, 4 books and 5 schedule tags. Each
    /// Cur counter rises by one per placed piece and the stage ends when it reaches its target; the
    /// two game resets set their counters back to zero.
    /// </summary>
    int m_garbageCount = 4;
    int m_garbageCur;
    int m_sgBookCount = 4;
    int m_sgBookCur;
    int m_sgScheduleCount = 5;
    int m_sgScheduleCur;
    /// <summary>
    /// Swapped when a game completes: oldBook is hidden and newBook shown after game one,
    /// newSchedule is shown after game two.
    /// </summary>
    public GameObject oldBook;
    public GameObject newBook;
    public GameObject newSchedule;
    public GameObject colliderObj;
    /// <summary>
    /// Set while a pop-up game is closing or the close button animation plays; OnDown returns
    /// before the close button check while it is true, so the close sequence cannot start twice.
    /// </summary>
    bool m_clickDown;
    /// <summary>
    /// True from the sticker drop until the sticker menu is confirmed in DealRightClick; it turns
    /// on the per-frame sticker handling in Update and lets OnDown record the pressed object.
    /// </summary>
    bool m_isCanSticker;
    /// <summary>
    /// Gesture state: isTwoFinger marks a pinch in progress so its first frame only records
    /// lastDistance and preRadian; m_base is the z given to the next sticker clone.
    /// </summary>
    bool isTwoFinger;
    float m_base;
    float lastDistance;
    float preRadian;
    public GameObject stickerCloneObj;
    public GameObject stickerSaveObj;
    GameObject m_Selected;
    /// <summary>
    /// Which menu DealSticker, DealCcloth or DealCpants opened, so DealRightClick knows which tool
    /// to finish.
    /// </summary>
    cabinetMenuStep m_menuStep;
    public ParticleSystem bookPs;
    public ParticleSystem towelPs;
    public ParticleSystem stickerPs;
    public ParticleSystem cclothPs;
    public ParticleSystem cPantsPs;
    public Transform alexTrans;
    public BodyPart alexBodyPart;
    public Animator alexAnimotor;
    public Sprite cloth1;
    public Sprite cloth2;
    /// <summary>
    /// Each voice hint plays once per scene; the flag is set the first time that tool's hint
    /// callback runs.
    /// </summary>
    bool m_playDusbin;
    bool m_playCloth;
    bool m_playSchedule;
    bool m_playTowel;
    bool m_playSticker;
    bool m_playDrag;
    /// <summary>
    /// Outfit change counters; every third change plays the look-self animation and resets the
    /// counter to zero.
    /// </summary>
    int m_clothPlayAni;
    int m_pantsPlayAni;
    /// <summary>
    /// cabinetTrans is the opened cabinet, shown on the door press; bgTrans is zoomed to 1.2 for
    /// tidying and back to 1 before dressing.
    /// </summary>
    public Transform cabinetTrans;
    public Transform bgTrans;
    public ParticleSystem endPs;
    #region Lifecycle
    public override void PreLoad()
    {
        // 图片资源，在此之前已全部异步加载
        bgSpr.sprite = ResManager.Instance.GetAsset("Lv1/Bg/corridorBG.png").sprite;
        cabinetSpr.sprite= ResManager.Instance.GetAsset("Lv1/Bg/opencabinet.png").sprite;
    }
    public override void StartUp()
    {
        // 此方法在资源加载完成并且界面打开动画完成后执行
        // 进入页面播放提示动画
        Bc2dEnable(false);
        CabinetController.Instance.ui.ShowBegin();
    }
    /// <summary>
    /// Toggles only the five step-one and step-two drop colliders; garbage, game and clothing
    /// colliders are switched by their own handlers.
    /// </summary>
    void Bc2dEnable(bool isShow)
    {
        dustbinBc2d.enabled = isShow;
        clothBc2d.enabled = isShow;
        ballBc2d.enabled = isShow;
        shoesBc2d.enabled = isShow;
        bookBc2d.enabled = isShow;
    }
    /// <summary>
    /// Registers hint callbacks for every toolbar item, then drop listeners for the garbage pieces
    /// and game-one books, and saves towel progress on drag end. In each LocalByDifOne pair the
    /// first callback shows the arrow, voice line or highlight, and the second restores sorting or
    /// sprite and reruns a stage unlock check so the locks match current progress. Called once,
    /// after the toolbar first flies in.
    /// </summary>
    void ToolsDragLister()
    {
        LocalByDifOne(useToolsTransList, dustbinTrans, () =>
        {
            // show Arrow
            if (!m_playDusbin)
            {
                m_playDusbin = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Dustbin");
            }
            // The same arrow arguments are passed with false in DealDustbin, which hides this hint
            // once the dustbin is dropped.
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-0.3f, -3, 0), new Vector3(0f, -3, 0), true);
            // Dustbin parts are raised to 37 and 39 while its hint is active so they draw over the
            // cabinet, and put back to 33 and 35 by the second callback.
            dustbinTrans.Find("Dustbin1").GetComponent<SpriteRenderer>().sortingOrder = 37;
            dustbinTrans.Find("Dustbin2").GetComponent<SpriteRenderer>().sortingOrder = 39;
        }, () =>
        {
            dustbinTrans.Find("Dustbin1").GetComponent<SpriteRenderer>().sortingOrder = 33;
            dustbinTrans.Find("Dustbin2").GetComponent<SpriteRenderer>().sortingOrder = 35;
            UnlockStep2();
        });
        LocalByDifOne(useToolsTransList, towelTrans, () =>
        {
            if (!m_playTowel)
            {
                m_playTowel = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Towel");
            }
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(0.3f, 1, 0), new Vector3(0.5f, 1, 0), true);
            // Shows the wipe progress bar starting from the value saved at the last towel drag
            // end.
            CabinetController.Instance.ui.ShowProgress(true);
            CabinetController.Instance.ui.SetProgress(clipValue, "Tools/swab");
        }, () =>
        {
            UnlockStep2();
        });
        LocalByDifOne(useToolsTransList, clothTrans, () =>
        {
            if (!m_playDrag)
            {
                m_playDrag = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Drag");
            }
            // Swaps to cloth2 while the cloth hint is active and back to cloth1 in the second
            // callback.
            clothTrans.GetComponent<SpriteRenderer>().sprite = cloth2;
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-1f, 1.85f, 0), new Vector3(-0.7f, 1.85f, 0), true);
        }, () =>
        {
            clothTrans.GetComponent<SpriteRenderer>().sprite = cloth1;
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, ballTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(0.24f, -1.4f, 0), new Vector3(0.0f, -1.4f, 0), true);
        }, () =>
        {
            //步骤3 tool颜色更改
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, shoesTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(0.9f, -1.5f, 0), new Vector3(1.2f, -1.5f, 0), true);
        }, () =>
        {
            //步骤3 tool颜色更改
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, bookTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(1.2f, 0.3f, 0), new Vector3(0.9f, 0.3f, 0), true);
        }, () =>
        {
            //步骤3 tool颜色更改
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, scheduleTrans, () =>
        {
            if (!m_playSchedule)
            {
                m_playSchedule = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Schedule");
            }
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(0.3f, 1, 0), new Vector3(0.5f, 1, 0), true);
        }, () =>
        {
            //步骤3 tool颜色更改
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, stickerTrans, () =>
        {
            if (!m_playSticker)
            {
                m_playSticker = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Sticker");
            }
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(0.3f, 1, 0), new Vector3(0.5f, 1, 0), true);
        }, () =>
        {
            //步骤3 tool颜色更改
            UnlockStep3();
        });
        LocalByDifOne(useToolsTransList, cclothTrans, () =>
        {
            if (!m_playCloth)
            {
                m_playCloth = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/Cloth");
            }
            // The two clothing hints use a z of -1, and their second callbacks unlock the whole
            // toolbar rather than rerunning a stage check.
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(1.7f, 0, -1), new Vector3(1.4f, 0, -1), true);
        }, () =>
        {
            UnLockTools(useToolsTransList);
        });
        LocalByDifOne(useToolsTransList, cpantsTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(1.7f, -1.5f, -1), new Vector3(1.4f, -1.5f, -1), true);
        }, () =>
        {
            UnLockTools(useToolsTransList);
        });
        // Every piece in a list writes the same flag and selection field, so one Deal method
        // serves the whole list.
        LocalBySameList(garbageTransList);
        LocalBySameList(sgGame1List);
        LocalBySameList(sgGame2List);
        // 工具使用添加
        // 垃圾桶
        foreach (var item in garbageTransList)
        {
            ToolAddLister(item, (tt) =>
            {
                ToolDoLister(tt, garbageBc2d.transform, "garbageCollider", ref m_garbageTrigger, ref m_garbageSelectTrans);
            });
        }
        // 小游戏
        foreach (var item in sgGame1List)
        {
            ToolAddLister(item, (tt) =>
            {
                ToolDoLister(tt, sgBookBc2d.transform, "sgBookCollider", ref m_sgBookTrigger, ref m_sg1BookSelectTrans);
            });
        }
        // Saving curPValue here is what lets a partly wiped area keep its progress between drags.
        SpriteDrag sd = towelTrans.GetComponent<SpriteDrag>();
        sd.OnEndDragAction += (obj) =>
        {
            clipValue = CabinetController.Instance.ui.curPValue;
            CabinetController.Instance.ui.ShowProgress(false);
        };
    }
    /// <summary>
    /// Stage one: unlocks all tools, then passes every item except dustbin and towel to
    /// LockToolsOnlyOne. Icons whose side icon UnlockManager reports as locked also lose dragging.
    /// </summary>
    void Step1LockTools()
    {
        UnLockTools(useToolsTransList);
        LockToolsOnlyOne(cclothTrans);
        LockToolsOnlyOne(cpantsTrans);
        LockToolsOnlyOne(clothTrans);
        LockToolsOnlyOne(ballTrans);
        LockToolsOnlyOne(shoesTrans);
        LockToolsOnlyOne(bookTrans);
        LockToolsOnlyOne(scheduleTrans);
        LockToolsOnlyOne(stickerTrans);
        for (int i = 0; i < useToolsTransList.Count; i++)
        {
            UIToolIconButton uiIcon = useToolsTransList[i].GetComponent<UIToolIconButton>();
            if (uiIcon != null)
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(uiIcon))
                {
                    uiIcon.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// Stage two: only the two clothing tools are passed to LockToolsOnlyOne. Icons still locked in
    /// UnlockManager are ungrayed but kept undraggable.
    /// </summary>
    void Step2LockTools()
    {
        UnLockTools(useToolsTransList);
        LockToolsOnlyOne(cclothTrans);
        LockToolsOnlyOne(cpantsTrans);
        for (int i = 0; i < useToolsTransList.Count; i++)
        {
            UIToolIconButton uiIcon = useToolsTransList[i].GetComponent<UIToolIconButton>();
            if (uiIcon != null)
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(uiIcon))
                {
                    uiIcon.UnGrayIcon();
                    uiIcon.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        }
    }
    //点击柜门
    public void FingerClickDoor()
    {
        FingerScaleByOne(new Vector3(0, 0, 0));
    }
    //step tools fly
    void Step1FlyTools()
    {
        // Runs after the cabinet opens: the toolbar tweens to (0.68, -5), and only when it lands
        // are the locks, hint callbacks and drop listeners set up, in that order.
        ToolFly(toolsTrans, new Vector3(0.68f, -5, 0), () =>
        {
            Step1LockTools();
            ToolsDragLister();
            // One local shared by every step-item listener as the ref selection; the step Deal
            // methods act on their own item fields instead.
            Transform selected = null;
            ToolAddLister(dustbinTrans, (t) =>
            {
                ToolDoLister(t, dustbinBc2d.transform, "dustbinCollider", ref m_dustbinTrigger, ref selected);
            });
            ToolAddLister(clothTrans, (t) =>
            {
                ToolDoLister(t, clothBc2d.transform, "clothCollider", ref m_clothTrigger, ref selected);
            });
            ToolAddLister(ballTrans, (t) =>
            {
                ToolDoLister(t, ballBc2d.transform, "ballCollider", ref m_ballTrigger, ref selected);
            });
            ToolAddLister(shoesTrans, (t) =>
            {
                ToolDoLister(t, shoesBc2d.transform, "shoesCollider", ref m_shoesTrigger, ref selected);
            });
            ToolAddLister(bookTrans, (t) =>
            {
                ToolDoLister(t, bookBc2d.transform, "bookCollider", ref m_bookTrigger, ref selected);
            });
            ToolAddLister(scheduleTrans, (t) =>
            {
                ToolDoLister(t, scheduleBc2d.transform, "scheduleCollider", ref m_scheduleTrigger, ref selected);
            });
            // The sticker drops onto the schedule collider with the same collider name as the
            // schedule tool, but it raises its own flag, so DealSticker and not DealSchedule
            // handles it.
            ToolAddLister(stickerTrans, (t) =>
            {
                ToolDoLister(t, scheduleBc2d.transform, "scheduleCollider", ref m_stickerTrigger, ref selected);
            });
            ToolAddLister(cclothTrans, (t) =>
            {
                ToolDoLister(t, cclothBc2d.transform, "cclothCollider", ref m_cclothTrigger, ref selected);
            });
            ToolAddLister(cpantsTrans, (t) =>
            {
                ToolDoLister(t, cpantsBc2d.transform, "cpantsCollider", ref m_cpantsTrigger, ref selected);
            });
            ScheduleAboutLister();
        });
    }
    void ScheduleAboutLister()
    {
        // Pairs tag i of sgGame2List with slot i of sgScheduleBc2dList under the names sgc1 to
        // sgc5, all sharing one flag and selection; resetSgScheduleGame calls this again after a
        // reset.
        ToolAddLister(sgGame2List[0].transform, (t) =>
        {
            ToolDoLister(t, sgScheduleBc2dList[0].transform, "sgc1", ref m_sgScheduleTrigger, ref m_sgScheduleSelectTrans);
        });
        ToolAddLister(sgGame2List[1].transform, (t) =>
        {
            ToolDoLister(t, sgScheduleBc2dList[1].transform, "sgc2", ref m_sgScheduleTrigger, ref m_sgScheduleSelectTrans);
        });
        ToolAddLister(sgGame2List[2].transform, (t) =>
        {
            ToolDoLister(t, sgScheduleBc2dList[2].transform, "sgc3", ref m_sgScheduleTrigger, ref m_sgScheduleSelectTrans);
        });
        ToolAddLister(sgGame2List[3].transform, (t) =>
        {
            ToolDoLister(t, sgScheduleBc2dList[3].transform, "sgc4", ref m_sgScheduleTrigger, ref m_sgScheduleSelectTrans);
        });
        ToolAddLister(sgGame2List[4].transform, (t) =>
        {
            ToolDoLister(t, sgScheduleBc2dList[4].transform, "sgc5", ref m_sgScheduleTrigger, ref m_sgScheduleSelectTrans);
        });
    }
    //处理垃圾桶
    void DealDustbin()
    {
        //播放垃圾桶动画
        if (m_dustbinTrigger && dustbinTrans != null)
        {
            // Moves the dragged dustbin into the scene at (1.5, -2.6). When it lands, the general
            // collider object is hidden, the garbage colliders turn on and the finger hint starts
            // over the garbage.
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-0.3f, -3, 0), new Vector3(0f, -3, 0), false);
            RemoveSdAndBc2d(dustbinTrans);
            m_dustbinTrigger = false;
            StopAllCoroutines();
            dustbinTrans.parent = saveParentTrans;
            // Cancels any tween still running on the transform before the placement tween starts.
            dustbinTrans.DOKill();
            dustbinTrans.DOLocalMove(new Vector3(1.5f, -2.6f, 0), 1).OnComplete(() =>
             {
                 dustbinTrans.Find("Dustbin1").GetComponent<SpriteRenderer>().sortingOrder = 33;
                 dustbinTrans.Find("Dustbin2").GetComponent<SpriteRenderer>().sortingOrder = 35;
                colliderObj.SetActive(false);
                 garbageBc2d.enabled = true;
                 garbage1Bc2d.enabled = true;
                 garbage2Bc2d.enabled = true;
                 garbage3Bc2d.enabled = true;
                 garbage4Bc2d.enabled = true;
                 SpriteRenderer sr = dustbinTrans.GetComponent<SpriteRenderer>();
                 if (sr != null)
                 {
                     sr.sortingOrder = 30;
                 }
                 FingerByDustbin();
             });
        }
    }
    //处理垃圾
    void DealGarbage()
    {
        // Runs on every release, so any hint coroutine stops even when no garbage was dropped.
        StopAllCoroutines();
        // 垃圾桶动画完成后
        if (m_garbageSelectTrans != null && m_garbageTrigger)
        {
            // Worked count: the first drop makes m_garbageCur 1, below 4, so the remaining pieces
            // are unlocked and hints restart; the fourth drop makes it 4 and ends the stage.
            m_garbageCur++;
            RemoveSdAndBc2d(m_garbageSelectTrans);
            m_garbageTrigger = false;
            m_garbageSelectTrans.parent = saveParentTrans;
            m_garbageSelectTrans.DOKill();
            // Flies to the dustbin mouth at (1.5, -0.9), then spins, shrinks to zero and sinks to
            // (1.5, -3.5) over 1.5 s before it is removed and destroyed.
            m_garbageSelectTrans.DOLocalMove(new Vector3(1.5f, -0.9f, 0), 1).OnComplete(() =>
            {
                m_garbageSelectTrans.GetComponent<SpriteRenderer>().sortingOrder = 34;
                AudioManager.Instance.PlaySoundEffect("Tools/garbage");
                m_garbageSelectTrans.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
                m_garbageSelectTrans.DOScale(Vector3.zero, 1.5f);
                m_garbageSelectTrans.DOLocalMove(new Vector3(1.5f, -3.5f, 0), 1.5f).OnComplete(() =>
                {
                    // Removed from the list before destruction so UnLockTools and FingerByDustbin
                    // only see pieces still in play.
                    garbageTransList.Remove(m_garbageSelectTrans);
                    Destroy(m_garbageSelectTrans.gameObject);
                    m_garbageSelectTrans = null;
                    if (m_garbageCur < m_garbageCount)
                    {
                        UnLockTools(garbageTransList);
                        FingerByDustbin();
                    }
                    else
                    {
                        //所有垃圾处理完毕
                        DealDustbinAndGarbageOver();
                    }
                });
            });
        }
    }
    //垃圾和垃圾桶全部处理完毕，开启换窗
    void DealDustbinAndGarbageOver()
    {
        // Returns the dustbin to its toolbar slot at scale 0.4, then shows its check mark with a
        // sound, restores the general colliders, hides the garbage collider and reruns the
        // stage-two check.
        SpriteRenderer sr = dustbinTrans.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sortingOrder = 37;
        }
        dustbinTrans.parent = toolsTrans.Find("DustbinTool");
        dustbinTrans.DOKill();
        dustbinTrans.DOScale(Vector3.one * 0.4f, 1);
        dustbinTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
        {
            if (sr != null)
            {
                sr.sortingOrder = 34;
                dustbinTrans.Find("Dustbin1").GetComponent<SpriteRenderer>().sortingOrder = 33;
                dustbinTrans.Find("Dustbin2").GetComponent<SpriteRenderer>().sortingOrder = 35;
            }
            toolsTrans.Find("DustbinTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            colliderObj.SetActive(true);
            garbageBc2d.gameObject.SetActive(false);
            UnlockStep2();
        });
    }
    //处理衣服
    void DealCloth()
    {
        //相应衣服动画
        if (m_clothTrigger && clothTrans != null)
        {
            //播放衣服动画
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            // Places the cloth at (0.15, 1.75) and reveals trueClothTrans, then puts the cloth
            // back hidden in the DragTool slot at scale 0.4 and reveals the ball, next in the
            // chain cloth, ball, shoes, book.
            RemoveSdAndBc2d(clothTrans);
            m_clothTrigger = false;
            StopAllCoroutines();
            clothTrans.parent = saveParentTrans;
            clothTrans.DOKill();
            clothTrans.DOLocalMove(new Vector3(0.15f, 1.75f, 0), 1).OnComplete(() =>
            {
                //开启警察服的衣服
                trueClothTrans.gameObject.SetActive(true);
                //最后执行此操作将衣服放在窄板中
                SpriteRenderer sr = clothTrans.GetComponent<SpriteRenderer>();
                clothTrans.parent = toolsTrans.Find("DragTool");
                clothTrans.DOKill();
                clothTrans.gameObject.SetActive(false);
                clothTrans.localScale = Vector3.one * 0.4f;
                clothTrans.localPosition = Vector3.zero;
                if (sr != null)
                {
                    // Lowered by 3 from its current order rather than set to a fixed value.
                    sr.sortingOrder -= 3;
                }

                //开启小皮球
                ballTrans.gameObject.SetActive(true);
                UnlockStep3();
            });
        }
    }
    //处理小皮球
    void DealBall()
    {
        if (m_ballTrigger && ballTrans != null)
        {
            //播放小皮球动画
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            // The ball rests at (-0.59, -1.483) with sorting 32 and reveals the shoes.
            RemoveSdAndBc2d(ballTrans);
            m_ballTrigger = false;
            StopAllCoroutines();
            ballTrans.parent = saveParentTrans;
            ballTrans.DOKill();
            ballTrans.DOLocalMove(new Vector3(-0.59f, -1.483f, 0), 1).OnComplete(() =>
            {
                SpriteRenderer sr = ballTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 32;
                }
                shoesTrans.gameObject.SetActive(true);
                UnlockStep3();
            });
        }
    }
    //处理鞋子
    void DealShoes()
    {
        if (m_shoesTrigger && shoesTrans != null)
        {
            //播放鞋子动画
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            // The shoes rest at (0.2, -1.63) with sorting 33 and reveal the book.
            RemoveSdAndBc2d(shoesTrans);
            m_shoesTrigger = false;
            StopAllCoroutines();
            shoesTrans.parent = saveParentTrans;
            shoesTrans.DOKill();
            shoesTrans.DOLocalMove(new Vector3(0.2f, -1.63f, 0), 1).OnComplete(() =>
            {
                SpriteRenderer sr = shoesTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = 33;
                }
                bookTrans.gameObject.SetActive(true);
                UnlockStep3();
            });
        }
    }
    //处理书
    void DealBook()
    {
        if (m_bookTrigger && bookTrans != null)
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            // Only disables the book's SpriteDrag and collider, which resetSgBookGame re-enables
            // so the book can be dropped again after the game is abandoned.
            bookTrans.GetComponent<SpriteDrag>().enabled = false;
            bookTrans.GetComponent<BoxCollider2D>().enabled = false;
            m_bookTrigger = false;
            StopAllCoroutines();
            bookTrans.parent = saveParentTrans;
            bookTrans.DOKill();
            bookTrans.DOLocalMove(new Vector3(-0.3f, 0.3f, 0), 0.5f).OnComplete(() =>
            {
                SpriteRenderer sr = bookTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder -= 3;
                }
                bookTrans.gameObject.SetActive(false);
                maskObj.SetActive(true);
                // Mask on and canClick off while the pop-up is open; the close button path and
                // game completion both restore them.
                GameManager.Instance.canClick = false;
                sgTrans.DOKill();
                sgTrans.Find("Game1").gameObject.SetActive(true);
                colliderObj.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
                // Hints and book dragging start only once the panel reaches full scale.
                sgTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    FingerBySgGame1();
                    sgBookGame();
                });
            });
        }
    }
    //处理冲浪小游戏小书
    void DealSgBook()
    {
        if (m_sg1BookSelectTrans != null && m_sgBookTrigger)
        {
            // Each book has a fixed slot chosen by its name; a name other than bk1 to bk4 leaves
            // targetPos at the origin.
            RemoveSdAndBc2d(m_sg1BookSelectTrans);
            m_sgBookTrigger = false;
            Vector3 targetPos = Vector3.zero;
            switch (m_sg1BookSelectTrans.name)
            {
                case "bk1":
                    targetPos = new Vector3(0.96f, 0.73f, 0);
                    break;
                case "bk2":
                    targetPos = new Vector3(-0.07f, 0.52f, 0);
                    break;
                case "bk3":
                    targetPos = new Vector3(0.29f, 0.36f, 0);
                    break;
                case "bk4":
                    targetPos = new Vector3(-0.61f, 0.77f, 0);
                    break;
            }
            m_sg1BookSelectTrans.DOKill();
            // Grows to 2.2 while flying, then settles to 2 with a full turn.
            m_sg1BookSelectTrans.DOScale(Vector3.one * 2.2f, 1);
            m_sg1BookSelectTrans.DOLocalMove(targetPos, 1).OnComplete(() =>
            {
                m_sg1BookSelectTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360);
                m_sg1BookSelectTrans.DOScale(Vector3.one * 2, 0.5f).OnComplete(() =>
                {
                    SpriteRenderer sr = m_sg1BookSelectTrans.GetComponent<SpriteRenderer>();
                    // The counter rises only after the settle animation, so completion waits for
                    // the last book's animation to finish.
                    sr.sortingOrder -= 3;
                    m_sg1BookSelectTrans = null;
                    m_sgBookCur++;
                    if (null != bookPs)
                    {
                        AudioManager.Instance.PlaySoundEffect("Tools/particle");
                        bookPs.Play();
                    }
                    if (m_sgBookCur < m_sgBookCount)
                    {
                        UnLockTools(sgGame1List);
                        FingerBySgGame1();
                    }
                    else
                    {
                        // All four placed: close-button handling is blocked, the old book is
                        // swapped for the new one, the panel closes, and the book returns to its
                        // DragTool slot with its check mark before the stage-three check reruns.
                        m_clickDown = true;
                        sgTrans.DOKill();
                        oldBook.SetActive(false);
                        newBook.SetActive(true);
                        sgTrans.DOScale(Vector3.zero, 1).OnComplete(() =>
                        {
                            sgTrans.Find("Game1").gameObject.SetActive(false);
                            colliderObj.SetActive(true);
                            maskObj.SetActive(false);
                            GameManager.Instance.canClick = true;
                            m_clickDown = false;
                            //冲浪小游戏结束，恢复书位置
                            bookTrans.parent = toolsTrans.Find("DragTool");
                            bookTrans.localPosition = Vector3.zero;
                            bookTrans.localScale = Vector3.one * 0.5f;
                            bookTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                            RemoveSdAndBc2d(bookTrans);
                            bookTrans.gameObject.SetActive(true);
                            AudioManager.Instance.PlaySoundEffect("Tools/gou");
                            toolsTrans.Find("DragTool/RightSpr").gameObject.SetActive(true);
                            UnlockStep3();
                        });
                    }
                });
            });
        }
    }
    //处理计划表
    void DealSchedule()
    {
        if (m_scheduleTrigger && scheduleTrans != null)
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            scheduleTrans.GetComponent<SpriteDrag>().enabled = false;
            scheduleTrans.GetComponent<BoxCollider2D>().enabled = false;
            m_scheduleTrigger = false;
            StopAllCoroutines();
            scheduleTrans.parent = saveParentTrans;
            scheduleTrans.DOKill();
            scheduleTrans.DOLocalMove(new Vector3(1.8f, 0.8f, 0), 0.5f).OnComplete(() =>
             {
                SpriteRenderer sr = scheduleTrans.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder -= 3;
                }
                scheduleTrans.gameObject.SetActive(false);
                 //开启第二个小游戏
                 maskObj.SetActive(true);
                GameManager.Instance.canClick = false;
                sgTrans.DOKill();
                sgTrans.Find("Game2").gameObject.SetActive(true);
                colliderObj.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
                sgTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                 {
                    FingerBySgGame2();
                    sgScheduleGame();
                });
             });
        }
    }
    //处理冲浪小游戏计划表
    void DealSgSchedule()
    {
        // Unlike the other handlers this checks only the selection, not m_sgScheduleTrigger. The
        // selection is copied to targetTrans and cleared first, so later releases during the
        // tweens do not handle the same tag again, and the closures use the copy.
        if (m_sgScheduleSelectTrans != null)
        {
            Transform targetTrans = m_sgScheduleSelectTrans;
            m_sgScheduleSelectTrans = null;
            RemoveSdAndBc2d(targetTrans);
            Vector3 targetPos = Vector3.zero;
            // Unknown tag names leave targetPos at the origin.
            switch (targetTrans.name)
            {
                case "tag1":
                    targetPos = new Vector3(-2.05f, 1.66f, 0);
                    break;
                case "tag2":
                    targetPos = new Vector3(-1.05f, 1.67f, 0);
                    break;
                case "tag3":
                    targetPos = new Vector3(-0.03f, 1.6f, 0);
                    break;
                case "tag4":
                    targetPos = new Vector3(2.05f, 1.68f, 0);
                    break;
                case "tag5":
                    targetPos = new Vector3(1f, 1.48f, 0);
                    break;
            }
            targetTrans.DOKill();
            targetTrans.DOLocalMove(targetPos, 1).OnComplete(() =>
             {
                 targetTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360);
                 // Settles at scale 0.73 with a full turn before the counter rises; the fifth tag
                 // takes the else branch.
                 targetTrans.DOScale(Vector3.one * 0.73f, 0.5f).OnComplete(() =>
                  {
                      SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
                      sr.sortingOrder -= 3;
                      m_sgScheduleCur++;
                      //播放特效
                      Transform t = targetTrans.Find("ps");
                      if (t != null && t.GetComponent<ParticleSystem>() != null)
                      {
                          t.GetComponent<ParticleSystem>().Play();
                          AudioManager.Instance.PlaySoundEffect("Tools/particle");
                      }
                      if (m_sgScheduleCur < m_sgScheduleCount)
                      {
                          UnLockTools(sgGame2List);
                          FingerBySgGame2();
                      }
                      else
                      {
                          // Completion mirrors game one, except the schedule returns to the
                          // ScheduleTool slot at scale 0.1.
                          m_clickDown = true;
                          newSchedule.SetActive(true);
                          sgTrans.DOKill();
                          sgTrans.DOScale(Vector3.zero, 1).OnComplete(() =>
                           {
                               sgTrans.Find("Game2").gameObject.SetActive(false);
                               colliderObj.SetActive(true);
                               maskObj.SetActive(false);
                               GameManager.Instance.canClick = true;
                               m_clickDown = false;
                               scheduleTrans.parent = toolsTrans.Find("ScheduleTool");
                               scheduleTrans.localPosition = Vector3.zero;
                               scheduleTrans.localScale = Vector3.one * 0.1f;
                               scheduleTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                               RemoveSdAndBc2d(scheduleTrans);
                               scheduleTrans.gameObject.SetActive(true);
                               AudioManager.Instance.PlaySoundEffect("Tools/gou");
                               toolsTrans.Find("ScheduleTool/RightSpr").gameObject.SetActive(true);
                               UnlockStep3();
                           });
                      }
                      targetTrans = null;
                  });
             });
        }
    }
    //处理贴贴纸
    void DealSticker()
    {
        if (m_stickerTrigger && stickerTrans != null)
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            RemoveSdAndBc2d(stickerTrans);
            m_stickerTrigger = false;
            StopAllCoroutines();
            stickerTrans.parent = saveParentTrans;
            stickerTrans.DOKill();
            stickerTrans.DOLocalMove(new Vector3(1.8f, 0.8f, 0), 0.5f).OnComplete(() =>
            {
                m_isCanSticker = true;
                stickerTrans.gameObject.SetActive(false);
                m_menuStep = cabinetMenuStep.sticker;
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);
                // Places a first sticker by passing a throwaway object named item_1 to
                // OnStickerClick, which loads sticker_1; the object is destroyed straight away
                // because only its name is read.
                GameObject fgo = new GameObject();
                fgo.name = "item_1";
                OnStickerClick(fgo);
                Destroy(fgo);
                CabinetController.Instance.ui.OnSelectSticker();
            });
        }
    }
    void DealStickerDestory()
    {
        // Runs first in OnUp. For a released sticker it casts a ray from the sticker away from the
        // schedule collider's centre; Unity 2D queries by default report colliders that contain
        // the start point, so a sticker lying over the schedule gets a hit bearing the schedule
        // collider's name and stays. Any other release position destroys the sticker, and the
        // selection is cleared either way.
        if (m_Selected != null && m_isCanSticker && m_Selected.name.Equals("MySticker"))
        {
            Vector3 dir = m_Selected.transform.position - scheduleBc2d.transform.position;
            RaycastHit2D[] points = Physics2D.RaycastAll(m_Selected.transform.position, dir);
            int result = 0;
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].collider.name.Equals(scheduleBc2d.name))
                {
                    result = 1;
                    break;
                }
            }
            if (result == 0)
            {
                Destroy(m_Selected);
            }
            m_Selected = null;
        }
    }
    //处理上衣
    void DealCcloth()
    {
        //播放衣服动画
        if (m_cclothTrigger && cclothTrans != null)
        {
            // Opens the top menu like DealSticker: the toolbar slides off, a throwaway item_1
            // applies the first top to the character, then the UI menu opens.
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            RemoveSdAndBc2d(cclothTrans);
            m_cclothTrigger = false;
            StopAllCoroutines();
            cclothTrans.parent = saveParentTrans;
            cclothTrans.DOKill();
            cclothTrans.DOLocalMove(new Vector3(0.56f, -0.18f, 0), 0.5f).OnComplete(() =>
            {
                cclothTrans.gameObject.SetActive(false);
                m_menuStep = cabinetMenuStep.ccloth;
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);
                GameObject fgo = new GameObject();
                fgo.name = "item_1";
                ChangeCloth(fgo);
                Destroy(fgo);
                CabinetController.Instance.ui.OnSelectCloth();
            });
        }
    }
    //处理裤子
    void DealCpants()
    {
        //播放裤子动画
        if (m_cpantsTrigger && cpantsTrans != null)
        {
            // Same flow for pants, setting cpant so DealRightClick finishes the pants tool.
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            RemoveSdAndBc2d(cpantsTrans);
            m_cpantsTrigger = false;
            StopAllCoroutines();
            cpantsTrans.parent = saveParentTrans;
            cpantsTrans.DOKill();
            cpantsTrans.DOLocalMove(new Vector3(0.53f, -1.45f, 0), 0.5f).OnComplete(() =>
            {
                cpantsTrans.gameObject.SetActive(false);
                m_menuStep = cabinetMenuStep.cpant;
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);
                GameObject fgo = new GameObject();
                fgo.name = "item_1";
                ChangePants(fgo);
                Destroy(fgo);
                CabinetController.Instance.ui.OnSelectPants();
            });
        }
    }
    //监听触摸回调
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        // Every release runs all handlers in this order; each returns unless its flag or selection
        // is set, except DealGarbage, whose StopAllCoroutines runs every time.
        DealStickerDestory();
        DealDustbin();
        DealGarbage();
        DealCloth();
        DealBall();
        DealShoes();
        DealBook();
        DealSgBook();
        DealSchedule();
        DealSgSchedule();
        DealSticker();
        DealCcloth();
        DealCpants();
    }
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // A press on ClothSpr either enables dragging on the object under the pointer, when it has
        // no icon button, or forwards the press to the icon button.
        if (evt.pressObject.name.Equals("ClothSpr"))
        {
            UIToolIconButton uiIcon = evt.pressObject.GetComponent<UIToolIconButton>();
            if (uiIcon == null)
            {
                evt.pointerOnObject.GetComponent<SpriteDrag>().enabled = true;
            }
            else
            {
                uiIcon.OnPointerClickByOther();
            }
        }
        // Door press: hides the hint finger and the door collider, shows the opened cabinet,
        // enables the step drop colliders and zooms the background to 1.2 before the tools fly in.
        if (evt.pressObject != null && evt.pressObject.name.Equals("cabinetBc2d"))
        {
            AudioManager.Instance.PlaySoundEffect("Tools/cabinet");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            evt.pressObject.SetActive(false);
            cabinetTrans.gameObject.SetActive(true);
            Bc2dEnable(true);
            bgTrans.DOKill();
            bgTrans.DOScale(Vector3.one * 1.2f, 1).OnComplete(() =>
            {
                Step1FlyTools();
            });
        }
        // In sticker mode any pressed object becomes the selection; DoStickerAbout ignores it
        // unless it is named MySticker.
        if (evt.pressObject != null && m_isCanSticker)
        {
            m_Selected = evt.pressObject;
        }
        if (m_clickDown)
        {
            return;
        }
        Sequence sq = DOTween.Sequence();
        float oriRatio = 1;
        // The close button squashes and stretches by 0.07 over 0.55 s, then the pop-up closes and
        // whichever game is active is reset, so an abandoned game starts fresh and its tool can be
        // dragged again.
        if (evt.pressObject.name.Equals("CloseBtn"))
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_clickDown = true;
            sq.Append(evt.pressObject.transform.DOScale(new Vector3(oriRatio + 0.07f, oriRatio - 0.07f, 1), 0.2f));
            sq.Append(evt.pressObject.transform.DOScale(new Vector3(oriRatio - 0.07f, oriRatio + 0.07f, 1), 0.2f));
            sq.Append(evt.pressObject.transform.DOScale(new Vector3(oriRatio, oriRatio, 1), 0.15f));
            sq.Play().OnComplete(() =>
                {
                    StopAllCoroutines();
                    finger.DOKill();
                    finger.gameObject.SetActive(false);
                    sgTrans.DOKill();
                    sgTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                    {
                        if (sgTrans.Find("Game1").gameObject.activeSelf)
                        {
                            resetSgBookGame();
                            sgTrans.Find("Game1").gameObject.SetActive(false);
                        }
                        if (sgTrans.Find("Game2").gameObject.activeSelf)
                        {
                            resetSgScheduleGame();
                            sgTrans.Find("Game2").gameObject.SetActive(false);
                        }
                        maskObj.SetActive(false);
                        GameManager.Instance.canClick = true;
                        m_clickDown = false;
                        colliderObj.SetActive(true);
                    });
                });
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Sticker drag, pinch and rotate run each frame only while sticker mode is on.
        if (m_isCanSticker)
        {
            DoStickerAbout();
        }
    }
    private void OnEnable()
    {
        // Subscriptions are paired with OnDisable so a disabled view receives no progress or
        // camera messages.
        Messenger.AddListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.AddListener("CAMERA_START", ChangeFingerDown);
        Messenger.AddListener("CAMERA_END", ChangeFingerUp);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.RemoveListener("CAMERA_START", ChangeFingerDown);
        Messenger.RemoveListener("CAMERA_END", ChangeFingerUp);

    }
    /// <summary>
    /// Camera events move the finger between sorting layers: Default at CAMERA_START, Bear at
    /// CAMERA_END.
    /// </summary>
    void ChangeFingerUp()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
    }
    void ChangeFingerDown()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }

    void ProgressOver()
    {
        // Handles the progress-complete message: plays the towel particle, hides the arrow,
        // returns the towel to its slot at scale 0.4, shows its check mark and reruns the
        // stage-two check.
        if (towelPs != null)
        {
            towelPs.Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");
        }
        SetArrowMove(new Vector3(0, 0, -90), new Vector3(0.3f, 1, 0), new Vector3(0.5f, 1, 0), false);
        //播放动画
        SpriteRenderer sr = towelTrans.GetComponent<SpriteRenderer>();
        RemoveSdAndBc2d(towelTrans);
        towelTrans.parent = toolsTrans.Find("TowelTool");
        towelTrans.DOKill();
        towelTrans.DOScale(Vector3.one * 0.4f, 1);
        towelTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
        {
            if (sr != null)
            {
                sr.sortingOrder = 34;
            }
            toolsTrans.Find("TowelTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            UnlockStep2();
        });
    }
    #endregion

    #region 冲浪小游戏一
    void sgBookGame()
    {
        // Enables drag and collider on every book; both components must exist, and resetSgBookGame
        // adds any that are absent.
        if (sgGame1List == null || sgGame1List.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < sgGame1List.Count; i += 1)
        {
            SpriteDrag sd = sgGame1List[i].GetComponent<SpriteDrag>();
            BoxCollider2D bc2d = sgGame1List[i].GetComponent<BoxCollider2D>();
            sd.enabled = true;
            bc2d.enabled = true;
        }
    }
    void resetSgBookGame()
    {
        // Restores game one after the close button: counter to zero, books to their start
        // positions and tilts, drag components set to auto-return and left disabled until
        // sgBookGame, the book tool back in its slot and draggable, and listeners registered
        // again.
        m_sgBookCur = 0;
        sgBookBc2d.enabled = false;
        if (sgGame1List == null || sgGame1List.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < sgGame1List.Count; i += 1)
        {
            Transform t = sgGame1List[i];
            t.transform.localScale = Vector3.one;
            if (t.name.Equals("bk1"))
            {
                t.localPosition = new Vector3(-1.41f, -2.17f, 0);
                t.localEulerAngles = new Vector3(0, 0, 17.36f);
            }
            if (t.name.Equals("bk2"))
            {
                t.localPosition = new Vector3(0.06f, -2.25f, 0);
                t.localEulerAngles = new Vector3(0, 0, -18.18f);
            }
            if (t.name.Equals("bk3"))
            {
                t.localPosition = new Vector3(2.47f, -2.3f, 0);
                t.localEulerAngles = new Vector3(0, 0, 13.99f);
            }
            if (t.name.Equals("bk4"))
            {
                t.localPosition = new Vector3(1.32f, -2.16f, 0);
                t.localEulerAngles = new Vector3(0, 0, 0);
            }
            SpriteDrag sd = t.GetComponent<SpriteDrag>();
            if (sd == null)
            {
                sd = t.gameObject.AddComponent<SpriteDrag>();
            }
            // Released books tween back to their start unless dropped on a slot; dragChangeScale
            // is 2 here and 1.2 for the schedule tags.
            sd.releaseAutoBack = true;
            sd.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
            sd.dragChangeScale = 2;
            sd.enabled = false;
            BoxCollider2D bc2d = t.GetComponent<BoxCollider2D>();
            if (bc2d == null)
            {
                bc2d = t.gameObject.AddComponent<BoxCollider2D>();
            }
            bc2d.enabled = false;
        }
        sgBookBc2d.enabled = true;
        bookTrans.parent = toolsTrans.Find("DragTool");
        bookTrans.localPosition = Vector3.zero;
        bookTrans.localScale = Vector3.one * 0.5f;
        SpriteRenderer sr = bookTrans.GetComponent<SpriteRenderer>();
        sr.sortingOrder = 33;
        bookTrans.gameObject.SetActive(true);
        bookTrans.GetComponent<SpriteDrag>().enabled = true;
        bookTrans.GetComponent<BoxCollider2D>().enabled = true;
        LocalBySameList(sgGame1List);
        foreach (var item in sgGame1List)
        {
            ToolAddLister(item, (tt) =>
            {
                ToolDoLister(tt, sgBookBc2d.transform, "sgBookCollider", ref m_sgBookTrigger, ref m_sg1BookSelectTrans);
            });
        }
        UnlockStep3();
    }
    #endregion
    #region 冲浪小游戏二
    void sgScheduleGame()
    {
        // Same enabling as sgBookGame, for the schedule tags.
        if (sgGame2List == null || sgGame2List.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < sgGame2List.Count; i += 1)
        {
            SpriteDrag sd = sgGame2List[i].GetComponent<SpriteDrag>();
            BoxCollider2D bc2d = sgGame2List[i].GetComponent<BoxCollider2D>();
            sd.enabled = true;
            bc2d.enabled = true;
        }
    }
    void resetSgScheduleGame()
    {
        // Same reset for game two: counter zeroed, slot colliders off during the reset and back on
        // after, tags straightened and repositioned, the schedule tool returned to its slot at
        // scale 0.1, and listeners rebuilt through ScheduleAboutLister.
        m_sgScheduleCur = 0;
        foreach (var item in sgScheduleBc2dList)
        {
            item.enabled = false;
        }
        if (sgGame2List == null || sgGame2List.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < sgGame2List.Count; i += 1)
        {
            Transform t = sgGame2List[i];
            t.transform.localScale = Vector3.one;
            t.transform.localEulerAngles = Vector3.zero;
            if (t.name.Equals("tag1"))
            {
                t.localPosition = new Vector3(1.89f, -0.34f, 0);
            }
            if (t.name.Equals("tag2"))
            {
                t.localPosition = new Vector3(-0.1f, -0.38f, 0);
            }
            if (t.name.Equals("tag3"))
            {
                t.localPosition = new Vector3(-1.89f, -0.41f, 0);
            }
            if (t.name.Equals("tag4"))
            {
                t.localPosition = new Vector3(-0.97f, -1.92f, 0);
            }
            if (t.name.Equals("tag5"))
            {
                t.localPosition = new Vector3(1.1f, -2.03f, 0);
            }
            SpriteDrag sd = t.GetComponent<SpriteDrag>();
            if (sd == null)
            {
                sd = t.gameObject.AddComponent<SpriteDrag>();
            }
            sd.releaseAutoBack = true;
            sd.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
            sd.dragChangeScale = 1.2f;
            sd.enabled = false;
            BoxCollider2D bc2d = t.GetComponent<BoxCollider2D>();
            if (bc2d == null)
            {
                bc2d = t.gameObject.AddComponent<BoxCollider2D>();
            }
            bc2d.enabled = false;
        }
        foreach (var item in sgScheduleBc2dList)
        {
            item.enabled = true;
        }
        scheduleTrans.parent = toolsTrans.Find("ScheduleTool");
        scheduleTrans.localPosition = Vector3.zero;
        scheduleTrans.localScale = Vector3.one * 0.1f;
        scheduleTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
        scheduleTrans.gameObject.SetActive(true);
        scheduleTrans.GetComponent<SpriteDrag>().enabled = true;
        scheduleTrans.GetComponent<BoxCollider2D>().enabled = true;
        LocalBySameList(sgGame2List);
        ScheduleAboutLister();
        UnlockStep3();
    }
    #endregion
    #region 贴贴纸
    //点击图标
    public void OnStickerClick(GameObject go)
    {
        // The index is the text after the first underscore, so item_3 loads
        // Lv1/Sticker/sticker_3.png; a name without an underscore gives IndexOf -1, start 0, and
        // the whole name is used.
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        GameObject stickerClone = Instantiate(stickerCloneObj);
        stickerClone.transform.parent = stickerSaveObj.transform;
        stickerClone.transform.eulerAngles = Vector3.zero;
        stickerClone.transform.localScale = Vector3.one * 0.7f;
        // Each clone takes the current m_base as z and lowers it by 0.001, so clones one, two and
        // three get z 0, -0.001 and -0.002 and never share depth.
        float z = m_base;
        m_base -= 0.001f;
        stickerClone.transform.localPosition = new Vector3(1.8f, 0.8f, z);
        SpriteRenderer sr = stickerClone.GetComponent<SpriteRenderer>();
        sr.sortingOrder = 34;
        string path = "Lv1/Sticker/sticker_" + index + ".png";
        LoadOrReplaceTex(path, sr, (Texture2D t2d) =>
        {
            // The collider and the MySticker name are added only after the texture loads, so the
            // sticker cannot be selected or kept by DealStickerDestory before then.
            PolygonCollider2D pc2d = stickerClone.AddComponent<PolygonCollider2D>();
            pc2d.isTrigger = true;
            stickerClone.name = "MySticker";
            stickerClone.SetActive(true);
            stickerPs.Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

        });
    }
    //清除所有图片
    public void RemoveStickerByAll()
    {
        Transform sst = stickerSaveObj.transform;
        // The child count is read once, and indexing still reaches every child because Unity's
        // Destroy takes effect at the end of the frame.
        int childCount = sst.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject go = sst.GetChild(i).gameObject;
            Destroy(go);
            go = null;
        }
    }
    //图片操作
    void DoStickerAbout()
    {
        // Returns early, skipping even the touch reset below, when the selection is not a sticker.
        if (m_Selected && !m_Selected.name.Equals("MySticker"))
        {
            return;
        }
        if (m_Selected && m_isCanSticker)
        {
            if (Input.touchCount < 2)
            {
                // With fewer than two touches the sticker follows Input.mousePosition at its own
                // z, unless a pinch started earlier and the fingers have not all lifted.
                if (!isTwoFinger)
                {
                    Vector3 scrPos = Input.mousePosition;
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(scrPos);
                    worldPos.z = m_Selected.transform.position.z;
                    m_Selected.transform.position = worldPos;
                }
            }
            else
            {
                Touch newTouch1 = Input.touches[0];
                Touch newTouch2 = Input.touches[1];
                float distx = newTouch1.position.x - newTouch2.position.x;
                float disty = newTouch1.position.y - newTouch2.position.y;
                float contrastDistance = Mathf.Sqrt(distx * distx + disty * disty);
                if (!isTwoFinger)
                {
                    lastDistance = contrastDistance;
                }
                // Scale changes by a tenth of the change in finger distance in pixels: fingers
                // going from 200 to 210 apart add 1.0 to x and y in one frame, then x is clamped
                // to 0.7..2. On the first pinch frame lastDistance equals the current distance, so
                // the change is zero.
                float scaleDelta = (contrastDistance - lastDistance) * 0.1f;
                m_Selected.transform.localScale += new Vector3(scaleDelta, scaleDelta);
                if (m_Selected.transform.localScale.x < 0.7f)
                {
                    m_Selected.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                }
                else if (m_Selected.transform.localScale.x > 2)
                {
                    m_Selected.transform.localScale = new Vector3(2, 2, 1);
                }
                lastDistance = contrastDistance;
                // Rotation follows the angle of the line between the touches; a change of 0.1 rad
                // between frames turns the sticker about 5.7 degrees.
                float radian = Mathf.Atan2(newTouch1.position.y - newTouch2.position.y, newTouch1.position.x - newTouch2.position.x);
                if (!isTwoFinger)
                {
                    preRadian = radian;
                }
                m_Selected.transform.Rotate(0, 0, (radian - preRadian) * Mathf.Rad2Deg);
                preRadian = radian;
                isTwoFinger = true;
            }
        }
        //无触摸时重置
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            if (Input.touchCount == 0)
            {
                // Only Android and iOS players clear the gesture flag and selection when no touch
                // remains; elsewhere DealStickerDestory clears the selection on release.
                isTwoFinger = false;
                if (m_Selected)
                {
                    m_Selected = null;
                }
            }
    }
    #endregion
    public void DealRightClick()
    {
        // Confirms the open menu: the toolbar returns to (0.68, -5), then the m_menuStep branch
        // finishes that tool. Sticker ends sticker mode, checks its slot and reruns the
        // stage-three check; top hides itself and reveals the pants tool; pants saves the
        // character, sets the change-cloth flags, checks the clothing slot, plays the end particle
        // and shows the finish button.
        toolsTrans.DOKill();
        toolsTrans.DOLocalMove(new Vector3(0.68f, -5, 0), 0.75f).OnComplete(() =>
        {
            if (m_menuStep == cabinetMenuStep.sticker)
            {
                m_isCanSticker = false;
                stickerTrans.parent = toolsTrans.Find("StickerTool");
                stickerTrans.localPosition = Vector3.zero;
                stickerTrans.localScale = Vector3.one;
                stickerTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                RemoveSdAndBc2d(stickerTrans);
                stickerTrans.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                toolsTrans.Find("StickerTool/RightSpr").gameObject.SetActive(true);
                UnlockStep3();
            }
            else if (m_menuStep == cabinetMenuStep.ccloth)
            {
                cclothTrans.parent = toolsTrans.Find("ClothTool");
                cclothTrans.localPosition = Vector3.zero;
                cclothTrans.localScale = Vector3.one;
                cclothTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                RemoveSdAndBc2d(cclothTrans);
                cclothTrans.gameObject.SetActive(false);
                cpantsTrans.gameObject.SetActive(true);
                UnLockTools(useToolsTransList);
            }
            else if(m_menuStep == cabinetMenuStep.cpant)
            {
                cpantsTrans.parent = toolsTrans.Find("ClothTool");
                cpantsTrans.localPosition = Vector3.zero;
                cpantsTrans.localScale = Vector3.one;
                cpantsTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                RemoveSdAndBc2d(cpantsTrans);
                cpantsTrans.gameObject.SetActive(true);
                StopAllCoroutines();
                StartCoroutine(Save());
                GameManager.Instance.isChangeCloth = true;
                GameManager.Instance.isUiChangeCloth = true;
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                toolsTrans.Find("ClothTool/RightSpr").gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                endPs.Play();
                CabinetController.Instance.ui.ShowFinishBtn();
            }
        });
    }
    //垃圾桶和毛巾完成后解锁第二步
    void UnlockStep2()
    {
        // Progress lives in the RightSpr check marks, so this can run after any step: with both
        // stage-one marks on, the stage-two tools turn white and step-two locks apply; otherwise
        // step-one locks are reapplied.
        bool dustbinDone = toolsTrans.Find("DustbinTool/RightSpr").gameObject.activeSelf;
        bool towelDone = toolsTrans.Find("TowelTool/RightSpr").gameObject.activeSelf;
        if (dustbinDone && towelDone)
        {
            clothTrans.GetComponent<SpriteRenderer>().color = Color.white;
            scheduleTrans.GetComponent<SpriteRenderer>().color = Color.white;
            stickerTrans.GetComponent<SpriteRenderer>().color = Color.white;
            Step2LockTools();
        }
        else
        {
            Step1LockTools();
        }
    }
    //整理、计划表、贴纸完成后解锁换装
    void UnlockStep3()
    {
        // Needs all three stage-two marks; then the background zooms back to 1, the character
        // flies in to (2, -4.5), and only after that are the tops whitened and all tools unlocked,
        // with icons still locked in UnlockManager ungrayed but undraggable. Otherwise step-two
        // locks are reapplied.
        bool dragDone = toolsTrans.Find("DragTool/RightSpr").gameObject.activeSelf;
        bool scheduleDone = toolsTrans.Find("ScheduleTool/RightSpr").gameObject.activeSelf;
        bool stickerDone = toolsTrans.Find("StickerTool/RightSpr").gameObject.activeSelf;
        if (dragDone && scheduleDone && stickerDone)
        {
            bgTrans.DOKill();
            bgTrans.DOScale(Vector3.one, 1).OnComplete(() =>
            {
                alexTrans.DOKill();
                AudioManager.Instance.PlaySoundEffect("Tools/fly");
                alexTrans.DOLocalMove(new Vector3(2, -4.5f, 0), 0.75f).OnComplete(() =>
                {
                    cclothTrans.GetComponent<SpriteRenderer>().color = Color.white;
                    UnLockTools(useToolsTransList);
                    for (int i = 0; i < useToolsTransList.Count; i++)
                    {
                        UIToolIconButton uiIcon = useToolsTransList[i].GetComponent<UIToolIconButton>();
                        if (uiIcon != null)
                        {
                            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(uiIcon))
                            {
                                uiIcon.UnGrayIcon();
                                uiIcon.GetComponent<SpriteDrag>().enabled = false;
                            }
                        }
                    }
                });
            });
        }
        else
        {
            Step2LockTools();
        }
    }
    //手指提示垃圾
    void FingerByDustbin()
    {
        StopAllCoroutines();
        // Hints run from each remaining garbage piece to the dustbin mouth; destroyed entries are
        // skipped by the null check.
        List<Vector3> startList = new List<Vector3>();
        foreach (var item in garbageTransList)
        {
            if (item != null)
            {
                startList.Add(item.position);
            }
        }
        FingerPToPByOneMore(startList, new Vector3(1.5f, -0.9f, 0), true);
    }
    //手指提示小游戏一
    void FingerBySgGame1()
    {
        StopAllCoroutines();
        List<Vector3> startList = new List<Vector3>();
        foreach (var item in sgGame1List)
        {
            // Entries without a SpriteDrag are left out of the hint.
            if (item != null && item.GetComponent<SpriteDrag>() != null)
            {
                startList.Add(item.position);
            }
        }
        FingerPToPByOneMore(startList, new Vector3(-0.52f, 0.65f, 0), true);
    }
    //手指提示小游戏二
    void FingerBySgGame2()
    {
        StopAllCoroutines();
        List<Vector3> startList = new List<Vector3>();
        List<Vector3> endList = new List<Vector3>();
        // index advances for every entry, hinted or not, so each tag pairs with the slot at its
        // own position: if the tag at index 1 is skipped, the one at index 2 still pairs with slot
        // 2.
        int index = 0;
        foreach (var item in sgGame2List)
        {
            if (item != null && item.GetComponent<SpriteDrag>() != null)
            {
                startList.Add(item.position);
                if (index >= 0 && index < sgScheduleBc2dList.Count)
                {
                    endList.Add(sgScheduleBc2dList[index].transform.position);
                }
            }
            index++;
        }
        FingerPToPByMore(startList, endList, true);
    }
    public void ChangeCloth(GameObject go)
    {
        // Applies the top named by go's suffix through FlyIcon. Every third call plays
        // alex_lookself and a voice clip: Random.Range(1, 3) on ints returns 1 or 2, so
        // cloth/cloth1 or cloth/cloth2.
        FlyIcon(go, new Vector3(0.6f, -3.31f, 0), alexBodyPart.ChangeCloth, cclothPs);
        m_clothPlayAni++;
        if (m_clothPlayAni >= 3)
        {
            alexAnimotor.Play("alex_lookself");
            m_clothPlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("cloth/cloth" + Random.Range(1, 3));
        }
    }
    public void ChangePants(GameObject go)
    {
        // Same counting as ChangeCloth, with its own counter.
        FlyIcon(go, new Vector3(0.6f, -3.31f, 0), alexBodyPart.ChangePants, cPantsPs);
        m_pantsPlayAni++;
        if (m_pantsPlayAni >= 3)
        {
            alexAnimotor.Play("alex_lookself");
            m_pantsPlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("cloth/cloth" + Random.Range(1, 3));
        }
    }
    //停止衣服
    public void StopChangePants()
    {
        alexBodyPart.ResetPants();
        alexBodyPart.SetOldPantsState(true);
    }
    public void StopChangeCloth()
    {
        alexBodyPart.ResetCloth();
        alexBodyPart.SetOldClothState(true);
    }
    void FlyIcon(GameObject go, Vector3 target, System.Action<string> call = null, ParticleSystem particle = null)
    {
        // Nothing moves here: it plays the particle sound, passes the suffix after the first
        // underscore to call (item_2 gives 2) and plays the particle if one is given.
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        if (call != null)
        {
            call(index);
        }
        if (particle)
        {
            particle.Play();
        }
    }
    public IEnumerator Save()
    {

        // Keeps one persistent copy of the character: any previous copy is destroyed, the clone is
        // placed at (3000, 3000), kept across scene loads, run in alex_breath_standup for 0.1 s,
        // then deactivated.
        if (GameManager.Instance.savedBoy)
        {
            Destroy(GameManager.Instance.savedBoy);
        }
        GameObject newBoy = Instantiate(alexAnimotor.gameObject);
        newBoy.transform.position = new Vector3(3000, 3000f, 0f);
        GameManager.Instance.savedBoy = newBoy;
        DontDestroyOnLoad(newBoy);
        newBoy.GetComponentInChildren<Animator>().Play("alex_breath_standup");
        yield return new WaitForSeconds(0.1f);
        newBoy.SetActive(false);
    }
    public void CaracterGoBack()
    {
        // Flies the toolbar to (-1, -5) and the character to (-0.2, -4.5); EndShow waits only on
        // the character's tween.
        ToolFly(toolsTrans, new Vector3(-1, -5, 0));
        ToolFly(alexTrans, new Vector3(-0.2f, -4.5f, 0), () =>
        {
            CabinetController.Instance.ui.EndShow();
        });
    }
    public void UnlockContents()
    {

    }
    public void UnlockLevels()
    {
        // Includes inactive children, so hidden tool icons are unlocked too.
        foreach (UIToolIconButton tool in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            tool.Unlock();
        }
    }
    public void OnUnlockClothClick(GameObject obj)
    {
        // Lets an unlocked clothing icon be dragged; the object must carry a SpriteDrag.
        obj.GetComponent<SpriteDrag>().enabled = true;
    }
}
