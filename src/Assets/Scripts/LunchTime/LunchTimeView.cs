/*
 * Runs a lunch-making scene: six tray tools are dragged onto drop zones, the cake, burger and
 * juicer opening popup sub-games and the fruit, plate and tablecloth opening a style chooser. Drag
 * handlers hand ToolDoLister a trigger flag and a selected transform by ref; OnUp then runs every
 * Deal* method, each acting only on its own set flag. m_type records the open flow and steers
 * OnCompeleteSelectClick, the close button, the juicer taps and Update. Each finished tool shows
 * its RightSpr tick, OverDoLunch offers the finish button once all six are ticked, and an eating
 * phase then destroys dishes dragged onto two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LunchTimeView : CommonViewManager
{
    public SpriteRenderer bgSpr;

    /// <summary>
    /// Scene renderers for the desk and the chosen decor; tableSpr, plateSPr, fruitSpr and cakeSpr
    /// receive new sprites through FlyIcon whenever a style is picked, and are activated when their
    /// tool is placed.
    /// </summary>
    public SpriteRenderer deskSpr;
    public SpriteRenderer tableSpr;
    public SpriteRenderer plateSPr;
    public SpriteRenderer fruitSpr;
    public SpriteRenderer cakeSpr;

    /// <summary>
    /// Finished-dish objects switched on only when a sub-game ends: cakeObj in OverCakeGame,
    /// burgerObj in OverBurgerGame and juicerObj in JuicerComplete.
    /// </summary>
    public GameObject cakeObj;
    public GameObject burgerObj;
    public GameObject juicerObj;

    /// <summary>
    /// The six tray tools. Each tool's drag setup passes this list to LocalByDifOne with its own
    /// transform, and the whole list goes to LockTools when a popup opens and to UnLockTools when
    /// it closes or a step completes.
    /// </summary>
    public List<Transform> lunchTransList;

    /// <summary>
    /// Tray tool transforms. On a successful drop each is reparented to saveTrans, so its landing
    /// point is a local offset from there, and on completion or reset it goes back under its own
    /// tray child (CakeTool, BurgerTool, FruitTool, JuicerTool, PlateTool or TabelTool) at local
    /// origin.
    /// </summary>
    public Transform cakeTrans;
    public Transform burgerTrans;
    public Transform fruitTrans;
    public Transform juicerTrans;
    public Transform plateTrans;
    public Transform tableTrans;

    /// <summary>
    /// Drop flags for the six tray tools. Each is passed by ref to ToolDoLister together with a
    /// collider name, and the matching Deal*Collider method runs its placement only while the flag
    /// is true, setting it back to false at once so one release is handled once.
    /// </summary>
    private bool m_cakeTrigger;
    private bool m_burgerTrigger;
    private bool m_fruitTrigger;
    private bool m_juicerTrigger;
    private bool m_plateTrigger;
    private bool m_tableTrigger;

    /// <summary>
    /// Same pattern for the pieces inside the cake, burger and juicer sub-games; each flag is
    /// paired with an m_select*PartTrans field naming the piece being placed.
    /// </summary>
    private bool m_cakePartTrigger;
    private bool m_burgerPartTrigger;
    private bool m_juicerPartTrigger;

    /// <summary>
    /// m_boxTrigger belongs to dragging the machine6SPr piece (furitBc2d) back onto the machine
    /// target, m_huTrigger to dragging huTrans onto the cup target.
    /// </summary>
    private bool m_boxTrigger;
    private bool m_huTrigger;

    /// <summary>
    /// Drop targets for the tray tools; Bc2dEnable switches all six at once, so they are on only
    /// from a tool's first drag callback until its second one.
    /// </summary>
    public BoxCollider2D cakeBc2d;
    public BoxCollider2D burgerBc2d;
    public BoxCollider2D fruitBc2d;
    public BoxCollider2D juicerBc2d;
    public BoxCollider2D plateBc2d;
    public BoxCollider2D tableBc2d;

    /// <summary>
    /// Drop targets inside the sub-games. juicerPartBc2d and huBc2d are re-pointed at the live
    /// juicer clone by ResetJuicerGame, so their serialized references matter only until the first
    /// juicer round.
    /// </summary>
    public BoxCollider2D cakePartBc2d;
    public BoxCollider2D burgerPartBc2d;
    public BoxCollider2D juicerPartBc2d;

    public BoxCollider2D huBc2d;

    /// <summary>
    /// toolsTrans is the tray that flies in and out; saveTrans is the parent placed tools move
    /// under while they animate to their table spot.
    /// </summary>
    public Transform toolsTrans;
    public Transform saveTrans;
    /// <summary>
    /// Which flow was opened last (cake, hamburger, juicer, fruit, plate or table). It is set when
    /// a tool lands or a sub-game hands off to its chooser and is not cleared when a flow ends, so
    /// the close button also checks which popup is active.
    /// </summary>
    private LunchType m_type;

    /// <summary>
    /// Preview copies of the desk, tablecloth and plate shown inside the popups; FlyIcon repaints
    /// the last two from m_tableUrl and m_splateUrl when the cake or burger popup opens.
    /// </summary>
    public SpriteRenderer sTableSpr;
    public SpriteRenderer sPlateSpr;
    public SpriteRenderer sDeskSpr;

    /// <summary>
    /// Cake sub-game pieces. The list drives locking, finger hints and drop listeners; the six
    /// named fields are used by the stage checks, which read each piece's localScale.x.
    /// </summary>
    public List<Transform> cakeGameTransList;

    public Transform cake1Trans;
    public Transform cake2Trans;
    public Transform cake3Trans;
    public Transform cake4Trans;
    public Transform cake5Trans;
    public Transform cake6Trans;

    /// <summary>
    /// Popup roots. juicerGameObj acts as a template: ResetJuicerGame clones it for every round and
    /// hides the template itself.
    /// </summary>
    public GameObject cakeGameObj;
    public GameObject juicerGameObj;
    public GameObject hamburgerGameObj;

    /// <summary>
    /// sgGameTrans is the popup container, scaled from zero to one on open and back to zero on
    /// close; maskObj is shown behind it while a popup is open.
    /// </summary>
    public Transform sgGameTrans;
    public GameObject maskObj;

    /// <summary>
    /// The piece being placed in each sub-game, written by ToolDoLister through ref; the cake and
    /// burger fields are set back to null after placement or reset.
    /// </summary>
    private Transform m_selectCakePartTrans;
    private Transform m_selectburgerPartTrans;
    private Transform m_selectjuicerPartTrans;

    public ParticleSystem cakeGamePs;
    public ParticleSystem burgerGamePs;
    /// <summary>
    /// Busy guard: true while the close button's animation or a sub-game's closing sequence runs,
    /// making further close-button presses return at once.
    /// </summary>
    private bool m_clickDown;

    /// <summary>
    /// Burger sub-game pieces; ResetBurgerGame starts each at scale 0.43 and DealBPCEnd grows a
    /// placed piece to 1.3, which is how the stage checks tell placed from waiting pieces.
    /// </summary>
    public List<Transform> burgerTransList;
    public Transform burger1Trans;
    public Transform burger2Trans;
    public Transform burger3Trans;
    public Transform burger4Trans;
    public Transform burger5Trans;
    public Transform burger6Trans;

    /// <summary>
    /// Juicer fruits. ResetJuicerGame rebuilds this list and the six juicerNTrans fields from the
    /// fresh clone each round, so the inspector values are replaced once a juicer round starts.
    /// </summary>
    public List<Transform> juicerTransList;
    public Transform juicer1Trans;
    public Transform juicer2Trans;
    public Transform juicer3Trans;
    public Transform juicer4Trans;
    public Transform juicer5Trans;
    public Transform juicer6Trans;

    /// <summary>
    /// Asset paths of the current tablecloth and plate, kept so the popup previews can show the
    /// same choice.
    /// </summary>
    private string m_tableUrl;
    private string m_splateUrl;

    /// <summary>
    /// Re-pointed to children of the juicer clone in ResetJuicerGame; machineTrans, fruitsTrans and
    /// cupTrans fly in and out, and smallGameSaveTrans holds the fruit once it is dropped into the
    /// machine.
    /// </summary>
    public Transform machineTrans;
    public Transform fruitsTrans;
    public Transform cupTrans;
    public Transform smallGameSaveTrans;

    /// <summary>
    /// turnOffTrans is the switch whose name cycles trunOnOff, haveOn, haveOff in OnDown; gzTrans
    /// is a child of huTrans carrying the mask for its fill level; furitBc2d is the collider of
    /// machine6SPr.
    /// </summary>
    public Transform turnOffTrans;
    public Transform gzTrans;
    public Transform huTrans;
    public BoxCollider2D furitBc2d;

    /// <summary>
    /// Fill visuals: Update moves jtop and changes the mask heights under jbottom and jcup to
    /// animate blending, pouring and the cup filling.
    /// </summary>
    public Transform jtop;
    public Transform jbottom;
    public Transform jcup;

    /// <summary>
    /// Juicer phase flags read by Update and set one after another: m_BeginJuicer while blending,
    /// m_OverJuicer while pouring into huTrans, m_OverCup while pouring into the cup. All three
    /// share m_timeCur.
    /// </summary>
    private bool m_BeginJuicer;
    private bool m_OverJuicer;
    private bool m_OverCup;

    /// <summary>
    /// Each phase lasts m_timeTotal seconds; m_timeCur counts up, is clamped to m_timeTotal and is
    /// reset to 0 when the phase ends, so the next phase starts from zero.
    /// </summary>
    private float m_timeTotal = 3f;
    private float m_timeCur;
    /// <summary>
    /// Handle of the looping sound for the running phase; empty means none is playing, which is how
    /// Update starts the loop once per phase and never stacks two.
    /// </summary>
    private string m_audioID = string.Empty;

    public ParticleSystem hPs;
    public ParticleSystem cupPs;

    public ParticleSystem cupOverPs;

    /// <summary>
    /// Material put on gzSpr once the pour into huTrans ends.
    /// </summary>
    public Material mat;
    public Material matOld;

    /// <summary>
    /// j1 is the sprite shown on gzSpr when huTrans tips over the cup.
    /// </summary>
    public Sprite j1;
    public Sprite j2;

    /// <summary>
    /// The live copy of juicerGameObj; destroyed and replaced on every new round, and destroyed
    /// when the round is closed or finished.
    /// </summary>
    private Transform juicerGameCloneTrans;

    public Transform caracterTrans;
    /// <summary>
    /// True once BeginEatLunch has started the end of the scene; read and written through IsAllOver
    /// and SetOverValue.
    /// </summary>
    private bool m_isAllOver;

    /// <summary>
    /// Dishes for the eating phase. EatFinger pairs entries 0 and 2 with alexCollider and 1 and 3
    /// with amadaCollider, and OverAllGame treats the phase as done when every entry has been
    /// destroyed.
    /// </summary>
    public Transform eatBurger;
    public Transform eatDrink;
    public Transform eatCake;
    public Transform eatFruit;

    public List<Transform> eatTransList;
    public BoxCollider2D alexCollider;
    public BoxCollider2D amadaCollider;
    public Animator alexAnimator;
    public Animator amadaAnimator;

    /// <summary>
    /// Eating drop flags and the dish dropped on each character, written by ToolDoLister through
    /// ref in EatColliderLister.
    /// </summary>
    private bool m_alexTrigger;
    private bool m_amadaTrigger;

    private Transform m_selectAlexEatTrans;
    private Transform m_selectAmadaEatTrans;

    /// <summary>
    /// Arrows over the two characters, shown while a dish is dragged.
    /// </summary>
    public Transform alexArrow;
    public Transform amadaArrow;
    /// <summary>
    /// Holds fruitSpr's sprite while it is dragged, so the swap made at drag start can be undone.
    /// </summary>
    private Sprite m_eatFruitSpr;

    /// <summary>
    /// Renderers tinted with the juice colour by SetColor; rebuilt from the clone each round plus
    /// the fixed drinkSr.
    /// </summary>
    public List<SpriteRenderer> srByColorList;

    public SpriteRenderer drinkSr;
    /// <summary>
    /// Juice colour chosen from the dropped fruit's name; white until the first fruit is dropped.
    /// </summary>
    private Color m_color = new Color(1, 1, 1);
    /// <summary>
    /// Pick counters per chooser: each counts up to 3, plays one random clip from lunch1 to lunch6
    /// and starts over at 0, so every third pick gets a clip.
    /// </summary>
    private int m_fruitPlayAni = 0;
    private int m_tablePlayAni = 0;
    private int m_platePlayAni = 0;
    private int m_cakePlayAni = 0;

    /// <summary>
    /// Counts down on each tablecloth pick; the voice line plays only at 3. Trace from 3: pick 1
    /// plays and leaves 2, picks 2 to 4 leave 1, 0 and then -1, which wraps to 3, so picks 1, 5, 9
    /// and so on play.
    /// </summary>
    private int m_playAudio = 3;

    /// <summary>
    /// Loads the backdrop, both desks and the first tablecloth and plate from StreamingAssets, then
    /// records those two paths so the popup previews start with the same defaults.
    /// </summary>
    public override void PreLoad()
    {
        bgSpr.sprite = ResManager.Instance.GetAsset("Lv4/Bg/bg.png", ResManager.AssetPath.StreamingAssets).sprite;

        deskSpr.sprite = ResManager.Instance.GetAsset("Lv4/Bg/desk.png", ResManager.AssetPath.StreamingAssets).sprite;
        sDeskSpr.sprite = ResManager.Instance.GetAsset("Lv4/Bg/desk.png", ResManager.AssetPath.StreamingAssets).sprite;
        tableSpr.sprite = ResManager.Instance.GetAsset("Lv4/TableCloth/tablecloth_01.png", ResManager.AssetPath.StreamingAssets).sprite;
        plateSPr.sprite = ResManager.Instance.GetAsset("Lv4/Plate/plate_01.png", ResManager.AssetPath.StreamingAssets).sprite;

        m_tableUrl = "Lv4/TableCloth/tablecloth_01.png";
        FlyIcon(m_tableUrl, sTableSpr.transform);

        m_splateUrl = "Lv4/Plate/plate_01.png";
        FlyIcon(m_splateUrl, sPlateSpr.transform);
    }

    /// <summary>
    /// Only shows the begin screen; the tools and listeners are set up separately by RealStartGame.
    /// </summary>
    public override void StartUp()
    {
        LunchTimeController.Instance.ui.ShowBegin();
    }

    /// <summary>
    /// Flies in the character, then the tray, and registers every drag and drop listener only in
    /// the tray's completion callback, so nothing can be dragged before both are in place. The cake
    /// and burger sub-game listeners are added here once; the juicer's are added per round in
    /// ResetJuicerGame because its pieces are recreated each time.
    /// </summary>
    public void RealStartGame()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        ToolFly(caracterTrans, Vector3.zero, () =>
        {
            AudioManager.Instance.PlaySoundEffect("Tools/fly");
            ToolFly(toolsTrans, new Vector3(0.68f, -5f, 0), () =>
            {
                ToolsDragLister();
                ToolsColliderLister();
                Bc2dEnable(false);
                UnLockTools(lunchTransList);
                // Runs after UnLockTools so that disabling SpriteDrag on tools whose icon
                // UnlockManager reports as locked is the last write; the same pattern follows each
                // UnLockTools on the tray below.
                foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
                {
                    if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                    {
                        item.GetComponent<SpriteDrag>().enabled = false;
                    }
                }
                CakeToolsDragLister();
                CakeToolsColliderLister();
                CreateBurgerPartDragLister();
                BurgerToolsColliderLister();
            });
        });
    }

    void ToolsDragLister()
    {
        CreateCakeDragLister();
        CreateBurgerDragLister();
        CreateFruitDragLister();
        CreateJuicerDragLister();
        CreatePlateDragLister();
        CreateTableDragLister();
    }

    /// <summary>
    /// All six handlers share one captured local as ToolDoLister's ref target; the Deal*Collider
    /// methods check the tool fields themselves, so that local is only a place for ToolDoLister to
    /// write.
    /// </summary>
    void ToolsColliderLister()
    {
        Transform selected = null;
        ToolAddLister(cakeTrans, (t) =>
            {
                ToolDoLister(t, cakeBc2d.transform, "cakeCollider", ref m_cakeTrigger, ref selected);
            });

        ToolAddLister(burgerTrans, (t) =>
        {
            ToolDoLister(t, burgerBc2d.transform, "burgerCollider", ref m_burgerTrigger, ref selected);
        });

        ToolAddLister(fruitTrans, (t) =>
        {
            ToolDoLister(t, fruitBc2d.transform, "fruitCollider", ref m_fruitTrigger, ref selected);
        });

        ToolAddLister(juicerTrans, (t) =>
        {
            ToolDoLister(t, juicerBc2d.transform, "juicerCollider", ref m_juicerTrigger, ref selected);
        });

        ToolAddLister(plateTrans, (t) =>
        {
            ToolDoLister(t, plateBc2d.transform, "plateCollider", ref m_plateTrigger, ref selected);
        });

        ToolAddLister(tableTrans, (t) =>
        {
            ToolDoLister(t, tableBc2d.transform, "tableCollider", ref m_tableTrigger, ref selected);
        });
    }

    void Bc2dEnable(bool isShow)
    {
        cakeBc2d.enabled = isShow;
        burgerBc2d.enabled = isShow;
        fruitBc2d.enabled = isShow;
        juicerBc2d.enabled = isShow;
        plateBc2d.enabled = isShow;
        tableBc2d.enabled = isShow;
    }

    /// <summary>
    /// The first callback turns the drop targets on, shows the guide arrow and lifts cake1 from
    /// sorting order 33 to 36 so the dragged tool draws over the rest of the tray; the second puts
    /// the order back, turns the targets off and restores the tray locks. The arrow's two points
    /// differ only in y, here -0.3 and -0.8.
    /// </summary>
    void CreateCakeDragLister()
    {
        LocalByDifOne(lunchTransList, cakeTrans, () =>
        {
            Bc2dEnable(true);
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(2f, -0.3f, 0), new Vector3(2f, -0.8f, 0), true);
            cakeTrans.Find("cake1").GetComponent<SpriteRenderer>().sortingOrder = 36;
        }, () =>
        {
            cakeTrans.Find("cake1").GetComponent<SpriteRenderer>().sortingOrder = 33;
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
            foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                {
                    item.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        });
    }

    /// <summary>
    /// Same as the cake, with arrow points over the burger spot and no sorting change.
    /// </summary>
    void CreateBurgerDragLister()
    {
        LocalByDifOne(lunchTransList, burgerTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(0.65f, -1f, 0), new Vector3(0.65f, -1.3f, 0), true);
            Bc2dEnable(true);
        }, () =>
        {
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
            foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                {
                    item.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        });
    }

    /// <summary>
    /// Same shape as the cake with its own arrow points; the second callback only turns the targets
    /// off and calls UnLockTools.
    /// </summary>
    void CreateFruitDragLister()
    {
        LocalByDifOne(lunchTransList, fruitTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(-0.95f, -0.6f, 0), new Vector3(-0.95f, -0.8f, 0), true);
            Bc2dEnable(true);
        }, () =>
        {
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
        });
    }

    /// <summary>
    /// Lifts both juicer renderers to 36 while dragged and drops both back to 33; JuicerNotComplete
    /// and JuicerComplete later set juicer2 to 34.
    /// </summary>
    void CreateJuicerDragLister()
    {
        LocalByDifOne(lunchTransList, juicerTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(-1.2f, -0.5f, 0), new Vector3(-1.2f, -0.8f, 0), true);
            Bc2dEnable(true);
            juicerTrans.Find("juicer1").GetComponent<SpriteRenderer>().sortingOrder = 36;
            juicerTrans.Find("juicer2").GetComponent<SpriteRenderer>().sortingOrder = 36;
        }, () =>
        {
            juicerTrans.Find("juicer1").GetComponent<SpriteRenderer>().sortingOrder = 33;
            juicerTrans.Find("juicer2").GetComponent<SpriteRenderer>().sortingOrder = 33;
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
            foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                {
                    item.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        });
    }

    void CreatePlateDragLister()
    {
        LocalByDifOne(lunchTransList, plateTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(0.7f, -1f, 0), new Vector3(0.7f, -1.3f, 0), true);
            Bc2dEnable(true);
            plateTrans.Find("plate1").GetComponent<SpriteRenderer>().sortingOrder = 36;
        }, () =>
        {
            plateTrans.Find("plate1").GetComponent<SpriteRenderer>().sortingOrder = 33;
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
            foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                {
                    item.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        });
    }

    void CreateTableDragLister()
    {
        LocalByDifOne(lunchTransList, tableTrans, () =>
        {
            SetArrowMove(new Vector3(0, 0, -180), new Vector3(0.7f, 0, 0), new Vector3(0.7f, -0.3f, 0), true);
            Bc2dEnable(true);
        }, () =>
        {
            Bc2dEnable(false);
            UnLockTools(lunchTransList);
            foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
            {
                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                {
                    item.GetComponent<SpriteDrag>().enabled = false;
                }
            }
        });
    }

    /// <summary>
    /// Runs every Deal* check in a fixed order; each returns at once unless its flag is set, so a
    /// release normally triggers only the placement its drag armed. Both eating checks can act in
    /// the same call if both flags are set.
    /// </summary>
    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        DealCakeCollider();
        DealBurgerCollider();
        DealFruitCollider();
        DealJuicerCollider();
        DealPlateCollider();
        DealTableCollider();
        DealCakePartCollider();
        DealBurgerPartCollider();
        DealJuicerPartCollider();
        DealBoxCollider();
        DealHuCollider();
        DealAlexEat();
        DealAmadaEat();
    }

    /// <summary>
    /// Handles taps matched by the pressed object's name: locked fruit icons, the popup close
    /// button and the juicer machine steps. Several juicer branches rename the object they handle,
    /// which stops the same branch from matching it on a later tap.
    /// </summary>
    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // For the named fruits: without a UIToolIconButton the object under the pointer just gets
        // its drag enabled; with one, the tap is forwarded to the button.
        if (evt.pressObject.name.Equals("FruitSpr") || evt.pressObject.name.Equals("RenegadeUse") || evt.pressObject.name.Equals("bananaUse") || evt.pressObject.name.Equals("carrotUse"))
        {
            UIToolIconButton go = evt.pressObject.GetComponent<UIToolIconButton>();
            if (go == null)
            {
                evt.pointerOnObject.GetComponent<SpriteDrag>().enabled = true;
            }
            else
            {
                go.OnPointerClickByOther();
            }
        }

        #region CloseBtn
        // Close button. m_clickDown makes repeat presses return while the close runs. The button
        // squashes to 1.07 by 0.93, then 0.93 by 1.07, then back to 1, over 0.55 seconds in all,
        // before the popup is closed.
        if (evt.pressObject != null && evt.pressObject.name.Equals("CloseBtn"))
        {
            if (m_clickDown)
            {
                return;
            }
            finger.DOKill();
            finger.gameObject.SetActive(false);
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            Sequence seq = DOTween.Sequence();
            float old = 1f;
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_clickDown = true;
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(old + 0.07f, old - 0.07f, 1), 0.2f));
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(old - 0.07f, old + 0.07f, 1), 0.2f));
            seq.Append(evt.pressObject.transform.DOScale(new Vector3(old, old, 1), 0.15f));
            seq.Play().OnComplete(() =>
            {
                // StopAllCoroutines cancels coroutines running on this component, then the popup
                // shrinks over 0.5 seconds before any reset happens.
                StopAllCoroutines();
                finger.DOKill();
                finger.gameObject.SetActive(false);
                sgGameTrans.DOKill();
                sgGameTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    // Only the popup that is both active and matches m_type is reset, since m_type
                    // keeps its last value after a flow ends; the juicer is checked through its
                    // clone, which may already be destroyed.
                    if (sgGameTrans.Find("CakeGame").gameObject.activeSelf && m_type == LunchType.cake)
                    {
                        sgGameTrans.Find("CakeGame").gameObject.SetActive(false);
                        ResetCakeGame();
                    }
                    if (sgGameTrans.Find("BurgerGame").gameObject.activeSelf && m_type == LunchType.hamburger)
                    {
                        sgGameTrans.Find("BurgerGame").gameObject.SetActive(false);
                        ResetBurgerGame();
                    }
                    if (juicerGameCloneTrans != null && juicerGameCloneTrans.gameObject.activeSelf && m_type == LunchType.juicer)
                    {
                        juicerGameCloneTrans.gameObject.SetActive(false);
                        JuicerNotComplete();
                    }
                    // Gives input back to the scene and the tray, and clears the guard so the
                    // button works again.
                    maskObj.SetActive(false);
                    GameManager.Instance.canClick = true;
                    m_clickDown = false;
                    UnLockTools(lunchTransList);
                    foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
                    {
                        if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                        {
                            item.GetComponent<SpriteDrag>().enabled = false;
                        }
                    }
                });
            });
        }
        #endregion

        #region JuicerGame
        // First juicer step: tapping machine6SPr renames it machineDrag, so this branch cannot
        // match it again, and moves it up to (-0.7, 3) and then aside to (1.3, 1.8), one second
        // each. After that the fruit tray flies in, locked fruits lose their drag, the finger
        // points from the fruits to the machine and the machine's drop target is turned on.
        if (evt.pressObject != null && evt.pressObject.name.Equals("machine6SPr") && m_type == LunchType.juicer)
        {
            finger.DOKill();
            finger.gameObject.SetActive(false);
            
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            var po = evt.pressObject.transform;
            po.name = "machineDrag";
            po.DOKill();
            po.DOLocalMove(new Vector3(-0.7f, 3f, 0), 1f).OnComplete(() =>
            {
                po.DOLocalMove(new Vector3(1.3f, 1.8f, 0f), 1).OnComplete(()=>{
                    AudioManager.Instance.PlaySoundEffect("Tools/fly");
                    ToolFly(fruitsTrans, Vector3.zero, () =>
                    {
                        UnLockTools(juicerTransList);
                        for (int i = 0; i < juicerTransList.Count; i++)
                        {
                            UIToolIconButton sdr = juicerTransList[i].GetComponent<UIToolIconButton>();
                            if (sdr != null)
                            {
                                if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(sdr))
                                {
                                    sdr.GetComponent<SpriteDrag>().enabled = false;
                                }
                            }
                        }
                        JuicerFinger();
                        juicerPartBc2d.enabled = true;
                    });
                });
            });
        }

        // Third step: the switch, renamed haveOn when it was turned on, is renamed haveOff and its
        // collider turned off, so it cannot be pressed again. Once it rotates back to 0 the pour
        // phase starts in Update.
        if (evt.pressObject != null && evt.pressObject.name.Equals("haveOn") && m_type == LunchType.juicer)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            var po = evt.pressObject.transform;
            po.name = "haveOff";
            var bc2d = po.GetComponent<BoxCollider2D>();
            if (null != bc2d)
            {
                bc2d.enabled = false;
            }
            po.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
            {
                m_OverJuicer = true;
                hPs.Play();
            });
        }

        // Second step: turning the switch on. This branch comes after the haveOn branch, so
        // renaming the switch to haveOn here does not let the same tap run both. Its collider
        // stays off until Update finishes blending.
        if (evt.pressObject != null && evt.pressObject.name.Equals("trunOnOff") && m_type == LunchType.juicer)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            var po = evt.pressObject.transform;
            var bc2d = po.GetComponent<BoxCollider2D>();
            if (null != bc2d)
            {
                bc2d.enabled = false;
            }
            po.name = "haveOn";
            // After a 0.5 second turn to -75 degrees the blender visuals appear and Update starts
            // blending; the dropped fruit then sways on local x from where DealJuicerPartCollider
            // left it at -0.7 to -0.9, each leg 0.25 seconds, until Update hides it.
            po.DOLocalRotate(new Vector3(0, 0, -75), 0.5f).OnComplete(() =>
            {
                jtop.gameObject.SetActive(true);
                jbottom.gameObject.SetActive(true);
                m_BeginJuicer = true;
                if (m_selectjuicerPartTrans != null)
                {
                    m_selectjuicerPartTrans.DOKill();
                    m_selectjuicerPartTrans.DOLocalMove(new Vector3(-0.9f, 1.37f, 0), 0.25f).SetLoops(-1, LoopType.Yoyo);
                }
            });
        }
        #endregion
    }

    /// <summary>
    /// Animates the three juicer phases. Each phase starts its looping sound once, grows m_timeCur
    /// by the frame time up to m_timeTotal, maps it linearly onto mask heights or positions, and at
    /// the end stops the sound, resets the timer and arms the next step.
    /// </summary>
    void Update()
    {
        if (m_type == LunchType.juicer && m_BeginJuicer)
        {
            if (string.IsNullOrEmpty(m_audioID))
            {
                m_audioID = AudioManager.Instance.PlayMusic("Tools/Mixer", 1, true);
            }
            var mask = jbottom.GetComponent<SpriteMask>();
            m_timeCur += Time.deltaTime;
            if (m_timeCur > m_timeTotal)
            {
                m_timeCur = m_timeTotal;
            }
            // Blending over 3 seconds: the bottom mask grows from 0.4 to 0.55 and jtop rises from
            // -0.12 to 0. At 1.5 seconds the mask is 0.475 and jtop is at -0.06.
            mask.maskSize.y = ((0.15f / m_timeTotal) * m_timeCur) + 0.4f;
            var y = ((0.12f / m_timeTotal) * m_timeCur) - 0.12f;
            jtop.localPosition = new Vector3(0, y, 0);
            // End of blending: the fruit is hidden, and the switch collider is turned back on with
            // the finger pointing at it, ready for the haveOn tap.
            if (m_timeCur >= m_timeTotal)
            {
                m_BeginJuicer = false;
                if (!string.IsNullOrEmpty(m_audioID))
                {
                    AudioManager.Instance.StopMusicByGUID(m_audioID);
                    m_audioID = string.Empty;
                }
                if (m_selectjuicerPartTrans != null)
                {
                    m_selectjuicerPartTrans.DOKill();
                    m_selectjuicerPartTrans.gameObject.SetActive(false);
                }
                var bc2d = turnOffTrans.GetComponent<BoxCollider2D>();
                if (null != bc2d)
                {
                    bc2d.enabled = true;
                }
                m_timeCur = 0;
                FingerScaleByOne(turnOffTrans.position);
            }
        }

        if (m_type == LunchType.juicer && m_OverJuicer)
        {
            if (string.IsNullOrEmpty(m_audioID))
            {
                m_audioID = AudioManager.Instance.PlayMusic("Tools/drink_use", 1, true);
            }
            var mask = jbottom.GetComponent<SpriteMask>();
            m_timeCur += Time.deltaTime;
            if (m_timeCur > m_timeTotal)
            {
                m_timeCur = m_timeTotal;
            }
            // Pouring into huTrans: the machine levels run backwards from where blending ended
            // (mask 0.55 to 0.4, jtop 0 to -0.12) while the mask under gzTrans rises from -3.3 to
            // -1.3; at 1.5 seconds it is -2.3.
            mask.maskSize.y = 0.55f - ((0.15f / m_timeTotal) * m_timeCur);
            var y = 0 - ((0.12f / m_timeTotal) * m_timeCur);
            jtop.localPosition = new Vector3(0, y, 0);
            var huMask = gzTrans.GetComponent<SpriteMask>();
            huMask.maskSize.y = -3.3f + ((2f / m_timeTotal) * m_timeCur);
            if (m_timeCur >= m_timeTotal)
            {
                m_OverJuicer = false;
                if (!string.IsNullOrEmpty(m_audioID))
                {
                    AudioManager.Instance.StopMusicByGUID(m_audioID);
                    m_audioID = string.Empty;
                }
                jtop.gameObject.SetActive(false);
                jbottom.gameObject.SetActive(false);
                hPs.Stop();
                
                // The cup flies in and only then huTrans becomes draggable with the finger hint;
                // the material swap and timer reset below happen straight away, before the flight
                // ends.
                AudioManager.Instance.PlaySoundEffect("Tools/fly");
                ToolFly(cupTrans, Vector3.zero, () =>
                {
                    huTrans.GetComponent<BoxCollider2D>().enabled = true;
                    huTrans.GetComponent<SpriteDrag>().enabled = true;
                    FingerPToPByOne(huTrans.position, huBc2d.transform.position);
                });
                gzTrans.Find("gzSpr").GetComponent<SpriteRenderer>().material = mat;
                m_timeCur = 0;
            }
        }

        if (m_type == LunchType.juicer && m_OverCup)
        {
            if (string.IsNullOrEmpty(m_audioID))
            {
                m_audioID = AudioManager.Instance.PlayMusic("Tools/drink_use", 1, true);
            }
            var mask = jcup.GetComponent<SpriteMask>();
            m_timeCur += Time.deltaTime;
            if (m_timeCur > m_timeTotal)
            {
                m_timeCur = m_timeTotal;
            }
            // Filling the cup: its mask rises from 0.13 to 0.73 over the phase, 0.43 at halfway.
            mask.maskSize.y = 0.13f + ((0.6f / m_timeTotal) * m_timeCur);
            if (m_timeCur >= m_timeTotal)
            {
                m_OverCup = false;
                if (!string.IsNullOrEmpty(m_audioID))
                {
                    AudioManager.Instance.StopMusicByGUID(m_audioID);
                    m_audioID = string.Empty;
                }
                m_timeCur = 0;
                cupPs.Stop();
                // huTrans flies off to (6, 2.23) and only after that the cup effect plays and
                // JuicerComplete runs.
                ToolFly(huTrans, new Vector3(6f, 2.23f, 0), () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");
                    cupOverPs.Play();
                    JuicerComplete();
                });
            }
        }
    }

    /// <summary>
    /// Places the cake tool and opens the cake sub-game. Drag and collider are turned off first so
    /// the tool cannot be grabbed again during its 1-second move to (1.98, -1.33) under saveTrans.
    /// </summary>
    void DealCakeCollider()
    {
        if (null != cakeTrans && m_cakeTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/cake");
            alexAnimator.Play("alex_lv4_Letscookacupcake");
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            m_cakeTrigger = false;
            StopAllCoroutines();
            cakeTrans.GetComponent<SpriteDrag>().enabled = false;
            cakeTrans.GetComponent<BoxCollider2D>().enabled = false;
            cakeTrans.parent = saveTrans;
            cakeTrans.DOKill();
            cakeTrans.DOLocalMove(new Vector3(1.98f, -1.33f, 0), 1).OnComplete(() =>
            {
                // On landing: hide the tool, switch the tray targets off, open the popup behind
                // maskObj, stop scene clicks, lock the tray, record the cake flow and refresh the
                // preview tablecloth and plate; the pieces are unlocked and hinted only after the
                // popup has scaled fully in.
                cakeTrans.gameObject.SetActive(false);
                Bc2dEnable(false);
                cakeGameObj.SetActive(true);
                sgGameTrans.DOKill();
                
                maskObj.SetActive(true);
                GameManager.Instance.canClick = false;
                LockTools(lunchTransList);
                m_type = LunchType.cake;
                FlyIcon(m_tableUrl, sTableSpr.transform);
                FlyIcon(m_splateUrl, sPlateSpr.transform);
                sgGameTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    UnLockTools(cakeGameTransList);
                    CakeFinger();
                });

            });
        }
    }

    /// <summary>
    /// Same sequence as the cake for the burger, landing at (0.755, -2.16) and opening the burger
    /// sub-game.
    /// </summary>
    void DealBurgerCollider()
    {
        if (null != burgerTrans && m_burgerTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/burger");
            alexAnimator.Play("alex_lv4_Sandwichisclassic");
            m_burgerTrigger = false;
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            burgerTrans.GetComponent<SpriteDrag>().enabled = false;
            burgerTrans.GetComponent<BoxCollider2D>().enabled = false;
            burgerTrans.parent = saveTrans;
            burgerTrans.DOKill();
            burgerTrans.DOLocalMove(new Vector3(0.755f, -2.16f, 0), 1).OnComplete(() =>
            {
                burgerTrans.gameObject.SetActive(false);
                Bc2dEnable(false);
                hamburgerGameObj.SetActive(true);
                sgGameTrans.DOKill();
                
                maskObj.SetActive(true);
                GameManager.Instance.canClick = false;
                LockTools(lunchTransList);
                m_type = LunchType.hamburger;
                FlyIcon(m_tableUrl, sTableSpr.transform);
                FlyIcon(m_splateUrl, sPlateSpr.transform);
                sgGameTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    BurgerFinger();
                    UnLockTools(burgerTransList);
                });

            });
        }
    }

    /// <summary>
    /// The fruit has no sub-game: after its move it is hidden, fruitSpr is shown with the first
    /// style, the tray slides aside to (-1, -5) and the UI fruit chooser opens.
    /// </summary>
    void DealFruitCollider()
    {
        if (null != fruitTrans && m_fruitTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/fruit");
            amadaAnimator.Play("amand_lv4_Fruitsarehealthyforus");
            m_fruitTrigger = false;
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            RemoveSdAndBc2d(fruitTrans);
            fruitTrans.parent = saveTrans;
            fruitTrans.DOKill();
            fruitTrans.DOLocalMove(new Vector3(-0.87f, -1.49f, 0), 1).OnComplete(() =>
            {
                // A throwaway object named item_1 exists only so OnChangeFruitClick can parse
                // index 1 from its name, and is destroyed right after. This call also counts
                // toward m_fruitPlayAni.
                var temp = new GameObject();
                temp.name = "item_1";
                OnChangeFruitClick(temp);
                Destroy(temp);
                fruitTrans.gameObject.SetActive(false);
                fruitSpr.gameObject.SetActive(true);
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1, -5, 0), 0.75f);
                m_type = LunchType.fruit;
                LunchTimeController.Instance.ui.OnFruitSelect();
            });
        }
    }

    /// <summary>
    /// For the juicer no previews are refreshed, and the round itself is built by ResetJuicerGame
    /// only once the popup has scaled in.
    /// </summary>
    void DealJuicerCollider()
    {
        if (null != juicerTrans && m_juicerTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/juicer");
            alexAnimator.Play("alex_lv4_Makesomejuice");
            m_juicerTrigger = false;
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            juicerTrans.GetComponent<SpriteDrag>().enabled = false;
            juicerTrans.GetComponent<BoxCollider2D>().enabled = false;
            juicerTrans.parent = saveTrans;
            juicerTrans.DOKill();
            juicerTrans.DOLocalMove(new Vector3(-1.14f, -2.11f, 0), 1).OnComplete(() =>
            {
                juicerTrans.gameObject.SetActive(false);
                Bc2dEnable(false);
                juicerGameObj.SetActive(true);
                sgGameTrans.DOKill();
                maskObj.SetActive(true);
                GameManager.Instance.canClick = false;
                LockTools(lunchTransList);
                m_type = LunchType.juicer;
                sgGameTrans.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    ResetJuicerGame();
                });
            });
        }
    }

    /// <summary>
    /// Same as the fruit for the plate: lands at (0.71, -2.48), applies plate 01 through a
    /// throwaway item_1 and opens the plate chooser.
    /// </summary>
    void DealPlateCollider()
    {
        if (null != plateTrans && m_plateTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/plate");
            amadaAnimator.Play("amand_lv4_Addsomedecorations");
            m_plateTrigger = false;
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            RemoveSdAndBc2d(plateTrans);
            plateTrans.parent = saveTrans;
            plateTrans.DOKill();
            plateTrans.DOLocalMove(new Vector3(0.71f, -2.48f, 0), 1).OnComplete(() =>
            {
                var temp = new GameObject();
                temp.name = "item_1";
                OnChangePlateClick(temp);
                Destroy(temp);
                plateTrans.gameObject.SetActive(false);
                plateSPr.gameObject.SetActive(true);
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1, -5, 0), 0.75f);
                m_type = LunchType.plate;
                LunchTimeController.Instance.ui.OnPlateSelect();
            });
        }
    }

    /// <summary>
    /// Same as the plate for the tablecloth, without a voice line; applying item_1 here also counts
    /// toward m_playAudio and m_tablePlayAni, so this automatic first pick plays the d voice line.
    /// </summary>
    void DealTableCollider()
    {
        if (null != tableTrans && m_tableTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            m_tableTrigger = false;
            arrow.DOKill();
            arrow.gameObject.SetActive(false);
            StopAllCoroutines();
            RemoveSdAndBc2d(tableTrans);
            tableTrans.parent = saveTrans;
            tableTrans.DOKill();
            tableTrans.DOLocalMove(new Vector3(0.43f, -3.2f, 0), 1).OnComplete(() =>
            {
                var temp = new GameObject();
                temp.name = "item_1";
                OnChangeTableClick(temp);
                Destroy(temp);
                tableTrans.gameObject.SetActive(false);
                tableSpr.gameObject.SetActive(true);
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1, -5, 0), 0.75f);
                m_type = LunchType.table;
                LunchTimeController.Instance.ui.OnTableSelect();
            });
        }
    }

    /// <summary>
    /// Finishes a chooser flow: the tray slides back to (0.68, -5), where RealStartGame first put
    /// it, then the step matching m_type is completed. The juicer and burger are absent because
    /// their sub-games complete themselves.
    /// </summary>
    public void OnCompeleteSelectClick()
    {
        toolsTrans.DOKill();
        toolsTrans.DOLocalMove(new Vector3(0.68f, -5f, 0), 0.75f).OnComplete(() =>
        {
            if (m_type == LunchType.fruit)
            {
                CompleteDoFruit();
            }
            if (m_type == LunchType.plate)
            {
                CompleteDoPlate();
            }
            if (m_type == LunchType.table)
            {
                CompleteDoTable();
            }
            if (m_type == LunchType.cake)
            {
                CompleteDoCake();
            }
        });
    }
    /// <summary>
    /// Returns the fruit tool to its tray slot at full scale and order 33, shows its tick and
    /// checks whether all six tools are done.
    /// </summary>
    void CompleteDoFruit()
    {
        var sdr = fruitTrans.GetComponent<SpriteRenderer>();
        fruitTrans.parent = toolsTrans.Find("FruitTool");
        fruitTrans.DOKill();
        fruitTrans.localScale = Vector3.one;
        fruitTrans.localPosition = Vector3.zero;
        fruitTrans.gameObject.SetActive(true);
        if (sdr != null)
        {
            sdr.sortingOrder = 33;
        }
        toolsTrans.Find("FruitTool/RightSpr").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Tools/gou");
        Bc2dEnable(false);
        UnLockTools(lunchTransList);
        OverDoLunch();
    }
    /// <summary>
    /// Same as the fruit for the plate, taking the renderer from plate1 and re-applying the tray
    /// locks.
    /// </summary>
    void CompleteDoPlate()
    {
        var sdr = plateTrans.Find("plate1").GetComponent<SpriteRenderer>();
        plateTrans.parent = toolsTrans.Find("PlateTool");
        plateTrans.DOKill();
        plateTrans.localScale = Vector3.one;
        plateTrans.localPosition = Vector3.zero;
        plateTrans.gameObject.SetActive(true);
        if (sdr != null)
        {
            sdr.sortingOrder = 33;
        }
        toolsTrans.Find("PlateTool/RightSpr").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Tools/gou");
        Bc2dEnable(false);
        UnLockTools(lunchTransList);
        foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
            {
                item.GetComponent<SpriteDrag>().enabled = false;
            }
        }
        OverDoLunch();
    }
    /// <summary>
    /// Same as the plate for the tablecloth; its tray slot is named TabelTool in the hierarchy.
    /// </summary>
    void CompleteDoTable()
    {
        var sdr = tableTrans.GetComponent<SpriteRenderer>();
        tableTrans.parent = toolsTrans.Find("TabelTool");
        tableTrans.DOKill();
        tableTrans.localScale = Vector3.one;
        tableTrans.localPosition = Vector3.zero;
        tableTrans.gameObject.SetActive(true);
        if (sdr != null)
        {
            sdr.sortingOrder = 33;
        }
        toolsTrans.Find("TabelTool/RightSpr").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Tools/gou");
        Bc2dEnable(false);
        UnLockTools(lunchTransList);
        foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
            {
                item.GetComponent<SpriteDrag>().enabled = false;
            }
        }
        OverDoLunch();
    }
    /// <summary>
    /// The cake tool was already returned to the tray by OverCakeGame, so only the tick, the sound
    /// and the locks remain.
    /// </summary>
    void CompleteDoCake()
    {
        toolsTrans.Find("CakeTool/RightSpr").gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Tools/gou");
        Bc2dEnable(false);
        UnLockTools(lunchTransList);
        foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
            {
                item.GetComponent<SpriteDrag>().enabled = false;
            }
        }
        OverDoLunch();
    }

    /// <summary>
    /// The style index is the text after the first underscore: item_3 gives 3 and the path
    /// tablecloth_03.png. A name with no underscore gives IndexOf -1, so the whole name is used.
    /// The path is stored so popup previews match.
    /// </summary>
    public void OnChangeTableClick(GameObject go)
    {
        var index = go.name.Substring(go.name.IndexOf("_") + 1);
        var url = "Lv4/TableCloth/tablecloth_0" + index + ".png";
        m_tableUrl = url;
        FlyIcon(url, tableSpr.transform, tableSpr.transform.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        // Random.Range with ints excludes the upper bound, so d1 to d4 here and lunch1 to lunch6
        // below.
        if (m_playAudio >= 3)
        {
            int index1 = UnityEngine.Random.Range(1, 5);
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/d" + index1);
            amadaAnimator.Play("amand_lv4_Cute_Cool_Amazing_Funny");
        }
        m_playAudio--;
        if (m_playAudio<0)
        {
            m_playAudio = 3;
        }
        m_tablePlayAni++;
        if (m_tablePlayAni >= 3)
        {
            m_tablePlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("lunch/lunch" + UnityEngine.Random.Range(1, 7));
        }
    }

    /// <summary>
    /// Reverts to tablecloth 01 and records it as current, so the previews revert too.
    /// </summary>
    public void OnStopChangeTableClick()
    {
        var url = "Lv4/TableCloth/tablecloth_01.png";
        m_tableUrl = url;
        FlyIcon(url, tableSpr.transform);
    }

    /// <summary>
    /// Same parsing as the tablecloth: item_2 gives plate_02.png, stored for the previews.
    /// </summary>
    public void OnChangePlateClick(GameObject go)
    {
        var index = go.name.Substring(go.name.IndexOf("_") + 1);
        var url = "Lv4/Plate/plate_0" + index + ".png";
        m_splateUrl = url;
        FlyIcon(url, plateSPr.transform, plateSPr.transform.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_platePlayAni++;
        if (m_platePlayAni >= 3)
        {
            m_platePlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("lunch/lunch" + UnityEngine.Random.Range(1, 7));
        }
    }

    public void OnStopChangePlateClick()
    {
        var url = "Lv4/Plate/plate_01.png";
        m_splateUrl = url;
        FlyIcon(url, plateSPr.transform);
    }

    /// <summary>
    /// Renames fruitSpr to fruit1_ plus the index, for example fruit1_2 for item_2;
    /// CreateEatDragLister later finds a child with that name to show while the fruit is dragged.
    /// </summary>
    public void OnChangeFruitClick(GameObject go)
    {
        var index = go.name.Substring(go.name.IndexOf("_") + 1);
        var url = "Lv4/BigFruit/fruit2_0" + index + ".png";
        fruitSpr.name = "fruit1_" + index;
        FlyIcon(url, fruitSpr.transform, fruitSpr.transform.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_fruitPlayAni++;
        if (m_fruitPlayAni >= 3)
        {
            m_fruitPlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("lunch/lunch" + UnityEngine.Random.Range(1, 7));
        }
    }

    /// <summary>
    /// Reverts fruitSpr's sprite but leaves its name as the last pick set it.
    /// </summary>
    public void OnStopChangeFruitClick()
    {
        var url = "Lv4/BigFruit/fruit2_01.png";
        FlyIcon(url, fruitSpr.transform);
    }

    /// <summary>
    /// No zero padding here: item_8, used by OverCakeGame, gives cupcake_8.png.
    /// </summary>
    public void OnChangeCupCakeClick(GameObject go)
    {
        var index = go.name.Substring(go.name.IndexOf("_") + 1);
        var url = "Lv4/CupCake/cupcake_" + index + ".png";
        FlyIcon(url, cakeSpr.transform, cakeSpr.transform.Find("ps").GetComponent<ParticleSystem>());
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        m_cakePlayAni++;
        if (m_cakePlayAni >= 3)
        {
            m_cakePlayAni = 0;
            AudioManager.Instance.PlaySoundEffect("lunch/lunch" + UnityEngine.Random.Range(1, 7));
        }
    }

    public void OnStopChangeCupCakeClick()
    {
        var url = "Lv4/CupCake/cupcake_1.png";
        FlyIcon(url, cakeSpr.transform);
    }

    /// <summary>
    /// Acts only on targets with a SpriteRenderer; the particle plays in the load callback so the
    /// burst lines up with the new sprite, and a null particle means no burst.
    /// </summary>
    void FlyIcon(string url, Transform tagertTrans, ParticleSystem particle = null)
    {
        var sdr = tagertTrans.GetComponent<SpriteRenderer>();
        if (sdr != null)
        {
            LoadOrReplaceTex(url, sdr, (t) =>
            {
                if (particle)
                {
                    particle.Play();
                }
            });
        }
    }

    /// <summary>
    /// Cake piece 1 has two renderers, d and up; while dragged they go to 36 and 38 and afterwards
    /// back to 33 and 35, keeping up two above d in both states.
    /// </summary>
    void CreateCakePart1DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake1Trans, () =>
        {
            Bc2dEnable(false);
            cake1Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 36;
            cake1Trans.Find("up").GetComponent<SpriteRenderer>().sortingOrder = 38;
        }, () =>
        {
            cake1Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;
            cake1Trans.Find("up").GetComponent<SpriteRenderer>().sortingOrder = 35;
            UnLockTools(cakeGameTransList);
        });
    }

    /// <summary>
    /// Pieces 2 and 3 keep their sorting order while dragged.
    /// </summary>
    void CreateCakePart2DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake2Trans, () =>
        {
            Bc2dEnable(false);
        }, () =>
        {
            UnLockTools(cakeGameTransList);
        });
    }

    void CreateCakePart3DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake3Trans, () =>
        {
            Bc2dEnable(false);
        }, () =>
        {
            UnLockTools(cakeGameTransList);
        });
    }

    /// <summary>
    /// Pieces 4 to 6 lift only their d child to 36 while dragged.
    /// </summary>
    void CreateCakePart4DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake4Trans, () =>
        {
            cake4Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 36;
            Bc2dEnable(false);
        }, () =>
        {
            cake4Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;
            UnLockTools(cakeGameTransList);
        });
    }

    void CreateCakePart5DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake5Trans, () =>
        {
            cake5Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 36;
            Bc2dEnable(false);
        }, () =>
        {
            cake5Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;
            UnLockTools(cakeGameTransList);
        });
    }

    void CreateCakePart6DragLister()
    {
        LocalByDifOne(cakeGameTransList, cake6Trans, () =>
        {
            cake6Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 36;
            Bc2dEnable(false);
        }, () =>
        {
            cake6Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;
            UnLockTools(cakeGameTransList);
        });
    }

    void CakeToolsDragLister()
    {
        CreateCakePart1DragLister();
        CreateCakePart2DragLister();
        CreateCakePart3DragLister();
        CreateCakePart4DragLister();
        CreateCakePart5DragLister();
        CreateCakePart6DragLister();
    }

    /// <summary>
    /// All six pieces share one flag and one selected field, so the piece ToolDoLister last wrote
    /// is the one DealCakePartCollider places.
    /// </summary>
    void CakeToolsColliderLister()
    {
        foreach (var item in cakeGameTransList)
        {
            ToolAddLister(item, (t) =>
            {
                ToolDoLister(t, cakePartBc2d.transform, "cakePartCollider", ref m_cakePartTrigger, ref m_selectCakePartTrans);
            });
        }
    }

    /// <summary>
    /// Places the selected cake piece. Its collider is destroyed rather than just disabled because
    /// CakeFinger hints only active pieces that still have a BoxCollider2D; ResetCakeGame adds
    /// colliders back.
    /// </summary>
    void DealCakePartCollider()
    {
        if (null != m_selectCakePartTrans && m_cakePartTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            m_cakePartTrigger = false;
            StopAllCoroutines();
            var sdr = m_selectCakePartTrans.GetComponent<SpriteDrag>();
            if (sdr != null)
            {
                sdr.enabled = false;
            }
            var bc2d = m_selectCakePartTrans.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                bc2d.enabled = false;
                Destroy(bc2d);
            }
            // Each piece gets its stacking spot and final sorting order; tcake1 sets its two
            // children to 28 and 30 instead. A name outside these six is left where it is with
            // drag and collider off.
            switch (m_selectCakePartTrans.name)
            {
                case "tcake1":
                    DealCPCEnd(new Vector3(-0.18f, 0.12f, 0), 0, 28, 30);
                    break;
                case "tcake2":
                    DealCPCEnd(new Vector3(-0.18f, 1.27f, 0), 29);
                    break;
                case "tcake3":
                    DealCPCEnd(new Vector3(-0.18f, 1.27f, 0), 30);
                    break;
                case "tcake4":
                    DealCPCEnd(new Vector3(-0.18f, 1.86f, 0), 31);
                    break;
                case "tcake5":
                    DealCPCEnd(new Vector3(-0.18f, 2.35f, 0), 32);
                    break;
                case "tcake6":
                    DealCPCEnd(new Vector3(-0.18f, 2.67f, 0), 33);
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the piece over 1 second, spins it one full turn over 0.5 seconds and grows it to scale
    /// 1 over 0.5 seconds, then plays the effect and fixes its sorting. The callbacks read
    /// m_selectCakePartTrans when they run, so it must keep pointing at this piece until the chain
    /// ends.
    /// </summary>
    void DealCPCEnd(Vector3 pos, int order, int downOrder = 0, int upOrder = 0)
    {
        m_selectCakePartTrans.DOLocalMove(pos, 1).OnComplete(() =>
        {
            m_selectCakePartTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                m_selectCakePartTrans.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                {
                    cakeGamePs.Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");
                    if (m_selectCakePartTrans.name.Equals("tcake1"))
                    {
                        m_selectCakePartTrans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = downOrder;
                        m_selectCakePartTrans.Find("up").GetComponent<SpriteRenderer>().sortingOrder = upOrder;
                    }
                    else
                    {
                        m_selectCakePartTrans.GetComponent<SpriteRenderer>().sortingOrder = order;
                        if (m_selectCakePartTrans.Find("d") != null && m_selectCakePartTrans.Find("d").GetComponent<SpriteRenderer>() != null)
                        {
                            m_selectCakePartTrans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = order;
                        }
                    }
                    // Stage checks use localScale.x >= 1, since waiting pieces sit at 0.5. When
                    // pieces 1, 2 and 3 are all placed, pieces 4 to 6 appear; when 4, 5 and 6 are
                    // placed too, the game ends. Hints and unlocking still run after OverCakeGame
                    // is scheduled.
                    m_selectCakePartTrans = null;
                    if (cake1Trans.localScale.x >= 1)
                    {
                        if (cake2Trans.localScale.x >= 1)
                        {
                            if (cake3Trans.localScale.x >= 1)
                            {
                                cake4Trans.gameObject.SetActive(true);
                                cake5Trans.gameObject.SetActive(true);
                                cake6Trans.gameObject.SetActive(true);
                            }
                        }
                    }
                    if (cake4Trans.localScale.x >= 1)
                    {
                        if (cake5Trans.localScale.x >= 1)
                        {
                            if (cake6Trans.localScale.x >= 1)
                            {
                                OverCakeGame();
                            }
                        }
                    }
                    CakeFinger();
                    UnLockTools(cakeGameTransList);
                });
            });
        });
    }

    /// <summary>
    /// Waits 1 second, closes the popup and hands over to the cupcake chooser instead of ticking
    /// the cake: cakeObj appears, cakeTrans goes back to CakeTool at half scale after
    /// RemoveSdAndBc2d, cupcake style 8 is applied and the tray slides aside. m_clickDown blocks
    /// the close button until this is done.
    /// </summary>
    void OverCakeGame()
    {
        finger.DOKill();
        finger.gameObject.SetActive(false);
        m_clickDown = true;
        AfterTime(1f, () =>
        {
            sgGameTrans.DOKill();
            sgGameTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {
                maskObj.SetActive(false);
                GameManager.Instance.canClick = true;

                cakeObj.SetActive(true);
                cakeGameObj.SetActive(false);
                RemoveSdAndBc2d(cakeTrans);
                cakeTrans.parent = toolsTrans.Find("CakeTool");
                cakeTrans.localPosition = Vector3.zero;
                cakeTrans.localScale = Vector3.one * 0.5f;
                cakeTrans.Find("cake1").GetComponent<SpriteRenderer>().sortingOrder = 33;
                cakeTrans.gameObject.SetActive(true);
                m_clickDown = false;
                var temp = new GameObject();
                temp.name = "item_8";
                cakeObj.transform.Find("temp").gameObject.SetActive(false);
                cakeSpr.gameObject.SetActive(true);
                OnChangeCupCakeClick(temp);
                Destroy(temp);
                toolsTrans.DOKill();
                toolsTrans.DOLocalMove(new Vector3(-1, -5, 0), 0.75f);
                AfterTime(1.5f, () =>
                {
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/cakeCup");
                    amadaAnimator.Play("amand_lv4_Chooseacutecupstyle");
                });
                // Setting m_type to cake makes OnCompeleteSelectClick run CompleteDoCake when the
                // chooser is confirmed.
                m_type = LunchType.cake;
                LunchTimeController.Instance.ui.OnCupCakeSelect();
            });
        });
    }

    /// <summary>
    /// Returns every cake piece to its start spot at scale 0.5, below the placed threshold of 1,
    /// and rebuilds colliders that placement destroyed with their sizes; only pieces 1 and 3 get an
    /// offset. The cake tool goes back to the tray draggable and pieces 4 to 6 are hidden again so
    /// the stages restart.
    /// </summary>
    void ResetCakeGame()
    {
        cake1Trans.localPosition = new Vector3(-1.59f, -2.33f, 0);
        cake1Trans.localScale = Vector3.one * 0.5f;
        var bc2d = cake1Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake1Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.offset = new Vector2(0, 0.42f);
        bc2d.size = new Vector2(2.64f, 2.16f);
        cake1Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;
        cake1Trans.Find("up").GetComponent<SpriteRenderer>().sortingOrder = 35;

        cake2Trans.localPosition = new Vector3(-0.01f, -2.22f, 0);
        cake2Trans.localScale = Vector3.one * 0.5f;
        bc2d = cake2Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake2Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.size = new Vector2(2.64f, 2f);
        cake2Trans.GetComponent<SpriteRenderer>().sortingOrder = 33;

        cake3Trans.localPosition = new Vector3(1.56f, -2.39f, 0);
        cake3Trans.localScale = Vector3.one * 0.5f;
        bc2d = cake3Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake3Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.offset = new Vector2(0, 0.25f);
        bc2d.size = new Vector2(2.64f, 1.5f);
        cake3Trans.GetComponent<SpriteRenderer>().sortingOrder = 33;

        cake4Trans.localPosition = new Vector3(-0.19f, -2.04f, 0);
        cake4Trans.localScale = Vector3.one * 0.5f;
        bc2d = cake4Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake4Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.size = new Vector2(2.64f, 1.5f);
        cake4Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;

        cake5Trans.localPosition = new Vector3(1.76f, -2.04f, 0);
        cake5Trans.localScale = Vector3.one * 0.5f;
        bc2d = cake5Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake5Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.size = new Vector2(2.64f, 1.5f);
        cake5Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;

        cake6Trans.localPosition = new Vector3(-1.84f, -2.04f, 0);
        cake6Trans.localScale = Vector3.one * 0.5f;
        bc2d = cake6Trans.GetComponent<BoxCollider2D>();
        if (bc2d == null)
        {
            bc2d = cake6Trans.gameObject.AddComponent<BoxCollider2D>();
        }
        bc2d.size = new Vector2(2.64f, 1.5f);
        cake6Trans.Find("d").GetComponent<SpriteRenderer>().sortingOrder = 33;

        m_selectCakePartTrans = null;
        m_cakePartTrigger = false;

        cakeTrans.parent = toolsTrans.Find("CakeTool");
        cakeTrans.localPosition = Vector3.zero;
        cakeTrans.localScale = Vector3.one * 0.5f;
        cakeTrans.GetComponent<BoxCollider2D>().enabled = true;
        cakeTrans.GetComponent<SpriteDrag>().enabled = true;
        cakeTrans.Find("cake1").GetComponent<SpriteRenderer>().sortingOrder = 33;
        cakeTrans.gameObject.SetActive(true);

        cake4Trans.gameObject.SetActive(false);
        cake5Trans.gameObject.SetActive(false);
        cake6Trans.gameObject.SetActive(false);

        cakeGameObj.SetActive(false);
    }

    /// <summary>
    /// Each burger piece gets drag callbacks that lift it from order 33 to 36 while dragged; temp
    /// holds the piece for its callbacks.
    /// </summary>
    void CreateBurgerPartDragLister()
    {

        foreach (var item in burgerTransList)
        {
            Transform temp = item;
            LocalByDifOne(burgerTransList, temp, () =>
            {
                Bc2dEnable(false);
                temp.GetComponent<SpriteRenderer>().sortingOrder = 36;
            }, () =>
            {
                temp.GetComponent<SpriteRenderer>().sortingOrder = 33;
                UnLockTools(burgerTransList);
            });
        }
    }

    void BurgerToolsColliderLister()
    {
        foreach (var item in burgerTransList)
        {
            ToolAddLister(item, (t) =>
            {
                ToolDoLister(t, burgerPartBc2d.transform, "burgerPartCollider", ref m_burgerPartTrigger, ref m_selectburgerPartTrans);
            });
        }
    }

    /// <summary>
    /// Same placement as the cake pieces; the final orders put pieces 4 to 6 at 33 to 35 and pieces
    /// 1 to 3 at 36 to 38, so the second stage draws on top of the first.
    /// </summary>
    void DealBurgerPartCollider()
    {
        if (null != m_selectburgerPartTrans && m_burgerPartTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            m_burgerPartTrigger = false;
            StopAllCoroutines();
            var sdr = m_selectburgerPartTrans.GetComponent<SpriteDrag>();
            if (sdr != null)
            {
                sdr.enabled = false;
            }

            var bc2d = m_selectburgerPartTrans.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                bc2d.enabled = false;
                Destroy(bc2d);
            }
            switch (m_selectburgerPartTrans.name)
            {
                case "burgerTool1":
                    DealBPCEnd(new Vector3(-0.02f, 0.99f, 0), 36);
                    break;
                case "burgerTool2":
                    DealBPCEnd(new Vector3(0.04f, 1.22f, 0), 37);
                    break;
                case "burgerTool3":
                    DealBPCEnd(new Vector3(0.03f, 1.43f, 0), 38);
                    break;
                case "burgerTool4":
                    DealBPCEnd(new Vector3(0.09f, 0.43f, 0), 33);
                    break;
                case "burgerTool5":
                    DealBPCEnd(new Vector3(0.06f, 0.86f, 0), 34);
                    break;
                case "burgerTool6":
                    DealBPCEnd(new Vector3(-0.18f, 0.96f, 0), 35);
                    break;
            }
        }
    }

    /// <summary>
    /// Same animation as DealCPCEnd but ending at scale 1.3, which is the placed threshold. The
    /// stages run opposite to the cake: pieces 4 to 6 first, then 1 to 3 appear, and placing 1 to 3
    /// ends the game.
    /// </summary>
    void DealBPCEnd(Vector3 pos, int order)
    {
        m_selectburgerPartTrans.DOLocalMove(pos, 1).OnComplete(() =>
        {
            m_selectburgerPartTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                m_selectburgerPartTrans.DOScale(Vector3.one * 1.3f, 0.5f).OnComplete(() =>
                {
                    burgerGamePs.Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle");
                    m_selectburgerPartTrans.GetComponent<SpriteRenderer>().sortingOrder = order;
                    m_selectburgerPartTrans = null;
                    if (burger4Trans.localScale.x >= 1.3f)
                    {
                        if (burger5Trans.localScale.x >= 1.3f)
                        {
                            if (burger6Trans.localScale.x >= 1.3f)
                            {
                                burger1Trans.gameObject.SetActive(true);
                                burger2Trans.gameObject.SetActive(true);
                                burger3Trans.gameObject.SetActive(true);
                            }
                        }
                    }
                    if (burger1Trans.localScale.x >= 1.3f)
                    {
                        if (burger2Trans.localScale.x >= 1.3f)
                        {
                            if (burger3Trans.localScale.x >= 1.3f)
                            {
                                OverBurgerGame();
                            }
                        }
                    }
                    BurgerFinger();
                    UnLockTools(burgerTransList);
                });
            });
        });

    }

    /// <summary>
    /// Pieces 1 and 4, 2 and 5, and 3 and 6 share start spots at x -1.7, 0 and 1.7, which works
    /// because 1 to 3 are hidden until 4 to 6 are placed. All start at scale 0.43; a re-added
    /// collider gets no explicit size here.
    /// </summary>
    void ResetBurgerGame()
    {
        burger1Trans.localPosition = new Vector3(-1.7f, -2, 0);
        burger2Trans.localPosition = new Vector3(0, -2, 0);
        burger3Trans.localPosition = new Vector3(1.7f, -2, 0);
        burger4Trans.localPosition = new Vector3(-1.7f, -2, 0);
        burger5Trans.localPosition = new Vector3(0, -2, 0);
        burger6Trans.localPosition = new Vector3(1.7f, -2, 0);
        foreach (var item in burgerTransList)
        {
            item.localScale = Vector3.one * 0.43f;
            var bc2d = item.GetComponent<BoxCollider2D>();
            if (bc2d == null)
            {
                bc2d = item.gameObject.AddComponent<BoxCollider2D>();
            }
            item.GetComponent<SpriteRenderer>().sortingOrder = 33;
        }
        m_selectburgerPartTrans = null;
        m_burgerPartTrigger = false;

        burgerTrans.parent = toolsTrans.Find("BurgerTool");
        burgerTrans.localPosition = Vector3.zero;
        burgerTrans.localScale = Vector3.one * 0.5f;
        burgerTrans.GetComponent<BoxCollider2D>().enabled = true;
        burgerTrans.GetComponent<SpriteDrag>().enabled = true;
        burgerTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
        burgerTrans.gameObject.SetActive(true);
        burger1Trans.gameObject.SetActive(false);
        burger2Trans.gameObject.SetActive(false);
        burger3Trans.gameObject.SetActive(false);

        hamburgerGameObj.SetActive(false);
    }

    /// <summary>
    /// Like OverCakeGame, but there is no chooser: the burger tool returns to its slot, gets its
    /// tick and OverDoLunch checks for the finish.
    /// </summary>
    void OverBurgerGame()
    {
        finger.DOKill();
        finger.gameObject.SetActive(false);
        m_clickDown = true;
        AfterTime(1f, () =>
        {
            sgGameTrans.DOKill();
            sgGameTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {
                maskObj.SetActive(false);
                GameManager.Instance.canClick = true;
                burgerObj.SetActive(true);
                hamburgerGameObj.SetActive(false);
                RemoveSdAndBc2d(burgerTrans);
                burgerTrans.parent = toolsTrans.Find("BurgerTool");
                burgerTrans.localPosition = Vector3.zero;
                burgerTrans.localScale = Vector3.one * 0.5f;
                burgerTrans.GetComponent<SpriteRenderer>().sortingOrder = 33;
                burgerTrans.gameObject.SetActive(true);
                m_clickDown = false;
                toolsTrans.Find("BurgerTool/RightSpr").gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                Bc2dEnable(false);
                UnLockTools(lunchTransList);
                foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
                {
                    if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                    {
                        item.GetComponent<SpriteDrag>().enabled = false;
                    }
                }
                OverDoLunch();
            });
        });
    }

    /// <summary>
    /// Registers drag callbacks for this round's fruits, which are new objects each round. A
    /// dragged fruit and its children go to order 38, and back to 35 in the second callback with
    /// the hint shown again. machine6SPr and huTrans get a second callback that only re-shows their
    /// own hint.
    /// </summary>
    void CreateJuicerPartDragLister()
    {
        for (int i = 0; i < juicerTransList.Count; i++)
        {
            Transform temp = juicerTransList[i];
            LocalByDifOne(juicerTransList, temp, () =>
            {
                Bc2dEnable(false);
                var sdr = temp.GetComponent<SpriteRenderer>();
                if (sdr != null)
                {
                    sdr.sortingOrder = 38;
                }
                for (int j = 0, max = temp.childCount; j < max; j++)
                {
                    var childSpr = temp.GetChild(j).GetComponent<SpriteRenderer>();
                    if (childSpr != null)
                    {
                        childSpr.sortingOrder = 38;
                    }
                }
            }, () =>
            {
                var sd = temp.GetComponent<SpriteRenderer>();
                if (sd != null)
                {
                    sd.sortingOrder = 35;
                }
                for (int j = 0, max = temp.childCount; j < max; j++)
                {
                    var childSpr = temp.GetChild(j).GetComponent<SpriteRenderer>();
                    if (childSpr != null)
                    {
                        childSpr.sortingOrder = 35;
                    }
                }
                JuicerFinger();
                UnLockTools(juicerTransList);
            });
        }
        DragLister(furitBc2d.transform, null, () =>
        {
            FingerPToPByOne(furitBc2d.transform.position, juicerPartBc2d.transform.position);
        });
        DragLister(huTrans, null, () =>
        {
            FingerPToPByOne(huTrans.position, huBc2d.transform.position);
        });
    }

    /// <summary>
    /// Fruits and the machine6SPr piece share the machineBc2d target but use separate flags, so
    /// DealJuicerPartCollider and DealBoxCollider can tell them apart. The shared local is only a
    /// ref sink.
    /// </summary>
    void JuicerToolsColliderLister()
    {
        foreach (var item in juicerTransList)
        {
            ToolAddLister(item, (t) =>
            {
                ToolDoLister(t, juicerPartBc2d.transform, "machineBc2d", ref m_juicerPartTrigger, ref m_selectjuicerPartTrans);
            });
        }
        Transform selected = null;
        ToolAddLister(furitBc2d.transform, (t) =>
        {
            ToolDoLister(t, juicerPartBc2d.transform, "machineBc2d", ref m_boxTrigger, ref selected);
        });
        ToolAddLister(huTrans, (t) =>
        {
            ToolDoLister(t, huBc2d.transform, "huBc2d", ref m_huTrigger, ref selected);
        });
    }

    /// <summary>
    /// Places the dropped fruit: it moves under smallGameSaveTrans to (-0.7, 2.76) in 0.5 seconds,
    /// shrinks to 0.4, sets the juice colour from its name, tints the juice renderers, drops behind
    /// the machine at order 33 and settles at (-0.7, 1.37). Then the fruit tray flies off and
    /// machine6SPr can be dragged back.
    /// </summary>
    void DealJuicerPartCollider()
    {
        if (null != m_selectjuicerPartTrans && m_juicerPartTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            m_juicerPartTrigger = false;
            StopAllCoroutines();
            var sdr = m_selectjuicerPartTrans.GetComponent<SpriteDrag>();
            if (sdr != null)
            {
                sdr.enabled = false;
            }

            var bc2d = m_selectjuicerPartTrans.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                bc2d.enabled = false;
                Destroy(bc2d);
            }
            m_selectjuicerPartTrans.parent = smallGameSaveTrans;
            m_selectjuicerPartTrans.DOKill();
            m_selectjuicerPartTrans.DOLocalMove(new Vector3(-0.7f, 2.76f, 0), 0.5f).OnComplete(() =>
            {
                m_selectjuicerPartTrans.DOScale(Vector3.one * 0.4f, 0.5f).OnComplete(() =>
                {
                    // Orange and carrot share a colour; any other name keeps the previous m_color.
                    if (m_selectjuicerPartTrans.name.Equals("appleUse")) {
                        m_color = new Color(1, 0.784314f, 0.588235f);
                    }
                    if (m_selectjuicerPartTrans.name.Equals("RenegadeUse"))
                    {
                        m_color = new Color(1, 0, 1);
                    }
                    if (m_selectjuicerPartTrans.name.Equals("oriangeUse"))
                    {
                        m_color = new Color(1, 0.588235f, 0);
                    }
                    if (m_selectjuicerPartTrans.name.Equals("bananaUse"))
                    {
                        m_color = new Color(1, 1, 0);
                    }
                    if (m_selectjuicerPartTrans.name.Equals("StrawBerryUse"))
                    {
                        m_color = new Color(1, 0.392157f, 0.392157f);
                    }
                    if (m_selectjuicerPartTrans.name.Equals("carrotUse"))
                    {
                        m_color = new Color(1, 0.588235f, 0);
                    }
                        SetColor();
                    var spr = m_selectjuicerPartTrans.GetComponent<SpriteRenderer>();
                    if (spr != null)
                    {
                        spr.sortingOrder = 33;
                    }
                    for (int i = 0; i < m_selectjuicerPartTrans.childCount; i++)
                    {
                        var childSpr = m_selectjuicerPartTrans.GetChild(i).GetComponent<SpriteRenderer>();
                        if (childSpr != null)
                        {
                            childSpr.sortingOrder = 33;
                        }
                    }
                    m_selectjuicerPartTrans.DOLocalMove(new Vector3(-0.7f, 1.37f, 0), 1).OnComplete(() =>
                    {
                        ToolFly(fruitsTrans, new Vector3(-6, 0,0), null);
                        furitBc2d.GetComponent<SpriteDrag>().enabled = true;
                        FingerPToPByOne(furitBc2d.transform.position, juicerPartBc2d.transform.position);
                    });
                });
            });
        }
    }

    /// <summary>
    /// Starts a round: the machine flies in, then machine6SPr's collider is turned on as the tap
    /// target for the first OnDown juicer step.
    /// </summary>
    void FlyMachineByJuicer()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        ToolFly(machineTrans, Vector3.zero, () =>
        {
            furitBc2d.enabled = true;
            FingerScaleByOne(furitBc2d.transform.position);
        });
    }

    /// <summary>
    /// Puts machine6SPr back on the machine: drag and collider off, order 34, a 1-second rise to
    /// (-0.7, 3) then a 1-second drop to (-0.7, 1.9). The switch collider is then turned on for the
    /// trunOnOff tap.
    /// </summary>
    void DealBoxCollider()
    {
        if (furitBc2d != null && null != furitBc2d.transform && m_boxTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            m_boxTrigger = false;
            StopAllCoroutines();
            var targetTrans = furitBc2d.transform;
            var sdr = targetTrans.GetComponent<SpriteDrag>();
            if (sdr != null)
            {
                sdr.enabled = false;
            }

            var bc2d = targetTrans.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                bc2d.enabled = false;
            }

            var spr = targetTrans.GetComponent<SpriteRenderer>();
            if (spr != null)
            {
                spr.sortingOrder = 34;
            }
            targetTrans.DOKill();
            targetTrans.DOLocalMove(new Vector3(-0.7f, 3f, -0.1f), 1).OnComplete(() =>
             {
                 targetTrans.DOLocalMove(new Vector3(-0.7f, 1.9f, -0.1f), 1).OnComplete(() =>
                 {
                     bc2d = turnOffTrans.GetComponent<BoxCollider2D>();
                     if (null != bc2d)
                     {
                         bc2d.enabled = true;
                     }
                     FingerScaleByOne(turnOffTrans.position);
                 });
             });
        }
    }

    /// <summary>
    /// Tips huTrans over the cup: a 1-second move to (1.4, 2.23), a 1-second turn to 60 degrees,
    /// then gzSpr gets sprite j1 at a fixed pose and Update starts filling the cup.
    /// </summary>
    void DealHuCollider()
    {
        if (null != huTrans && m_huTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            finger.DOKill();
            finger.gameObject.SetActive(false);
            m_huTrigger = false;
            StopAllCoroutines();
            var sdr = huTrans.GetComponent<SpriteDrag>();
            if (sdr != null)
            {
                sdr.enabled = false;
            }
            var bc2d = huTrans.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                bc2d.enabled = false;
            }
            huTrans.DOKill();
            huTrans.DOLocalMove(new Vector3(1.4f, 2.23f, 0), 1).OnComplete(() =>
            {
                huTrans.DOLocalRotate(new Vector3(0, 0, 60), 1).OnComplete(() =>
                {
                    var gzSprTrans = gzTrans.Find("gzSpr");
                    gzSprTrans.GetComponent<SpriteRenderer>().sprite = j1;
                    gzSprTrans.localPosition = new Vector3(-0.29f, 0.3f, 0);
                    gzSprTrans.localEulerAngles = new Vector3(0, 0, -61.107f);
                    cupPs.Play();
                    m_OverCup = true;
                });
            });
        }
    }

    /// <summary>
    /// Builds a fresh juicer round from the juicerGameObj template so every round starts untouched.
    /// All juicer fields are re-found by path on the clone, so renaming a child in the template
    /// breaks these lookups. Order of play: tap machine6SPr, drag a fruit in, drag machine6SPr
    /// back, tap the switch, wait for blending, tap it again, drag huTrans to the cup.
    /// </summary>
    void ResetJuicerGame()
    {
        if (juicerGameCloneTrans != null)
        {
            Destroy(juicerGameCloneTrans.gameObject);
        }
        juicerGameCloneTrans = Instantiate(juicerGameObj).transform;
        juicerGameCloneTrans.parent = juicerGameObj.transform.parent;
        juicerGameCloneTrans.localPosition = Vector3.zero;
        juicerGameCloneTrans.localEulerAngles = Vector3.zero;
        juicerGameCloneTrans.localScale = Vector3.one;
        juicerGameCloneTrans.gameObject.SetActive(true);
        juicerGameObj.SetActive(false);
        if (juicerGameCloneTrans == null)
        {
            return;
        }
        juicerTransList = new List<Transform>();
        juicerTransList.Clear();
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer1/appleUse"));
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer2/RenegadeUse"));
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer3/oriangeUse"));
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer4/bananaUse"));
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer5/StrawBerryUse"));
        juicerTransList.Add(juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer6/carrotUse"));

        juicer1Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer1/appleUse");
        juicer2Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer2/RenegadeUse");
        // Fruits 2, 4 and 6 may carry a lock button; it is turned on, and removed straight away if
        // UnlockManager already reports it unlocked.
        if (juicer2Trans.GetComponent<UIToolIconButton>() != null)
        {
            juicer2Trans.GetComponent<UIToolIconButton>().enabled = true;
            if (UnlockManager.instance.GetSideIconUnlockStatusByUi(juicer2Trans.GetComponent<UIToolIconButton>()))
            {
                Destroy(juicer2Trans.GetComponent<UIToolIconButton>());
            }
        }
        juicer3Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer3/oriangeUse");
        juicer4Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer4/bananaUse");
        if (juicer4Trans.GetComponent<UIToolIconButton>() != null)
        {
            juicer4Trans.GetComponent<UIToolIconButton>().enabled = true;
            if (UnlockManager.instance.GetSideIconUnlockStatusByUi(juicer4Trans.GetComponent<UIToolIconButton>()))
            {
                Destroy(juicer4Trans.GetComponent<UIToolIconButton>());
            }
        }
        juicer5Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer5/StrawBerryUse");
        juicer6Trans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer/sjuicer6/carrotUse");
        if (juicer6Trans.GetComponent<UIToolIconButton>() != null)
        {
            juicer6Trans.GetComponent<UIToolIconButton>().enabled = true;
            if (UnlockManager.instance.GetSideIconUnlockStatusByUi(juicer6Trans.GetComponent<UIToolIconButton>()))
            {
                Destroy(juicer6Trans.GetComponent<UIToolIconButton>());
            }
        }

        machineTrans = juicerGameCloneTrans.Find("allObj");
        fruitsTrans = juicerGameCloneTrans.Find("sjuicerObj/sgjuicer");
        cupTrans = juicerGameCloneTrans.Find("cupObj");
        smallGameSaveTrans = juicerGameCloneTrans.Find("sSaveObj");

        turnOffTrans = juicerGameCloneTrans.Find("allObj/machineObj/trunOnOff");
        gzTrans = juicerGameCloneTrans.Find("allObj/huObj/machine7SPr/gz");
        huTrans = juicerGameCloneTrans.Find("allObj/huObj/machine7SPr");
        furitBc2d = juicerGameCloneTrans.Find("allObj/machine6SPr").GetComponent<BoxCollider2D>();

        jtop = juicerGameCloneTrans.Find("allObj/juicerTop");
        jbottom = juicerGameCloneTrans.Find("allObj/juicerBom");
        jcup = juicerGameCloneTrans.Find("cupObj/drinkObj");

        hPs = juicerGameCloneTrans.Find("allObj/Pouring").GetComponent<ParticleSystem>();
        cupPs = juicerGameCloneTrans.Find("allObj/Pouring2").GetComponent<ParticleSystem>();
        cupOverPs = juicerGameCloneTrans.Find("cupObj/ps").GetComponent<ParticleSystem>();

        juicerPartBc2d = juicerGameCloneTrans.Find("allObj/machineObj/machineBc2d").GetComponent<BoxCollider2D>();
        huBc2d = juicerGameCloneTrans.Find("cupObj/huBc2d").GetComponent<BoxCollider2D>();

        // Rebuilt because the previous clone's renderers were destroyed with it; drinkSr sits
        // outside the clone and is added every round.
        srByColorList.Clear();
        srByColorList.Add(juicerGameCloneTrans.Find("allObj/juicerTop/juicer1Top").GetComponent<SpriteRenderer>());
        srByColorList.Add(juicerGameCloneTrans.Find("allObj/juicerTop/juicer2Top").GetComponent<SpriteRenderer>());
        srByColorList.Add(juicerGameCloneTrans.Find("allObj/juicerBom/juicer1Bom").GetComponent<SpriteRenderer>());
        srByColorList.Add(juicerGameCloneTrans.Find("allObj/huObj/machine7SPr/gz/gzSpr").GetComponent<SpriteRenderer>());
        srByColorList.Add(juicerGameCloneTrans.Find("cupObj/drinkObj/drinkSpr").GetComponent<SpriteRenderer>());
        srByColorList.Add(drinkSr);

        // Clears phase state and the busy guard before the new listeners and the machine flight
        // start the round.
        m_timeCur = 0;
        m_BeginJuicer = false;
        m_OverJuicer = false;
        m_OverCup = false;

        m_clickDown = false;
        CreateJuicerPartDragLister();
        JuicerToolsColliderLister();
        FlyMachineByJuicer();
    }

    /// <summary>
    /// Close path for the juicer: stops the phases and sound, destroys the clone and returns the
    /// juicer tool to its slot still draggable, at scale 0.3 with orders 33 and 34.
    /// </summary>
    void JuicerNotComplete()
    {
        m_BeginJuicer = false;
        m_OverJuicer = false;
        m_OverCup = false;
        if (!string.IsNullOrEmpty(m_audioID))
        {
            AudioManager.Instance.StopMusicByGUID(m_audioID);
            m_audioID = string.Empty;
        }
        juicerGameObj.SetActive(false);
        if (juicerGameCloneTrans != null)
        {
            Destroy(juicerGameCloneTrans.gameObject);
        }
        juicerTrans.parent = toolsTrans.Find("JuicerTool");
        juicerTrans.localPosition = Vector3.zero;
        juicerTrans.localScale = Vector3.one * 0.3f;
        juicerTrans.Find("juicer1").GetComponent<SpriteRenderer>().sortingOrder = 33;
        juicerTrans.Find("juicer2").GetComponent<SpriteRenderer>().sortingOrder = 34;
        juicerTrans.GetComponent<BoxCollider2D>().enabled = true;
        juicerTrans.GetComponent<SpriteDrag>().enabled = true;
        juicerTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// Finish path: after 1 second the popup closes, the clone is destroyed, the juicer tool
    /// returns to its slot through RemoveSdAndBc2d and gets its tick.
    /// </summary>
    void JuicerComplete()
    {
        m_clickDown = true;
        AfterTime(1f, () =>
        {
            sgGameTrans.DOKill();
            sgGameTrans.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {
                maskObj.SetActive(false);
                GameManager.Instance.canClick = true;
                juicerObj.SetActive(true);
                juicerGameObj.SetActive(false);
                if (juicerGameCloneTrans != null)
                {
                    Destroy(juicerGameCloneTrans.gameObject);
                }
                RemoveSdAndBc2d(juicerTrans);
                juicerTrans.parent = toolsTrans.Find("JuicerTool");
                juicerTrans.localPosition = Vector3.zero;
                juicerTrans.localScale = Vector3.one * 0.3f;
                juicerTrans.Find("juicer1").GetComponent<SpriteRenderer>().sortingOrder = 33;
                juicerTrans.Find("juicer2").GetComponent<SpriteRenderer>().sortingOrder = 34;
                juicerTrans.gameObject.SetActive(true);
                m_clickDown = false;
                toolsTrans.Find("JuicerTool/RightSpr").gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Tools/gou");
                Bc2dEnable(false);
                UnLockTools(lunchTransList);
                foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
                {
                    if (!UnlockManager.instance.GetSideIconUnlockStatusByUi(item))
                    {
                        item.GetComponent<SpriteDrag>().enabled = false;
                    }
                }
                OverDoLunch();
            });
        });
    }

    /// <summary>
    /// Marks the scene as over and shows the end screen in the callback of the tray's flight away.
    /// </summary>
    public void BeginEatLunch()
    {
        m_isAllOver = true;
        ToolFly(toolsTrans, new Vector3(-1, -5f, 0), () =>
        {
            LunchTimeController.Instance.ui.ShowEnd();
        });
    }

    /// <summary>
    /// Starts the eating phase; the tray drop targets are switched off first.
    /// </summary>
    public void EatFood()
    {
        Bc2dEnable(false);
        CreateEatDragLister();
        EatColliderLister();
        EatFinger();
        UnLockTools(eatTransList);
    }

    /// <summary>
    /// Shows the finish button only when all six tray ticks are active; it is called after each
    /// tool completes, so the last one to finish triggers it.
    /// </summary>
    void OverDoLunch()
    {
        var juicerSel = toolsTrans.Find("JuicerTool/RightSpr").gameObject;
        var fruirSel = toolsTrans.Find("FruitTool/RightSpr").gameObject;
        var plateSel = toolsTrans.Find("PlateTool/RightSpr").gameObject;
        var tableSel = toolsTrans.Find("TabelTool/RightSpr").gameObject;
        var cakeSel = toolsTrans.Find("CakeTool/RightSpr").gameObject;
        var burgerSel = toolsTrans.Find("BurgerTool/RightSpr").gameObject;
        if (juicerSel.activeSelf && burgerSel.activeSelf && cakeSel.activeSelf && fruirSel.activeSelf && plateSel.activeSelf && tableSel.activeSelf)
        {
            LunchTimeController.Instance.ui.ShowFinishBtn();
        }
    }

    public bool IsAllOver()
    {
        return m_isAllOver;
    }

    public void SetOverValue(bool over)
    {
        m_isAllOver = over;
    }

    /// <summary>
    /// While a dish is dragged both arrows and both character colliders are on; the second callback
    /// turns them off. The fruit also swaps to the sprite of its child named like fruitSpr, such as
    /// fruit1_2, and gets its saved sprite back when it tweens back.
    /// </summary>
    void CreateEatDragLister()
    {
        foreach (var item in eatTransList)
        {
            LocalByDifOne(eatTransList, item, () =>
            {
                SetArrowMoveByTrans(alexArrow, new Vector3(0, 0, -180), new Vector3(-0.46f, 4, 0), new Vector3(-0.46f, 3.7f, 0), true);
                SetArrowMoveByTrans(amadaArrow, new Vector3(0, 0, -180), new Vector3(2f, 3.5f, 0), new Vector3(2f, 3.2f, 0), true);
                alexCollider.enabled = true;
                amadaCollider.enabled = true;
            }, () =>
            {
                alexArrow.DOKill();
                alexArrow.gameObject.SetActive(false);
                amadaArrow.DOKill();
                amadaArrow.gameObject.SetActive(false);
                alexCollider.enabled = false;
                amadaCollider.enabled = false;
                UnLockTools(eatTransList);
            });
        }
        fruitSpr.GetComponent<SpriteDrag>().OnBeginDragAction += (obj) =>
        {
            m_eatFruitSpr = fruitSpr.GetComponent<SpriteRenderer>().sprite;
            fruitSpr.GetComponent<SpriteRenderer>().sprite = fruitSpr.transform.Find(fruitSpr.name).GetComponent<SpriteRenderer>().sprite;
        };
        fruitSpr.GetComponent<SpriteDrag>().OnTweenBackAction += (obj) =>
        {
            fruitSpr.GetComponent<SpriteRenderer>().sprite = m_eatFruitSpr;
        };
    }

    /// <summary>
    /// Each dish checks both characters on every callback, each with its own flag and selected
    /// field.
    /// </summary>
    void EatColliderLister()
    {
        foreach (var item in eatTransList)
        {
            ToolAddLister(item, (t) =>
            {
                ToolDoLister(t, alexCollider.transform, "AlexCollider", ref m_alexTrigger, ref m_selectAlexEatTrans);
                ToolDoLister(t, amadaCollider.transform, "AmadaCollider", ref m_amadaTrigger, ref m_selectAmadaEatTrans);
            });
        }
    }

    /// <summary>
    /// Feeds the dish dropped on alexCollider: it halves in scale while moving to (-0.4, 1) over 1
    /// second, then the eat animation and a drink or eat sound play. After 2 seconds the sound
    /// stops and the dish is destroyed at once, so its eatTransList entry compares equal to null
    /// for OverAllGame.
    /// </summary>
    void DealAlexEat()
    {
        if (null != m_selectAlexEatTrans && m_alexTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            m_alexTrigger = false;
            alexArrow.DOKill();
            alexArrow.gameObject.SetActive(false);
            amadaArrow.DOKill();
            amadaArrow.gameObject.SetActive(false);
            StopAllCoroutines();
            RemoveSdAndBc2d(m_selectAlexEatTrans);
            m_selectAlexEatTrans.DOKill();
            m_selectAlexEatTrans.DOScale(m_selectAlexEatTrans.localScale * 0.5f, 1);
            m_selectAlexEatTrans.DOLocalMove(new Vector3(-0.4f, 1, 0), 1).OnComplete(() =>
            {
                alexAnimator.Play("alex_eat");
                
                if (m_selectAlexEatTrans.name.Equals("drinkObj"))
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/heshui");
                }
                else
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/eating");
                }
                // Clears coroutines already running on this component before the 2-second wait is
                // scheduled.
                StopAllCoroutines();
                AfterTime(2f, () => {
                    if (m_selectAlexEatTrans.name.Equals("drinkObj"))
                    {
                        AudioManager.Instance.StopSoundEffect("Tools/heshui");
                    }
                    else
                    {
                        AudioManager.Instance.StopSoundEffect("Tools/eating");
                    }
                    DestroyImmediate(m_selectAlexEatTrans.gameObject);
                    m_selectAlexEatTrans = null;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/alexEat");
                    UnLockTools(eatTransList);
                    OverAllGame();
                });

            });
        }
    }

    /// <summary>
    /// Same as DealAlexEat for amadaCollider, with the dish ending at (2, 0.6).
    /// </summary>
    void DealAmadaEat()
    {
        if (null != m_selectAmadaEatTrans && m_amadaTrigger)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            m_amadaTrigger = false;
            alexArrow.DOKill();
            alexArrow.gameObject.SetActive(false);
            amadaArrow.DOKill();
            amadaArrow.gameObject.SetActive(false);
            StopAllCoroutines();
            RemoveSdAndBc2d(m_selectAmadaEatTrans);
            m_selectAmadaEatTrans.DOKill();
            m_selectAmadaEatTrans.DOScale(m_selectAmadaEatTrans.localScale * 0.5f, 1);
            m_selectAmadaEatTrans.DOLocalMove(new Vector3(2, 0.6f, 0), 1).OnComplete(() =>
            {
                amadaAnimator.Play("amand_eat");

                if (m_selectAmadaEatTrans.name.Equals("drinkObj"))
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/heshui");
                }
                else
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/eating");
                }
                StopAllCoroutines();
                AfterTime(2f, () => {
                    if (m_selectAmadaEatTrans.name.Equals("drinkObj"))
                    {
                        AudioManager.Instance.StopSoundEffect("Tools/heshui");
                    }
                    else
                    {
                        AudioManager.Instance.StopSoundEffect("Tools/eating");
                    }
                    DestroyImmediate(m_selectAmadaEatTrans.gameObject);
                    m_selectAmadaEatTrans = null;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/amandaEat");
                    UnLockTools(eatTransList);
                    OverAllGame();
                });
            });
        }
    }

    /// <summary>
    /// Any remaining entry means more to eat and the hint is shown again; when every entry is null,
    /// or the list itself is null, the finish button appears.
    /// </summary>
    void OverAllGame()
    {
        bool isover = true;
        if (eatTransList != null)
        {
            for (int i = 0; i < eatTransList.Count; i++)
            {
                if (null != eatTransList[i])
                {
                    isover = false;
                    break;
                }
            }
        }
        if (isover)
        {
            LunchTimeController.Instance.ui.ShowFinishBtn();
        }
        else
        {
            EatFinger();
        }
    }

    /// <summary>
    /// Hints from every burger piece that is active and still has a collider, that is, not yet
    /// placed, to the burger target; nothing is shown when none remain.
    /// </summary>
    void BurgerFinger()
    {
        var fromList = new List<Vector3>();
        fromList.Clear();
        foreach (var item in burgerTransList)
        {
            if (item != null && item.gameObject.activeSelf && item.GetComponent<BoxCollider2D>() != null)
            {
                fromList.Add(item.position);
            }
        }
        if (fromList != null && fromList.Count > 0)
        {
            FingerPToPByOneMore(fromList, burgerPartBc2d.transform.position);
        }
    }

    /// <summary>
    /// Same as BurgerFinger for the cake pieces and the cake target.
    /// </summary>
    void CakeFinger()
    {
        var fromList = new List<Vector3>();
        fromList.Clear();
        foreach (var item in cakeGameTransList)
        {
            if (item != null && item.gameObject.activeSelf && item.GetComponent<BoxCollider2D>() != null)
            {
                fromList.Add(item.position);
            }
        }
        if (fromList != null && fromList.Count > 0)
        {
            FingerPToPByOneMore(fromList, cakePartBc2d.transform.position);
        }
    }

    /// <summary>
    /// Same as BurgerFinger for this round's fruits and the machine target.
    /// </summary>
    void JuicerFinger()
    {
        var fromList = new List<Vector3>();
        fromList.Clear();
        foreach (var item in juicerTransList)
        {
            if (item != null && item.gameObject.activeSelf && item.GetComponent<BoxCollider2D>() != null)
            {
                fromList.Add(item.position);
            }
        }
        if (fromList != null && fromList.Count > 0)
        {
            FingerPToPByOneMore(fromList, juicerPartBc2d.transform.position);
        }
    }

    /// <summary>
    /// Needs eatTransList to hold at least four entries. Sources are the remaining dishes in order
    /// and targets are added in the same order, alex for entries 0 and 2 and amada for 1 and 3, so
    /// the two lists stay aligned.
    /// </summary>
    void EatFinger()
    {
        var fromList = new List<Vector3>();
        fromList.Clear();
        foreach (var item in eatTransList)
        {
            if (item != null)
            {
                fromList.Add(item.position);
            }
        }
        var target = new List<Vector3>();
        target.Clear();
        if (eatTransList[0] != null)
        {
            target.Add(alexCollider.transform.position);
        }
        if (eatTransList[1] != null)
        {
            target.Add(amadaCollider.transform.position);
        }
        if (eatTransList[2] != null)
        {
            target.Add(alexCollider.transform.position);
        }
        if (eatTransList[3] != null)
        {
            target.Add(amadaCollider.transform.position);
        }
        if (fromList != null && fromList.Count > 0)
        {
            FingerPToPByMore(fromList, target);
        }
    }

    /// <summary>
    /// Tints every juice renderer with m_color and gives both pouring effects a start colour with
    /// alpha 180/255, about 0.71.
    /// </summary>
    void SetColor()
    {
        foreach (var item in srByColorList)
        {
            item.color = m_color;
        }
        hPs.startColor = new Color(m_color.a, m_color.g, m_color.b, 180 / 255f);
        cupPs.startColor = new Color(m_color.a, m_color.g, m_color.b, 180 / 255f);
    }

    /// <summary>
    /// Removes the lock buttons from the current round's fruits after unlocking them, and from the
    /// template's fruits 2, 4 and 6 as well, so later clones start unlocked.
    /// </summary>
    public void UnlockContents()
    {
        for (int i = 0; i < juicerTransList.Count; i++)
        {
            UIToolIconButton sdr = juicerTransList[i].GetComponent<UIToolIconButton>();
            if (sdr != null)
            {
                if (sdr.GetComponent<SpriteDrag>() != null)
                {
                    sdr.GetComponent<SpriteDrag>().enabled = true;
                }
                sdr.Unlock();
                DestroyImmediate(sdr);
            }
        }
        var tt = juicerGameObj.transform.Find("sjuicerObj/sgjuicer/sjuicer2/RenegadeUse");
        if (tt.GetComponent<UIToolIconButton>() != null)
        {
            Destroy(tt.GetComponent<UIToolIconButton>());
        }
        tt = juicerGameObj.transform.Find("sjuicerObj/sgjuicer/sjuicer4/bananaUse");
        if (tt.GetComponent<UIToolIconButton>() != null)
        {
            Destroy(tt.GetComponent<UIToolIconButton>());
        }
        tt = juicerGameObj.transform.Find("sjuicerObj/sgjuicer/sjuicer6/carrotUse");
        if (tt.GetComponent<UIToolIconButton>() != null)
        {
            Destroy(tt.GetComponent<UIToolIconButton>());
        }
    }

    /// <summary>
    /// Unlocks every tray icon, inactive ones included.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (var item in toolsTrans.GetComponentsInChildren<UIToolIconButton>(true))
        {
            item.Unlock();
        }
    }

    public void OnUnlockFruitClick(GameObject obj)
    {
        obj.GetComponent<SpriteDrag>().enabled = true;
    }

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable, so a disabled view gets no camera messages.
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
    /// On CAMERA_END the hint finger goes to the Bear sorting layer, and on CAMERA_START back to
    /// Default.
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
