using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void TitlePlaysThenPlayGoesThroughLoadingToComic()
    {
        Play.Start();
        Assert.False(Play.Seen("btnSpr"));
        Play.Do("wait 6");
        Assert.True(Play.Heard("sound: VO/title"));
        Assert.True(Play.Seen("btnSpr"));
        Play.Do("tap btnSpr", "wait 1");
        Assert.True(Play.Seen("Loading(Clone)"));
        Play.Do("wait 2");
        Assert.Equal("Comic", EngineHost.CurrentScene);
    }
}
