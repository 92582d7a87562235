/*
 * Runs one story level from start to finish. An explosion and an opening dialog come first. Then
 * four cleaning tools, a bottle-sorting panel, a powder shaker, a beaker pour and a match, and
 * finally a closing dialog that loads the Map scene. Control moves by callbacks: LocalByDifOne
 * gets a begin and an end action for each tool, ToolDoLister sets trigger fields that the Deal
 * methods read when OnUp runs, and Messenger messages end in ProgressOver. Stages are gated by
 * UnlockByS1 to UnlockByS4, and the four OnOff flags decide when stage two opens. Each cleaning
 * tool keeps its own ClipValue, which is swapped in and out of the shared UI progress bar. Update
 * drives the timed water fill and the final colour cycle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The finger, arrow and helpers such as ToolFly, AfterTime, LocalByDifOne, ToolAddLister,
/// ToolDoLister and the lock and unlock calls are not declared here, so they are inherited from
/// CommonViewManager.
/// </summary>
public class ScienceClassView : CommonViewManager
{

    /// <summary>
    /// PreLoad gives bgSr and bgSgSr the same background sprite, and does the same for deskSr and
    /// deskSgSr, so each pair always shows matching art.
    /// </summary>
    public SpriteRenderer bgSr;
    public SpriteRenderer bgSgSr;

    public SpriteRenderer deskSr;
    public SpriteRenderer deskSgSr;
    //t开始界面有移动的工具
    public List<Transform> toolsTransList;

    //t每个工具的临时变量
    public Transform towerTrans;
    public Transform combTrans;
    public Transform soapTrans;
    public Transform sprinklerTrans;
    public Transform bottleTrans;
    public Transform powderTrans;
    public Transform beakerTrans;
    public Transform matchTrans;

    /// <summary>
    /// Completion flags for the towel, comb, soap and sprinkler. Each is set true when that tool's
    /// completion animation ends, and IsNextStepBy2 opens the bottle stage only when all four are
    /// true.
    /// </summary>
    private bool m_towerOnOff;
    private bool m_combOnOff;
    private bool m_soapOnOff;
    private bool m_sprinklerOnOff;
    private bool m_bottleOnOff;
    private bool m_powderOnOff;
    private bool m_beakerOnOff;
    private bool m_matchOnOff;

    /// <summary>
    /// Drop triggers, passed by reference to ToolDoLister. Nothing in this class sets them true;
    /// the Deal methods read them and clear them. m_sgTrigger belongs to the bottle-sorting panel.
    /// </summary>
    private bool m_combTrigger;
    private bool m_bottleTrigger;
    private bool m_powderTrigger;
    private bool m_beakerTrigger;
    private bool m_matchTrigger;
    private bool m_sgTrigger;

    /// <summary>
    /// One trigger and one transform per dirt spot, each pair handed by reference to ToolDoLister
    /// for the towel. The towel's end-drag action clears all eleven triggers, and DealTowerPart
    /// acts on a spot only while its trigger is true and its transform is non-null.
    /// </summary>
    private bool m_dirty1Trigger;
    private bool m_dirty2Trigger;
    private bool m_dirty3Trigger;
    private bool m_dirty4Trigger;
    private bool m_dirty5Trigger;
    private bool m_dirty6Trigger;
    private bool m_dirty7Trigger;
    private bool m_dirty8Trigger;
    private bool m_dirty9Trigger;
    private bool m_dirty10Trigger;
    private bool m_dirty11Trigger;
    private Transform m_dirty1Trans;
    private Transform m_dirty2Trans;
    private Transform m_dirty3Trans;
    private Transform m_dirty4Trans;
    private Transform m_dirty5Trans;
    private Transform m_dirty6Trans;
    private Transform m_dirty7Trans;
    private Transform m_dirty8Trans;
    private Transform m_dirty9Trans;
    private Transform m_dirty10Trans;
    private Transform m_dirty11Trans;

    /// <summary>
    /// Bc2dEnable toggles all of these colliders together except sgBc2d, which only the bottle
    /// panel uses and which ResetSgGameCompelete switches separately.
    /// </summary>
    public BoxCollider2D bottleBc2d;
    public BoxCollider2D powderBc2d;
    public BoxCollider2D beakerBc2d;
    public BoxCollider2D mathchBc2d;
    public BoxCollider2D sgBc2d;
    public PolygonCollider2D faceBc2d;
    public PolygonCollider2D combBc2d;
    public BoxCollider2D drityBc2d1;
    public BoxCollider2D drityBc2d2;
    public BoxCollider2D drityBc2d3;
    public BoxCollider2D drityBc2d4;
    public BoxCollider2D drityBc2d5;
    public BoxCollider2D drityBc2d6;
    public BoxCollider2D drityBc2d7;
    public BoxCollider2D drityBc2d8;
    public BoxCollider2D drityBc2d9;
    public BoxCollider2D drityBc2d10;
    public BoxCollider2D drityBc2d11;

    public Transform toolsTrans;
    public Transform saveTrans;

    /// <summary>
    /// Dirt sprites hidden by StartUp and shown again once the explosion plays.
    /// </summary>
    public List<Transform> dirtyList;

    public Animator bangAnimator;
    public GameObject bangObj;
    public GameObject fireObj;
    public GameObject cupObj;
    public GameObject waterObj;

    /// <summary>
    /// Hidden after the explosion and shown again, with the fire, when the match is dropped in
    /// DealMatch.
    /// </summary>
    public List<GameObject> bangObjList;

    public GameObject AlexObj;
    public GameObject SmithObj;

    public Animator alexAnimator;
    public Animator smithAnimator;

    /// <summary>
    /// m_canSkip is true only while a voice line is playing, so NoSeeShow does nothing during
    /// dialog open and close tweens. m_showStep runs 1 to 3 for the opening story and 4 to 7 for
    /// the ending story.
    /// </summary>
    private bool m_canSkip;
    /// <summary>
    /// Which way the sprinkler faces. The drag handler flips it only when the tool crosses world x
    /// = 0, so it does not re-flip every frame.
    /// </summary>
    private bool m_isLeft;
    private int m_showStep;

    public GameObject showBtn;
    public List<Transform> alexDialogTransList;
    public List<Transform> smithDialogTransList;

    public Transform alexT1;
    public Transform alexT2;
    public Transform alexT3;
    public Transform alexT4;
    public Transform smithT1;
    public Transform smithT2;
    public Transform smithT3;

    public Transform smithDialogTrans;
    public Transform alexDialogTrans;

    /// <summary>
    /// 开始的位置
    /// </summary>
    private Vector3 m_oldD1V3;
    private Vector3 m_oldD2V3;
    private Vector3 m_oldD3V3;
    private Vector3 m_oldD4V3;
    private Vector3 m_oldD5V3;
    private Vector3 m_oldD6V3;
    private Vector3 m_oldD7V3;
    private Vector3 m_oldD8V3;
    private Vector3 m_oldD9V3;
    private Vector3 m_oldD10V3;
    private Vector3 m_oldD11V3;

    /// <summary>
    /// Length of the beaker pour in seconds. Update uses it both to clamp m_timeCur and to scale
    /// the mask growth.
    /// </summary>
    private float m_timeTotal = 3;

    /// <summary>
    /// Each spot's share of the towel bar, from 0 to 1/11. The eleven shares add up to 1 when every
    /// spot is fully wiped.
    /// </summary>
    private float m_dirty1Progress;
    private float m_dirty2Progress;
    private float m_dirty3Progress;
    private float m_dirty4Progress;
    private float m_dirty5Progress;
    private float m_dirty6Progress;
    private float m_dirty7Progress;
    private float m_dirty8Progress;
    private float m_dirty9Progress;
    private float m_dirty10Progress;
    private float m_dirty11Progress;
    /// <summary>
    /// Saved bar value for each cleaning tool. The begin action loads it into the shared UI bar and
    /// the end action writes it back, so progress survives putting a tool down and picking it up
    /// again.
    /// </summary>
    private float towelClipValue;
    private float combClipValue;
    private float soabClipValue;
    private float sprinklerClipValue;
    /// <summary>
    /// Tells ProgressOver which tool's completion to run. Each begin action sets it, and each end
    /// action and ProgressOver reset it to none.
    /// </summary>
    private ScienceProcessType processType;
    /// <summary>
    /// Comb position from the previous drag callback. DealComb overwrites it on every call, so the
    /// speed check measures movement since the last callback only.
    /// </summary>
    private Vector3 combOldV;

    public SpriteRenderer hair1Sr;
    public SpriteRenderer hair2Sr;
    public SpriteRenderer hair3Sr;

    /// <summary>
    /// The two halves of the soap bar: m_bubbleV1 comes from the progress message and m_bubbleV2
    /// from the bubble count. Each is at most 0.5, so their sum tops out at 1.
    /// </summary>
    private float m_bubbleV1;
    private float m_bubbleV2;

    public List<Transform> bottleSgTransList;
    public Transform bottle1Trans;
    public Transform bottle2Trans;
    public Transform bottle3Trans;
    public Transform bottle4Trans;
    public Transform sgTrans;
    public Transform sgMaskTrans;
    /// <summary>
    /// The panel bottle last reported by ToolDoLister. DealBottlePart clears it to null when that
    /// bottle's placement animation ends.
    /// </summary>
    private Transform m_sgSelectTrans;
    /// <summary>
    /// Blocks the panel's close button while its press animation runs. It is also set by
    /// DealSgGameCompelete, so the button is ignored once the panel is solved.
    /// </summary>
    private bool m_isClickDown;
    public GameObject scaleObj;

    /// <summary>
    /// spr1 and spr2 are the powder sprites shown while dragging, and oldSpr1 and oldSpr2 restore
    /// them afterwards. spr3 and oldSpr3 swap the beaker's middle sprite during and after the pour.
    /// </summary>
    public Sprite spr1;
    public Sprite spr2;
    public Sprite oldSpr1;
    public Sprite oldSpr2;
    public Sprite spr3;
    public Sprite oldSpr3;

    public ParticleSystem lPs;
    public ParticleSystem wPs;

    /// <summary>
    /// Set by DealBeaker after its pour setup. Update then grows the mask each frame until
    /// m_timeTotal elapses and clears it again.
    /// </summary>
    private bool waterBegin;

    /// <summary>
    /// m_colorBegin starts the endless colour cycle after the match step. m_timeCur is elapsed pour
    /// time. m_audioID holds the id PlayMusic returned for the looping pour sound, so that exact
    /// instance can be stopped.
    /// </summary>
    private bool m_colorBegin;
    private float m_timeCur;
    private string m_audioID;

    public SpriteMask sm;
    public SpriteRenderer colorSr;

    /// <summary>
    /// One-shot voice flags, so each tool's voice line plays only on the first qualifying use for
    /// the life of this view.
    /// </summary>
    private bool m_towelPlayMusic;
    private bool m_soabPlayMusic;
    private bool m_combPlayMusic;

    public ParticleSystem psByBottle;

    public GameObject fmObj1;
    public GameObject fmObj2;

    /// <summary>
    /// Loads the same lab background and desk sprites from StreamingAssets into both renderer
    /// pairs.
    /// </summary>
    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("Lv5/Bg/labgb.png", ResManager.AssetPath.StreamingAssets).sprite;
        deskSr.sprite = ResManager.Instance.GetAsset("Lv5/Bg/desk.png", ResManager.AssetPath.StreamingAssets).sprite;

        bgSgSr.sprite = ResManager.Instance.GetAsset("Lv5/Bg/labgb.png", ResManager.AssetPath.StreamingAssets).sprite;
        deskSgSr.sprite = ResManager.Instance.GetAsset("Lv5/Bg/desk.png", ResManager.AssetPath.StreamingAssets).sprite;
    }

    /// <summary>
    /// Dirt stays hidden until the explosion in BangAnimator reveals it.
    /// </summary>
    public override void StartUp()
    {
        SetDirtyShow(false);
        BangAnimator();

    }

    /// <summary>
    /// Flies the tool tray in, then wires up the tools once it arrives. Listener setup waits for
    /// the flight so no tool can be used mid-flight.
    /// </summary>
    public void RealStartGame()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/fly");

        ToolFly(toolsTrans, new Vector3(0.68f, -5, 0), () =>
        {
            // The sprinkler clears bubbles that the soap tool adds, so it is given the soap's
            // SpriteAddBubbleTool. Its progress callback feeds SprinklerProgress.
            SpriteRemoveBubbleTool sprinklerTool = sprinklerTrans.GetComponent<SpriteRemoveBubbleTool>();
            sprinklerTool.bubbleTool = soapTrans.GetComponent<SpriteAddBubbleTool>();
            sprinklerTool.onProgress += SprinklerProgress;

            ToolsDragLister();
            ToolsColliderLister();
            // All target colliders start disabled. A tool's begin action enables them, so drops
            // only register while a tool is in hand. UnlockByS1 then opens the four cleaning
            // tools.
            Bc2dEnable(false);
            UnlockByS1();
        });

    }

    /// <summary>
    /// Opening timeline: fire and bubbling sounds for 2 s, then the explosion animation; 0.94 s
    /// later the fire is hidden, the dirt and cup appear and the bang objects hide; 1 s after that
    /// the water object flies off and the story dialog starts.
    /// </summary>
    public void BangAnimator()
    {
        // Stops any coroutines this component still has running before the timeline starts.
        StopAllCoroutines();

        AudioManager.Instance.PlaySoundEffect("Tools/fire");
        AudioManager.Instance.PlaySoundEffect("Tools/gulugulu");

        AfterTime(2, () =>
        {
            AudioManager.Instance.StopSoundEffect("Tools/fire");
            AudioManager.Instance.StopSoundEffect("Tools/gulugulu");

            bangObj.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/baozha");
            bangAnimator.Play("explosion");
            AfterTime(0.94f, () =>
            {
                fireObj.SetActive(false);
                SetDirtyShow(true);
                cupObj.SetActive(true);

                foreach (var item in bangObjList)
                {
                    if (item != null)
                    {
                        item.SetActive(false);
                    }
                }
                AfterTime(1, () =>
                {
                    ToolFly(waterObj.transform, new Vector3(8f, -3.38f, 0), () =>
                    {
                        PlayStartAni();
                    });
                });
            });
        });

    }

    /// <summary>
    /// Registers a begin and end action for every tool on the tray and for each panel bottle. This
    /// must run once only, because each call adds handlers to the same tools.
    /// </summary>
    private void ToolsDragLister()
    {
        CreateTowerDragLister();
        CreateCombDragLister();
        CreateSoapDragLister();
        CreateSprinklerDragLister();
        CreateBottleDragLister();
        CreatePowderDragLister();
        CreateBeakerDragLister();
        CreateMatchDragLister();

        SgToolsDragLister();
    }

    /// <summary>
    /// Registers drop detection: the towel against eleven dirt colliders and each other tool
    /// against one target. The comb, bottle, powder, beaker and match all share one throwaway
    /// selected variable, because only their trigger flags are read later.
    /// </summary>
    private void ToolsColliderLister()
    {
        Transform selected = null;
        ToolAddLister(towerTrans, t =>
        {
            // The dirt colliders are not paired with the sprite names in numeric order: collider 1
            // goes with "bdirtySpr3" and collider 5 with "bdirtySpr1". Keep each collider, name
            // and field set together when editing.
            ToolDoLister(t, drityBc2d1.transform, "bdirtySpr3", ref m_dirty1Trigger, ref m_dirty1Trans);
            ToolDoLister(t, drityBc2d2.transform, "bdirtySpr4", ref m_dirty2Trigger, ref m_dirty2Trans);
            ToolDoLister(t, drityBc2d3.transform, "bdirtySpr5", ref m_dirty3Trigger, ref m_dirty3Trans);
            ToolDoLister(t, drityBc2d4.transform, "bdirtySpr6", ref m_dirty4Trigger, ref m_dirty4Trans);
            ToolDoLister(t, drityBc2d5.transform, "bdirtySpr1", ref m_dirty5Trigger, ref m_dirty5Trans);
            ToolDoLister(t, drityBc2d6.transform, "bdirtySpr2", ref m_dirty6Trigger, ref m_dirty6Trans);
            ToolDoLister(t, drityBc2d7.transform, "d1Spr", ref m_dirty7Trigger, ref m_dirty7Trans);
            ToolDoLister(t, drityBc2d8.transform, "d2Spr", ref m_dirty8Trigger, ref m_dirty8Trans);
            ToolDoLister(t, drityBc2d9.transform, "d3Spr", ref m_dirty9Trigger, ref m_dirty9Trans);
            ToolDoLister(t, drityBc2d10.transform, "d4Spr", ref m_dirty10Trigger, ref m_dirty10Trans);
            ToolDoLister(t, drityBc2d11.transform, "d5Spr", ref m_dirty11Trigger, ref m_dirty11Trans);
        });
        ToolAddLister(combTrans, t =>
        {
            ToolDoLister(t, combBc2d.transform, "hairCollider", ref m_combTrigger, ref selected);
        });
        ToolAddLister(bottleTrans, t =>
        {
            ToolDoLister(t, bottleBc2d.transform, "BottleCollider", ref m_bottleTrigger, ref selected);
        });
        //SgToolsColliderLister
        SgToolsColliderLister();
        ToolAddLister(powderTrans, t =>
        {
            ToolDoLister(t, powderBc2d.transform, "powerCollider", ref m_powderTrigger, ref selected);
        });
        ToolAddLister(beakerTrans, t =>
        {
            // The beaker reuses the powder's "powerCollider" name, but it checks beakerBc2d and
            // its own trigger.
            ToolDoLister(t, beakerBc2d.transform, "powerCollider", ref m_beakerTrigger, ref selected);
        });
        ToolAddLister(matchTrans, t =>
        {
            ToolDoLister(t, mathchBc2d.transform, "matchCollider", ref m_matchTrigger, ref selected);
        });
    }

    /// <summary>
    /// Towel begin action: enables targets, marks the towel as the active process, restores its
    /// saved bar value and plays its voice line once. The end action reverses this and saves the
    /// bar back into towelClipValue.
    /// </summary>
    private void CreateTowerDragLister()
    {
        LocalByDifOne(toolsTransList, towerTrans, () =>
        {
            Bc2dEnable(true);
            processType = ScienceProcessType.towel;

            ScienceClassController.Instance.ui.curPValue = towelClipValue;
            ScienceClassController.Instance.ui.SetProgress(towelClipValue, "Tools/swab");
            ScienceClassController.Instance.ui.ShowProgress(true);
            if (!m_towelPlayMusic)
            {
                m_towelPlayMusic = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/tower");
            }
        },
        () =>
        {
            processType = ScienceProcessType.none;
            // Reads the bar back from the UI rather than from towelClipValue, so whatever value
            // the UI last held is kept for the next pick-up.
            towelClipValue = ScienceClassController.Instance.ui.curPValue;
            ScienceClassController.Instance.ui.ShowProgress(false);
            Bc2dEnable(false);
            UnlockByS1();
        });

        towerTrans.GetComponent<SpriteDrag>().OnDragAction += obj => DealTowel();
        // Clearing every dirt trigger on release stops DealTowerPart from wiping a spot on a later
        // drag that no longer touches it.
        towerTrans.GetComponent<SpriteDrag>().OnEndDragAction += obj =>
        {
            m_dirty1Trigger = false;
            m_dirty2Trigger = false;
            m_dirty3Trigger = false;
            m_dirty4Trigger = false;
            m_dirty5Trigger = false;
            m_dirty6Trigger = false;
            m_dirty7Trigger = false;
            m_dirty8Trigger = false;
            m_dirty9Trigger = false;
            m_dirty10Trigger = false;
            m_dirty11Trigger = false;
        };
    }

    private void CreateCombDragLister()
    {
        LocalByDifOne(toolsTransList, combTrans, () =>
        {
            Bc2dEnable(true);
            processType = ScienceProcessType.comb;

            ScienceClassController.Instance.ui.curPValue = combClipValue;
            ScienceClassController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
            ScienceClassController.Instance.ui.ShowProgress(true);

            // Shows a guide arrow rotated -90 degrees that moves between two points above the
            // hair. The end action hides it by passing zero vectors and false.
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-1.35f, 2.35f, 0), new Vector3(-1.1f, 2.35f, 0), true);

        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            processType = ScienceProcessType.none;
            combClipValue = ScienceClassController.Instance.ui.curPValue;
            ScienceClassController.Instance.ui.ShowProgress(false);
            Bc2dEnable(false);
            UnlockByS1();
        });

        combTrans.GetComponent<SpriteDrag>().OnDragAction += obj => DealComb();
        combTrans.GetComponent<SpriteDrag>().OnEndDragAction += obj => m_combTrigger = false;
    }

    private void CreateSoapDragLister()
    {
        LocalByDifOne(toolsTransList, soapTrans, () =>
        {
            Bc2dEnable(true);
            processType = ScienceProcessType.soab;

            ScienceClassController.Instance.ui.curPValue = soabClipValue;
            ScienceClassController.Instance.ui.SetProgress(soabClipValue, "Tools/swab");
            ScienceClassController.Instance.ui.ShowProgress(true);

            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-0.7f, 1.15f, 0), new Vector3(-0.4f, 1.15f, 0), true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            processType = ScienceProcessType.none;
            soabClipValue = ScienceClassController.Instance.ui.curPValue;
            ScienceClassController.Instance.ui.ShowProgress(false);
            Bc2dEnable(false);
            UnlockByS1();
        });
    }

    private void CreateSprinklerDragLister()
    {
        LocalByDifOne(toolsTransList, sprinklerTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -90), new Vector3(-0.7f, 1.15f, 0), new Vector3(-0.4f, 1.15f, 0), true);

            Bc2dEnable(true);
            m_isLeft = true;
            processType = ScienceProcessType.spriker;

            ScienceClassController.Instance.ui.curPValue = sprinklerClipValue;
            // Passes an empty string where the towel, comb and soap pass "Tools/swab".
            ScienceClassController.Instance.ui.SetProgress(sprinklerClipValue, string.Empty);
            ScienceClassController.Instance.ui.ShowProgress(true);

            sprinklerTrans.Find("gzSpr").gameObject.SetActive(true);
        },
        () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            processType = ScienceProcessType.none;
            sprinklerClipValue = ScienceClassController.Instance.ui.curPValue;
            ScienceClassController.Instance.ui.ShowProgress(false);
            sprinklerTrans.Find("gzSpr").gameObject.SetActive(false);
            Bc2dEnable(false);
            UnlockByS1();
        });

        // Mirrors the sprinkler by 180 degrees around y when it is dragged left of world x = 0,
        // and back to zero when dragged right of it. m_isLeft makes each flip happen once per
        // crossing.
        sprinklerTrans.GetComponent<SpriteDrag>().OnDragAction += obj =>
        {
            if (m_isLeft)
            {
                if (obj.transform.position.x < 0)
                {
                    sprinklerTrans.localEulerAngles = new Vector3(0, 180, 0);
                    m_isLeft = false;
                }
            }
            else
            {
                if (obj.transform.position.x > 0)
                {
                    sprinklerTrans.localEulerAngles = Vector3.zero;
                    m_isLeft = true;
                }
            }
        };
        // On release the sprinkler always returns to the 180 degree facing, whichever side it was
        // on.
        sprinklerTrans.GetComponent<SpriteDrag>().OnEndDragAction += obj => sprinklerTrans.localEulerAngles = new Vector3(0, 180, 0);
    }

    private void CreateBottleDragLister()
    {
        LocalByDifOne(toolsTransList, bottleTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0, 0, 180), new Vector3(0.15f, 0.8f, 0), new Vector3(0.15f, 0.5f, 0), true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            UnlockByS2();
        });
    }

    private void CreatePowderDragLister()
    {
        LocalByDifOne(toolsTransList, powderTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0, 0, 180), new Vector3(0.15f, 1.6f, 0), new Vector3(0.15f, 1.3f, 0), true);

            // While held, the powder shows the alternate sprites, moves powder2Spr and raises both
            // renderers to sorting order 36. The end action restores oldSpr1, oldSpr2, the resting
            // position and order 33.
            powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().sprite = spr1;
            powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().sprite = spr2;
            powderTrans.Find("powder2Spr").localPosition = new Vector3(-0.74f, 0.19f, -.1f);
            powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
            powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);

            powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().sprite = oldSpr1;
            powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().sprite = oldSpr2;
            powderTrans.Find("powder2Spr").localPosition = new Vector3(-0.026f, 0.208f, -.1f);
            powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
            powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
            Bc2dEnable(false);
            UnlockByS3();
        });
    }

    private void CreateBeakerDragLister()
    {
        LocalByDifOne(toolsTransList, beakerTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0, 0, 180), new Vector3(0.15f, 1.6f, 0), new Vector3(0.15f, 1.3f, 0), true);

            beakerTrans.Find("Beaker1Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
            beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
            beakerTrans.Find("Beaker3Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);

            beakerTrans.Find("Beaker1Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
            beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
            beakerTrans.Find("Beaker3Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
            Bc2dEnable(false);
            UnlockByS3();
        });
    }

    private void CreateMatchDragLister()
    {
        LocalByDifOne(toolsTransList, matchTrans, () =>
        {
            AudioManager.Instance.PlaySoundEffect("Tools/match");

            Bc2dEnable(true);
            // The match's particle child is raised to order 37 and shown while held, then dropped
            // to 34 and hidden on release along with its sound.
            matchTrans.Find("ps").GetComponent<Particle2DSystem>().sortingOrder = 37;
            matchTrans.Find("ps").gameObject.SetActive(true);
            SetArrowMove(new Vector3(0, 0, 180), new Vector3(0.15f, -0.7f, 0), new Vector3(0.15f, -1f, 0), true);
        }, () =>
        {
            AudioManager.Instance.StopSoundEffect("Tools/match");

            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);

            matchTrans.Find("ps").GetComponent<Particle2DSystem>().sortingOrder = 34;
            matchTrans.Find("ps").gameObject.SetActive(false);
            Bc2dEnable(false);
            UnlockByS4();
        });

    }

    /// <summary>
    /// Every release hides the arrow and asks each Deal method to act. Each method returns at once
    /// unless its own trigger is set, so only the tool that was dropped on its target does
    /// anything.
    /// </summary>
    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);

        DealBottle();
        DealBottlePart();
        DealPower();
        DealBeaker();
        DealMatch();

    }

    /// <summary>
    /// Handles two presses by object name. SoapSpr either enables dragging directly or forwards the
    /// click to its UIToolIconButton. CloseBtn closes the bottle panel and resets it.
    /// </summary>
    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null && evt.pressObject.name.Equals("SoapSpr"))
        {
            UIToolIconButton btn = evt.pressObject.GetComponent<UIToolIconButton>();
            if (btn == null)
            {
                // With no icon button on the pressed object, dragging is enabled on the object
                // under the pointer, which may differ from the pressed object.
                evt.pointerOnObject.GetComponent<SpriteDrag>().enabled = true;
            }
            else
            {
                btn.OnPointerClickByOther();
            }
        }
        if (evt.pressObject != null && evt.pressObject.name.Equals("CloseBtn"))
        {
            // Ignores repeat presses while the close animation runs and after the panel is solved.
            if (m_isClickDown)
            {
                return;
            }
            finger.DOKill();
            finger.gameObject.SetActive(false);
            arrow.DOKill();
            arrow.gameObject.SetActive(false);

            // Squash and stretch on the button: 0.2 s wide, 0.2 s tall, 0.15 s back to normal,
            // 0.55 s in all. After that the panel shrinks for 0.5 s before it is reset and input
            // is restored.
            Sequence seq = DOTween.Sequence();
            float v = 1;
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_isClickDown = true;
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(v + 0.07f, v - 0.07f, 1), 0.2f));
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(v - 0.07f, v + 0.07f, 1), 0.2f));
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(v, v, 1), 0.15f));
            seq.Play().OnComplete(() =>
            {
                // Stops pending coroutines and tweens on the panel so a bottle animation still in
                // flight cannot act on the panel as it is reset.
                StopAllCoroutines();
                sgTrans.DOKill();
                sgTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    ResetSgGameCompelete();
                    m_isClickDown = false;
                    sgMaskTrans.gameObject.SetActive(false);
                    GameManager.Instance.canClick = true;
                });
            });


        }
    }

    /// <summary>
    /// Runs two per-frame effects: the colour cycle once m_colorBegin is set, and the timed water
    /// fill while waterBegin is set.
    /// </summary>
    private void Update()
    {
        if (m_colorBegin)
        {
            ChangeColor(colorSr);

        }

        if (waterBegin)
        {
            if (string.IsNullOrEmpty(m_audioID))
            {
                // The pour sound starts on the first fill frame only, because m_audioID is empty
                // until PlayMusic returns an id.
                m_audioID = AudioManager.Instance.PlayMusic("Tools/drink_use");
            }
            m_timeCur += Time.deltaTime;
            if (m_timeCur > m_timeTotal)
            {
                m_timeCur = m_timeTotal;
            }
            // Linear growth of 0.65 per second from -2.5. For example, at t = 0 the y size is
            // -2.5, at 1.5 s it is 0.975 - 2.5 = -1.525, and at the clamped 3 s it is -0.55.
            sm.maskSize.y = (1.95f / m_timeTotal) * m_timeCur - 2.5f;
            if (m_timeCur >= m_timeTotal)
            {
                waterBegin = false;

                if (!string.IsNullOrEmpty(m_audioID))
                {
                    AudioManager.Instance.StopMusicByGUID(m_audioID);
                    m_audioID = string.Empty;
                }

                m_timeCur = 0;
                wPs.Stop();
                wPs.gameObject.SetActive(false);
                // End of the pour: the beaker tilts back, gets its resting sprite and pose, and
                // shrinks into the PowderTool slot. Once a check mark shows, scaleObj scales to 1
                // and the match turns white. UnlockByS4 then runs.
                beakerTrans.DOLocalRotate(Vector3.zero, .5f).OnComplete(() =>
                {
                    beakerTrans.Find("Beaker1Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
                    beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;
                    beakerTrans.Find("Beaker3Spr").GetComponent<SpriteRenderer>().sortingOrder = 36;

                    beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sprite = oldSpr3;
                    beakerTrans.Find("Beaker2Spr").localPosition = new Vector3(0.03f, -0.44f, -.1f);
                    beakerTrans.Find("Beaker2Spr").localEulerAngles = Vector3.zero;
                    RemoveSdAndBc2d(beakerTrans);

                    beakerTrans.parent = toolsTrans.Find("PowderTool");
                    beakerTrans.DOKill();
                    beakerTrans.DOScale(Vector3.one * 0.25f, 1);
                    beakerTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
                    {
                        beakerTrans.Find("Beaker1Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
                        beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
                        beakerTrans.Find("Beaker3Spr").GetComponent<SpriteRenderer>().sortingOrder = 33;
                        toolsTrans.Find("PowderTool/RightSpr").gameObject.SetActive(true);

                        AudioManager.Instance.PlaySoundEffect("Tools/gou");

                        scaleObj.transform.DOScale(Vector3.one, .5f).OnComplete(() =>
                        {
                            matchTrans.GetComponent<SpriteRenderer>().color = Color.white;
                            Bc2dEnable(false);
                            UnlockByS4();
                        });
                    });
                });

            }
        }

    }

    /// <summary>
    /// Switches every target collider at once: the eleven dirt spots plus comb, bottle, powder,
    /// beaker, match and face. It does not touch sgBc2d.
    /// </summary>
    private void Bc2dEnable(bool isShow)
    {
        drityBc2d1.enabled = isShow;
        drityBc2d2.enabled = isShow;
        drityBc2d3.enabled = isShow;
        drityBc2d4.enabled = isShow;
        drityBc2d5.enabled = isShow;
        drityBc2d6.enabled = isShow;
        drityBc2d7.enabled = isShow;
        drityBc2d8.enabled = isShow;
        drityBc2d9.enabled = isShow;
        drityBc2d10.enabled = isShow;
        drityBc2d11.enabled = isShow;

        combBc2d.enabled = isShow;
        bottleBc2d.enabled = isShow;
        powderBc2d.enabled = isShow;
        beakerBc2d.enabled = isShow;
        mathchBc2d.enabled = isShow;
        faceBc2d.enabled = isShow;
    }

    /// <summary>
    /// Stage one: every tray tool is unlocked, then the bottle, powder, beaker and match are locked
    /// again. Dragging is also turned off on any tool button UnlockManager reports as not unlocked.
    /// </summary>
    private void UnlockByS1()
    {
        UnLockTools(toolsTransList);
        LockToolsOnlyOne(bottleTrans);
        LockToolsOnlyOne(powderTrans);
        LockToolsOnlyOne(beakerTrans);
        LockToolsOnlyOne(matchTrans);

        foreach (var btn in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(btn))
            {
                btn.GetComponent<SpriteDrag>().enabled = false;
            } 
        }
    }

    /// <summary>
    /// Stage two adds the bottle and still locks powder, beaker and match.
    /// </summary>
    private void UnlockByS2()
    {
        UnLockTools(toolsTransList);
        LockToolsOnlyOne(powderTrans);
        LockToolsOnlyOne(beakerTrans);
        LockToolsOnlyOne(matchTrans);
    }

    /// <summary>
    /// Stage three opens the powder and beaker and still locks the match.
    /// </summary>
    private void UnlockByS3()
    {
        UnLockTools(toolsTransList);
        LockToolsOnlyOne(matchTrans);
    }

    /// <summary>
    /// Stage four unlocks every tray tool.
    /// </summary>
    private void UnlockByS4()
    {
        UnLockTools(toolsTransList);
    }

    /// <summary>
    /// Shows or hides each dirt object and skips null entries. A null or empty list does nothing.
    /// </summary>
    private void SetDirtyShow(bool isShow)
    {
        if (dirtyList == null || dirtyList.Count <= 0)
        {
            return;
        }
        foreach (var item in dirtyList)
        {
            if (item != null)
            {
                item.gameObject.SetActive(isShow);
            }
        }
    }

    /// <summary>
    /// Runs on each towel drag callback. It checks every dirt spot, so one stroke can wipe several
    /// overlapping spots together. The guard skips the work when the towel or its collider or drag
    /// component is missing.
    /// </summary>
    private void DealTowel()
    {

        if (towerTrans && towerTrans.GetComponent<BoxCollider2D>() && towerTrans.GetComponent<SpriteDrag>())
        {
            DealTowerPart(m_dirty1Trigger, m_dirty1Trans, drityBc2d1.transform, ref m_oldD1V3, ref m_dirty1Progress);
            DealTowerPart(m_dirty2Trigger, m_dirty2Trans, drityBc2d2.transform, ref m_oldD2V3, ref m_dirty2Progress);
            DealTowerPart(m_dirty3Trigger, m_dirty3Trans, drityBc2d3.transform, ref m_oldD3V3, ref m_dirty3Progress);
            DealTowerPart(m_dirty4Trigger, m_dirty4Trans, drityBc2d4.transform, ref m_oldD4V3, ref m_dirty4Progress);
            DealTowerPart(m_dirty5Trigger, m_dirty5Trans, drityBc2d5.transform, ref m_oldD5V3, ref m_dirty5Progress);
            DealTowerPart(m_dirty6Trigger, m_dirty6Trans, drityBc2d6.transform, ref m_oldD6V3, ref m_dirty6Progress);
            DealTowerPart(m_dirty7Trigger, m_dirty7Trans, drityBc2d7.transform, ref m_oldD7V3, ref m_dirty7Progress);
            DealTowerPart(m_dirty8Trigger, m_dirty8Trans, drityBc2d8.transform, ref m_oldD8V3, ref m_dirty8Progress);
            DealTowerPart(m_dirty9Trigger, m_dirty9Trans, drityBc2d9.transform, ref m_oldD9V3, ref m_dirty9Progress);
            DealTowerPart(m_dirty10Trigger, m_dirty10Trans, drityBc2d10.transform, ref m_oldD10V3, ref m_dirty10Progress);
            DealTowerPart(m_dirty11Trigger, m_dirty11Trans, drityBc2d11.transform, ref m_oldD11V3, ref m_dirty11Progress);
        }
    }

    /// <summary>
    /// Fades one dirt spot while the towel moves fast enough over it. Speed is the towel's local
    /// distance since the last callback for that spot, and vOld is stored per spot. A spot already
    /// at alpha 0 returns before vOld is updated.
    /// </summary>
    private void DealTowerPart(bool trigger, Transform triggerTrans, Transform targetTrans, ref Vector3 vOld, ref float progress)
    {
        if (trigger && triggerTrans != null)
        {
            SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
            float alp = sr.color.a;
            if (alp <= 0)
            {
                return;
            }
            var pos = towerTrans.localPosition;
            var cha1 = pos.x - vOld.x;
            var cha2 = pos.y - vOld.y;
            var powx1 = Mathf.Pow(Mathf.Abs(cha1), 2);
            var powx2 = Mathf.Pow(Mathf.Abs(cha2), 2);
            var speed = Mathf.Sqrt(powx1 + powx2);

            // Only movement over 0.1 local units per callback counts. Each such callback takes
            // 0.05 alpha off, so a fully opaque spot needs 20 qualifying moves. It plays its
            // particle burst and sound once, on the move that reaches 0.
            if (speed > .1f)
            {
                if (sr == null)
                {
                    return;
                }
                alp -= .05F;
                if (alp <= 0)
                {
                    alp = 0;
                    targetTrans.Find("ps").GetComponent<ParticleSystem>().Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");
                }

                // Worked example: after five qualifying moves, alpha is 0.75 and this spot's share
                // is 0.25 / 11, about 0.0227. The bar shows the sum of all eleven shares, so it
                // reaches 1 only when every spot is clear.
                progress = (1 - alp) / 11;
                towelClipValue = m_dirty1Progress + m_dirty2Progress + m_dirty3Progress + m_dirty4Progress + m_dirty5Progress + m_dirty6Progress + m_dirty7Progress + m_dirty8Progress + m_dirty9Progress + m_dirty10Progress + m_dirty11Progress;
                ScienceClassController.Instance.ui.SetProgress(towelClipValue, "Tools/swab");
                sr.color = new Color(1, 1, 1, alp);
            }
            // Stored even for slow moves, so speed always compares against the previous callback
            // and never builds up over several small moves.
            vOld = pos;
        }
    }

    /// <summary>
    /// Combing passes through three hair layers in order: hair1 fades as hair2 appears, then hair2
    /// fades as hair3 appears, then hair3 fades out. Each stage maps to one third of the bar. A
    /// stage can start in the same call in which the previous one deactivates its layer.
    /// </summary>
    private void DealComb()
    {
        if (combTrans && m_combTrigger)
        {
            Vector3 v = combTrans.localPosition;
            var cha1 = v.x - combOldV.x;
            var cha2 = v.y - combOldV.y;
            var powx1 = Mathf.Pow(Mathf.Abs(cha1), 2);
            var powx2 = Mathf.Pow(Mathf.Abs(cha2), 2);
            var speed = Mathf.Sqrt(powx1 + powx2);
            // The position is stored before the speed check, so slow moves still reset the
            // baseline.
            combOldV = v;
            if (speed > .1f)
            {
                if (!m_combPlayMusic)
                {
                    m_combPlayMusic = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/comb");
                }
                float alphaStep = 0.05F;
                var hair1Alpha = hair1Sr.color.a;
                var hair2Alpha = hair2Sr.color.a;
                var hair3Alpha = hair3Sr.color.a;
                // Stage one: progress is hair2's alpha over 3. For example, hair2 at 0.45 gives
                // 0.15. Hair1 is deactivated once it reaches 0, and that inactive state is what
                // lets the next stage start.
                if (hair1Alpha > 0 && hair2Alpha < 1)
                {
                    hair1Alpha -= alphaStep;
                    hair2Alpha += alphaStep;
                    hair1Alpha = (hair1Alpha <= 0) ? 0 : hair1Alpha;
                    hair2Alpha = (hair2Alpha >= 1) ? 1 : hair2Alpha;
                    combClipValue = hair2Alpha / 3;
                    ScienceClassController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
                    hair1Sr.color = new Color(1, 1, 1, hair1Alpha);
                    hair2Sr.color = new Color(1, 1, 1, hair2Alpha);
                    if (hair1Alpha <= 0)
                    {
                        hair1Sr.gameObject.SetActive(false);
                    }
                }

                // Stage two: progress is 1/3 plus hair3's alpha over 3, so hair3 at 0.5 gives
                // about 0.5. Hair2 is deactivated at alpha 0.
                if (hair2Alpha > 0 && hair3Alpha < 1 && !hair1Sr.gameObject.activeSelf)
                {
                    hair2Alpha -= alphaStep;
                    hair3Alpha += alphaStep;
                    hair2Alpha = (hair2Alpha <= 0) ? 0 : hair2Alpha;
                    hair3Alpha = (hair3Alpha >= 1) ? 1 : hair3Alpha;
                    hair2Sr.color = new Color(1, 1, 1, hair2Alpha);
                    hair3Sr.color = new Color(1, 1, 1, hair3Alpha);
                    if (hair2Alpha <= 0)
                    {
                        hair2Sr.gameObject.SetActive(false);
                    }
                    combClipValue = 0.33333333F + hair3Alpha / 3;
                    ScienceClassController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
                }

                // Stage three runs only after both earlier layers are inactive. Progress is 2/3
                // plus the faded share of hair3 over 3; hair3 at 0.5 gives about 0.833. The value
                // is pinned to exactly 1 when hair3 reaches 0.
                if (hair3Alpha > 0 && !hair1Sr.gameObject.activeSelf && !hair2Sr.gameObject.activeSelf)
                {
                    hair3Alpha -= alphaStep;
                    combClipValue = 0.66666667F + (1 - hair3Alpha) / 3;

                    if (hair3Alpha <= 0)
                    {
                        hair3Alpha = 0;
                        combClipValue = 1;
                    }
                    ScienceClassController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
                    hair3Sr.color = new Color(1, 1, 1, hair3Alpha);
                    if (hair3Alpha <= 0)
                    {
                        hair3Sr.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the bottle is dropped on its target, it is locked, slides into saveTrans and hides. The
    /// sorting panel then opens behind a mask while GameManager's canClick is false, and the finger
    /// hint starts on the four panel bottles.
    /// </summary>
    private void DealBottle()
    {
        if (bottleTrans && m_bottleTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/bottle");

            StopAllCoroutines();
            m_bottleTrigger = false;
            bottleTrans.GetComponent<SpriteDrag>().enabled = false;
            bottleTrans.GetComponent<BoxCollider2D>().enabled = false;
            bottleTrans.parent = saveTrans;
            bottleTrans.DOKill();
            bottleTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
            {
                Bc2dEnable(false);
                bottleTrans.gameObject.SetActive(false);
                sgTrans.DOKill();
                sgMaskTrans.gameObject.SetActive(true);
                // Normal clicks stay off while the panel is open. The close path or
                // DealSgGameCompelete turns them back on.
                GameManager.Instance.canClick = false;
                sgTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    FingerByBottle();
                    UnLockTools(bottleSgTransList);
                });
            });
        }
    }

    /// <summary>
    /// Collects the positions of panel bottles that still have a BoxCollider2D. DealBottlePart
    /// destroys that collider on placement, so only unplaced bottles are used as start points, with
    /// bottleBc2d's position as the end.
    /// </summary>
    private void FingerByBottle()
    {
        List<Vector3> startList = new List<Vector3>();
        startList.Clear();
        foreach (var item in bottleSgTransList)
        {
            if (item != null && item.GetComponent<BoxCollider2D>() != null)
            {
                startList.Add(item.position);
            }
        }
        FingerPToPByOneMore(startList, bottleBc2d.transform.position, true);
    }

    /// <summary>
    /// Powder sequence after a valid drop: move to (0.57, 1.2) over 1 s, then two shakes. Each
    /// shake goes 1.4, 1.0, 1.2 at 0.25 s per leg, then particles and a 1.25 s wait. The powder
    /// then returns to its slot. The whole sequence takes about 6 s before the beaker appears.
    /// </summary>
    private void DealPower()
    {
        if (powderTrans && m_powderTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/fenmo");

            StopAllCoroutines();
            m_powderTrigger = false;
            RemoveSdAndBc2d(powderTrans);
            powderTrans.parent = saveTrans;
            powderTrans.DOKill();
            powderTrans.DOLocalMove(new Vector3(0.57f, 1.2f, 0), 1).OnComplete(() =>
            {
                powderTrans.DOLocalMove(new Vector3(0.57f, 1.4f, 0), 0.25f).OnComplete(() =>
                {
                    powderTrans.DOLocalMove(new Vector3(0.57f, 1f, 0), 0.25f).OnComplete(() =>
                    {
                        powderTrans.DOLocalMove(new Vector3(0.57f, 1.2f, 0), 0.25f).OnComplete(() =>
                        {
                            // After the first shake, the inner powder sprite is halved and
                            // lowered. After the second it is scaled to zero, and fmObj1 and
                            // fmObj2 appear in turn.
                            powderTrans.Find("powder2Spr").localScale = Vector3.one * 0.5f;
                            powderTrans.Find("powder2Spr").localPosition = new Vector3(-0.74f, -0.06f, -.1f);
                            lPs.Play();
                            AfterTime(1.25f, () =>
                            {
                                fmObj1.SetActive(true);
                                powderTrans.DOLocalMove(new Vector3(0.57f, 1.4f, 0), 0.25f).OnComplete(() =>
                                {
                                    powderTrans.DOLocalMove(new Vector3(0.57f, 1f, 0), 0.25f).OnComplete(() =>
                                    {
                                        powderTrans.DOLocalMove(new Vector3(0.57f, 1.2f, 0), 0.25f).OnComplete(() =>
                                        {
                                            powderTrans.Find("powder2Spr").localScale = Vector3.zero;
                                            lPs.Play();
                                            AfterTime(1.25f, () =>
                                            {
                                                fmObj2.SetActive(true);
                                                // Reparented to the PowderTool slot so the local
                                                // move to zero lands it in the tray. UnlockByS3 then
                                                // leaves the beaker as the open stage-three tool.
                                                powderTrans.parent = toolsTrans.Find("PowderTool");
                                                powderTrans.DOKill();
                                                powderTrans.DOScale(Vector3.one * 0.5f, 1);
                                                powderTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
                                                {
                                                    powderTrans.gameObject.SetActive(false);
                                                    beakerTrans.gameObject.SetActive(true);
                                                    UnlockByS3();
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        }
    }

    /// <summary>
    /// Beaker pour setup after a valid drop. It shows the green slot and ColorObj, moves and tilts
    /// the beaker 70 degrees over 1 s, swaps in the pouring sprite and starts the water particles.
    /// Half a second later it fades both powder objects and starts the timed fill in Update.
    /// </summary>
    private void DealBeaker()
    {
        if (beakerTrans && m_beakerTrigger)
        {
            waterObj.transform.Find("greenwater/slots/green").gameObject.SetActive(true);
            waterObj.transform.Find("greenwater/slots/green/green").gameObject.SetActive(false);
            waterObj.transform.Find("greenwater/slots/green/ColorObj").gameObject.SetActive(true);

            StopAllCoroutines();
            m_beakerTrigger = false;
            RemoveSdAndBc2d(beakerTrans);
            beakerTrans.parent = saveTrans;
            beakerTrans.DOKill();
            beakerTrans.DOLocalMove(new Vector3(0.95f, 1, 0), .5f).OnComplete(() =>
            {
                beakerTrans.DOLocalRotate(new Vector3(0, 0, 70), .5f).OnComplete(() =>
                {
                    // Sorting order 4 draws the beaker low in the order while it pours. Update
                    // restores 36 and then 33 afterwards.
                    beakerTrans.Find("Beaker1Spr").GetComponent<SpriteRenderer>().sortingOrder = 4;
                    beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sortingOrder = 4;
                    beakerTrans.Find("Beaker3Spr").GetComponent<SpriteRenderer>().sortingOrder = 4;
                    beakerTrans.Find("Beaker2Spr").GetComponent<SpriteRenderer>().sprite = spr3;
                    beakerTrans.Find("Beaker2Spr").localPosition = new Vector3(-0.46f, -0.4f, -.1f);
                    // The child's -63.02 degree angle cancels most of the parent's 70 degree tilt,
                    // leaving the pouring sprite about 7 degrees off upright.
                    beakerTrans.Find("Beaker2Spr").localEulerAngles = new Vector3(0, 0, -63.02f);
                    wPs.Play();


                    AfterTime(0.5f, () =>
                    {
                        fmObj1.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
                        fmObj2.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
                        waterBegin = true;
                    });
                });
            });

        }
    }

    /// <summary>
    /// Match sequence after a valid drop: the match moves to the burner and the fire and bang
    /// objects appear. The fire and bubbling sounds start 0.5 s apart. The match then returns to
    /// its tray slot, the tray flies off, and the finish button and colour cycle begin.
    /// </summary>
    private void DealMatch()
    {
        if (matchTrans && m_matchTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/fire");

            StopAllCoroutines();
            m_matchTrigger = false;
            RemoveSdAndBc2d(matchTrans);
            matchTrans.parent = saveTrans;
            matchTrans.DOKill();
            matchTrans.DOLocalMove(new Vector3(-0.336f, -2.1f, 0), 0.5f).OnComplete(() =>
            {
                fireObj.SetActive(true);
                foreach (var item in bangObjList)
                {
                    if (item != null)
                    {
                        item.SetActive(true);
                    }
                }

                // These two sounds use PlayMusic here, while BangAnimator plays them with
                // PlaySoundEffect and stops them after 2 s.
                AudioManager.Instance.PlayMusic("Tools/fire");
                AfterTime(.5f, () =>
                {
                    AudioManager.Instance.PlayMusic("Tools/gulugulu");

                    matchTrans.Find("ps").gameObject.SetActive(false);
                    matchTrans.parent = toolsTrans.Find("MatchTool");
                    matchTrans.DOKill();
                    matchTrans.DOScale(Vector3.one * 0.2f, 1);
                    matchTrans.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
                    {
                        matchTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                        toolsTrans.Find("MatchTool/RightSpr").gameObject.SetActive(true);

                        AudioManager.Instance.PlaySoundEffect("Tools/gou");
                        Bc2dEnable(false);
                        UnlockByS4();
                        ToolFly(toolsTrans, new Vector3(-1, -5, 0), () =>
                        {
                            ScienceClassController.Instance.ui.ShowFinishBtn();
                            m_colorBegin = true;
                        });
                    });

                });
            });
        }
    }

    /// <summary>
    /// Steps a colour one 0.05 notch per frame around the hue wheel. White first falls to red, then
    /// red goes to yellow, green, cyan, blue, magenta and back to red, about 20 frames per leg.
    /// Frame time is not used, so speed depends on frame rate.
    /// </summary>
    private void ChangeColor(SpriteRenderer sr)
    {
        Color ccc = sr.color;

        float rr = ccc.r;
        float gg = ccc.g;
        float bb = ccc.b;

        // Each branch matches one edge of the colour cube and moves a single channel, or two from
        // white. The order matters because a corner such as (1, 1, 0) satisfies the ends of two
        // legs.
        if (rr >= 1 && gg > 0 && bb > 0)
        {
            gg -= .05f;
            bb -= .05f;
        }
        else if (rr >= 1 && gg < 1 && bb <= 0)
        {
            gg += .05f;
        }
        else if (rr > 0 && gg >= 1 && bb <= 0)
        {
            rr -= .05f;
        }
        else if (rr <= 0 && gg >= 1 && bb < 1)
        {
            bb += .05f;
        }
        else if (rr <= 0 && gg > 0 && bb >= 1)
        {
            gg -= .05f;
        }
        else if (rr < 1 && gg <= 0 && bb >= 1)
        {
            rr += .05f;
        }
        else if (rr >= 1 && gg <= 0 && bb > 0)
        {
            bb -= .05f;
        }
        else if (rr >= 1 && gg < 1 && bb < 1)
        {
            gg += .05f;
            bb += .05f;
        }

        // Twenty float steps of 0.05 may not land exactly on 0 or 1. The clamps absorb the
        // overshoot so the branch tests above see exact corner values.
        if (rr < 0)
        {
            rr = 0;
        }
        if (rr > 1)
        {
            rr = 1;
        }

        if (gg < 0)
        {
            gg = 0;
        }
        if (gg > 1)
        {
            gg = 1;
        }

        if (bb < 0)
        {
            bb = 0;
        }
        if (bb > 1)
        {
            bb = 1;
        }

        // The three-argument Color constructor sets alpha to 1, so any alpha on the renderer is
        // dropped each frame.
        sr.color = new Color(rr, gg, bb);
    }

    /// <summary>
    /// Receives the sprinkler tool's progress and mirrors it into the bar. At 1 or more the
    /// sprinkler is set back to its 180 degree facing.
    /// </summary>
    private void SprinklerProgress(float v)
    {
        sprinklerClipValue = v;

        if (v >= 1F)
        {
            sprinklerTrans.localEulerAngles = new Vector3(0, 180, 0);
        }

        ScienceClassController.Instance.ui.SetProgress(sprinklerClipValue, string.Empty);
    }

    /// <summary>
    /// Handles the EVENT_UIEVENT_GIVE_PROGRESS value, clamped to 1, and plays the soap voice line
    /// once when it first passes 0.2. Example: 0.6 gives m_bubbleV1 = 0.3, and with m_bubbleV2 at
    /// 0.25 the bar shows 0.55.
    /// </summary>
    private void BubblProgressPart1(float v)
    {
        if (v > 1)
        {
            v = 1;
        }
        if (v > 0.2f && !m_soabPlayMusic)
        {
            m_soabPlayMusic = true;
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/soab");
        }
        m_bubbleV1 = v / 2;
        soabClipValue = m_bubbleV1 + m_bubbleV2;
        ScienceClassController.Instance.ui.SetProgress(soabClipValue, "Tools/swab");
    }

    /// <summary>
    /// 需调用此方法
    /// </summary>
    public void BubblProgressPart2()
    {
        var bubbleTool = soapTrans.GetComponent<SpriteAddBubbleTool>();
        if (bubbleTool == null)
        {
            return;
        }

        // Half the bubble count ratio. For example, curCount 3 of maxCount 6 gives 0.25. Both
        // operands are cast to float, so a maxCount of 0 gives infinity or NaN instead of
        // throwing.
        m_bubbleV2 = (float)bubbleTool.curCount / (float)bubbleTool.maxCount / 2f;
        soabClipValue = m_bubbleV1 + m_bubbleV2;
        ScienceClassController.Instance.ui.SetProgress(soabClipValue, "Tools/swab");
    }

    /// <summary>
    /// Handles the EVENT_UIEVENT_OVER_PROGRESS message for whichever tool processType names. Each
    /// branch resets processType before calling its completion, so the later tests fail and at most
    /// one completion runs per message.
    /// </summary>
    private void ProgressOver()
    {
        SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
        if (processType == ScienceProcessType.towel)
        {
            processType = ScienceProcessType.none;
            DealTowelCompelete();
        }
        if (processType == ScienceProcessType.comb)
        {
            processType = ScienceProcessType.none;
            DealCombCompelete();
        }
        if (processType == ScienceProcessType.soab)
        {
            processType = ScienceProcessType.none;
            DealSoabCompelete();
        }
        if (processType == ScienceProcessType.spriker)
        {
            processType = ScienceProcessType.none;
            DealSpriklerCompelete();
        }
    }

    /// <summary>
    /// Towel done: the towel shrinks to 0.4 scale back into its tray slot over 0.5 s. Then it shows
    /// its check mark, sets m_towerOnOff, returns to stage one and checks whether stage two can
    /// open.
    /// </summary>
    private void DealTowelCompelete()
    {
        RemoveSdAndBc2d(towerTrans);

        SpriteRenderer sr = towerTrans.GetComponent<SpriteRenderer>();
        towerTrans.DOKill();
        towerTrans.DOScale(Vector3.one * 0.4f, 0.5f);
        towerTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            m_towerOnOff = true;
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }

            toolsTrans.Find("TowerTool/RightSpr").gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });

    }

    /// <summary>
    /// Comb done, with the same shape as the towel at 0.25 scale.
    /// </summary>
    private void DealCombCompelete()
    {
        RemoveSdAndBc2d(combTrans);

        SpriteRenderer sr = combTrans.GetComponent<SpriteRenderer>();
        combTrans.DOKill();
        combTrans.DOScale(Vector3.one * 0.25f, 0.5f);
        combTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            m_combOnOff = true;
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }

            toolsTrans.Find("CombTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou");
            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });

    }

    /// <summary>
    /// Soap done: its flag is set immediately rather than after the tween, and any WipeTool on it
    /// is destroyed. After the move, the soap hides and the sprinkler is shown in its place, so the
    /// sprinkler step always follows the soap.
    /// </summary>
    private void DealSoabCompelete()
    {
        m_soapOnOff = true;
        WipeTool wipeTool = soapTrans.GetComponent<WipeTool>();
        if (wipeTool != null)
        {
            Destroy(wipeTool);
        }

        RemoveSdAndBc2d(soapTrans);

        SpriteRenderer sr = soapTrans.GetComponent<SpriteRenderer>();
        soapTrans.DOKill();
        soapTrans.DOScale(Vector3.one * 0.5f, 0.5f);
        soapTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }

            soapTrans.gameObject.SetActive(false);
            sprinklerTrans.gameObject.SetActive(true);

            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();

        });
    }

    /// <summary>
    /// Sprinkler done after a 0.5 s wait. The check mark shown is SoapTool/RightSpr, so the soap
    /// and sprinkler share one tray slot's mark.
    /// </summary>
    private void DealSpriklerCompelete()
    {
        RemoveSdAndBc2d(sprinklerTrans);

        AfterTime(.5f, () =>
        {
            m_sprinklerOnOff = true;
            sprinklerTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
            sprinklerTrans.Find("gzSpr").gameObject.SetActive(false);
            toolsTrans.Find("SoapTool/RightSpr").gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Tools/gou");

            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });

    }

    /// <summary>
    /// Called after every first-stage completion and acts only when all four are done. It flies the
    /// water object and whitens the bottle before UnlockByS2 opens it.
    /// </summary>
    private void IsNextStepBy2()
    {
        if (m_towerOnOff && m_sprinklerOnOff && m_soapOnOff && m_combOnOff)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/fly");

            ToolFly(waterObj.transform, new Vector3(0.39f, -3.38f, 0), () =>
            {
                bottleTrans.GetComponent<SpriteRenderer>().color = Color.white;
                UnlockByS2();
            });

        }
    }

    /// <summary>
    /// Opening dialog: the two characters fly in, and three lines play in turn (steps 1 to 3). Each
    /// line opens its bubble, allows skipping while its voice plays, then closes. At the end the
    /// characters fly out and RealStartGame starts play.
    /// </summary>
    private void PlayStartAni()
    {
        Bc2dEnable(false);
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        ToolFly(AlexObj.transform, new Vector3(3.85f, -0.68f, 0), null);
        ToolFly(SmithObj.transform, new Vector3(-1.25f, -4.43f, 0), () =>
        {
            showBtn.gameObject.SetActive(true);
            // m_showStep is set before each line opens, so NoSeeShow knows which JumpStep
            // continues from the line that is showing.
            m_showStep = 1;
            PlayDialog(smithDialogTrans, smithDialogTransList, smithT1, () =>
            {
                FingerScaleByOne(new Vector3(2.45f, -2.3f, 0), true);
                m_canSkip = true;
                smithAnimator.Play("lv5_what");
                AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/1 - What! You again Alex!! Look what you did");
                // The wait matches the length of the voice line: 3.73 s here and 2 s for the next
                // two lines. JumpStep1 to 3 repeat these same waits, so a change here must be made
                // there too.
                AfterTime(3.73f, () =>
                {
                    FingerScaleByOne(new Vector3(2.45f, -2.3f, 0), false);
                    m_canSkip = false;
                    StopPlayDialog(smithDialogTrans, () =>
                    {
                        m_showStep = 2;
                        PlayDialog(alexDialogTrans, alexDialogTransList, alexT1, () =>
                         {
                             m_canSkip = true;
                             alexAnimator.Play("alex_lv5_Prettyfunnyisntit");
                             AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/1 - Pretty funny, isn’t it");
                             AfterTime(2, () =>
                             {
                                 m_canSkip = false;
                                 StopPlayDialog(alexDialogTrans, () =>
                                 {
                                     m_showStep = 3;
                                     PlayDialog(smithDialogTrans, smithDialogTransList, smithT2, () =>
                                     {
                                         m_canSkip = true;
                                         smithAnimator.Play("lv5_clean");
                                         AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/2 - Clean it up! Now!");
                                         AfterTime(2, () =>
                                         {
                                             m_canSkip = false;
                                             StopPlayDialog(smithDialogTrans, () =>
                                             {
                                                 showBtn.gameObject.SetActive(false);
                                                 ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                                                 ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                                                 {
                                                     RealStartGame();
                                                 });
                                             });
                                         });
                                     });
                                 });
                             });
                         });
                    });
                });
            });
        });
    }

    private void JumpStep1()
    {
        smithAnimator.Play("breath");
        AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv5/1 - What! You again Alex!! Look what you did");
        smithT1.gameObject.SetActive(false);
        smithDialogTrans.localScale = Vector3.zero;

        m_showStep = 2;
        PlayDialog(alexDialogTrans, alexDialogTransList, alexT1, () =>
        {
            m_canSkip = true;
            alexAnimator.Play("alex_lv5_Prettyfunnyisntit");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/1 - Pretty funny, isn’t it");
            AfterTime(2, () =>
            {
                m_canSkip = false;
                StopPlayDialog(alexDialogTrans, () =>
                {
                    m_showStep = 3;
                    PlayDialog(smithDialogTrans, smithDialogTransList, smithT2, () =>
                    {
                        m_canSkip = true;
                        smithAnimator.Play("lv5_clean");
                        AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/2 - Clean it up! Now!");
                        AfterTime(2, () =>
                        {
                            m_canSkip = false;
                            StopPlayDialog(smithDialogTrans, () =>
                            {
                                showBtn.gameObject.SetActive(false);
                                ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                                ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                                {
                                    RealStartGame();
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    private void JumpStep2()
    {
        alexAnimator.Play("alex_breath_standup");
        AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv5/1 - Pretty funny, isn’t it");
        alexT1.gameObject.SetActive(false);
        alexDialogTrans.localScale = Vector3.zero;

        m_showStep = 3;
        PlayDialog(smithDialogTrans, smithDialogTransList, smithT2, () =>
        {
            m_canSkip = true;
            smithAnimator.Play("lv5_clean");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/2 - Clean it up! Now!");
            AfterTime(2, () =>
            {
                m_canSkip = false;
                StopPlayDialog(smithDialogTrans, () =>
                {
                    showBtn.gameObject.SetActive(false);
                    ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                    ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                    {
                        RealStartGame();
                    });
                });
            });
        });
    }

    private void JumpStep3()
    {
        smithAnimator.Play("breath");
        AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv5/2 - Clean it up! Now!");
        smithT2.gameObject.SetActive(false);
        smithDialogTrans.localScale = Vector3.zero;

        showBtn.gameObject.SetActive(false);
        ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
        ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
        {
            RealStartGame();
        });
    }

    /// <summary>
    /// Shows only the chosen text in the bubble and hides the others, then scales the bubble open
    /// over 0.5 s before calling cb. A null cb is allowed.
    /// </summary>
    private void PlayDialog(Transform dialogTrans, List<Transform> txtTransList, Transform txtTrans, Action cb)
    {
        foreach (var item in txtTransList)
        {
            item.gameObject.SetActive(false);
            if (item == txtTrans)
            {
                item.gameObject.SetActive(true);
            }
        }

        // Killing earlier tweens first stops a closing tween still running from a previous line
        // from fighting this opening one.
        dialogTrans.DOKill();
        dialogTrans.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Closes the bubble over 0.5 s, then calls cb if it is not null.
    /// </summary>
    private void StopPlayDialog(Transform dialogTrans, Action cb)
    {
        dialogTrans.DOKill();
        dialogTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Skip button handler. It clears m_canSkip straight away so a second press cannot skip twice,
    /// hides the finger, and stops this component's coroutines before jumping ahead from the
    /// current step.
    /// </summary>
    public void NoSeeShow()
    {
        if (!m_canSkip)
        {
            return;
        }
        m_canSkip = false;
        FingerScaleByOne(Vector3.zero, false);
        if (m_showStep == 1)
        {
            StopAllCoroutines();
            JumpStep1();
        }
        else if (m_showStep == 2)
        {
            StopAllCoroutines();
            JumpStep2();
        }
        else if (m_showStep == 3)
        {
            StopAllCoroutines();
            JumpStep3();
        }
        else if (m_showStep == 4)
        {
            StopAllCoroutines();
            JumpStep4();
        }
        else if (m_showStep == 5)
        {
            StopAllCoroutines();
            JumpStep5();
        }
        else if (m_showStep == 6)
        {
            StopAllCoroutines();
            JumpStep6();
        }
        else if (m_showStep == 7)
        {
            StopAllCoroutines();
            JumpStep7();
        }
    }

    /// <summary>
    /// Ending dialog, steps 4 to 7 with waits of 1.53, 1.33, 2 and 2 s. After the last line the
    /// characters leave and a Loading prefab from Resources is created with Map as its next scene.
    /// </summary>
    public void PlayEndAni()
    {
        Bc2dEnable(false);
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        ToolFly(AlexObj.transform, new Vector3(3.85f, -0.68f, 0), null);
        ToolFly(SmithObj.transform, new Vector3(-1.25f, -4.43f, 0), () =>
        {
            showBtn.gameObject.SetActive(true);
            m_showStep = 4;
            PlayDialog(alexDialogTrans, alexDialogTransList, alexT2, () =>
            {
                FingerScaleByOne(new Vector3(-0.22f, 2.16f, 0), true);
                m_canSkip = true;
                alexAnimator.Play("alex_lv5_WohooIdidit");
                AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/2 - Wohoo. I did it");
                AfterTime(1.53f, () =>
                {
                    m_canSkip = false;
                    FingerScaleByOne(new Vector3(-0.22f, 2.16f, 0), false);
                    StopPlayDialog(alexDialogTrans, () =>
                    {
                        m_showStep = 5;
                        PlayDialog(alexDialogTrans, alexDialogTransList, alexT3, () =>
                        {
                            m_canSkip = true;
                            alexAnimator.Play("alex_lv5_Itsamiracle");
                            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/3 - It's a miracle!");
                            AfterTime(1.33f, () =>
                            {
                                m_canSkip = false;
                                StopPlayDialog(alexDialogTrans, () =>
                                {
                                    m_showStep = 6;
                                    PlayDialog(smithDialogTrans, smithDialogTransList, smithT3, () =>
                                    {
                                        m_canSkip = true;
                                        smithAnimator.Play("lv5_not");
                                        AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/3 - Not bad");
                                        AfterTime(2, () =>
                                        {
                                            m_canSkip = false;
                                            StopPlayDialog(smithDialogTrans, () =>
                                            {
                                                m_showStep = 7;
                                                PlayDialog(alexDialogTrans, alexDialogTransList, alexT4, () =>
                                                {
                                                    m_canSkip = true;
                                                    alexAnimator.Play("alex_lv5_Illtakeitasacompliment");
                                                    AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/4 - I’ll take it as a compliment");
                                                    AfterTime(2, () =>
                                                    {
                                                        m_canSkip = false;
                                                        StopPlayDialog(alexDialogTrans, () =>
                                                         {
                                                             showBtn.gameObject.SetActive(false);
                                                             ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                                                             ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                                                            {
                                                                // Instantiate clones the prefab, so nextScene is set
                                                                // on the new instance, not on the asset.
                                                                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                                                                loading.nextScene = "Map";
                                                            });
                                                         });
                                                    });
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    private void JumpStep4()
    {
        alexAnimator.Play("alex_breath_standup");
        AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv5/2 - Wohoo. I did it");
        alexT2.gameObject.SetActive(false);
        alexDialogTrans.localScale = Vector3.zero;

        m_showStep = 5;
        PlayDialog(alexDialogTrans, alexDialogTransList, alexT3, () =>
        {
            m_canSkip = true;
            alexAnimator.Play("alex_lv5_Itsamiracle");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/3 - It's a miracle!");
            AfterTime(1.33f, () =>
            {
                m_canSkip = false;
                StopPlayDialog(alexDialogTrans, () =>
                {
                    m_showStep = 6;
                    PlayDialog(smithDialogTrans, smithDialogTransList, smithT3, () =>
                    {
                        m_canSkip = true;
                        smithAnimator.Play("lv5_not");
                        AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/3 - Not bad");
                        AfterTime(2, () =>
                        {
                            m_canSkip = false;
                            StopPlayDialog(smithDialogTrans, () =>
                            {
                                m_showStep = 7;
                                PlayDialog(alexDialogTrans, alexDialogTransList, alexT4, () =>
                                {
                                    m_canSkip = true;
                                    alexAnimator.Play("alex_lv5_Illtakeitasacompliment");
                                    AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/4 - I’ll take it as a compliment");
                                    AfterTime(2, () =>
                                    {
                                        m_canSkip = false;
                                        StopPlayDialog(alexDialogTrans, () =>
                                        {
                                            showBtn.gameObject.SetActive(false);
                                            ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                                            ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                                              {
                                                  Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                                                  loading.nextScene = "Map";
                                              });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    private void JumpStep5()
    {
        alexAnimator.Play("alex_breath_standup");
        AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv5/3 - It's a miracle!");
        alexT3.gameObject.SetActive(false);
        alexDialogTrans.localScale = Vector3.zero;

        m_showStep = 6;
        PlayDialog(smithDialogTrans, smithDialogTransList, smithT3, () =>
        {
            m_canSkip = true;
            smithAnimator.Play("lv5_not");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Miss Smith/lv5/3 - Not bad");
            AfterTime(2, () =>
            {
                m_canSkip = false;
                StopPlayDialog(smithDialogTrans, () =>
                {
                    m_showStep = 7;
                    PlayDialog(alexDialogTrans, alexDialogTransList, alexT4, () =>
                    {
                        m_canSkip = true;
                        alexAnimator.Play("alex_lv5_Illtakeitasacompliment");
                        AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/4 - I’ll take it as a compliment");
                        AfterTime(2, () =>
                        {
                            m_canSkip = false;
                            StopPlayDialog(alexDialogTrans, () =>
                            {
                                showBtn.gameObject.SetActive(false);
                                ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                                ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                                 {
                                     Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                                     loading.nextScene = "Map";
                                 });
                            });
                        });
                    });
                });
            });
        });
    }

    private void JumpStep6()
    {
        smithAnimator.Play("breath");
        AudioManager.Instance.StopSoundEffect("VO/Story/Miss Smith/lv5/3 - Not bad");
        smithT3.gameObject.SetActive(false);
        smithDialogTrans.localScale = Vector3.zero;

        m_showStep = 7;
        PlayDialog(alexDialogTrans, alexDialogTransList, alexT4, () =>
        {
            m_canSkip = true;
            alexAnimator.Play("alex_lv5_Illtakeitasacompliment");
            AudioManager.Instance.PlaySoundEffect("VO/Story/Alex/lv5/4 - I’ll take it as a compliment");
            AfterTime(2, () =>
            {
                m_canSkip = false;
                StopPlayDialog(alexDialogTrans, () =>
                {
                    showBtn.gameObject.SetActive(false);
                    ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
                    ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
                    {
                        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                        loading.nextScene = "Map";
                    });
                });
            });
        });
    }

    private void JumpStep7()
    {
        alexAnimator.Play("alex_breath_standup");
        AudioManager.Instance.StopSoundEffect("VO/Story/Alex/lv5/4 - I’ll take it as a compliment");
        alexT4.gameObject.SetActive(false);
        alexDialogTrans.localScale = Vector3.zero;

        showBtn.gameObject.SetActive(false);
        ToolFly(AlexObj.transform, new Vector3(3f, -0.68f, 0), null);
        ToolFly(SmithObj.transform, new Vector3(-8f, -4.43f, 0), () =>
          {
              Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
              loading.nextScene = "Map";
          });
    }

    /// <summary>
    /// Each panel bottle gets a begin action that hides the finger hint. Its end action reopens all
    /// panel bottles and restarts the hint from those still unplaced.
    /// </summary>
    private void SgToolsDragLister()
    {
        foreach (var item in bottleSgTransList)
        {
            LocalByDifOne(bottleSgTransList, item, () =>
            {
                finger.DOKill();
                finger.gameObject.SetActive(false);
            }, () =>
            {
                UnLockTools(bottleSgTransList);
                FingerByBottle();
            });
        }
    }

    /// <summary>
    /// Every panel bottle reports into the same m_sgTrigger and m_sgSelectTrans, so DealBottlePart
    /// learns which bottle was dropped on sgBc2d.
    /// </summary>
    private void SgToolsColliderLister()
    {
        foreach (var item in bottleSgTransList)
        {
            ToolAddLister(item, t =>
            {
                ToolDoLister(t, sgBc2d.transform, "bottole", ref m_sgTrigger, ref m_sgSelectTrans);
            });
        }
    }

    /// <summary>
    /// Places the dropped panel bottle. It locks it and destroys its collider, spins it once while
    /// moving it to its named slot over 1 s, then scales it to 0.8. When that ends, it checks
    /// whether all bottles are placed.
    /// </summary>
    private void DealBottlePart()
    {
        if (m_sgTrigger && m_sgSelectTrans)
        {
            StopAllCoroutines();
            m_sgTrigger = false;
            m_sgSelectTrans.GetComponent<SpriteDrag>().enabled = false;
            // Destroying the collider marks the bottle as placed. FingerByBottle and the done
            // count both test for a missing BoxCollider2D.
            Destroy(m_sgSelectTrans.GetComponent<BoxCollider2D>());
            Vector3 pV3 = Vector3.zero;
            // A name outside these four cases leaves the target at the parent's origin.
            switch (m_sgSelectTrans.name)
            {
                case "bottleSpr1":
                    pV3 = new Vector3(-0.28f, 1.83f, 0);
                    break;
                case "bottleSpr2":
                    pV3 = new Vector3(-0.31f, 1.345f, 0);
                    break;
                case "bottleSpr3":
                    pV3 = new Vector3(0f, 0.21f, 0);
                    break;
                case "bottleSpr4":
                    pV3 = new Vector3(-0.4f, 0.415f, 0);
                    break;
            }
            m_sgSelectTrans.DOKill();
            // FastBeyond360 makes the rotation to 360 a full visible turn rather than no turn at
            // all.
            m_sgSelectTrans.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
            m_sgSelectTrans.DOLocalMove(pV3, 1).OnComplete(() =>
            {
                m_sgSelectTrans.DOScale(Vector3.one * 0.8f, 1).OnComplete(() =>
                {
                    m_sgSelectTrans.GetComponent<SpriteRenderer>().sortingOrder = 35;
                    UnLockTools(bottleSgTransList);
                    m_sgSelectTrans = null;

                    // Counts bottles with no collider. By now the Destroy call from two seconds
                    // earlier has taken effect. A null entry is never counted, so completion needs
                    // a list without nulls.
                    int doneCount = 0;
                    for (int i = 0; i < bottleSgTransList.Count; i++)
                    {
                        if (bottleSgTransList[i] != null && bottleSgTransList[i].GetComponent<BoxCollider2D>() == null)
                        {
                            doneCount++;
                        }
                    }
                    psByBottle.Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");

                    if (doneCount >= bottleSgTransList.Count)
                    {

                        DealSgGameCompelete();
                    }
                    else
                    {
                        FingerByBottle();
                    }
                });
            });
        }
    }

    /// <summary>
    /// Panel solved. It blocks the close button, swaps the cup for three filled cups, and after 0.5
    /// s closes the panel and restores clicks. The big bottle returns to its slot with a check
    /// mark, and the powder is whitened. scaleObj grows to 1.8 before stage three opens.
    /// </summary>
    private void DealSgGameCompelete()
    {
        m_isClickDown = true;
        cupObj.SetActive(false);

        waterObj.transform.Find("greenwater/slots/cup1").gameObject.SetActive(true);
        waterObj.transform.Find("greenwater/slots/cup2").gameObject.SetActive(true);
        waterObj.transform.Find("greenwater/slots/cup3").gameObject.SetActive(true);
        AfterTime(0.5f, () =>
        {
            sgTrans.DOKill();
            sgTrans.DOScale(Vector3.zero, 1).OnComplete(() =>
            {
                sgMaskTrans.gameObject.SetActive(false);
                GameManager.Instance.canClick = true;
                bottleTrans.parent = toolsTrans.Find("BottleTool");
                bottleTrans.localScale = Vector3.one * 0.25f;
                bottleTrans.localPosition = Vector3.zero;
                RemoveSdAndBc2d(bottleTrans);
                bottleTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                bottleTrans.gameObject.SetActive(true);
                toolsTrans.Find("BottleTool/RightSpr").gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("Tools/gou");

                Bc2dEnable(false);
                powderTrans.Find("powder1Spr").GetComponent<SpriteRenderer>().color = Color.white;
                powderTrans.Find("powder2Spr").GetComponent<SpriteRenderer>().color = Color.white;
                scaleObj.transform.DOScale(Vector3.one * 1.8f, 1).OnComplete(() =>
                {
                    UnlockByS3();
                });
            });
        });
    }

    /// <summary>
    /// Undoes the panel after it is closed early. It returns the four bottles to their starting
    /// positions, scales and angles, adds a collider back to any placed bottle so it counts as
    /// unplaced, and returns the big bottle to the tray at stage two.
    /// </summary>
    private void ResetSgGameCompelete()
    {
        // sgBc2d is off while the bottles are moved back, so the reset cannot set the drop
        // trigger, and on again afterwards.
        sgBc2d.enabled = false;

        bottle1Trans.localPosition = new Vector3(-1.96f, -2, 0);
        bottle1Trans.localScale = Vector3.one * 0.5f;
        bottle1Trans.localEulerAngles = new Vector3(0, 0, -20);

        bottle2Trans.localPosition = new Vector3(-0.78f, -2, 0);
        bottle2Trans.localScale = Vector3.one * 0.5f;
        bottle2Trans.localEulerAngles = new Vector3(0, 0, 0);

        bottle3Trans.localPosition = new Vector3(0.31f, -2, 0);
        bottle3Trans.localScale = Vector3.one * 0.5f;
        bottle3Trans.localEulerAngles = new Vector3(0, 0, -45);

        bottle4Trans.localPosition = new Vector3(1.59f, -2f, 0);
        bottle4Trans.localScale = Vector3.one * 0.5f;
        bottle4Trans.localEulerAngles = new Vector3(0, 0, -45);

        foreach (var item in bottleSgTransList)
        {
            if (item != null && item.GetComponent<BoxCollider2D>() == null)
            {
                item.gameObject.AddComponent<BoxCollider2D>();
            }
        }

        sgBc2d.enabled = true;

        bottleTrans.parent = toolsTrans.Find("BottleTool");
        bottleTrans.localScale = Vector3.one * 0.25f;
        bottleTrans.localPosition = Vector3.zero;
        bottleTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
        bottleTrans.gameObject.SetActive(true);
        bottleTrans.GetComponent<BoxCollider2D>().enabled = true;

        // Reopens stage two so the big bottle can be dragged again to restart the panel.
        UnlockByS2();
    }

    public void UnlockContents()
    {

    }

    /// <summary>
    /// Calls Unlock on every tool icon button under the tray, including inactive ones, because
    /// GetComponentsInChildren is passed true.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (var btn in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            btn.Unlock();
        }
    }

    /// <summary>
    /// Enables dragging on the object given, with no null check.
    /// </summary>
    public void OnUnlockSoapClick(GameObject obj)
    {
        obj.GetComponent<SpriteDrag>().enabled = true;
    }

    /// <summary>
    /// Subscriptions are added here and removed in OnDisable with the same method groups. Those
    /// identical delegates are what let RemoveListener find them.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.AddListener<float>("EVENT_UIEVENT_GIVE_PROGRESS", BubblProgressPart1);
        Messenger.AddListener("CAMERA_START", ChangeFingerDown);
        Messenger.AddListener("CAMERA_END", ChangeFingerUp);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.RemoveListener<float>("EVENT_UIEVENT_GIVE_PROGRESS", BubblProgressPart1);
        Messenger.RemoveListener("CAMERA_START", ChangeFingerDown);
        Messenger.RemoveListener("CAMERA_END", ChangeFingerUp);
    }

    /// <summary>
    /// On CAMERA_END the finger hint moves to the "Bear" sorting layer, and on CAMERA_START it
    /// moves back to "Default".
    /// </summary>
    private void ChangeFingerUp()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";

    }
    private void ChangeFingerDown()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
}
