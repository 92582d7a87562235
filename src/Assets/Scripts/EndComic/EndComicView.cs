/*
 * Plays the ending comic as a timed sequence: three preloaded panel sprites slide into place with
 * staggered delays while voice clips play in step, and a skip button pops in. Whether the sequence
 * ends on its own or is skipped, it stops audio and coroutines, then spawns a Loading object aimed
 * at the Map scene. soundPath records the latest voice clip so that clip can be stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndComicView : CommonViewManager
{



	public SpriteRenderer comicSpr1;
	public SpriteRenderer comicSpr2;
	public SpriteRenderer comicSpr3;
	public GameObject skipBtnObj;
	public GameObject maskObj;
	public GameObject KylieObj;
	public string soundPath;


	public override void PreLoad(){
		comicSpr1.sprite = ResManager.Instance.GetAsset("M07Comic/2_1.png").sprite;
		comicSpr2.sprite = ResManager.Instance.GetAsset("M07Comic/2_2.png").sprite;
		comicSpr3.sprite = ResManager.Instance.GetAsset("M07Comic/2_3.png").sprite;
	}
	
	public override void StartUp(){

		comicSpr1.transform.DOKill();
		comicSpr1.transform.DOLocalMove(new Vector3(0f, 2.32f, 0f), 1f);
		AudioManager.Instance.PlaySoundEffect("VO/Comic 2/comic 2-1");
		soundPath = "VO/Comic 2/comic 2-1";

		comicSpr2.transform.DOKill();
		comicSpr2.transform.DOLocalMove(new Vector3(0f, -0.38f, 0f), 1f).SetDelay(2.3f);

		// Fires at 3.3 s, when panel 2's 2.3 s delay plus its 1 s slide have both finished.
		AfterTime(3.3f,()=>{
			AudioManager.Instance.PlaySoundEffect("VO/Comic 2/comic 2-3");
			soundPath = "VO/Comic 2/comic 2-3";
		});

		skipBtnObj.transform.DOKill();
		// The button grows to 0.6 scale from 2.3 s on, together with panel 2.
		skipBtnObj.transform.DOScale(Vector3.one * 0.6f, 0.5f).SetEase(Ease.OutBack).SetDelay(2.3f).OnComplete(() => {
			AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
		});
		skipBtnObj.GetComponent<Button>().enabled = true;

		comicSpr3.transform.DOKill();
		comicSpr3.transform.DOLocalMove(new Vector3(0f, -3.05f, -0.1f), 1f).SetDelay(4.9f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("VO/Comic 2/comic 2-4");
			soundPath = "VO/Comic 2/comic 2-4";
		});

		// Ends the comic at 9 s. The last voice clip is stopped, pending delayed callbacks are
		// cancelled, and then control passes to the loader.
		AfterTime(9f,()=>{
			if(!string.IsNullOrEmpty(soundPath)){
				AudioManager.Instance.StopSoundEffect(soundPath);
			}
			StopAllCoroutines();
			Loading loading = (Instantiate(Resources.Load<Loading>("Loading")));
			loading.nextScene = "Map";
		});

	}


	public void OnClickSkip(){
		

		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		if(!string.IsNullOrEmpty(soundPath)){
			AfterTime(1f,()=>{
				AudioManager.Instance.StopAll();
			});
		}
		StopAllCoroutines();
		Loading loading = (Instantiate(Resources.Load<Loading>("Loading")));
		loading.nextScene = "Map";
		return;



	}







}
