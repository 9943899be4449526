/*
 * Smoke tests: every listed scene must run two seconds without "Exception" or "Error" in the log,
 * and the cube in testLevel must move right while on the ground.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Theory]
    [InlineData("menu")]
    [InlineData("New Menu")]
    [InlineData("testLevel")]
    public void SceneStartsWithoutError(string scene)
    {
        var play = new Play(scene);
        play.Run("wait 2");
        Assert.DoesNotContain("Exception", play.Log);
        Assert.DoesNotContain("Error", play.Log);
        Assert.Contains("scene " + scene, play.Run("show"));
    }

    [Fact]
    public void CubeRunsRightOnTheGround()
    {
        var play = new Play("testLevel");
        play.Run("wait 1");
        var cube = Play.Find<PlayerCube>();
        float x = cube.transform.position.x;
        play.Run("wait 0.5");
        // Over 3 units in 0.5 seconds means faster than 6 units per second; the message reports
        // the distance.
        Assert.True(cube.transform.position.x > x + 3, "moved " + (cube.transform.position.x - x));
        Assert.True(cube.isGrounded);
    }
}
