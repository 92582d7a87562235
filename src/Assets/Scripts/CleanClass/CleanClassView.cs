/*
 * Runs a two-stage classroom-cleaning scene. In stage one, two bins fly in and the child drags
 * each garbage item into its bin; the last drop brings in a mop, and mopping the water leads to
 * tapping two tilted chairs upright. In stage two, a toolbar slides in, and each icon opens a UI
 * panel whose choices reload the sprites of the blackboard, the flag, or the four chairs or desks.
 * Drag listeners write the trigger and selection fields by ref, and touch release and press (OnUp,
 * OnDown) read them. Boolean locks keep a second drop, chair turn or icon press from starting
 * while one is still animating. FlyDustbinTool must run first, because it installs every garbage
 * listener.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class CleanClassView : CommonViewManager
{
    public SpriteRenderer bgSpr;
    public SpriteRenderer deskSpr;

    #region 扫地环节  
    /// <summary>
    /// Garbage items still on the floor. This list is passed to UnLockTools and LocalByDifOne, and
    /// each item is removed from it once its drop animation ends.
    /// </summary>
    public List<Transform> garbageTransList;
    public Transform appleGarbageTrans;
    public Transform breadGarbageTrans;
    public Transform bananaGarbageTrans;
    public Transform pizzaGarbageTrans;
    public Transform drinkGarbageTrans;
    public Transform waterGarbageTrans;
    public Transform spitballGarbageTrans;
    public Transform milkGarbageTrans;

    public Transform RGCTrans;//红色垃圾桶
    public Transform NRTCTrans;//绿色垃圾桶
    public BoxCollider2D RGCBc2d;
    public BoxCollider2D NRTCBc2d;

    public BoxCollider2D waterBc2d;
    public BoxCollider2D mobBc2d;

    public BoxCollider2D chairLeft;
    public BoxCollider2D chairRight;

    /// <summary>
    /// Set by ToolDoLister through ref while a garbage item is dragged onto a bin. DealRGCGarbage
    /// and DealNRTCGarbage check them on touch release.
    /// </summary>
    private bool m_RGCTrigger = false;
    private bool m_NRTCTrigger = false;

    /// <summary>
    /// The garbage item currently over each bin, written by ref in the same listeners. Each is
    /// cleared to null after that item is destroyed.
    /// </summary>
    private Transform m_selectGarbageTrans;
    private Transform m_selectGarbageRGCTrans;

    public Transform garbageTrans;
    public Transform mobTrans;
    public Transform waterTrans;

    /// <summary>
    /// Mop position at the last frame that removed water. It starts at Vector3.zero, and a drag
    /// frame at an unchanged position removes nothing.
    /// </summary>
    private Vector3 m_oldMobV3;
    /// <summary>
    /// Mopping progress from 0 to 1, equal to 1 minus the water alpha. It is kept between drags so
    /// the progress bar resumes where the last drag stopped.
    /// </summary>
    private float clipValue;
    public Sprite mobBackSpr;

    /// <summary>
    /// Taps already applied to each chair. The third tap brings a chair to angle 0, and both
    /// reaching 3 ends the chair step.
    /// </summary>
    private int m_chairLeftCount;
    private int m_chairRightCount;

    /// <summary>
    /// True while a chair's 0.2 s turn is playing, so taps during that turn are ignored.
    /// </summary>
    private bool m_chairLeftClick;
    private bool m_chairRightClick;

    /// <summary>
    /// Played once when the water alpha reaches 0.
    /// </summary>
    public ParticleSystem ps;
    #endregion

    #region 桌椅之间
    /// <summary>
    /// Toolbar of the four change icons. It slides between local (0.68,-5), where it is shown, and
    /// (-1,-5), where it is moved out of the frame.
    /// </summary>
    public Transform ToolsTrans;
    /// <summary>
    /// Blocks DealIcons while an icon animation or a selection panel is active. DealRightClick
    /// clears it again, and so does the chair icon when it forwards the click to its
    /// UIToolIconButton.
    /// </summary>
    private bool m_iconClick = false;

    public Transform chair1;
    public Transform chair2;
    public Transform chair3;
    public Transform chair4;

    public Transform desk1;
    public Transform desk2;
    public Transform desk3;
    public Transform desk4;

    public Transform blackBoardTrans;
    public Transform flagTrans;

    /// <summary>
    /// Each is set once its tool has been used. DealRightClick reads them to show tick marks, and
    /// it shows the finish button only when all four are true.
    /// </summary>
    public bool m_bbClick;
    public bool m_flagClick;
    public bool m_deskClick;
    public bool m_chairClick;
    #endregion

    /// <summary>
    /// Keeps a single garbage drop animating at a time. OnUp calls both bin handlers, and once the
    /// first one starts a drop this flag makes the second one return.
    /// </summary>
    bool m_clickGarbage = false;

    /// <summary>
    /// Change counts for each object. Every third change plays a random class voice clip and resets
    /// the count to 0.
    /// </summary>
    private int m_blackPlayAni = 0;
    private int m_flagPlayAni = 0;
    private int m_chairPlayAni = 0;
    private int m_deskPlayAni = 0;

    /// <summary>
    /// Loads both background sprites from StreamingAssets through ResManager before the scene
    /// starts.
    /// </summary>
    public override void PreLoad()
    {
        bgSpr.sprite = ResManager.Instance.GetAsset("Lv2/Bg/bg.png", ResManager.AssetPath.StreamingAssets).sprite;
        deskSpr.sprite = ResManager.Instance.GetAsset("Lv2/Bg/bg2.png", ResManager.AssetPath.StreamingAssets).sprite;
    }
    public override void StartUp()
    {
        CleanClassController.Instance.ui.ShowBegin();
    }
    #region 扫地部分
    /// <summary>
    /// Flies the two bins to local (2,-3.45) and (-2,-3.45). These are the same points the drop
    /// animations end at, so the positions must stay in step with DealNRTCGarbage and
    /// DealRGCGarbage.
    /// </summary>
    public void FlyDustbinTool()
    {            
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        ToolFly(NRTCTrans, new Vector3(2, -3.45f, 0));
        // The garbage setup is placed only in this bin's callback, so listeners are attached once
        // and not once per bin.
        ToolFly(RGCTrans, new Vector3(-2, -3.45f, 0), () =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/garbage");
            GarbagePartLister();
            GarbagePartAddLiter();
            UnLockTools(garbageTransList);
            FingerByDustbin();
        });
    }
    /// <summary>
    /// Called after every garbage drop and acts only when the garbage parent has at most one child.
    /// Unity finishes Destroy at the end of the frame, so the item destroyed just before this call
    /// is still counted. When the check passes, the bins fly off to x = ±8, the mop flies in, and
    /// the mop's drag callbacks are wired.
    /// </summary>
    private void FlyCleanWaterTool()
    {
        if (garbageTrans.childCount <= 1)//最后一个垃圾移除后，分别执行拖拽桶  拖帕布
        {
            DOTween.Kill(finger);
            finger.gameObject.SetActive(false);
            ToolFly(NRTCTrans, new Vector3(8, -3.45f, 0));
            ToolFly(RGCTrans, new Vector3(-8, -3.45f, 0), () =>
            {
                AudioManager.Instance.PlaySoundEffect("Tools/fly");
                ToolFly(mobTrans, new Vector3(2.2f, -2, 0), () =>
                {
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/water");
                    // Each drag frame tests the mop against the water and advances the mopping
                    // progress.
                    mobTrans.GetComponent<SpriteDrag>().OnDragAction += (obj) =>
                    {
                        DealWater();
                    };
                    // Starting a drag shows the arrow and the mop-to-water finger hint with its
                    // flag false. It also reopens the progress bar at the stored clipValue.
                    mobTrans.GetComponent<SpriteDrag>().OnBeginDragAction += (obj) =>
                    {
                        SetArrowMove(new Vector3(0, 0, 180), new Vector3(0, -2.68f, 0), new Vector3(0, -2.91f, 0), true);
                        FingerPToPByOne(mobTrans.position, waterTrans.position, false);

                        CleanClassController.Instance.ui.ShowProgress(true);
                        CleanClassController.Instance.ui.SetProgress(clipValue, "Tools/swab");


                    };
                    // Ending a drag stores the bar's current value in clipValue, so the next drag
                    // continues from there, then hides the arrow and the progress bar.
                    mobTrans.GetComponent<SpriteDrag>().OnEndDragAction += (obj) =>
                    {
                        mobTrans.GetComponent<SpriteRenderer>().sprite = mobBackSpr;
                        mobTrans.GetComponent<Animator>().enabled = false;
                        DOTween.Kill(arrow);
                        arrow.gameObject.SetActive(false);
                        clipValue = CleanClassController.Instance.ui.curPValue;
                        CleanClassController.Instance.ui.ShowProgress(false);
                    };
                    // When the mop tweens back, the finger hint is shown again with its flag true,
                    // the same form used before the first drag.
                    mobTrans.GetComponent<SpriteDrag>().OnTweenBackAction += (obj) =>
                    {
                        FingerPToPByOne(mobTrans.position, waterTrans.position, true);
                    };
                    // The collider and SpriteDrag are enabled only after the mop has arrived, so
                    // it cannot be dragged while it is flying in.
                    mobTrans.GetComponent<BoxCollider2D>().enabled = true;
                    mobTrans.GetComponent<SpriteDrag>().enabled = true;
                    FingerPToPByOne(mobTrans.position, waterTrans.position, true);
                });
            });
        }
    }
    /// <summary>
    /// Sends the mop off to local (8,-2), then enables both chair colliders and points the finger
    /// at both chairs. From then on, presses reach DealChair.
    /// </summary>
    private void StartClickChair()
    {
        ToolFly(mobTrans, new Vector3(8, -2, 0), () =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/chair");
            chairLeft.enabled = true;
            chairRight.enabled = true;
            List<Vector3> posList = new List<Vector3>();
            posList.Clear();
            posList.Add(chairLeft.transform.position);
            posList.Add(chairRight.transform.position);
            FingerScaleByMore(posList, true);
        });
    }
    /// <summary>
    /// Slides the toolbar in once every chair step is done. DealRightClick returns it to this same
    /// (0.68,-5) position.
    /// </summary>
    private void FlyChangeIcons()
    {
        DOTween.Kill(ToolsTrans);
        ToolsTrans.DOLocalMove(new Vector3(0.68f, -5, 0), 0.75f).OnComplete(() =>
        {
        });
    }
    /// <summary>
    /// Links each garbage item to its bin through LocalByDifOne. The apple, bread, pizza and banana
    /// go to NRTCTrans, and the milk, spitball, water and drink go to RGCTrans.
    /// </summary>
    private void GarbagePartLister()
    {
        GarbageNormalLister(appleGarbageTrans, NRTCTrans, new Vector3(2, -3.45f, 0));
        GarbageNormalLister(breadGarbageTrans, NRTCTrans, new Vector3(2, -3.45f, 0));
        GarbageNormalLister(pizzaGarbageTrans, NRTCTrans, new Vector3(2, -3.45f, 0));
        GarbageNormalLister(bananaGarbageTrans, NRTCTrans, new Vector3(2, -3.45f, 0));

        GarbageNormalLister(milkGarbageTrans, RGCTrans, new Vector3(-2, -3.45f, 0));
        GarbageNormalLister(spitballGarbageTrans, RGCTrans, new Vector3(-2, -3.45f, 0));
        GarbageNormalLister(waterGarbageTrans, RGCTrans, new Vector3(-2, -3.45f, 0));
        GarbageNormalLister(drinkGarbageTrans, RGCTrans, new Vector3(-2, -3.45f, 0));
    }
    /// <summary>
    /// This bin pairing must match GarbagePartLister and FingerByDustbin, so moving an item to the
    /// other bin means editing all three. Food items share the NRTC trigger and selection fields,
    /// and the rest share the RGC ones.
    /// </summary>
    private void GarbagePartAddLiter()
    {
        //爱吃的垃圾
        ToolAddLister(appleGarbageTrans, (t) => {
            ToolDoLister(t, NRTCBc2d.transform, "NRTCBc2d", ref m_NRTCTrigger, ref m_selectGarbageTrans);
        });
        ToolAddLister(bananaGarbageTrans, (t) => {
            ToolDoLister(t, NRTCBc2d.transform, "NRTCBc2d", ref m_NRTCTrigger, ref m_selectGarbageTrans);
        });
        ToolAddLister(breadGarbageTrans, (t) => {
            ToolDoLister(t, NRTCBc2d.transform, "NRTCBc2d", ref m_NRTCTrigger, ref m_selectGarbageTrans);
        });
        ToolAddLister(pizzaGarbageTrans, (t) => {
            ToolDoLister(t, NRTCBc2d.transform, "NRTCBc2d", ref m_NRTCTrigger, ref m_selectGarbageTrans);
        });

        ToolAddLister(spitballGarbageTrans, (t) => {
            ToolDoLister(t, RGCBc2d.transform, "RGCBc2d", ref m_RGCTrigger, ref m_selectGarbageRGCTrans);
        });
        ToolAddLister(milkGarbageTrans, (t) => {
            ToolDoLister(t, RGCBc2d.transform, "RGCBc2d", ref m_RGCTrigger, ref m_selectGarbageRGCTrans);
        });
        ToolAddLister(drinkGarbageTrans, (t) => {
            ToolDoLister(t, RGCBc2d.transform, "RGCBc2d", ref m_RGCTrigger, ref m_selectGarbageRGCTrans);
        });
        ToolAddLister(waterGarbageTrans, (t) => {
            ToolDoLister(t, RGCBc2d.transform, "RGCBc2d", ref m_RGCTrigger, ref m_selectGarbageRGCTrans);
        });

    }
    /// <summary>
    /// Killing the tweens first and zeroing the rotation lets a new shake start from rest. With
    /// isShake false, the bin is simply stopped and set upright.
    /// </summary>
    private void ShakeByGarbage(Transform targetTrans, bool isShake)
    {
        DOTween.Kill(targetTrans);
        targetTrans.localEulerAngles = Vector3.zero;
        if (isShake)
        {
            Shake(targetTrans, 10f);
        }
    }
    /// <summary>
    /// Shakes back and forth, losing one degree of amplitude each 0.2 s cycle: 10, 9, … 1. When the
    /// amplitude reaches 0 it resets to 10, so the shake loops until DOTween.Kill on the transform
    /// stops it.
    /// </summary>
    private void Shake(Transform targetTrans, float shakeValue)
    {
        if (shakeValue <= 0)
        {
            shakeValue = 10f;
        }
        targetTrans.DOLocalRotate(new Vector3(0, 0, shakeValue), 0.1f).OnComplete(() =>
        {
            targetTrans.DOLocalRotate(new Vector3(0, 0, -shakeValue), 0.1f).OnComplete(() =>
            {
                Shake(targetTrans, shakeValue - 1);
            });
        });
    }
    /// <summary>
    /// The first callback starts the matching bin's endless shake. The second one stops that shake
    /// and calls UnLockTools on the items that remain.
    /// </summary>
    private void GarbageNormalLister(Transform targetTrans, Transform dustbinTrans, Vector3 lps)
    {
        LocalByDifOne(garbageTransList, targetTrans, () =>
        {
            ShakeByGarbage(dustbinTrans, true);
        }, () =>
        {
            UnLockTools(garbageTransList);
            ShakeByGarbage(dustbinTrans, false);
        });
    }
    /// <summary>
    /// Runs on touch release for food items. It starts a drop only if a food item is over the NRTC
    /// bin and no other drop is animating.
    /// </summary>
    private void DealNRTCGarbage()
    {
        if (m_clickGarbage == true)
        {
            return;
        }
        StopAllCoroutines();
        // Both the trigger and the selection are needed: the trigger alone does not say which item
        // to move.
        if (m_NRTCTrigger && m_selectGarbageTrans != null)
        {
            m_clickGarbage = true;
            ShakeByGarbage(NRTCTrans, false);
            RemoveSdAndBc2d(m_selectGarbageTrans);
            SpriteRenderer sr = m_selectGarbageTrans.GetComponent<SpriteRenderer>();

            DOTween.Kill(m_selectGarbageTrans);
            // The drop has two stages. The item first moves above the bin at (2,-2). It then spins
            // 360° and shrinks to 0.4 while it sinks to the bin's fly-in point at (2,-3.45).
            m_selectGarbageTrans.DOLocalMove(new Vector3(2f, -2f), 1).OnComplete(() =>
            {
                if (sr != null)
                {
                    // Sorting order 3 is set once the item is above the bin, before it sinks.
                    sr.sortingOrder = 3;
                }
                AudioManager.Instance.PlaySoundEffect("Tools/garbage");
                m_selectGarbageTrans.DOLocalRotate(new Vector3(0f, 0f, 360f), 1.0f, RotateMode.FastBeyond360);
                m_selectGarbageTrans.DOScale(Vector3.one * 0.4F, 1);
                m_selectGarbageTrans.DOLocalMove(new Vector3(2, -3.45f, 0), 1).OnComplete(() =>
                {
                    // Order matters here: the item leaves the list before the hints and tools are
                    // refreshed. The selection is cleared before the water check, and the lock
                    // opens last.
                    garbageTransList.Remove(m_selectGarbageTrans);
                    Destroy(m_selectGarbageTrans.gameObject);
                    m_selectGarbageTrans = null;
                    UnLockTools(garbageTransList);
                    FingerByDustbin();
                    FlyCleanWaterTool();
                    m_clickGarbage = false;
                });
            });
        }
    }
    /// <summary>
    /// Mirror of DealNRTCGarbage for the RGC bin. The item first moves to (-2,-2.09), then sinks to
    /// (-2,-3.45).
    /// </summary>
    private void DealRGCGarbage()
    {
        if (m_clickGarbage == true)
        {
            return;
        }
        StopAllCoroutines();
        if (m_RGCTrigger && m_selectGarbageRGCTrans != null)
        {
            m_clickGarbage = true;
            ShakeByGarbage(RGCTrans, false);
            RemoveSdAndBc2d(m_selectGarbageRGCTrans);
            SpriteRenderer sr = m_selectGarbageRGCTrans.GetComponent<SpriteRenderer>();

            DOTween.Kill(m_selectGarbageRGCTrans);
            m_selectGarbageRGCTrans.DOLocalMove(new Vector3(-2f, -2.09f, 0), 1).OnComplete(() =>
            {
                if (sr != null)
                {
                    sr.sortingOrder = 3;
                }
                AudioManager.Instance.PlaySoundEffect("Tools/garbage");
                m_selectGarbageRGCTrans.DOLocalRotate(new Vector3(0, 0, 360), 1.0f, RotateMode.FastBeyond360);
                m_selectGarbageRGCTrans.DOScale(Vector3.one * 0.4f, 1);
                m_selectGarbageRGCTrans.DOLocalMove(new Vector3(-2, -3.45f, 0), 1).OnComplete(() =>
                {
                    garbageTransList.Remove(m_selectGarbageRGCTrans);
                    Destroy(m_selectGarbageRGCTrans.gameObject);
                    m_selectGarbageRGCTrans = null;
                    UnLockTools(garbageTransList);
                    FingerByDustbin();
                    FlyCleanWaterTool();
                    m_clickGarbage = false;
                });
            });
        }
    }
    /// <summary>
    /// Decides whether the mop is on the water. It casts a ray from the mop's collider position
    /// along the vector from the water to the mop, and looks for any hit on a collider named
    /// "waterSpr".
    /// </summary>
    private void DealWater()
    {
        Vector3 point = mobBc2d.transform.position - waterBc2d.transform.position;

        RaycastHit2D[] hits = Physics2D.RaycastAll(mobBc2d.transform.position, point);
        int onWater = 0;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.name.Equals("waterSpr"))
            {
                onWater = 1;
                break;
            }
        }
        // The mop animation plays only while it is over water.
        mobTrans.GetComponent<Animator>().enabled = onWater == 1 ? true : false;
        // Water is removed only when the mop is over water and has moved since the last removal,
        // so holding still does not add progress.
        if (onWater == 1 && m_oldMobV3 != mobBc2d.transform.position)
        {
            m_oldMobV3 = mobBc2d.transform.position;
            float waterAlpha = waterTrans.GetComponent<SpriteRenderer>().color.a;
            // Each moving frame lowers alpha by 0.005, so from alpha 1 it takes about 200 such
            // frames to finish. For example, alpha 0.75 gives clipValue 0.25 on the bar.
            waterAlpha -= 0.005f;
            if (waterAlpha < 0)
            {
                waterAlpha = 0f;
            }
            clipValue = 1 - waterAlpha;
            CleanClassController.Instance.ui.SetProgress(clipValue, "Tools/swab");
            waterTrans.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, waterAlpha);
            // At zero alpha the water is done. The particles and sound play, the arrow and
            // animation stop, RemoveSdAndBc2d is called on the mop, and the chair step begins.
            if (waterAlpha <= 0)
            {
                ps.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                DOTween.Kill(arrow);
                arrow.gameObject.SetActive(false);
                mobTrans.GetComponent<Animator>().enabled = false;
                RemoveSdAndBc2d(mobTrans);
                StartClickChair();
            }
        }
    }

    /// <summary>
    /// Handles chair taps on the objects named "Chair2Spr" and "Chair4Spr". These rotate chairLeft
    /// and chairRight, each through three steps.
    /// </summary>
    private void DealChair(Transform targetTrans)
    {
        if (!targetTrans.name.Equals("Chair2Spr") && !targetTrans.name.Equals("Chair4Spr"))
        {
            return;
        }
        Vector3 targetL = Vector3.zero;
        // Left chair steps, all with y 180: z goes 60, then 30, then 0. The busy flag drops a tap
        // that arrives during the 0.2 s turn.
        if (targetTrans.name.Equals("Chair2Spr") && !m_chairLeftClick)
        {
            m_chairLeftClick = true;
            if (m_chairLeftCount == 0)
            {
                targetL = new Vector3(0, 180, 60);
            }
            if (m_chairLeftCount == 1)
            {
                targetL = new Vector3(0, 180, 30);
            }
            if (m_chairLeftCount == 2)
            {
                targetL = new Vector3(0, 180, 0);
            }
            m_chairLeftCount++;
            AudioManager.Instance.PlaySoundEffect("Tools/particle");
            chairLeft.transform.Find("psps").GetComponent<ParticleSystem>().Play();

            DOTween.Kill(chairLeft.transform);
            chairLeft.transform.DOLocalRotate(targetL, 0.2f).OnComplete(() =>
            {
                m_chairLeftClick = false;
            });
        }
        // Right chair steps: z goes 80, then 40, then 0.
        if (targetTrans.name.Equals("Chair4Spr") && !m_chairRightClick)
        {
            m_chairRightClick = true;
            if (m_chairRightCount == 0)
            {
                targetL = new Vector3(0, 0, 80);
            }
            if (m_chairRightCount == 1)
            {
                targetL = new Vector3(0, 0, 40);
            }
            if (m_chairRightCount == 2)
            {
                targetL = new Vector3(0, 0, 0);
            }
            m_chairRightCount++;

            AudioManager.Instance.PlaySoundEffect("Tools/particle");
            chairRight.transform.Find("psps").GetComponent<ParticleSystem>().Play();

            DOTween.Kill(chairRight.transform);
            chairRight.transform.DOLocalRotate(targetL, 0.2f).OnComplete(() =>
            {
                m_chairRightClick = false;
            });
        }

        // Guides the next tap. If neither chair is done, the finger points at both; if one is
        // done, it points at the other. When both reach 3, the chair colliders are disabled, the
        // finger is hidden and the toolbar slides in.
        if (m_chairLeftCount < 3 && m_chairRightCount < 3)
        {
            List<Vector3> posList = new List<Vector3>();
            posList.Clear();
            posList.Add(chairLeft.transform.position);
            posList.Add(chairRight.transform.position);
            FingerScaleByMore(posList, true);
        }
        else if (m_chairLeftCount < 3 && m_chairRightCount >= 3)
        {
            FingerScaleByOne(chairLeft.transform.position, true);
        }
        else if (m_chairLeftCount >= 3 && m_chairRightCount < 3)
        {
            FingerScaleByOne(chairRight.transform.position, true);
        }
        else if (m_chairLeftCount >= 3 && m_chairRightCount >= 3)
        {
            chairLeft.enabled = false;
            chairRight.enabled = false;
            DOTween.Kill(finger);
            finger.gameObject.SetActive(false);
            FlyChangeIcons();
        }
    }
    /// <summary>
    /// Handles presses on the four toolbar icons. It bounces the icon's parent, then starts the
    /// matching selection once the bounce ends.
    /// </summary>
    private void DealIcons(Transform targetTrans)
    {
        if (m_iconClick == true)
        {
            return;
        }
        string tName = targetTrans.name;
        if (!tName.Equals("BlackBoardSpr") && !tName.Equals("FlagSpr") && !tName.Equals("ChairSpr") && !tName.Equals("DeskSpr"))
        {
            return;
        }
        // The lock stays set after the bounce for the blackboard, flag and desk, and it is cleared
        // in DealRightClick when the panel closes.
        m_iconClick = true;

        Sequence s = DOTween.Sequence();

        // Squash-and-stretch around a 0.9 base. The icon goes to (0.97,0.83), then (0.83,0.97),
        // each over 0.125 s, then back to (0.9,0.9) over about 0.167 s. With this fixed base the
        // product is 0.81, so the first branch runs.
        Vector2 scale = Vector2.one * 0.9f;
        float deltaScaleValue = 0.07f;
        float duration = 0.5f;

        Transform t = targetTrans.parent;
        if (scale.x * scale.y > 0)
        {
            s.Append(t.DOScale(new Vector3(scale.x + deltaScaleValue, scale.y - deltaScaleValue, 1), duration / 4.0f));
            s.Append(t.DOScale(new Vector3(scale.x - deltaScaleValue, scale.y + deltaScaleValue, 1), duration / 4.0f));
        }
        else
        {
            s.Append(t.DOScale(new Vector3(scale.x - deltaScaleValue, scale.y - deltaScaleValue, 1), duration / 4.0f));
            s.Append(t.DOScale(new Vector3(scale.x + deltaScaleValue, scale.y + deltaScaleValue, 1), duration / 4.0f));
        }
        s.Append(t.DOScale(new Vector3(scale.x, scale.y, 1), duration / 3.0f));
        // Each selection slides the toolbar to (-1,-5), sets its used flag, hides the finish
        // button and opens its UI panel.
        s.Play().OnComplete(() =>
        {
            //按了工具 移出框外
            if (tName.Equals("BlackBoardSpr"))
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");

                DOTween.Kill(ToolsTrans);
                ToolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);

                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/blackBoard");
                m_bbClick = true;

                CleanClassController.Instance.ui.HideFinishBtn();

                CleanClassController.Instance.ui.OnSelectBlackBoard();
                
            }
            if (tName.Equals("FlagSpr"))
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");

                DOTween.Kill(ToolsTrans);
                ToolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/flag");
                m_flagClick = true;

                CleanClassController.Instance.ui.HideFinishBtn();

                CleanClassController.Instance.ui.OnSelectFlag();
                
            }
            // The chair icon goes through OnUnlockChairClick when it has no UIToolIconButton.
            // Otherwise the click is forwarded to that button and the lock is released here,
            // because no panel was opened.
            if (tName.Equals("ChairSpr"))
            {
                UIToolIconButton btn = targetTrans.GetComponent<UIToolIconButton>();
                if (btn == null)
                {
                    OnUnlockChairClick();
                }
                else
                {
                    btn.OnPointerClickByOther();
                    m_iconClick = false;
                }                
            }
            if (tName.Equals("DeskSpr"))
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");

                DOTween.Kill(ToolsTrans);
                ToolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/deskColor");
                m_deskClick = true;

                CleanClassController.Instance.ui.HideFinishBtn();

                CleanClassController.Instance.ui.OnSelectDesk();                
            }
        });
    }


    /// <summary>
    /// Touch release tries the NRTC bin first, then the RGC bin.
    /// </summary>
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        DealNRTCGarbage();
        DealRGCGarbage();
    }
    /// <summary>
    /// A press on an object is offered to both the chair handler and the icon handler, and each one
    /// ignores names it does not handle.
    /// </summary>
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null)
        {
            DealChair(evt.pressObject.transform);
            DealIcons(evt.pressObject.transform);
        }
    }
    #endregion

    #region 右下角OK
    /// <summary>
    /// Locks the icons before sliding the toolbar out, so no icon can be pressed before the end
    /// screen shows.
    /// </summary>
    public void GoBackTools()
    {
        m_iconClick = true;
        DOTween.Kill(ToolsTrans);
        ToolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f).OnComplete(() =>
        {
            CleanClassController.Instance.ui.ShowEnd();
        });
    }

    /// <summary>
    /// Called when a selection panel closes. It brings the toolbar back, reopens icon input, and
    /// ticks each used tool.
    /// </summary>
    public void DealRightClick()
    {
        DOTween.Kill(ToolsTrans);
        ToolsTrans.DOLocalMove(new Vector3(0.68f, -5, 0), 0.75f).OnComplete(() =>
        {
            m_iconClick = false;
            // The activeSelf check plays each tick sound only the first time that tool is ticked.
            if (m_flagClick && ToolsTrans.Find("FlagTool/RightSpr").gameObject.activeSelf == false)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                ToolsTrans.Find("FlagTool/RightSpr").gameObject.SetActive(true);
            }
            if (m_chairClick && ToolsTrans.Find("ChairTool/RightSpr").gameObject.activeSelf == false)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                ToolsTrans.Find("ChairTool/RightSpr").gameObject.SetActive(true);
            }
            if (m_deskClick && ToolsTrans.Find("DeskTool/RightSpr").gameObject.activeSelf == false)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                ToolsTrans.Find("DeskTool/RightSpr").gameObject.SetActive(true);
            }
            if (m_bbClick && ToolsTrans.Find("BlackBoardTool/RightSpr").gameObject.activeSelf == false)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                ToolsTrans.Find("BlackBoardTool/RightSpr").gameObject.SetActive(true);

            }
            if (m_flagClick && m_chairClick && m_deskClick && m_bbClick)
            {
                CleanClassController.Instance.ui.ShowFinishBtn();
            }
        });
    }

    /// <summary>
    /// Builds the sprite path from the text after the first "_" in the option's name. For example,
    /// "Item_3" gives "Lv2/Blackboard/blackboard_03.png". A name with no "_" gives IndexOf -1 plus
    /// 1, which is 0, so the whole name is used.
    /// </summary>
    public void OnChangeBlackBoardClick(GameObject go)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        string path = "Lv2/Blackboard/blackboard_0" + index + ".png";
        FlyIcon(path, blackBoardTrans, blackBoardTrans.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_blackPlayAni++;
        if (m_blackPlayAni >= 3)
        {
            m_blackPlayAni = 0;
            // The int Random.Range excludes its upper bound, so this picks class1, class2 or
            // class3.
            AudioManager.Instance.PlaySoundEffect("class/class" + Random.Range(1, 4));
        }
    }
    /// <summary>
    /// Clears the blackboard sprite to null, leaving no picture.
    /// </summary>
    public void OnStopChangeBlackBoardClick()
    {
        SpriteRenderer sr = blackBoardTrans.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = null;
        }
    }

    /// <summary>
    /// Same path building and third-change voice clip as OnChangeBlackBoardClick, for the flag.
    /// </summary>
    public void OnChangeFlagClick(GameObject go)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        string path = "Lv2/Flag/flag_0" + index + ".png";
        FlyIcon(path, flagTrans, flagTrans.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_flagPlayAni++;
        if (m_flagPlayAni >= 3)
        {
            m_flagPlayAni = 0;

            AudioManager.Instance.PlaySoundEffect("class/class" + Random.Range(1, 4));
        }
    }
    public void OnStopChangeFlagClickClick()
    {
        SpriteRenderer sr = flagTrans.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = null;
        }
    }
    /// <summary>
    /// Applies one chosen sprite to all four chairs, each with its own child "ps" particle.
    /// </summary>
    public void OnChangeChairClick(GameObject go)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        string path = "Lv2/Chair/chair_0" + index + ".png";

        FlyIcon(path, chair1, chair1.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, chair2, chair2.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, chair3, chair3.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, chair4, chair4.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_chairPlayAni++;
        if (m_chairPlayAni >= 3)
        {
            m_chairPlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("class/class" + Random.Range(1, 4));
        }
    }
    /// <summary>
    /// Puts the fixed chair_08 sprite back on all four chairs without playing particles.
    /// </summary>
    public void OnStopChangeChairClick()
    {
        string path = "Lv2/Chair/chair_08.png";
        FlyIcon(path, chair1);
        FlyIcon(path, chair2);
        FlyIcon(path, chair3);
        FlyIcon(path, chair4);
    }
    /// <summary>
    /// Same as OnChangeChairClick, for the four desks.
    /// </summary>
    public void OnChangeDeskClick(GameObject go)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        string path = "Lv2/Desk/desk_0" + index + ".png";

        FlyIcon(path, desk1, desk1.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, desk2, desk2.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, desk3, desk3.Find("ps").GetComponent<ParticleSystem>());
        FlyIcon(path, desk4, desk4.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_deskPlayAni++;
        if (m_deskPlayAni >= 3)
        {
            m_deskPlayAni = 0;

            AudioManager.Instance.PlaySoundEffect("class/class" + Random.Range(1, 4));
        }
    }
    public void OnStopChangeDeskClick()
    {
        string path = "Lv2/Desk/desk_08.png";
        FlyIcon(path, desk1);
        FlyIcon(path, desk2);
        FlyIcon(path, desk3);
        FlyIcon(path, desk4);
    }

    /// <summary>
    /// Does nothing if the target has no SpriteRenderer. Otherwise it loads or replaces the sprite
    /// and plays the optional particle from LoadOrReplaceTex's callback.
    /// </summary>
    private void FlyIcon(string url, Transform tagertTrans, ParticleSystem particle = null)
    {
        SpriteRenderer sr = tagertTrans.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            LoadOrReplaceTex(url, sr, (t) => {
                // The Unity object test is false both for null and for a destroyed particle
                // system.
                if (particle)
                {
                    particle.Play();
                }
            });
        }
    }
    #endregion
    /// <summary>
    /// 垃圾分类黑手指
    /// </summary>
    private void FingerByDustbin()
    {        
        StopAllCoroutines();

        // Builds parallel lists, where objList[i] is a garbage position and targetList[i] is its
        // bin. An item is listed only while its field is non-null and it still has a
        // BoxCollider2D.
        List<Vector3> objList = new List<Vector3>();
        objList.Clear();
        List<Vector3> targetList = new List<Vector3>();
        targetList.Clear();
        if (appleGarbageTrans != null && appleGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(appleGarbageTrans.position);
            targetList.Add(NRTCBc2d.transform.position);
        }
        if (breadGarbageTrans != null && breadGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(breadGarbageTrans.position);
            targetList.Add(NRTCBc2d.transform.position);
        }
        if (bananaGarbageTrans != null && bananaGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(bananaGarbageTrans.position);
            targetList.Add(NRTCBc2d.transform.position);
        }
        if (pizzaGarbageTrans != null && pizzaGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(pizzaGarbageTrans.position);
            targetList.Add(NRTCBc2d.transform.position);
        }

        if (milkGarbageTrans != null && milkGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(milkGarbageTrans.position);
            targetList.Add(RGCBc2d.transform.position);
        }
        if (drinkGarbageTrans != null && drinkGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(drinkGarbageTrans.position);
            targetList.Add(RGCBc2d.transform.position);
        }
        if (waterGarbageTrans != null && waterGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(waterGarbageTrans.position);
            targetList.Add(RGCBc2d.transform.position);
        }
        if (spitballGarbageTrans != null && spitballGarbageTrans.GetComponent<BoxCollider2D>() != null)
        {
            objList.Add(spitballGarbageTrans.position);
            targetList.Add(RGCBc2d.transform.position);
        }

        FingerPToPByMore(objList, targetList, true);
    }

    public void UnlockContents()
    {
    }

    /// <summary>
    /// The true argument also unlocks icons whose GameObjects are inactive.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (var item in ToolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            item.Unlock();
        }
    }
    #region 解锁桌子
    /// <summary>
    /// Same steps as the other icon selections, for the chairs.
    /// </summary>
    public void OnUnlockChairClick()
    {
        DOTween.Kill(ToolsTrans);
        ToolsTrans.DOLocalMove(new Vector3(-1f, -5, 0), 0.75f);

        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/chairColor");
        m_chairClick = true;

        CleanClassController.Instance.ui.HideFinishBtn();

        CleanClassController.Instance.ui.OnSelectChair();

    }

    #endregion


    #region 监听触控板禁用
    /// <summary>
    /// The listeners added here are removed in OnDisable, so a disabled view does not react to
    /// camera messages.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("CAMERA_START", ChangeFingerDown);
        Messenger.AddListener("CAMERA_END", ChangeFingerUp);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("CAMERA_START", ChangeFingerDown);
        Messenger.RemoveListener("CAMERA_END", ChangeFingerUp);
    }

    /// <summary>
    /// CAMERA_END puts the finger on the "Bear" sorting layer, and CAMERA_START puts it back on
    /// "Default".
    /// </summary>
    private void ChangeFingerUp()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
    }

    private void ChangeFingerDown()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    #endregion
}
