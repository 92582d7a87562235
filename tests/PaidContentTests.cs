/*
 * Checks that paid items in the CleanClass level follow the store state. With Store.Contents and
 * Store.Levels marked bought on the map, ChairSpr is white and every ToolIconButton under Canvas,
 * inactive ones included, is unlocked. Without a purchase, ChairSpr is gray and at least one icon
 * stays locked.
 */
using UnityEngine;
using Xunit;

public class PaidContentTests
{
    [Fact]
    public void WhatIsBoughtOnOnePageStaysUnlockedOnTheNext()
    {
        Play.Start(("DoneMap", 1));
        Play.ToMap();
        Store.MarkBought(Store.Contents);
        Store.MarkBought(Store.Levels);
        Play.Do("tap lv2", "wait 5");
        Assert.Equal("CleanClass", EngineHost.CurrentScene);
        Assert.Equal(Color.white, Play.Seen("ChairSpr").GetComponent<SpriteRenderer>().color);
        var icons = Play.Seen("Canvas").GetComponentsInChildren<ToolIconButton>(true);
        Assert.NotEmpty(icons);
        Assert.All(icons, icon => Assert.False(icon.isLock));
    }

    [Fact]
    public void UnpaidPagesKeepTheirPaidToolsLocked()
    {
        Play.Start(("DoneMap", 1));
        Play.ToMap();
        Play.Do("tap lv2", "wait 5");
        Assert.Equal(Color.gray, Play.Seen("ChairSpr").GetComponent<SpriteRenderer>().color);
        Assert.Contains(Play.Seen("Canvas").GetComponentsInChildren<ToolIconButton>(true), icon => icon.isLock);
    }
}
