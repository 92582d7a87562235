/*
 * Runs the home screen intro and its taps. StartUp plays the chalk-writing animation and the title
 * voice, then at 3.36 s starts the play-button animation, which hands over to a looping static
 * button and asks the UI controller to show the side buttons. Update widens the pen mask while the
 * word is being drawn. OnClick reacts to taps by object name, wobbling the logo or, once only,
 * squashing the play button and loading the Comic scene.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class HomeView : CommonViewManager
{
    public Transform moreGameTrans;

    public Transform logoTrans;
    public Animator homeAnimator;
    public SpriteRenderer bgSr;
    public ParticleSystem ps;

    public GameObject penObj;
    public GameObject btnObj;

    public Animator penAnimator;
    public Animator btnAnimator;

    private float m_v = 0;

    private bool m_isPlay = true;

    private void SetMoreGameBtn()
    {
        this.moreGameTrans = GameObject.Find("MoreGameButton").transform;
        // y follows the width/height ratio: 1920x1080 gives 1.778*1.28-4.42 ≈ -2.14, and 1080x1920
        // gives 0.5625*1.28-4.42 = -3.70; x and z are kept.
        float y = ((float)Screen.width / (float)Screen.height) * 1.28f - 4.42f;
        float x = this.moreGameTrans.localPosition.x;
        float z = this.moreGameTrans.localPosition.z;
        this.moreGameTrans.localPosition = new Vector3(x, y, z);
    }

    public override void PreLoad()
    {
        bgSr.sprite = ResManager.Instance.GetAsset("M02Home/bg.png", ResManager.AssetPath.StreamingAssets).sprite;
    }

    public override void StartUp()
    {
        SetChalkAnimation();
        // Timeline: pen shown and button animation started at 3.36 s, static button at 5.36 s,
        // side buttons at 5.86 s.
        AfterTime(3.36f, () =>
        {
            SetPlayBtnAnimation();
        });
    }

    public SpriteMask penMask;
    private bool m_isDrawWord = false;

    private void SetCaracterAnimation()
    {

    }

    private void SetChalkAnimation()
    {
        penAnimator.Play("w");
        AudioManager.Instance.PlayMusic("VO/title");
        AfterTime(3.36f, () =>
        {
            penObj.SetActive(true);
        });
        m_isDrawWord = true;
    }

    private void SetPlayBtnAnimation()
    {
        btnAnimator.Play("button");
        AfterTime(2f, () =>
        {
            btnAnimator.gameObject.SetActive(false);
            btnObj.SetActive(true);
            btnObj.transform.DOKill();
            btnObj.transform.localScale = Vector3.one;
            // After DOKill and a reset to 1, the button scales between 1 and 0.9 forever, since -1
            // loops with yoyo.
            btnObj.transform.DOScale(Vector3.one * 0.9f, 1).SetLoops(-1, LoopType.Yoyo);
            AfterTime(0.5f, () => {
                HomeController.Instance.uiController.ShowOtherButtons();
            });
        });
    }

    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        float size = 1f;
        switch (evt.pointerOnObject.name)
        {
            case "LogoObj":
                // The collider stays off until the 0.5 s squash-and-stretch ends, so taps during
                // it are ignored; the local ps is the logo's child system, not the field.
                evt.pointerOnObject.GetComponent<Collider2D>().enabled = false;
                AudioManager.Instance.PlaySoundEffect("UI/show");
                ParticleSystem ps = evt.pointerOnObject.GetComponentInChildren<ParticleSystem>();
                if (ps)
                {
                    ps.Play();
                }
                size = 1;
                // With size 1 the scale goes to (1.05, 0.95) in 0.15 s, then (0.95, 1.05) in 0.2
                // s, then back to (1, 1) in 0.15 s.
                Sequence sequence = DOTween.Sequence();
                sequence.Append(evt.pointerOnObject.transform.DOScale(
                          new Vector3(size + 0.05f, size - 0.05f, 1f), 0.15f)
                      );
                sequence.Append(evt.pointerOnObject.transform.DOScale(
                          new Vector3(size - 0.05f, size + 0.05f, 1f), 0.2f)
                      );
                sequence.Append(evt.pointerOnObject.transform.DOScale(new Vector3(size, size, 1f), 0.15f));
                sequence.Play().OnComplete(() =>
                {
                    evt.pointerOnObject.GetComponent<Collider2D>().enabled = true;
                });
                AudioManager.Instance.PlayMusic("VO/title");
                break;
            case "btnSpr":
                if (m_isPlay)
                {
                    // m_isPlay is set to false on the first tap, so the scene change starts only
                    // once.
                    m_isPlay = false;
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");
                    size = 0.9f;
                    Transform tempTrans = evt.pointerOnObject.transform;
                    // Around 0.9 the scale goes to (1.0, 0.8), then (0.8, 1.0), then (0.9, 0.9),
                    // 0.55 s in all, before the voice and a Comic load delayed 1.5 s.
                    sequence = DOTween.Sequence();
                    sequence.Append(
                            tempTrans.DOScale(new Vector3(size + 0.1f, size - 0.1f, 1f), 0.2f)
                        );
                    sequence.Append(
                            tempTrans.DOScale(new Vector3(size - 0.1f, size + 0.1f, 1f), 0.2f)
                        );
                    sequence.Append(tempTrans.DOScale(new Vector3(size, size, 1f), 0.15f));
                    sequence.Play().OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/pre1_home/play click");
                        NextScene("Comic", 1.5f);
                    });
                }
                break;
        }
    }

    void NextScene(string sceneName, float time)
    {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = sceneName;
        loading.delay = time;
    }

    void Update()
    {
        if (m_isDrawWord)
        {
            // The mask width grows 1.5 units per second and stops once it passes -3; a start of -6
            // would take 2 s.
            penMask.maskSize.x += Time.deltaTime * 1.5f;

            if (penMask.maskSize.x > -3)
            {
                m_isDrawWord = false;
            }
        }
    }

}
