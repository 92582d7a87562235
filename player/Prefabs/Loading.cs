/*
 * Builds the loading overlay: a full-screen panel at sorting order 100, with a LoadingAout sprite
 * on it.
 */
using UnityEngine;

public static class LoadingPrefab
{
    public static GameObject Build()
    {
        var loading = new GameObject("Loading").AddComponent<Loading>();
        loading.panel = Kit.Sprite("panel", loading.transform, 0, 0, 13.66f, 10).transform;
        loading.panel.GetComponent<SpriteRenderer>().sortingOrder = 100;
        Kit.Sprite("LoadingAout", loading.panel, 0, 0, 2, 2).gameObject.AddComponent<LoadingAout>();
        return loading.gameObject;
    }
}
