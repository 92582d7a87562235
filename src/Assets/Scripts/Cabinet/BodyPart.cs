/*
 * Dresses a character's body, arms and hips with clothing sprites, either copied from a saved
 * character or loaded at runtime as PNG files from streaming assets. Start runs the copy path and
 * shows an old placeholder object wherever a copied part ends up hidden. ChangeCloth and
 * ChangePants hide the placeholders, then start one loading coroutine per part. Each coroutine
 * destroys the part's previous runtime texture, assigns the new sprite and gives the part the
 * armature's sorting order so it draws with the skeleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Bone2D;

public class BodyPart:MonoBehaviour
{
	public SpriteRenderer armL;//手肘
	public SpriteRenderer armR;//手肘
	public SpriteRenderer body;

	public SpriteRenderer phip;//裤子

	public GameObject oldBody;
	public GameObject oldArmR;
	public GameObject oldArmL;

	public GameObject oldHip;

	public Armature armature;//虚拟骨骼控制，用于播放表情动画

	void Start()
	{
		
		BodyPart saveBody=null;
		// The saved character is skipped when it is this object's own parent, so a body never
		// copies from itself.
		if(GameManager.Instance.savedBoy!=null&&GameManager.Instance.savedBoy!=this.gameObject.transform.parent.gameObject)
		{
			saveBody=GameManager.Instance.savedBoy.GetComponentInChildren<BodyPart>();
		}
		
		if(saveBody!=null&&GameManager.Instance.isChangeCloth)
		{
			SetSpriteFromSaved(body,saveBody.body);
			SetSpriteFromSaved(armL,saveBody.armL);
			SetSpriteFromSaved(armR,saveBody.armR);
			SetSpriteFromSaved(phip,saveBody.phip);

			// Placeholders are shown only when the matching copied renderer was left inactive,
			// which happens when the saved part had no sprite.
			oldBody.SetActive(!body.gameObject.activeSelf);
			oldArmR.SetActive(!armL.gameObject.activeSelf);
			oldArmL.SetActive(!armR.gameObject.activeSelf);
			oldHip.SetActive(!phip.gameObject.activeSelf);
		}

	}

	//复制衣服图片资源
	private void SetSpriteFromSaved(SpriteRenderer dest,SpriteRenderer src)
	{
		// Parts whose grandparent is on the UI layer are moved to the UI sorting layer so they
		// render with the interface.
		if(gameObject.transform.parent.parent != null &&
		   gameObject.transform.parent.parent.gameObject.layer == LayerMask.NameToLayer("UI"))
		{
			dest.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		}
		
		if(dest!=null&&src!=null&&src.sprite!=null)
		{
			dest.sprite=src.sprite;
			Renderer destParentRenderer=dest.transform.parent.GetComponent<Renderer>();
			Renderer srcParentRenderer=src.transform.parent.GetComponent<Renderer>();
			if(destParentRenderer!=null && srcParentRenderer!=null)
			{
				destParentRenderer.enabled=srcParentRenderer.enabled;
			}
			
			src.sortingOrder=armature.sortingOrder;
			dest.sortingOrder=armature.sortingOrder;
			
		}
		
		// A null source sprite hides the destination, so an empty saved slot gives an empty part
		// here.
		if(dest!=null&&src!=null)
		{
		   if(src.sprite!=null)
		   {
			    dest.gameObject.SetActive(true);
		   }else
		   {
			    dest.gameObject.SetActive(false);
		   }
		}
	}

	//设置二维图片资源显示
	public void SetOldClothState(bool isShow=false)
	{
		oldArmL.SetActive(isShow);
		oldArmR.SetActive(isShow);
		oldBody.SetActive(isShow);
	}

	//清空衣物
	public void ResetCloth()
	{
		DestorySprite(armL);
		DestorySprite(armR);
		DestorySprite(body);

		armL.gameObject.SetActive(false);
		armR.gameObject.SetActive(false);
		body.gameObject.SetActive(false);
	}
	//更换衣物
	public void ChangeCloth(string i)
	{
		SetOldClothState(false);
		// For example, ChangeCloth("3") loads Lv1/cloth/clothes_3_r.png into armL; the three loads
		// finish independently and in any order.
		string url1="Lv1/cloth/clothes_"+i+"_r.png";
		string url2="Lv1/cloth/clothes_"+i+"_l.png";
		string url4="Lv1/cloth/clothes_"+i+"_body.png";

		StartCoroutine(LoadTextureAndReplace(url1,armL,(t) =>
		{
			armL.gameObject.SetActive(true);
			armL.sortingOrder=armature.sortingOrder;
		}));

		StartCoroutine(LoadTextureAndReplace(url2,armR,(t) =>
		{
			armR.gameObject.SetActive(true);
			armR.sortingOrder=armature.sortingOrder;
		}));

		StartCoroutine(LoadTextureAndReplace(url4,body,(t) =>
		{
			body.gameObject.SetActive(true);
			body.sortingOrder=armature.sortingOrder;
		}));
	}

	//设置二维图片资源显示
	public void SetOldPantsState(bool isShow=false)
	{
		oldHip.SetActive(isShow);
	}
	//清空裤子
	public void ResetPants()
	{
		DestorySprite(phip);
		phip.gameObject.SetActive(false);
	}
	//更换裤子
	public void ChangePants(string i)
	{
		SetOldPantsState(false);
		string url3="Lv1/Pant/pants_"+i+"_hop.png";
		StartCoroutine(LoadTextureAndReplace(url3,phip,(t) =>
		{
			phip.gameObject.SetActive(true);
			phip.sortingOrder=armature.sortingOrder;
		}));
	}

	private void DestorySprite(SpriteRenderer sr)
	{
		// Packed sprites belong to an atlas and are left in place, as are empty renderers.
		if(sr.sprite!=null&&sr.sprite.texture!=null&&!sr.sprite.packed)
		{
			DestroyImmediate(sr.sprite.texture,false);
			DestroyImmediate(sr.sprite,false);
			sr.sprite=null;
		}
	}

	private IEnumerator LoadTextureAndReplace(string url,SpriteRenderer sr,Action<Texture2D> callBack=null)
	{
		WWW www = new WWW(ResManager.streamingAssetPath+url);
		yield return www;
		if(www.isDone)
		{
			// The previous texture and sprite are destroyed before the new one is assigned, so
			// repeated changes do not pile up textures.
			if(sr!=null&&sr.sprite!=null&&!sr.sprite.packed&&sr.sprite.texture!=null)
			{
				DestroyImmediate(sr.sprite.texture, false);
				if(sr!=null&&sr.sprite!=null)
				{
					DestroyImmediate(sr.sprite, false);
					sr.sprite=null;
				}
				
			}else
			{
				sr.sprite=null;
			}
			
			// The callback runs on both success and failure and receives null when the download
			// reported an error.
			if(www.error == null || www.error.Length == 0)
			{
				Texture2D tex = www.textureNonReadable;//can not read from file.
				tex.wrapMode = TextureWrapMode.Clamp;
				
				// The sprite spans the whole texture, has its pivot at the centre and uses 100
				// pixels per world unit.
				sr.sprite=Sprite.Create(tex, 
				                        new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f), 
				                        100.0f, 0, SpriteMeshType.FullRect);
				tex.name=url;

				if(callBack!=null)
					callBack(tex);
			}else
			{
				if(callBack!=null)
					callBack(null);
			}
		}
		
		www.Dispose();
	}
}
