/*
 * Spins a loading indicator without end. Each round rotates three full turns backward plus a
 * preset offset picked at random, easing out over 3.5 s. It then waits 0.5 s through a coroutine
 * and starts the next round.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
public class LoadingAout : MonoBehaviour
{

    private List<float> m_rotateAngleList;

    private void Awake()
    {

        m_rotateAngleList = new List<float>();
        m_rotateAngleList.Clear();
        m_rotateAngleList.Add(-40);
        m_rotateAngleList.Add(-111);
        m_rotateAngleList.Add(-185);
        m_rotateAngleList.Add(-258);
        m_rotateAngleList.Add(-328);
    }


    private void Start()
    {
        LoadingRotate();
    }


    private void LoadingRotate()
    {
        int randomNum = Random.Range(0, m_rotateAngleList.Count);
        float rotateAngle = m_rotateAngleList[randomNum];
        transform.DOKill();
        // Example: picking -111 gives a target z of -1191. FastBeyond360 keeps the full turns
        // instead of taking the shortest path.
        transform.DOLocalRotate(new Vector3(0, 0, -1080 + rotateAngle), 3.5f, RotateMode.FastBeyond360).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            AfterTime(0.5f, () =>
            {
                StopAllCoroutines();
                LoadingRotate();
            });
        });
    }

    public void AfterTime(float time, System.Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, System.Action callBack)
    {

        // The callback runs only after the wait, and is skipped when null.
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }



    }


}
