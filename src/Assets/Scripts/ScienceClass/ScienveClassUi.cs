/*
 * Finish-button handler that slides the button out and then stores map 5 in PlayerPrefs. "DoneMap"
 * only ever rises. It then increments the "rateUs" counter and plays the controller view's end
 * animation. The unlock hooks do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScienveClassUi : CommonUIManager
{
	public override void OnClickFinish ()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		buttonFinish.transform.DOLocalMoveX(60, .5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				PlayerPrefs.SetInt("GetMap", 5);
				int lv = PlayerPrefs.GetInt("DoneMap");
				if(5 >= lv)
					PlayerPrefs.SetInt("DoneMap", 5);
				int rateUsCount = PlayerPrefs.GetInt("rateUs", 0);
				PlayerPrefs.SetInt("rateUs", rateUsCount + 1);
				HideFinishBtn();
				ScienceClassController.Instance.view.PlayEndAni();
			});
		buttonFinish.enabled = false;
	}
    public void UnlockContents()
    {
    }
    public void UnlockLevels()
    {
    }
}
