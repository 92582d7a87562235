/*
 * Plays the first story comic as a fixed timeline once PreLoad has set the three panel sprites.
 * The panels slide in one by one with their voice lines, the skip button pops in, a character
 * flies in with a speech bubble, and at 20 s a Loading prefab takes the game to the Map scene.
 * soundPath holds the path of the voice clip started last, so the timeline's end and OnClickSkip
 * can both stop whatever is still speaking.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComicView : CommonViewManager {

    public SpriteRenderer comicSpr1;
    public SpriteRenderer comicSpr2;
    public SpriteRenderer comicSpr3;

    public GameObject skipBtnObj;
    public GameObject maskObj;

    public override void PreLoad()
    {
        
        comicSpr1.sprite = ResManager.Instance.GetAsset("M03Comic/1_1.png", ResManager.AssetPath.StreamingAssets).sprite;
        comicSpr2.sprite = ResManager.Instance.GetAsset("M03Comic/1_2.png", ResManager.AssetPath.StreamingAssets).sprite;
        comicSpr3.sprite = ResManager.Instance.GetAsset("M03Comic/1_3.png", ResManager.AssetPath.StreamingAssets).sprite;
    }

    public GameObject AlexObj;
    public Animator alexAni;
    string soundPath;
    public Transform dialogTrans;

    public override void StartUp()
    {   
        // DOKill drops any earlier tween on the panel so a repeated StartUp does not stack moves;
        // each panel slides to its slot on a shared x of -1.14 over 1 s.
        comicSpr1.transform.DOKill();
        comicSpr1.transform.DOLocalMove(new Vector3(-1.14f, 2.32f, 0f), 1f);

        AudioManager.Instance.PlaySoundEffect("VO/Comic 1/comic 1-1");
        soundPath = "VO/Comic 1/comic 1-1";

        comicSpr2.transform.DOKill();
        // Panel 2 and its voice both begin at 4 s, the voice through a separate AfterTime; panel
        // 3's voice instead waits for its slide to end at 9 s.
        comicSpr2.transform.DOLocalMove(new Vector3(-1.14f, 0.23f, 0f), 1f).SetDelay(4f);        
        AfterTime(4f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Comic 1/comic 1-2");
            soundPath = "VO/Comic 1/comic 1-2";
        });

        skipBtnObj.transform.DOKill();
        skipBtnObj.transform.DOScale(Vector3.one * 0.6f, 0.5f)
            .SetDelay(5.5f).SetEase(Ease.OutBack).OnComplete(() => {
                AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
            });
        // The Button is enabled at once; only its scale-in waits for the 5.5 s delay.
        skipBtnObj.GetComponent<Button>().enabled = true;
        comicSpr3.transform.DOKill();
        comicSpr3.transform.DOLocalMove(new Vector3(-1.14f, -2.92f, 0f), 1f).SetDelay(8f).OnComplete(() => {
            AudioManager.Instance.PlaySoundEffect("VO/Comic 1/comic 1-3");
            soundPath = "VO/Comic 1/comic 1-3";
        });

        // At 13 s the mask appears and the character flies in; the bubble, animation and voice 1-5
        // start only when ToolFly calls back.
        AfterTime(13, () =>
        {
            maskObj.gameObject.SetActive(true);
            ToolFly(AlexObj.transform, new Vector3(1.5f, -6.9f, 0f), () => {
                dialogTrans.DOScale(Vector3.one * 1.5f, 0.5f);
                alexAni.Play("alex_comic");
                AudioManager.Instance.PlaySoundEffect("VO/Comic 1/comic 1-5");
                soundPath = "VO/Comic 1/comic 1-5";
            });
        });

        AfterTime(19, () =>
        {
            dialogTrans.DOScale(Vector3.zero, 0.5f);
        });

        // At 20 s the current voice is stopped, StopAllCoroutines halts this view's coroutines,
        // and the Map scene is loaded.
        AfterTime(20, () =>
        {
            if (!string.IsNullOrEmpty(soundPath))
            {
                AudioManager.Instance.StopSoundEffect(soundPath);
            }
            StopAllCoroutines();
            Loading loading = GameObject.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
            loading.nextScene = "Map";
        });
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // soundPath is set at the start of StartUp, so before playback a tap only plays the click
        // sound; after it, the scene change follows 0.5 s later.
        if (!string.IsNullOrEmpty(soundPath))
        {
            AudioManager.Instance.StopSoundEffect(soundPath);

            AfterTime(0.5f, () =>
            {
                StopAllCoroutines();
                Loading loading = GameObject.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
                loading.nextScene = "Map";
                AudioManager.Instance.StopMusicByPath(soundPath);
            });
        }

        
    }
}
