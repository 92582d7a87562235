/*
 * Runs a two-part level: first a timed soccer mini-game, then a care scene where tools are dragged
 * onto the character. In part one, AlexAndBallAnimator spawns balls and schedules itself again,
 * Update spins the balls and counts down, OnDown scores tapped balls, and TimeOut ends the round
 * with a retry or, at 20 or more goals, GoToNextLv. GoToNextLv swaps scenes and calls
 * StartPart2Game, which registers paired LocalByDifOne callbacks, drag handlers and collider
 * listeners for every tool. Drags update per-tool progress values, OnUp handles releases over
 * targets, and completion handlers set per-tool flags that IsNextStepBy2 checks before the clothes
 * unlock. Messenger events registered in OnEnable feed progress completion and finger layer
 * changes back into this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class SoccerTrainingView : CommonViewManager
{
    /// <summary>
    /// Background renderers for the two parts; PreLoad assigns their sprites before the level
    /// starts.
    /// </summary>
    public SpriteRenderer lv6Part1Sr,lv6Part2Sr;
    //part1变量声明
    public Transform ballCloneTrans;
    /// <summary>
    /// m_ballBeginRotate gates everything Update does, so clearing it both freezes ball spin and
    /// stops the countdown. m_kickWaiting is true from the moment a re-kick callback is scheduled
    /// until that callback runs.
    /// </summary>
    bool m_ballBeginRotate, m_kickWaiting;
    /// <summary>
    /// Balls are added only once they reach the kick point and get a collider. Entries turn null
    /// when Unity destroys the ball, and RotateBySelf prunes them.
    /// </summary>
    List<Transform> ballTransList;
    /// <summary>
    /// m_beginPos is the spawn point and m_flyPos the kick point. m_outPos is overwritten with a
    /// new random exit point on every kick, so it only holds the latest ball's target.
    /// </summary>
    Vector3 m_beginPos, m_flyPos, m_endPos, m_outPos;
    public Transform ballSaveTrans;
    public Animator alexByBallAnimator;
    public Animator netAnimator;
    /// <summary>
    /// m_speed is degrees of spin per frame, so spin speed follows the frame rate. Exit points keep
    /// x at m_x and draw y from m_yMin to m_yMax, for example (4.55, 2.7).
    /// </summary>
    float m_speed=5f, m_yMax=6f, m_yMin=-2f, m_x=4.55f;
    /// <summary>
    /// Raised by one for each ball that reaches the net while the round runs; TimeOut treats 20 or
    /// more as a win.
    /// </summary>
    float m_myScore;
    public Transform alexLv6Trans;
    /// <summary>
    /// oldScene and newScene are passed to BgChangeAni when part one is won; whiteBg is passed with
    /// them.
    /// </summary>
    public GameObject oldScene, newScene;
    public SpriteRenderer whiteBg;
    public GameObject socreObj,timeObj;
    //part2变量声明
    public Transform toolsTrans,saveTrans;
    /// <summary>
    /// Handed to LocalByDifOne and to the lock helpers, so every tool in this list takes part in
    /// the shared lock and unlock steps.
    /// </summary>
    public List<Transform> toolsTransList;
    public Transform towerTrans,combTrans,spiritbulbTrans,tweezersTrans,iceBagTrans,clothTrans,pantsTrans;
    public BoxCollider2D combBc2d;
    public BoxCollider2D spiritbulbBc2d1, spiritbulbBc2d2, spiritbulbBc2d3;
    public BoxCollider2D grassBc2d1, grassBc2d2, grassBc2d3;
    public BoxCollider2D iceBc2d,clothBc2d,pantsBc2d,garbageBc2d;
    /// <summary>
    /// Trigger flags are passed by ref to the collider listeners in ToolsColliderLister and then
    /// read and cleared by the Deal methods on drag or release.
    /// </summary>
    bool m_combTrigger,spiritbulb1Trigger,spiritbulb2Trigger,
    spiritbulb3Trigger, grass1Trigger, grass2Trigger, grass3Trigger,
    iceTrigger,clothTrigger,pantsTrigger,garbageTrigger;
    /// <summary>
    /// m_grassSelectTrans holds the grass piece the tweezers are carrying. DealGrass, DealGarbage
    /// and ArrowAbout2 all branch on whether it is null.
    /// </summary>
    Transform m_spiritbulbSelectTrans,m_grassSelectTrans;
    /// <summary>
    /// Records which tool's progress is active, so ProgressOver can pick the right completion
    /// handler and DealRightClick can tell cloth from pants.
    /// </summary>
    ScienceTrainingType m_type;
    /// <summary>
    /// Per-tool progress from 0 to 1. Each value is copied into curPValue in the tool's first
    /// LocalByDifOne callback and read back in the second, so partial progress carries over between
    /// uses.
    /// </summary>
    float towelClipValue,combClipValue,spiritbulbClipValue,tweezersClipValue;
    /// <summary>
    /// m_gameOver starts true, so TimeCheack and ScoreCheack do nothing until the countdown
    /// callback in BeginBallGame clears it.
    /// </summary>
    bool m_gameOver=true,m_isPlaying=true;
    /// <summary>
    /// Seconds left in the soccer round; ResetGame sets it back to 30.
    /// </summary>
    float m_resetTime=30;
    /// <summary>
    /// Completion flags for the five tools; IsNextStepBy2 needs all five before the clothes unlock.
    /// </summary>
    bool m_towerOnOff,m_combOnOff,m_spiritbulbOnOff,m_tweezersOnOff,m_iceBagOnOff;
    /// <summary>
    /// combOldV is the comb position from the previous DealComb call, used to measure how far the
    /// comb moved. The hurt values are passed to DealSpiritbulb as reference points.
    /// </summary>
    Vector3 combOldV,hurt1OldV,hurt2OldV,hurt3OldV;
    public SpriteRenderer hair1Sr,hair2Sr,hair3Sr,hurt1Sr,hurt2Sr,hurt3Sr;
    public Sprite hurtspr;
    public Transform garbageTrans;
    public Animator alexAnimotor;
    public BodyPart alexBodyPart;
    public ParticleSystem cclothPs, cPantsPs;
    /// <summary>
    /// Each flag makes its tool's voice line and animation play only the first time the condition
    /// is met.
    /// </summary>
    bool m_towelPlay,m_combPlay,m_spiritbulbPlay,m_tweezersPlay,m_icebagPlay;
    bool m_clothPlay,m_pantsPlay;
    public Transform arrowP2_1, arrowP2_2, arrowP2_3;
    /// <summary>
    /// Count clothing changes so a look-at-self animation and sound play on every third one.
    /// </summary>
    int m_clothPlayAni,m_pantsPlayAni;

    /// <summary>
    /// 预加载
    /// </summary>
    public override void PreLoad()
    {
        // Both background sprites are loaded from StreamingAssets through ResManager and assigned
        // to the two part renderers.
        lv6Part1Sr.sprite = ResManager.Instance.GetAsset("Lv6/Bg/bg1.png", ResManager.AssetPath.StreamingAssets).sprite;
        lv6Part2Sr.sprite = ResManager.Instance.GetAsset("Lv6/Bg/bg2.png", ResManager.AssetPath.StreamingAssets).sprite;
    }

    public override void StartUp()
    {
        // Part one only begins after the player confirms in BeginBallGame; StartUp itself starts
        // no gameplay.
        SoccerTrainingController.Instance.ui.ShowBegin();
    }

    void Update()
    {
        // Spin and countdown share this one flag, so PauseGame and TimeOut freeze both together.
        if (m_ballBeginRotate)
        {
            RotateBySelf();
            TimeCheack();
        }
    }

    //part1
    void RotateBySelf()
    {
        // Walks the list forward; a destroyed ball compares equal to null under Unity's overloaded
        // operator.
        for (int i = 0; i < ballTransList.Count; i++)
        {
            var t = ballTransList[i];
            if (t == null)
            {
                // The i-- after RemoveAt keeps the element that shifted into slot i from being
                // skipped. For example, removing index 1 of 3 brings the old index 2 into index 1,
                // and that index is checked next.
                ballTransList.RemoveAt(i--);
                continue;
            }
            // Turns the ball m_speed degrees (5) clockwise about z on each frame.
            t.Rotate(new Vector3(0, 0, -1) * m_speed);
        }
    }
    public void BeginBallGame()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop", 1f, 0f);
        // Nothing starts unless the player confirms this alert. A false result leaves the level
        // idle with m_gameOver still true.
        ConfirmPopUpByYesController.CreateAlert().Show("Tap the soccer to shoot!", (result) =>
        {
            if (result)
            {
                //开始游戏，把小奚移动过来
                AudioManager.Instance.PlaySoundEffect("Tools/fly", 1f, 0f);
                // The character flies to its kicking spot first, then the countdown plays, and the
                // round state is set up only in the innermost callback.
                ToolFly(alexLv6Trans, new Vector3(-1.7f, -3.68f, 0), () =>
                {
                    SoccerTrainingController.Instance.ui.ShowCountDown(() =>
                    {
                        // A fresh list on each start drops any leftover references from an earlier
                        // round.
                        ballTransList = new List<Transform>();
                        ballTransList.Clear();
                        m_ballBeginRotate = true;
                        m_beginPos = new Vector3(-1.55f, -3.1f, 0f);
                        m_flyPos = new Vector3(-0.01f, -2f, 0f);
                        m_endPos = new Vector3(0f, 1f, 0f);
                        // The timer and scoring come alive here, and the first kick starts the
                        // self-repeating kick chain.
                        m_gameOver = false;
                        AlexAndBallAnimator();
                    });
                });

            }
        });
    }
    /// <summary>
    /// Each call kicks one ball and schedules the next call, so balls keep coming about once per
    /// second while m_isPlaying stays true.
    /// </summary>
    void AlexAndBallAnimator()
    {
        // The clone starts at scale zero under ballSaveTrans, so it is invisible until the 0.33
        // callback grows it.
        var cloneBall = Instantiate<Transform>(ballCloneTrans);
        cloneBall.parent = ballSaveTrans;
        cloneBall.localPosition = m_beginPos;
        cloneBall.localEulerAngles = Vector3.zero;
        // The name alexBall is what OnDown checks to recognise a tappable ball.
        cloneBall.localScale = Vector3.zero;
        cloneBall.name = "alexBall";
        alexByBallAnimator.Play("alex_playball");
        //根据动画播放的时间，设置球的变化
        AfterTime(0.33f, () =>
        {
            // Runs 0.33 after the kick animation starts, so the ball appears to leave the foot.
            cloneBall.DOKill();
            cloneBall.DOLocalRotate(new Vector3(0, 30, 0), 0.3f);
            cloneBall.DOScale(Vector3.one * 0.7f, 0.3f);
            cloneBall.DOLocalMove(m_flyPos, 0.3f).OnComplete(() =>
            {
                // The collider is added only after the ball reaches the kick point, so it cannot
                // be tapped while it is still growing.
                cloneBall.gameObject.AddComponent<BoxCollider2D>();
                ballTransList.Add(cloneBall);
                // The flight to the right edge takes a random 2 to 3 seconds toward a random
                // height. A ball that is not tapped is destroyed when this tween completes.
                var time = UnityEngine.Random.Range(2f, 3f);
                var y = UnityEngine.Random.Range(m_yMin, m_yMax);
                m_outPos = new Vector3(m_x, y, 0);
                cloneBall.DOKill();
                // Clears the x and y tilt left by the kick rotation while keeping z, so
                // RotateBySelf spins the ball flat.
                cloneBall.localEulerAngles = new Vector3(0f, 0f, cloneBall.localEulerAngles.z);
                cloneBall.DOLocalMove(m_outPos, time).OnComplete(() =>
                {
                    Destroy(cloneBall.gameObject);
                    cloneBall = null;
                });
            });
        });
        //一定时间后调用该方法继续踢球
        m_kickWaiting = true;
        // The callback checks m_isPlaying only when it runs, so pausing during the wait ends the
        // chain. RePauseGame restarts the chain only when no callback is pending.
        AfterTime(1f, () =>
        {
            m_kickWaiting = false;
            if (m_isPlaying)
            {
                AlexAndBallAnimator();
            }
        });

    }
    /// <summary>
    /// Handles presses for both parts: the spiritbulb icon in part two and ball taps in part one.
    /// </summary>
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name.Equals("SpiritbulbSpr"))
        {
            // Without UIToolIconButton the pointed-at object's SpriteDrag is enabled directly;
            // otherwise the icon button handles the click.
            var iconBtn = evt.pressObject.GetComponent<UIToolIconButton>();
            if (iconBtn == null)
            {
                evt.pointerOnObject.GetComponent<SpriteDrag>().enabled = true;
            }
            else
            {
                iconBtn.OnPointerClickByOther();
            }
        }
        Transform targetTrans = evt.pressObject.transform;
        if (targetTrans != null && targetTrans.name.Equals("alexBall"))
        {
            // Removing the collider first means the same ball cannot be scored twice.
            Destroy(targetTrans.GetComponent<BoxCollider2D>());
            netAnimator.Play("newAnimation");
            // DOKill without completing cancels the exit tween along with its destroy callback, so
            // this scoring path now owns the ball's destruction.
            targetTrans.DOKill();
            targetTrans.DOScale(Vector3.one * 0.5f, 0.93f);
            // The net target is random inside x from -0.2 to 0.45 and y from 0.6 to 1.56 in local
            // space.
            var x = UnityEngine.Random.Range(-0.2f, 0.45f);
            var y = UnityEngine.Random.Range(0.6f, 1.56f);
            AudioManager.Instance.PlaySoundEffect("Tools/fly", 1f, 0f);
            targetTrans.DOLocalMove(new Vector3(x, y, 0), 0.93f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Tools/Blanket2", 1f, 0f);
                // Scores on arrival, not on tap, so a ball still in flight when time runs out is
                // destroyed by TimeOut and never counts.
                ScoreCheack();
                AfterTime(0.1f, () =>
                {
                    Destroy(targetTrans.gameObject);
                    targetTrans = null;
                });
            });
        }
    }
    /// <summary>
    /// Resumes the round. If a kick callback is still pending it restarts the chain itself, so
    /// calling AlexAndBallAnimator here as well would run two chains at once.
    /// </summary>
    public void RePauseGame()
    {
        m_ballBeginRotate = true;
        m_isPlaying = true;
        if (!m_gameOver && !m_kickWaiting)
        {
            AlexAndBallAnimator();
        }
    }
    /// <summary>
    /// Ball tweens are left running here; only the spin, the timer and further kicks stop.
    /// </summary>
    public void PauseGame()
    {
        m_ballBeginRotate = false;
        m_isPlaying = false;
    }
    public bool IsOver()
    {
        return m_gameOver;
    }
    /// <summary>
    /// Counts down by frame time and only reacts while the round runs.
    /// </summary>
    void TimeCheack()
    {
        if (!m_gameOver && m_resetTime > 0f)
        {
            m_resetTime -= Time.deltaTime;
            if (m_resetTime <= 0f)
            {
                m_resetTime = 0f;
            }
            // RoundToInt rounds to nearest, so the round ends once fewer than about 0.5 seconds
            // remain. At 0.6 it shows 1; at 0.49 it shows 0 and TimeOut fires.
            int seconds = Mathf.RoundToInt(m_resetTime);
            SoccerTrainingController.Instance.ui.SetResetTime(seconds);
            // TimeOut sets m_gameOver, so this branch fires only once per round.
            if (seconds <= 0)
            {
                //Time out
                TimeOut();
            }
        }
    }
    void ScoreCheack()
    {
        if (!m_gameOver)
        {
            m_myScore++;
            int score = Mathf.RoundToInt(m_myScore);
            // A random clip from ball1 to ball3 plays only at these milestones, because
            // Random.Range with ints excludes the upper bound of 4.
            if(score ==1 || score == 3 || score == 5 || score == 8 || score == 11 || score == 15 || score == 20)
            {
                AudioManager.Instance.PlaySoundEffect("ball/ball"+UnityEngine.Random.Range(1, 4), 1f, 0f);
            }
            SoccerTrainingController.Instance.ui.SetScoreTime(score);
        }
    }
    /// <summary>
    /// Ends the round. State flags are cleared before the balls are destroyed, so no new kick or
    /// score can start in between.
    /// </summary>
    void TimeOut()
    {
        //动画还原
        //结束改变状态
        m_gameOver = true;
        m_ballBeginRotate = false;
        m_isPlaying = false;
        alexByBallAnimator.Play("alex_breath");
        netAnimator.Play("None");
        // Also cancels any pending AfterTime callbacks if they run as coroutines on this
        // component.
        StopAllCoroutines();
        //摧毁物体
        for (int i = ballTransList.Count - 1; i >= 0; i--)
        {
            var t = ballTransList[i];
            if (t != null)
            {
                t.DOKill();
                Destroy(t.gameObject);
                t = null;
            }
            ballTransList.RemoveAt(i);
        }
        //出弹窗，重试 or 下一步
        if (m_myScore < 20)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop", 1f, 0f);
            ConfirmPopUpController.CreateAlert().Show("Time is out! Try again?", (re) =>
            {
                if (re)
                {
                    ResetGame();
                }
                else
                {
                    // Leaving spawns the Loading prefab from Resources and hands it the target
                    // scene name.
                    var mapLoadObj = Instantiate(Resources.Load<Loading>("Loading"));
                    mapLoadObj.nextScene = "Map";
                }
            });
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop", 1f, 0f);
            ConfirmPopUpController.CreateAlert().Show("Congratulations! You win! Wanna play again?", (re) =>
            {
                if (re)
                {
                    ResetGame();
                }
                else
                {
                    GoToNextLv();
                }
            });
        }
    }
    /// <summary>
    /// Resets score and time on screen, then calls BeginBallGame, which asks for confirmation again
    /// before a new round starts.
    /// </summary>
    void ResetGame()
    {
        m_myScore = 0;
        m_resetTime = 30;
        SoccerTrainingController.Instance.ui.SetResetTime(Mathf.RoundToInt(m_resetTime));
        SoccerTrainingController.Instance.ui.SetScoreTime(Mathf.RoundToInt(m_myScore));
        m_isPlaying = true;
        BeginBallGame();
    }
    /// <summary>
    /// Moves the character, waits for the 3 second callback, hides the score and time displays,
    /// then swaps scenes before part two begins.
    /// </summary>
    void GoToNextLv()
    {
        //先把小奚搬过去
        alexLv6Trans.DOKill();
        alexLv6Trans.DOLocalMove(new Vector3(-0.45f, -3.68f, 0), 1f);
        alexByBallAnimator.Play("alex_stumble");
        AfterTime(3f, () =>
        {
            timeObj.SetActive(false);
            socreObj.SetActive(false);
            // StartPart2Game runs only in the callback, after BgChangeAni has been given both
            // scenes and whiteBg.
            BgChangeAni(oldScene, newScene, whiteBg, () =>
            {
                StartPart2Game();
            });
        });
    }

    //part2
    void StartPart2Game()
    {
        //先把工具飞进去
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_treatment", false);
        AudioManager.Instance.PlaySoundEffect("Tools/fly", 1f, 0f);
        // (0.68, -5) is the toolbar's resting position; DealRightClick returns it there after
        // dressing.
        ToolFly(toolsTrans, new Vector3(0.68f, -5f, 0), () =>
        {
            //工具飞完，打开sprite和碰撞器
            ToolsDragLister();
            ToolsColliderLister();
            Bc2dEnable(false);
            UnlockByS1();
        });
    }

    /// <summary>
    /// Registers the pickup and drop callbacks and drag handlers for all seven tools once.
    /// </summary>
    void ToolsDragLister()
    {
        CreateTowerDragLister();
        CreateCombDragLister();
        CreateSpiritbulbDragLister();
        CreateTweezersDragLister();
        CreateIceBagDragLister();
        CreateClothDragLister();
        CreatePantsDragLister();
    }
    /// <summary>
    /// Wires each tool to its target colliders. Comb, garbage, ice, cloth and pants share the local
    /// selected by ref, while the spiritbulb and tweezers record their hit target in a field.
    /// </summary>
    void ToolsColliderLister()
    {

        Transform selected = null;
        ToolAddLister(combTrans, (t) =>
        {
            ToolDoLister(t, combBc2d.transform, "combBc2d", ref m_combTrigger,ref selected);

        });
        ToolAddLister(spiritbulbTrans, (t) =>
        {
            // The three wound colliders all report into m_spiritbulbSelectTrans, each with its own
            // trigger flag.
            ToolDoLister(t, spiritbulbBc2d1.transform, "hurt1", ref spiritbulb1Trigger, ref m_spiritbulbSelectTrans);
            ToolDoLister(t, spiritbulbBc2d2.transform, "hurt2", ref spiritbulb2Trigger, ref m_spiritbulbSelectTrans);
            ToolDoLister(t, spiritbulbBc2d3.transform, "hurt3", ref spiritbulb3Trigger, ref m_spiritbulbSelectTrans);
        });
        ToolAddLister(tweezersTrans, (t) =>
        {
            // The tweezers track both the grass pieces and the garbage collider; the grass uses
            // ToolDoListerByOnly, the garbage uses ToolDoLister.
            ToolDoListerByOnly(t, grassBc2d1.transform, "grass1", ref grass1Trigger, ref m_grassSelectTrans);
            ToolDoListerByOnly(t, grassBc2d2.transform, "grass2", ref grass2Trigger, ref m_grassSelectTrans);
            ToolDoListerByOnly(t, grassBc2d3.transform, "grass3", ref grass3Trigger, ref m_grassSelectTrans);
            ToolDoLister(t, garbageBc2d.transform, "garbageCollider", ref garbageTrigger, ref selected);    
        });
        ToolAddLister(iceBagTrans, (t) =>
        {
            ToolDoLister(t, iceBc2d.transform, "big1", ref iceTrigger, ref selected);
        });
        ToolAddLister(clothTrans, (t) =>
        {
            ToolDoLister(t, clothBc2d.transform, "clothBc2d", ref clothTrigger, ref selected);
        });
        ToolAddLister(pantsTrans, (t) =>
        {

            ToolDoLister(t, pantsBc2d.transform, "pantsBc2d", ref pantsTrigger, ref selected);
        });
    }
    /// <summary>
    /// Every Create...DragLister passes two callbacks to LocalByDifOne: the first makes the tool
    /// active (arrows, target colliders, m_type, progress), and the second undoes it and reapplies
    /// UnlockByS1 or UnlockByS2.
    /// </summary>
    void CreateTowerDragLister()
    {
        LocalByDifOne(toolsTransList, towerTrans, () =>
        {
            ArrowAbout3();
            Bc2dEnable(true);
            m_type = ScienceTrainingType.towel;
            // Restoring towelClipValue into curPValue lets progress continue from where it stopped
            // last time.
            SoccerTrainingController.Instance.ui.curPValue = towelClipValue;
            SoccerTrainingController.Instance.ui.SetProgress(towelClipValue, "Tools/swab");
            SoccerTrainingController.Instance.ui.ShowProgress(true);
        }, () =>
        {
            HideArrowAbout();
            Bc2dEnable(false);
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            m_type = ScienceTrainingType.none;
            // Progress is copied back out so the next pickup resumes from it.
            towelClipValue = SoccerTrainingController.Instance.ui.curPValue;
            SoccerTrainingController.Instance.ui.ShowProgress(false);
            UnlockByS1();
        });
        // Checks the stored towelClipValue, so the voice line plays once that value reaches 0.2.
        towerTrans.GetComponent<SpriteDrag>().OnDragAction += obj =>
        {
            if (!m_towelPlay)
            {
                if (towelClipValue >= 0.2f)
                {
                    m_towelPlay = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/tower", 1f, 0f);
                    alexAnimotor.Play("alex_lv6_Ouch");
                }
            }
        };

    }
    void CreateCombDragLister()
    {
        LocalByDifOne(toolsTransList, combTrans, () =>
        {
            // The comb shows the single arrow rotated -90 degrees, moving between two points near
            // the hair.
            SetArrowMove(new Vector3(0f, 0f, -90), new Vector3(-1.45f, 3.8f, 0f), new Vector3(-1.2f, 3.8f, 0f), true);
            Bc2dEnable(true);
            m_type = ScienceTrainingType.comb;
            SoccerTrainingController.Instance.ui.curPValue = combClipValue;
            SoccerTrainingController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
            SoccerTrainingController.Instance.ui.ShowProgress(true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            m_type = ScienceTrainingType.none;
            combClipValue = SoccerTrainingController.Instance.ui.curPValue;
            SoccerTrainingController.Instance.ui.ShowProgress(false);
            UnlockByS1();
        });
            combTrans.GetComponent<SpriteDrag>().OnDragAction += obj =>
        {
            // DealComb updates combClipValue during the drag, so the 0.2 check right after reacts
            // at once; for example, hair2 alpha 0.6 gives 0.6 / 3 = 0.2.
            DealComb();
            if (!m_combPlay && combClipValue >= 0.2f)
            {
                m_combPlay = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/comb", 1f, 0f);
                alexAnimotor.Play("alex_lv6_Combmyhair");
            }
        };
        // Clearing the trigger on drag end stops DealComb from changing the hair until the comb
        // touches its collider again.
        combTrans.GetComponent<SpriteDrag>().OnEndDragAction += obj =>
        {
            m_combTrigger = false;
        };
    }
    void CreateSpiritbulbDragLister()
    {
        LocalByDifOne(toolsTransList, spiritbulbTrans, () =>
        {
            ArrowAbout1();
            Bc2dEnable(true);
            m_type = ScienceTrainingType.spriritbulb;
            SoccerTrainingController.Instance.ui.curPValue = spiritbulbClipValue;
            SoccerTrainingController.Instance.ui.SetProgress(spiritbulbClipValue, "Tools/swab");
            SoccerTrainingController.Instance.ui.ShowProgress(true);
        }, () =>
        {
            HideArrowAbout();
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            m_type = ScienceTrainingType.none;
            spiritbulbClipValue = SoccerTrainingController.Instance.ui.curPValue;
            SoccerTrainingController.Instance.ui.ShowProgress(false);
            UnlockByS1();
        });
            spiritbulbTrans.GetComponent<SpriteDrag>().OnDragAction += obj =>
        {
            // Each wound is handled with its own trigger, reference point and hurt sprite; only
            // the wound whose trigger is set changes.
            DealSpiritbulb(spiritbulbBc2d1.transform, spiritbulb1Trigger, hurt1OldV, hurt1Sr);
            DealSpiritbulb(spiritbulbBc2d2.transform, spiritbulb2Trigger, hurt2OldV, hurt2Sr);
            DealSpiritbulb(spiritbulbBc2d3.transform, spiritbulb3Trigger, hurt3OldV, hurt3Sr);
            if (!m_spiritbulbPlay)
            {
                if (spiritbulbClipValue >= 0.2f)
                {
                    m_spiritbulbPlay = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/spiritbulb", 1f, 0f);
                    alexAnimotor.Play("alex_lv6_Todaystrainingisgreatright");
                }
            }
        };
        // All three wound triggers are cleared on drag end so no wound keeps fading after release.
        spiritbulbTrans.GetComponent<SpriteDrag>().OnEndDragAction += obj =>
        {
            spiritbulb1Trigger = false;
            spiritbulb2Trigger = false;
            spiritbulb3Trigger = false;
        };
    }
    void CreateTweezersDragLister()
    {
        LocalByDifOne(toolsTransList, tweezersTrans, () =>
        {
            ArrowAbout2();
            Bc2dEnable(true);
            // The garbage bin slides in to x 2.3, and its collider is switched on only after it
            // arrives.
            garbageTrans.DOKill();
            garbageTrans.DOLocalMove(new Vector3(2.3f, -2.5f, 0), 1f).OnComplete(() =>
            {
                garbageTrans.Find("garbageCollider").gameObject.SetActive(true);
            });
            // Raising the tweezer halves to 36 and 38 with held grass at 37 draws the grass
            // between the two arms while the tool is in use. The second callback restores 33, 35
            // and 34.
            tweezersTrans.Find("tobj1/t1").GetComponent<SpriteRenderer>().sortingOrder = 36;
            tweezersTrans.Find("tobj2/t2").GetComponent<SpriteRenderer>().sortingOrder = 38;
            int count = tweezersTrans.Find("middleObj").childCount;
            for (int i = 0; i < count; i++)
            {
                var child = tweezersTrans.Find("middleObj").GetChild(i);
                if (child != null && child.GetComponent<SpriteRenderer>() != null)
                {
                    child.GetComponent<SpriteRenderer>().sortingOrder = 37;
                }
            }

        }, () =>
        {
            HideArrowAbout();
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            // The garbage collider is turned off before the bin slides away to x 8, so it cannot
            // be hit on the way out.
            garbageTrans.Find("garbageCollider").gameObject.SetActive(false);
            garbageTrans.DOLocalMove(new Vector3(8f, -2.5f, 0), 1f);
            Bc2dEnable(false);
            tweezersTrans.Find("tobj1/t1").GetComponent<SpriteRenderer>().sortingOrder = 33;
            tweezersTrans.Find("tobj2/t2").GetComponent<SpriteRenderer>().sortingOrder = 35;
            int count = tweezersTrans.Find("middleObj").childCount;
            for (int i = 0; i < count; i++)
            {
                var child = tweezersTrans.Find("middleObj").GetChild(i);
                if (child != null && child.GetComponent<SpriteRenderer>() != null)
                {
                    child.GetComponent<SpriteRenderer>().sortingOrder = 34;
                }
            }

            UnlockByS1();
        });
            tweezersTrans.GetComponent<SpriteDrag>().OnDragAction += obj =>
        {
            // Runs every drag frame; only a grass piece whose trigger is set gets picked up.
            DealTweezers();
        };
    }
    /// <summary>
    /// The ice bag keeps no progress value; DealIceBag completes it on release over its target.
    /// </summary>
    void CreateIceBagDragLister()
    {
        LocalByDifOne(toolsTransList, iceBagTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0f, 0f, 90f), new Vector3(1.6f, -1.9f, 0f), new Vector3(1.4f, -1.9f, 0f), true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            UnlockByS1();
        });
    }
    void CreateClothDragLister()
    {

        // Cloth and pants restore with UnlockByS2 instead of UnlockByS1, because they are used in
        // the later clothing step.
        LocalByDifOne(toolsTransList, clothTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0, 0, 90), new Vector3(1.7f, 0.25f, 0f), new Vector3(1.5f, 0.25f, 0f), true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            UnlockByS2();
        });
    }
    void CreatePantsDragLister()
    {
        LocalByDifOne(toolsTransList, pantsTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0f, 0f, 90), new Vector3(1.8f, -1.2f, 0), new Vector3(1.6f, -1.2f, 0f), true);
        }, () =>
        {
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            Bc2dEnable(false);
            UnlockByS2();
        });
    }
    /// <summary>
    /// Release handler: each Deal method acts only if its own trigger was set, so one release
    /// normally fires at most one of them.
    /// </summary>
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        DealIceBag();
        DealGarbage();
        DealCpants();
        DealCcloth();
    }

    /// <summary>
    /// Switches all target colliders together. A grass piece now parented under the tweezers'
    /// middleObj is skipped, so held grass keeps the collider DealGrass disabled.
    /// </summary>
    void Bc2dEnable(bool isShow)
    {
        combBc2d.enabled = isShow;
        spiritbulbBc2d1.enabled = isShow;
        spiritbulbBc2d2.enabled = isShow;
        spiritbulbBc2d3.enabled = isShow;
        if (grassBc2d1.transform.parent != tweezersTrans.Find("middleObj"))
            grassBc2d1.enabled = isShow;
        if (grassBc2d2.transform.parent != tweezersTrans.Find("middleObj"))
            grassBc2d2.enabled = isShow;
        if (grassBc2d3.transform.parent != tweezersTrans.Find("middleObj"))
            grassBc2d3.enabled = isShow;
        iceBc2d.enabled = isShow;
        clothBc2d.enabled = isShow;
        pantsBc2d.enabled = isShow;
    }
    /// <summary>
    /// front1解锁
    /// </summary>
    void UnlockByS1()
    {
        // Unlocks every tool, then locks cloth and pants again, then turns off dragging for any
        // icon UnlockManager reports as locked. The order matters, because the last step must
        // override the general unlock.
        UnLockTools(toolsTransList);
        LockToolsOnlyOne(clothTrans);
        LockToolsOnlyOne(pantsTrans);
        foreach (var v in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(v))
            {
                v.GetComponent<SpriteDrag>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Part3解锁
    /// </summary>
    void UnlockByS2()
    {
        // Unlocks every listed tool, including cloth and pants.
        UnLockTools(toolsTransList);

    }
    /// <summary>
    /// 给Towel用的，为了解决拉着Towel在草上涂掉后，未能站下问他问题
    /// </summary>
    /// <param name="targetTrans"></param>
    void DoArrowByTowel(Transform targetTrans)
    {
        // Each dirty name hides one pairing arrow, and only while the matching grass object is
        // still active.
        if (targetTrans.name.Equals("dirty1")&& grassBc2d1.gameObject.activeSelf)
        {
            arrowP2_1.DOKill();
            arrowP2_1.gameObject.SetActive(false);
        }
        if (targetTrans.name.Equals("dirty2")&& grassBc2d2.gameObject.activeSelf)
        {
            arrowP2_2.DOKill();
            arrowP2_2.gameObject.SetActive(false);
        }
        if (targetTrans.name.Equals("dirty3")&& grassBc2d3.gameObject.activeSelf)
        {
            arrowP2_3.DOKill();
            arrowP2_3.gameObject.SetActive(false);
        }
    }
    //进度完成后的处理
    void ProgressOver()
    {
        arrow.DOKill();
        arrow.gameObject.SetActive(false);
        HideArrowAbout();
        SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
        if (m_type == ScienceTrainingType.towel)
        {
            m_type = ScienceTrainingType.none;
            //处理毛巾完成后的逻辑
            DealTowelCompelete();
        }
        if (m_type == ScienceTrainingType.comb)
        {
            m_type = ScienceTrainingType.none;
            DealCombCompelete();
        }
        if (m_type == ScienceTrainingType.spriritbulb)
        {
            m_type = ScienceTrainingType.none;
            DealSpriritbulbCompelete();
        }
        if (m_type == ScienceTrainingType.tweezer)
        {
            m_type = ScienceTrainingType.none;
            DealTweezerCompelete();
        }
    }
    /// <summary>
    /// Returns the towel to its slot at scale 0.4. Its drag and collider are removed first, so the
    /// completed tool cannot be used again.
    /// </summary>
    void DealTowelCompelete()
    {
        RemoveSdAndBc2d(towerTrans);
        var sr = towerTrans.GetComponent<SpriteRenderer>();
        towerTrans.DOKill();
        towerTrans.DOScale(Vector3.one * 0.4f, 0.5f);
        towerTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            m_towerOnOff = true;
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }
            // RightSpr is the tick shown on a finished tool's slot. Every completion ends with
            // UnlockByS1 and then IsNextStepBy2.
            toolsTrans.Find("TowerTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });
    }
    void DealCombCompelete()
    {
        RemoveSdAndBc2d(combTrans);
        var sr = combTrans.GetComponent<SpriteRenderer>();
        combTrans.DOKill();
        // Same return sequence as the towel, but at scale 0.25.
        combTrans.DOScale(Vector3.one * 0.25f, 0.5f);
        combTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            m_combOnOff = true;
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }
            toolsTrans.Find("CombTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });
    }
    void DealSpriritbulbCompelete()
    {
        RemoveSdAndBc2d(spiritbulbTrans);
        var sr = spiritbulbTrans.GetComponent<SpriteRenderer>();
        spiritbulbTrans.DOKill();
        // The spiritbulb returns at scale 1.5 rather than shrinking like the other tools.
        spiritbulbTrans.DOScale(Vector3.one * 1.5f, 0.5f);
        spiritbulbTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            m_spiritbulbOnOff = true;
            if (sr != null)
            {
                sr.sortingOrder = 33;
            }
            toolsTrans.Find("SpiritbulbTool/RightSpr").gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
            Bc2dEnable(false);
            UnlockByS1();
            IsNextStepBy2();
        });
    }
    void DealTweezerCompelete()
    {

    }

    void IsNextStepBy2()
    {
        // All five part-two tools must be finished; the cloth is tinted white and unlocked only
        // then.
        if (m_towerOnOff && m_combOnOff && m_spiritbulbOnOff && m_tweezersOnOff && m_iceBagOnOff)
        {
            clothTrans.GetComponent<SpriteRenderer>().color = Color.white;
            UnlockByS2();
        }
    }
    /// <summary>
    /// Progresses in three stages while the comb touches its collider: hair1 fades as hair2
    /// appears, then hair2 fades as hair3 appears, then hair3 fades out. Each stage maps to a third
    /// of the progress bar.
    /// </summary>
    void DealComb()
    {
        if (combTrans && m_combTrigger)
        {
            //计算梳子的移动距离
            Vector3 tempV = combTrans.localPosition;
            float addX = tempV.x - combOldV.x;
            float addY = tempV.y - combOldV.y;
            float powX = Mathf.Pow(Mathf.Abs(addX), 2);
            float powY = Mathf.Pow(Mathf.Abs(addY), 2);
            // Straight-line distance since the last call. A move from (0,0) to (0.06,0.08) is
            // exactly 0.1, which does not pass the check below.
            float addXY = Mathf.Sqrt(powX + powY);
            combOldV = tempV;
            if (addXY > 0.1f)
            {
                // Each qualifying move shifts alpha by 0.05, so one stage takes 20 moves to go
                // from 0 to 1.
                float addValue = 0.05f;
                float hair1Alpha = hair1Sr.color.a;
                float hair2Alpha = hair2Sr.color.a;
                float hair3Alpha = hair3Sr.color.a;
                if (hair1Alpha > 0f && hair2Alpha < 1f)
                {
                    hair1Alpha -= addValue;
                    hair2Alpha += addValue;
                    if (hair1Alpha <= 0)
                    {
                        hair1Alpha = 0;
                    }
                    if (hair2Alpha >= 1)
                    {
                        hair2Alpha = 1;
                    }
                    // Stage one progress is hair2 alpha / 3; for example, alpha 0.75 gives 0.25.
                    combClipValue = hair2Alpha / 3f;
                    SoccerTrainingController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
                    hair1Sr.color = new Color(1, 1, 1, hair1Alpha);
                    hair2Sr.color = new Color(1, 1, 1, hair2Alpha);
                    if (hair1Alpha <= 0)
                    {
                        hair1Sr.gameObject.SetActive(false);
                    }
                }
                // Requires hair1 to be inactive, which stage one can set in the same call, so both
                // stages may advance on one move.
                if (hair2Alpha > 0f && hair3Alpha < 1f && !hair1Sr.gameObject.activeSelf)
                {
                    hair2Alpha -= addValue;
                    hair3Alpha += addValue;
                    if (hair2Alpha <= 0)
                    {
                        hair2Alpha = 0;
                    }
                    if (hair3Alpha >= 1)
                    {
                        hair3Alpha = 1;
                    }
                    hair2Sr.color = new Color(1, 1, 1, hair2Alpha);
                    hair3Sr.color = new Color(1, 1, 1, hair3Alpha);
                    if (hair2Alpha <= 0)
                    {
                        hair2Sr.gameObject.SetActive(false);
                    }
                    // Stage two starts at one third; hair3 alpha 0.5 gives 0.3333 + 0.1667 = 0.5.
                    combClipValue = 0.33333334f + hair3Alpha / 3;
                    SoccerTrainingController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
                }
                if (hair3Alpha > 0f && !hair1Sr.gameObject.activeSelf &&
                    !hair2Sr.gameObject.activeSelf)
                {
                    hair3Alpha -= addValue;
                    // Stage three counts up as hair3 fades; alpha 0.4 gives 0.6667 + 0.2 = 0.8667,
                    // and reaching 0 pins progress at exactly 1.
                    combClipValue = 0.6666667f + (1 - hair3Alpha) / 3;
                    if (hair3Alpha <= 0)
                    {
                        hair3Alpha = 0;
                        combClipValue = 1;
                    }
                    SoccerTrainingController.Instance.ui.SetProgress(combClipValue, "Tools/swab");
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
    /// Fades one wound sprite out and its hurt sprite in while the trigger is set and the wound
    /// moved more than 0.05 from oldV3. Progress is the average of all three hurt alphas.
    /// </summary>
    void DealSpiritbulb(Transform targetTrans, bool Trigger, Vector3 oldV3, SpriteRenderer hurtSr)
    {
        if (targetTrans && Trigger)
        {
            Vector3 tempV = targetTrans.localPosition;
            float addX = tempV.x - oldV3.x;
            float addY = tempV.y - oldV3.y;
            float powX = Mathf.Pow(Mathf.Abs(addX), 2);
            float powY = Mathf.Pow(Mathf.Abs(addY), 2);
            float addXY = Mathf.Sqrt(powX + powY);
            oldV3 = tempV;
            // Steps of 0.03 mean about 34 qualifying calls take one wound from alpha 1 to 0.
            if (addXY > 0.05f)
            {
                //改变受伤图片的淡出程度
                var alphaStep = 0.03f;
                var sr = targetTrans.GetComponent<SpriteRenderer>();
                float hurtOldAlpha = hurtSr.color.a;   //受伤图片的透明度
                float hurtAlpha1 = sr.color.a;
                if (hurtAlpha1 > 0 && hurtOldAlpha < 1f)
                {
                    hurtAlpha1 -= alphaStep;
                    hurtOldAlpha += alphaStep;
                    if (hurtAlpha1 <= 0)
                    {
                        hurtAlpha1 = 0;
                    }
                    if (hurtOldAlpha >= 1)
                    {
                        hurtOldAlpha = 1;
                    }
                    sr.color = new Color(1, 1, 1, hurtAlpha1);
                    hurtSr.color = new Color(1, 1, 1, hurtOldAlpha);
                    // Averages all three hurt sprites, so alphas 1, 0.5 and 0 give 0.5.
                    spiritbulbClipValue = (hurt1Sr.color.a + hurt2Sr.color.a + hurt3Sr.color.a) / 3;
                    SoccerTrainingController.Instance.ui.SetProgress(spiritbulbClipValue, "Tools/swab");
                    if (hurtAlpha1 <= 0)
                    {
                        // A fully faded wound is deactivated and its arrow hidden, using the same
                        // pairing as ArrowAbout1: hurt1 with arrowP2_3, hurt2 with arrowP2_1,
                        // hurt3 with arrowP2_2.
                        targetTrans.gameObject.SetActive(false);
                        if (targetTrans.name.Equals("hurt1"))
                        {
                            arrowP2_3.DOKill();
                            arrowP2_3.gameObject.SetActive(false);
                        }
                        if (targetTrans.name.Equals("hurt2"))
                        {
                            arrowP2_1.DOKill();
                            arrowP2_1.gameObject.SetActive(false);
                        }
                        if (targetTrans.name.Equals("hurt3"))
                        {
                            arrowP2_2.DOKill();
                            arrowP2_2.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs on release over the ice target: the voice line plays once, drag is removed, and a
    /// scripted animation then completes the tool with no progress bar.
    /// </summary>
    void DealIceBag()
    {
        if (iceTrigger && iceBagTrans)
        {
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            if (!m_icebagPlay)
            {
                m_icebagPlay = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/icebag", 1f, 0f);
                alexAnimotor.Play("alex_lv6_SiItscold");
            }
            // Cancels pending AfterTime-style work before starting the timed smoke sequence below.
            StopAllCoroutines();
            RemoveSdAndBc2d(iceBagTrans);
            iceTrigger = false;
            iceBagTrans.parent = saveTrans;
            iceBagTrans.DOKill();
            //冰包先变小，移到正确位置后冒烟，再换图片并飞回工具栏
            iceBagTrans.DOScale(Vector3.one * 0.2f, 1f);
            // The bag shrinks to 0.2 at the treatment spot. The smoke plays for the 3 second
            // callback, then the ice target's sprite changes to hurtspr and the bag returns to its
            // slot at 0.25.
            iceBagTrans.DOLocalMove(new Vector3(0.72f, -1.87f, 1f), 1f).OnComplete(() =>
            {
                iceBagTrans.Find("Smoke").gameObject.SetActive(true);
                iceBagTrans.Find("Smoke").GetComponent<ParticleSystem>().Play();
                AfterTime(3f, () =>
                {
                    iceBagTrans.transform.parent = toolsTrans.Find("IceBagTool");
                    iceBc2d.transform.GetComponent<SpriteRenderer>().sprite = hurtspr;
                    iceBagTrans.Find("Smoke").gameObject.SetActive(false);
                    iceBagTrans.Find("Smoke").GetComponent<ParticleSystem>().Stop();
                    var sr = iceBagTrans.GetComponent<SpriteRenderer>();
                    iceBagTrans.DOKill();
                    iceBagTrans.DOScale(Vector3.one * 0.25f, 0.5f);
                    iceBagTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
                    {
                        m_iceBagOnOff = true;
                        if (sr != null)
                        {
                            sr.sortingOrder = 33;
                        }
                        toolsTrans.Find("IceBagTool/RightSpr").gameObject.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
                        Bc2dEnable(false);
                        UnlockByS1();
                        IsNextStepBy2();
                    });
                });
            });
        }
    }

    void DealTweezers()
    {
        // All three grass triggers are checked on each drag frame; each clears its own flag when
        // it fires.
        DealGrass(ref grass1Trigger);
        DealGrass(ref grass2Trigger);
        DealGrass(ref grass3Trigger);
    }
    /// <summary>
    /// Picks up the grass in m_grassSelectTrans: its collider is disabled, it is parented between
    /// the tweezer arms at (-0.6, -2), and one arm rotates -8 degrees to grip it. The trigger is
    /// passed by ref so the caller's field is cleared.
    /// </summary>
    void DealGrass(ref bool Trigger)
    {
        if (Trigger && m_grassSelectTrans)
        {
            if (!m_tweezersPlay)
            {
                m_tweezersPlay = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/tweezers", 1f, 0f);
                alexAnimotor.Play("alex_lv6_Careful");
            }
            if (m_grassSelectTrans.GetComponent<BoxCollider2D>() != null)
            {
                m_grassSelectTrans.GetComponent<BoxCollider2D>().enabled = false;
            }
            Trigger = false;
            // Called after the trigger is cleared, while m_grassSelectTrans is set, so the arrows
            // switch to pointing at the garbage.
            ArrowAbout2();
            m_grassSelectTrans.parent = tweezersTrans.Find("middleObj");
            m_grassSelectTrans.localPosition = new Vector3(-0.6f, -2f, 0f);
            m_grassSelectTrans.GetComponent<SpriteRenderer>().sortingOrder = 37;
            tweezersTrans.Find("tobj2").localEulerAngles = new Vector3(0, 0, -8);
            AudioManager.Instance.PlaySoundEffect("Tools/kelp", 1f, 0f);
        }
    }
    /// <summary>
    /// Runs on release over the garbage while grass is held. Drag is disabled, the tweezers fly to
    /// the bin, the arm reopens, the grass drops to y -2.3 and is deactivated, and the bin slides
    /// out.
    /// </summary>
    void DealGarbage()
    {
        if (garbageTrigger && m_grassSelectTrans)
        {
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            garbageTrigger = false;
            tweezersTrans.GetComponent<SpriteDrag>().enabled = false;
            tweezersTrans.parent = saveTrans;
            tweezersTrans.DOKill();
            tweezersTrans.DOLocalMove(new Vector3(1.88f, -0.67f, 1), 1f).OnComplete(() =>
            {
                //找到草和垃圾，夹起草移动到垃圾处下落
                tweezersTrans.Find("tobj2").localEulerAngles = Vector3.zero;
                m_grassSelectTrans.parent = saveTrans;
                m_grassSelectTrans.GetComponent<SpriteRenderer>().sortingOrder = 9;
                m_grassSelectTrans.DOScale(Vector3.one * 0.5f, 1f);
                AudioManager.Instance.PlaySoundEffect("Tools/garbage", 1f, 0f);
                m_grassSelectTrans.DOLocalMoveY(-2.3f, 1f).OnComplete(() =>
                {
                    m_grassSelectTrans.gameObject.SetActive(false);
                    m_grassSelectTrans = null;
                    garbageTrans.Find("garbageCollider").gameObject.SetActive(false);
                    garbageTrans.DOLocalMove(new Vector3(8, -2.5f, 0), 1f);
                    // An inactive grass GameObject marks that piece as disposed. The tool's drag
                    // and collider are removed only after all three are gone.
                    if (!grassBc2d1.gameObject.activeSelf && !grassBc2d2.gameObject.activeSelf && !grassBc2d3.gameObject.activeSelf)
                    {
                        RemoveSdAndBc2d(tweezersTrans);
                    }
                    tweezersTrans.transform.parent = toolsTrans.Find("TweezersTool");
                    tweezersTrans.DOKill();
                    tweezersTrans.DOScale(Vector3.one * 0.15f, 0.5f);
                    // The tweezers return to their slot at scale 0.15. The completion flag and
                    // tick appear only when all three grass pieces are gone; otherwise the tool
                    // stays usable.
                    tweezersTrans.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
                    {
                        //再把层级改一下
                        tweezersTrans.Find("tobj1/t1").GetComponent<SpriteRenderer>().sortingOrder = 33;
                        tweezersTrans.Find("tobj2/t2").GetComponent<SpriteRenderer>().sortingOrder = 35;
                        int count = tweezersTrans.Find("middleObj").childCount;
                        for (int i = 0; i < count; i++)
                        {
                            var child = tweezersTrans.Find("middleObj").GetChild(i);
                            if (child != null && child.GetComponent<SpriteRenderer>() != null)
                            {
                                child.GetComponent<SpriteRenderer>().sortingOrder = 34;
                            }
                        }
                        if (!grassBc2d1.gameObject.activeSelf && !grassBc2d2.gameObject.activeSelf && !grassBc2d3.gameObject.activeSelf)
                        {
                            m_tweezersOnOff = true;
                            toolsTrans.Find("TweezersTool/RightSpr").gameObject.SetActive(true);
                            AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
                        }
                        Bc2dEnable(false);
                        UnlockByS1();
                        IsNextStepBy2();
                    });
                });
            });
        }
    }
    /// <summary>
    /// Applies the chosen outfit through FlyIcon. The first call plays the cloth voice line; after
    /// that, every third call plays alex_lookself and a random cloth1 or cloth2 clip, because
    /// integer Random.Range excludes 3.
    /// </summary>
    public void ChangeCloth(GameObject go)
    {
        FlyIcon(go, clothBc2d.transform.localPosition, alexBodyPart.ChangeCloth, cclothPs);
        if (!m_clothPlay)
        {
            m_clothPlay = true;
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/cloth", 1f, 0f);
            alexAnimotor.Play("alex_lv6_Changemyclothesandgohome");
        }
        else
        {
            m_clothPlayAni++;
            if (m_clothPlayAni >= 3)
            {
                alexAnimotor.Play("alex_lookself");
                m_clothPlayAni = 0;
                AudioManager.Instance.PlaySoundEffect("cloth/cloth" + UnityEngine.Random.Range(1, 3), 1f, 0f);
            }
        }
    }
    /// <summary>
    /// Unlike ChangeCloth, there is no first-time voice, so the look-at-self reaction plays on the
    /// 3rd, 6th and later pants changes.
    /// </summary>
    public void ChangePants(GameObject go)
    {
        FlyIcon(go, pantsBc2d.transform.localPosition, alexBodyPart.ChangePants, cPantsPs);
        m_pantsPlayAni++;
        if (m_pantsPlayAni >= 3)
        {
            alexAnimotor.Play("alex_lookself");
            m_pantsPlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("cloth/cloth" + UnityEngine.Random.Range(1, 3), 1f, 0f);
        }
    }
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
    /// <summary>
    /// Passes the text after the first underscore of the object name, so item_1 gives 1. A name
    /// with no underscore gets IndexOf -1, and -1 + 1 = 0, so the whole name is passed.
    /// </summary>
    void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, ParticleSystem particle = null)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/particle", 1f, 0f);
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        if (call != null)
            call(index);
        if (particle)
            particle.Play();
    }
    /// <summary>
    /// Keeps one copy of the dressed character across scenes. Any earlier copy is destroyed, and
    /// the new one is placed far off-screen at (3000, 3000) and kept on load.
    /// </summary>
    public IEnumerator Save()
    {
        //删除上一次的数据
        if (GameManager.Instance.savedBoy)
            Destroy(GameManager.Instance.savedBoy);

        //记录本地信息,继续重复游戏
        var newBoy = Instantiate(alexBodyPart.transform.parent.gameObject);
        newBoy.transform.position = new Vector3(3000, 3000, 0);
        GameManager.Instance.savedBoy = newBoy;
        DontDestroyOnLoad(newBoy);
        newBoy.GetComponentInChildren<Animator>().Play("alex_breath_standup");
        // The copy is deactivated only after 0.1 seconds, so its Animator is still active when the
        // standing pose is applied.
        yield return new WaitForSeconds(0.1f);
        newBoy.SetActive(false);
}
    /// <summary>
    /// On release over the cloth target, the cloth moves onto the character and hides. The toolbar
    /// slides to (-1, -5), and a temporary object named item_1 applies the first outfit before the
    /// selection UI opens.
    /// </summary>
    void DealCcloth()
    {
        if (clothTrigger && clothTrans != null)
        {
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            RemoveSdAndBc2d(clothTrans);
            clothTrigger = false;
            StopAllCoroutines();
            clothTrans.parent = saveTrans;
            clothTrans.DOKill();
            clothTrans.DOLocalMove(new Vector3(0.56f, -0.18f, 0f), 0.5f).OnComplete(() =>
            {
                clothTrans.gameObject.SetActive(false);
                // m_type = cloth is what DealRightClick later checks to show the pants next.
                m_type = ScienceTrainingType.cloth;
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1f, -5f, 0), 0.75f);
                //穿衣过程数据无，默认穿第一件衣服,但必须得有，否则特效不播放
                GameObject go = new GameObject();
                go.name = "item_1";
                ChangeCloth(go);
                Destroy(go);
                SoccerTrainingController.Instance.ui.OnSelectCloth();
            });
        }
    }
    /// <summary>
    /// Mirrors DealCcloth for pants; the pants target sits lower, at y -1.45.
    /// </summary>
    void DealCpants()
    {
        if (pantsTrigger && pantsTrans != null)
        {
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            SetArrowMove(Vector3.zero, Vector3.zero, Vector3.zero, false);
            RemoveSdAndBc2d(pantsTrans);
            pantsTrigger = false;
            StopAllCoroutines();
            pantsTrans.parent = saveTrans;
            pantsTrans.DOKill();
            pantsTrans.DOLocalMove(new Vector3(0.53f, -1.45f, 0f), 0.5f).OnComplete(() =>
            {
                pantsTrans.gameObject.SetActive(false);
                m_type = ScienceTrainingType.pants;
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1f, -5f, 0), 0.75f);
                //穿衣过程数据无，默认穿第一条裤子,但必须得有，否则特效不播放
                GameObject go = new GameObject();
                go.name = "item_1";
                ChangePants(go);
                Destroy(go);
                SoccerTrainingController.Instance.ui.OnSelectPants();
            });
        }
    }

    /// <summary>
    /// Returns the toolbar to its resting position. After cloth, the cloth is parked in the
    /// ClothTool slot, hidden, and pants are revealed and unlocked. After pants, the character is
    /// saved, the tick is shown and the finish button appears.
    /// </summary>
    public void DealRightClick()
    {
        toolsTrans.DOKill();
        toolsTrans.DOLocalMove(new Vector3(0.68f, -5f, 0), 0.75f).OnComplete(() =>
        {
            if (m_type == ScienceTrainingType.cloth)
            {
                //衣服移动到衣柜前，隐藏衣服，展示裤子
                clothTrans.parent = toolsTrans.Find("ClothTool");
                clothTrans.localPosition = Vector3.zero;
                clothTrans.localScale = Vector3.one;
                clothTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                RemoveSdAndBc2d(clothTrans);
                clothTrans.gameObject.SetActive(false);
                pantsTrans.gameObject.SetActive(true);
                //工具处理完毕后开裤子的锁
                UnlockByS2();
            }
            else if (m_type == ScienceTrainingType.pants)
            {
                pantsTrans.parent = toolsTrans.Find("ClothTool");
                pantsTrans.localPosition = Vector3.zero;
                pantsTrans.localScale = Vector3.one;
                pantsTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                RemoveSdAndBc2d(pantsTrans);
                // The pants stay active in the ClothTool slot, while the cloth is hidden in the
                // same slot.
                pantsTrans.gameObject.SetActive(true);
                // Cancels other coroutines on this component before starting the save coroutine,
                // so Save is the only one left running.
                StopAllCoroutines();
                //保存图像
                StartCoroutine(Save());
                GameManager.Instance.isChangeCloth = true;
                AudioManager.Instance.PlaySoundEffect("Tools/gou", 1f, 0f);
                toolsTrans.Find("ClothTool/RightSpr").gameObject.SetActive(true);
                //显示结束按钮
                SoccerTrainingController.Instance.ui.ShowFinishBtn();
            }
        });
    }

    /// <summary>
    /// Shows a bouncing arrow for each wound whose hurt sprite is not yet fully opaque, so finished
    /// wounds get no arrow.
    /// </summary>
    void ArrowAbout1()
    {
        //左上，右上，右下三角箭头逻辑
        if (hurt1Sr.GetComponent<SpriteRenderer>().color.a < 1)
        {
            SetArrowMoveByTrans(arrowP2_3, new Vector3(0f, 0f, -90f),
                    new Vector3(-1.3f, -1.86f, 0), new Vector3(-1.0f, -1.86f, 0), true);
        }
        else
        {
            arrowP2_3.DOKill();
            arrowP2_3.gameObject.SetActive(false);
        }
        if (hurt2Sr.GetComponent<SpriteRenderer>().color.a < 1)
        {
            SetArrowMoveByTrans(arrowP2_1, new Vector3(0f, 0f, 120f), 
                new Vector3(0.9f, 3.5f, 0), new Vector3(0.655f, 3.36f, 0), true);
        }
        else
        {
            arrowP2_1.DOKill();
            arrowP2_1.gameObject.SetActive(false);
        }
        if (hurt3Sr.GetComponent<SpriteRenderer>().color.a < 1)
        {
            SetArrowMoveByTrans(arrowP2_2, new Vector3(0f, 0f, 90f), 
                new Vector3(1.45f, 2f, 0), new Vector3(1.15f, 2f, 0), true);
        }
        else
        {
            arrowP2_2.DOKill();
            arrowP2_2.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// With grass held, the three arrows hide and the main arrow points down at the bin, matching
    /// the bin's x of 2.3, in the 0.5 callback. Otherwise the arrows mark the grass pieces that are
    /// still active.
    /// </summary>
    void ArrowAbout2()
    {
        if (m_grassSelectTrans != null)
        {
            arrowP2_1.DOKill();
            arrowP2_1.gameObject.SetActive(false);
            arrowP2_2.DOKill();
            arrowP2_2.gameObject.SetActive(false);
            arrowP2_3.DOKill();
            arrowP2_3.gameObject.SetActive(false);
            AfterTime(0.5f, () =>
            {
                SetArrowMove(new Vector3(0f, 0f, 180f), new Vector3(2.3f, -0.5f, 0f), new Vector3(2.3f, -0.2f, 0f), true);
            });

        }
        else
        {
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            if (grassBc2d1.gameObject.activeSelf)
            {
                SetArrowMoveByTrans(arrowP2_1, new Vector3(0f, 0f, -90f),
                    new Vector3(-1.4f, 3.47f, 0f), new Vector3(-1.2f, 3.47f, 0f), true);
            }
            else
            {
                arrowP2_1.DOKill();
                arrowP2_1.gameObject.SetActive(false);
            }
            if (grassBc2d2.gameObject.activeSelf)
            {
                SetArrowMoveByTrans(arrowP2_2, new Vector3(0f, 0f, -90f),
                    new Vector3(-1.4f, 1.2f, 0f), new Vector3(-1.2f, 1.2f, 0f), true);
            }
            else
            {
                arrowP2_2.DOKill();
                arrowP2_2.gameObject.SetActive(false);
            }
            if (grassBc2d3.gameObject.activeSelf)
            {
                SetArrowMoveByTrans(arrowP2_3, new Vector3(0f, 0f, 90f),
                    new Vector3(1.6f, -0.9f, 0f), new Vector3(1.4f, -0.9f, 0f), true);
            }
            else
            {
                arrowP2_3.DOKill();
                arrowP2_3.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Same grass check as ArrowAbout2, but with the towel's arrow positions.
    /// </summary>
    void ArrowAbout3()
    {
        if (grassBc2d1.gameObject.activeSelf)
        {
            SetArrowMoveByTrans(arrowP2_1, new Vector3(0f, 0f, -90f),
                new Vector3(-1.4f, 0f, 0f), new Vector3(-1.2f, 0f, 0f), true);
        }
        else
        {
            arrowP2_1.DOKill();
            arrowP2_1.gameObject.SetActive(false);
        }
        if (grassBc2d2.gameObject.activeSelf)
        {
            SetArrowMoveByTrans(arrowP2_2, new Vector3(0f, 0f, -90f),
                new Vector3(-1.4f, -1.3f, 0f), new Vector3(-1.2f, -1.3f, 0f), true);
        }
        else
        {
            arrowP2_2.DOKill();
            arrowP2_2.gameObject.SetActive(false);
        }
        if (grassBc2d3.gameObject.activeSelf)
        {
            SetArrowMoveByTrans(arrowP2_3, new Vector3(0f, 0f, 90f),
                new Vector3(1.9f, 1f, 0f), new Vector3(1.6f, 1f, 0f), true);
        }
        else
        {
            arrowP2_3.DOKill();
            arrowP2_3.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the three pairing arrows; the main arrow is handled separately through SetArrowMove or
    /// direct hiding.
    /// </summary>
    void HideArrowAbout()
    {
        arrowP2_1.DOKill();
        arrowP2_1.gameObject.SetActive(false);
        arrowP2_2.DOKill();
        arrowP2_2.gameObject.SetActive(false);
        arrowP2_3.DOKill();
        arrowP2_3.gameObject.SetActive(false);
    }
    public void UnlockContents()
    {

    }
    public void UnlockLevels()
    {
        // Passing true includes inactive icons, so tools not yet shown are unlocked as well.
        foreach (var v in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            v.Unlock();
        }
    }
    public void OnUnlockSpiritbulbClick(GameObject obj)
    {
        obj.GetComponent<SpriteDrag>().enabled = true;
    }
    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable, so disabling and
    /// re-enabling the view does not stack duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.AddListener<Transform>("EVENT_UIEVENT_PAINTER_PROGRESS", DoArrowByTowel);
        Messenger.AddListener("CAMERA_START", ChangeFingerDown);
        Messenger.AddListener("CAMERA_END", ChangeFingerUp);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
        Messenger.RemoveListener<Transform>("EVENT_UIEVENT_PAINTER_PROGRESS", DoArrowByTowel);
        Messenger.RemoveListener("CAMERA_START", ChangeFingerDown);
        Messenger.RemoveListener("CAMERA_END", ChangeFingerUp);
    }
    /// <summary>
    /// CAMERA_END puts the finger sprite on the Bear sorting layer, and CAMERA_START moves it back
    /// to Default.
    /// </summary>
    void ChangeFingerUp()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
    }
    void ChangeFingerDown()
    {
        finger.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
}
