using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, where a fault could hide.</summary>
public class RuleTests : Play
{
    [Theory]
    [InlineData(1, new[] { 0, 0, 0, 1 })]
    [InlineData(6, new[] { 0, 0, 1, 2 })]
    [InlineData(255, new[] { 3, 3, 3, 3 })]
    public void TheLevelIndexChoosesTheMineTypesTwoBitsAMine(int level, int[] types)
    {
        StartLevel(level);
        RunUntil(() => Mines.Length == 4);
        Assert.Equal(types, Mines.Select(m => m.MineType));
    }

    [Fact]
    public void EachKillScoresByTypeAndSize()
    {
        int[,] table = { { 100, 135, 200 }, { 325, 360, 425 }, { 500, 535, 600 }, { 750, 785, 850 } };
        StartLevel(27);
        // Without the ship's collider, no mine or spike ends the level before it is cleared.
        Object.Destroy(Ship.GetComponent<Collider>());
        var kills = ClearLevel();
        Assert.Equal(28, kills.Count);
        Assert.Equal(12, kills.Select(k => (k.type, k.scale)).Distinct().Count());
        Assert.All(kills, k => Assert.Equal(table[k.type, k.scale], k.points));
    }

    [Fact]
    public void AFireballOnTheShipTakesItsUnstartedSpikeWithTheLevel()
    {
        StartLevel(1);
        RunUntil(() => Mines.Any(m => m.MineType == 1));
        Mines.First(m => m.MineType == 1).transform.position = Ship.transform.position;
        Run(2);
        Assert.Equal(2, Lives);
        Assert.Equal(28, Seeds.Length);
        Assert.Empty(Found<FireballBullet>("Mine"));
    }

    [Theory]
    [InlineData("Wireless Controller", "R2", 1, true)]
    [InlineData("Wireless Controller", "R2", -1, false)]
    [InlineData("Xbox 360 Controller", "Triggers", 1, true)]
    [InlineData("Xbox 360 Controller", "Triggers", -1, false)]
    public void ControllersThrustByTheirTriggers(string joystick, string axis, float value, bool thrusts)
    {
        Input.SetJoystickNames(joystick);
        StartGame();
        Input.SetAxis(axis, value);
        Run(10);
        Assert.Equal(thrusts, Ship.transform.position.magnitude > 0);
        Assert.Equal(thrusts, Ship.flyingSound.isPlaying);
    }

    [Fact]
    public void TheShipsSpeedIsCappedAndFrictionSlowsIt()
    {
        StartGame();
        Ship.acceleration = 100;
        Input.SetAxis("Horizontal", 1);
        Run(1);
        var first = Ship.transform.position;
        Assert.Equal(Ship.maxSpeed / 60, first.magnitude, 4);
        Input.SetAxis("Horizontal", 0);
        Run(1);
        Assert.Equal(Ship.maxSpeed * Ship.friction / 60, (Ship.transform.position - first).magnitude, 4);
    }
}
