// Tests on the example's own scene, driven by the stand-in's frames and touches. The engine's
// state is static, so the tests are in one class, which xunit runs one test at a time.
using UnityEngine;
using Xunit;
using static Example;

public class GameTests
{
    GameManager manager;

    public GameTests()
    {
        Time.timeScale = 1;
        Load();
        manager = Manager();
    }

    void AssertShown(bool score, bool over, bool clear)
    {
        Assert.Equal(score, manager.ScoreCanvas.gameObject.activeSelf);
        Assert.Equal(over, manager.GameOverCanvas.gameObject.activeSelf);
        Assert.Equal(clear, manager.GameClearCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void FirstFrameStartsARound()
    {
        Assert.Equal(0, manager.GetScore());
        Assert.Equal("Score: 0", manager.scoreText.text);
        AssertShown(true, false, false);
        Assert.Equal(1f, Time.timeScale);
    }
}
