/*
 * Checks that points persist: a fresh folder holds no more than 100, and adding 25 and reloading
 * the same folder gives exactly 125.
 */
using TalmeTec.Points;
using Xunit;

public class BuildTests
{
    [Fact]
    public void PointsSavedByPointSystemComeBackAfterRestart()
    {
        string folder = Game.Load("MonsterMakerScene");
        Assert.False(PointSystem.Instance.CheckIsSufficientPoint(101));
        PointSystem.Instance.AddPoint(25);

        Game.Load("MonsterMakerScene", folder);
        Assert.True(PointSystem.Instance.CheckIsSufficientPoint(125));
        Assert.False(PointSystem.Instance.CheckIsSufficientPoint(126));
        Game.NoExceptions();
    }
}
