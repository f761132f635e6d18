/*
 * Exercises the BrickBreaker scene. Open resets and builds it and returns the ball, while Bricks
 * collects every cloned brick from the live objects. The facts check the wall's layout, that the
 * ball switches bricks off as it reaches them, and how a paddle hit redirects the ball.
 */
using System.Collections.Generic;
using BrickBreaker;
using UnityEngine;
using Xunit;

public class BrickBreakerTests
{
    /// <summary>
    /// Collects by the clone name Brick(Clone), so switched-off bricks are included too.
    /// </summary>
    static List<Brick> Bricks()
    {
        List<Brick> bricks = new List<Brick>();
        foreach (GameObject go in Engine.Objects)
            if (go.name == "Brick(Clone)") bricks.Add(go.GetComponent<Brick>());
        return bricks;
    }

    static BrickBreaker.Ball Open()
    {
        Harness.Reset();
        Engine.BuildScene("BrickBreaker");
        return GameObject.Find("Ball").GetComponent<BrickBreaker.Ball>();
    }

    [Fact]
    public void BricksFillTheWidthBetweenTheEdges()
    {
        Open();
        List<Brick> bricks = Bricks();
        // Each brick is 1 wide, so 11 fit between -5.5 and 5.5, and 165 bricks make 15 rows; the
        // 1e-3 slack absorbs float error at the edges.
        Assert.Equal(165, bricks.Count);
        foreach (Brick brick in bricks)
        {
            Bounds b = brick.GetComponent<SpriteRenderer>().bounds;
            Assert.True(brick.gameObject.activeSelf);
            Assert.InRange(b.min.x, -5.5f - 1e-3f, 5.5f);
            Assert.InRange(b.max.x, -5.5f, 5.5f + 1e-3f);
            Assert.InRange(b.max.y, -1f, 7f + 1e-3f);
            Assert.Equal(1f, b.size.x, 3);
            Assert.Equal(0.5f, b.size.y, 3);
        }
    }

    [Fact]
    public void TheBallSwitchesOffTheBricksItReaches()
    {
        Open();
        // Three seconds of play let the ball reach at least one brick.
        Engine.Wait(3f);
        Assert.Contains(Bricks(), b => !b.gameObject.activeSelf);
    }

    [Fact]
    public void ThePaddleTurnsTheBallByItsOffset()
    {
        BrickBreaker.Ball ball = Open();
        Transform paddle = GameObject.Find("Paddle").transform;
        // Half a unit right of the paddle centre, moving straight down.
        ball.transform.position = paddle.position + new Vector3(0.5f, 0.4f, 0);
        ball.transform.up = Vector3.down;
        Engine.Frame();
        Vector3 up = ball.transform.up;
        // The ball leaves at 45 degrees up and right, (0.7071, 0.7071), at speed 6.
        Assert.Equal(0.7071f, up.x, 3);
        Assert.Equal(0.7071f, up.y, 3);
        Assert.Equal(6f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
    }
}
