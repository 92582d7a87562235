/*
 * Drives the level-select map. Awake shrinks every level marker to zero scale. PreLoad sets the
 * background and marks loading done, and it must run before StartUp or no level appears. StartUp
 * tints markers by the "DoneMap" progress and then starts a chained pop-in animation. As each
 * marker finishes, it moves from lvTransList to lvTransCompeleteList, and after the last one
 * colliders are added so markers can be pressed. OnDown routes a press by object name through the
 * unlock rules to an OnLvN method, which stores the choice and loads that level's scene after a
 * particle effect and delays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MapView : CommonViewManager 
{
	public SpriteRenderer bgSpr;
	/// <summary>
	/// PlayLvOutAni does nothing while this is false.
	/// </summary>
	bool m_isLoadCompelete = false;
	/// <summary>
	/// Emptied by the pop-in chain, which always takes index 0. lvTransCompeleteList ends up in the
	/// same order, and the OnLvN methods index into it 0 to 5.
	/// </summary>
	public List<Transform> lvTransList;
	List<Transform>lvTransCompeleteList;
	/// <summary>
	/// Locks input once a level is chosen. It is released only when a locked level is pressed.
	/// </summary>
	bool m_isClick = false;

	//role
	public Transform RoleTrans;
	
	void Awake () 
	{      
		// With no levels, lvTransCompeleteList stays null. AddLvConllider checks for that.
		if(null == lvTransList || lvTransList.Count <= 0)
		{
			return;
		}

		foreach(Transform item in lvTransList)
		{
			item.localScale = Vector3.zero;
		}
		
		lvTransCompeleteList = new List<Transform>();
		lvTransCompeleteList.Clear();
	}

	public void PreLoad () 
	{
		bgSpr.sprite = ResManager.Instance.GetAsset("M04Map/bg.png", ResManager.AssetPath.StreamingAssets).sprite;

		m_isLoadCompelete = true;
	}

	public void StartUp()
	{
		SetLvDoneOrNot();
		PlayLvOutAni();

		// Skipped once "rateUsOk" is nonzero. When the "rateUs" counter has reached 6, it is reset
		// to 0 and the rate popup is shown.
		int isRateUs = PlayerPrefs.GetInt("rateUsOk", 0);
		if(isRateUs == 0)
		{	
			int rateUsCount = PlayerPrefs.GetInt("rateUs", 0);
			if(rateUsCount >= 6)
			{
				PlayerPrefs.SetInt("rateUs", 0);
				
				RateUsPopUp Rate = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
				Rate.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
				Rate.transform.localScale = Vector3.one;
				Rate.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Counts finished pop-ins. The fly sound plays on the first, third and fifth.
	/// </summary>
	int m_shownLvCount = 0;
	void PlayLvOutAni()
	{
		if(false == m_isLoadCompelete)
		{
			return;
		}

		if(null == lvTransList || lvTransList.Count <= 0)
		{
			return;
		}

		// Always animates the head of the list, and the completion removes it. So the recursion
		// walks front to back, each marker taking 0.15s after the one before.
		lvTransList[0].DOKill();

		lvTransList[0].DOScale(Vector3.one,0.15f).SetEase(Ease.Linear).OnComplete(() => {
			if(m_shownLvCount == 0 || m_shownLvCount == 2 || m_shownLvCount == 4)
			{
				AudioManager.Instance.PlaySoundEffect("Tools/fly",1);
			}
			m_shownLvCount ++;

			Transform lvSTrans = lvTransList[0];	
			lvTransList.Remove(lvSTrans);
			lvTransCompeleteList.Add(lvSTrans);

			if(null != lvTransList && lvTransList.Count > 0)
			{
				PlayLvOutAni();
			}else{
				// Colliders are added only after the last pop-in, so no marker can be pressed
				// while the animation is running.
				AddLvConllider();
			}
		});
	}

	void AddLvConllider()
	{
		if(null == lvTransCompeleteList || lvTransCompeleteList.Count <= 0)
		{
			return;
		}

		foreach(Transform lvSTrans in lvTransCompeleteList)
		{
			BoxCollider2D boxCollider = lvSTrans.GetComponent<BoxCollider2D>();
			if(null == boxCollider)
			{
				boxCollider = lvSTrans.gameObject.AddComponent<BoxCollider2D>();
			}
			boxCollider.enabled = true;
			lvSTrans.gameObject.layer = LayerMask.NameToLayer("Interactive");
		}
	}

	void SetLvDoneOrNot()
	{
		// Number of finished levels, 0 if never saved.
		int lvDoneCounts = PlayerPrefs.GetInt("DoneMap", 0);
		if(null == lvTransList || lvTransList.Count <= 0)
		{
			return;
		}

		for(int i=0;i<lvTransList.Count;i++)
		{
			Transform item = lvTransList[i];

			item.Find("bottom").GetComponent<SpriteRenderer>().color = Color.gray;
			item.Find("num").GetComponent<SpriteRenderer>().color = Color.gray;

			// Example: with DoneMap=2, indices 0, 1 and 2 turn white and 3 onward stay gray. Index
			// i is level i+1, which matches CheakClickLv's rule that lvN needs DoneMap ≥ N-1.
			if(i <= lvDoneCounts)
			{
				item.Find("bottom").GetComponent<SpriteRenderer>().color = Color.white;
				item.Find("num").GetComponent<SpriteRenderer>().color = Color.white;
			}
		}
		

		// The marker at index DoneMap, the next level to play, takes its sprites from its
		// "bottom/bb" and "bottom/blue" children. When DoneMap ≥ Count, none is marked.
		if(lvDoneCounts >= 0 && lvDoneCounts < lvTransList.Count)
		{
			lvTransList[lvDoneCounts].Find("num").GetComponent<SpriteRenderer>().sprite = lvTransList[lvDoneCounts].Find("bottom/bb").GetComponent<SpriteRenderer>().sprite;
			lvTransList[lvDoneCounts].Find("bottom").GetComponent<SpriteRenderer>().sprite = lvTransList[lvDoneCounts].Find("bottom/blue").GetComponent<SpriteRenderer>().sprite;
		}
	}

	void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
		if(null == evt.pressObject || m_isClick == true)
		{
			return;
		}

		// Squash-and-stretch: (1.05, 0.95), then (0.95, 1.05), then back to 1, over 0.5s in total.
		float initScale = 1;
		DG.Tweening.Sequence seq = DOTween.Sequence();
		
        seq.Append(evt.pressObject.transform.DOScale(new Vector3(initScale + 0.05f, initScale - 0.05f, 1.0f), 0.15f));
        seq.Append(evt.pressObject.transform.DOScale(new Vector3(initScale - 0.05f, initScale + 0.05f, 1.0f), 0.2f));
        seq.Append(evt.pressObject.transform.DOScale(new Vector3(initScale, initScale, 1.0f), 0.15f));
        seq.Play();

		m_isClick = true;

		AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

		string cheackName = evt.pressObject.name;

		CheakClickLv(cheackName);
	}

	void CheakClickLv(string cheackName)
	{
		int lvDoneCounts = PlayerPrefs.GetInt("DoneMap", 0);

		// "lv1" is always open. A locked level releases m_isClick so another press can be made.
		switch(cheackName)
		{
			case "lv1":
				OnLv1AboutClick();
				break;
			case "lv2":
				if(lvDoneCounts >= 1)
				{
					OnLv2AboutClick();
				}else{
					m_isClick = false;
				}
				break;
			case "lv3":
				if(lvDoneCounts >= 2)
				{
					OnLv3AboutClick();
				}else{
					m_isClick = false;
				}
				break;
			case "lv4":
				if(lvDoneCounts >= 3)
				{
					OnLv4AboutClick();
				}else{
					m_isClick = false;
				}
				break;
			case "lv5":
				if(lvDoneCounts >= 4)
				{
					OnLv5AboutClick();
				}else{
					m_isClick = false;
				}
				break;
			case "lv6":
				if(lvDoneCounts >= 5)
				{
					OnLv6AboutClick();
				}else{
					m_isClick = false;
				}
				break;
		}
	}

	public void OnLv1AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - Camping Preparation",1);
		// Every level choice resets "GetMap" to 0.
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);

		// Index 0 is the first marker, because the pop-in chain fills the list in order.
		JumpAfter(lvTransCompeleteList[0], 1, "Cabinet");
	}

	void JumpAfter(Transform lvSTrans, int lv, string name)
	{
		Transform select = lvSTrans;
		// Expects a "lightObj" child with a ParticleSystem.
		select.Find("lightObj").gameObject.SetActive(true);
		select.Find("lightObj").GetComponent<ParticleSystem>().Play();
		AudioManager.Instance.PlaySoundEffect("Tools/particle",1);
		
		// "SelectMap" is written only when the AfterTime callback runs. GoToNextScene then waits
		// another 0.6s before creating Loading.
		AfterTime(1,()=>{
			PlayerPrefs.SetInt("SelectMap", lv);
			
			StartCoroutine(GoToNextScene(name));
		});
	}

	IEnumerator GoToNextScene(string sceneName)
	{
		yield return new WaitForSeconds(0.6f);
		Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = sceneName;
	}

	public void OnLv2AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - On the Road Game",1);
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);
		JumpAfter(lvTransCompeleteList[1], 2, "CleanClass");
	}

	public void OnLv3AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - Max Clean Up",1);
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);
		JumpAfter(lvTransCompeleteList[2], 3, "ClassTime");
	}

	public void OnLv4AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - Tent Build",1);
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);
		JumpAfter(lvTransCompeleteList[3], 4, "LunchTime");
	}

	public void OnLv5AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - Color Ball Game",1);
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);
		JumpAfter(lvTransCompeleteList[4], 5, "ScienceClass");
	}

	public void OnLv6AboutClick()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Map/map - Camping Fire",1);
		PlayerPrefs.SetInt("GetMap", 0);
		int curMap = PlayerPrefs.GetInt("SelectMap", 1);
		JumpAfter(lvTransCompeleteList[5], 6, "SoccerTraining");
	}
}
