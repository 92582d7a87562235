/*
 * Loading screen that survives the scene change it triggers: after delay seconds it loads
 * nextScene, and the new scene's page calls PlayOut to shrink the panel and destroy it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static Loading current;

    public string nextScene;
    public float delay;
    public Transform panel;

    bool m_isLoaded;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(delay);
        m_isLoaded = true;
        SceneManager.LoadScene(nextScene);
    }

    public void PlayOut(System.Action onRemoved)
    {
        // Before the load has begun there is nothing to remove, so the callback runs at once.
        if (!m_isLoaded)
        {
            if (onRemoved != null) { onRemoved(); }
            return;
        }
        Transform outTrans = panel != null ? panel : transform;
        outTrans.DOKill();
        outTrans.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The check keeps a newer loading screen registered as current from being cleared by
            // this one.
            if (current == this)
            {
                current = null;
            }
            Destroy(gameObject);
            if (onRemoved != null) { onRemoved(); }
        });
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
