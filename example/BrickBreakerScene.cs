/*
 * Builds the BrickBreaker scene. It places marker edges with solid walls just outside them and a
 * tagged paddle. An inactive brick prefab is handed to BricksHandler. A ball is put on its own
 * layer, with a mask that leaves that layer out.
 */
using BrickBreaker;
using UnityEngine;

/// <summary>The BrickBreaker scene: edges, walls, a paddle, the brick prefab and the ball, with blank art.</summary>
public static class BrickBreakerScene
{
    const int BallLayer = 8;

    public static void Build()
    {
        Art.Make("LeftEdge", null).transform.position = new Vector3(-5.5f, 0, 0);
        Art.Make("RightEdge", null).transform.position = new Vector3(5.5f, 0, 0);
        Art.Make("TopEdge", null).transform.position = new Vector3(0, 7f, 0);
        // Each wall's inner face meets its edge marker: the left wall spans -6 to -5.5, the right
        // 5.5 to 6, and the top wall 7 to 7.5.
        Art.Collider("LeftWall", null, 0, new Vector3(-5.75f, 0, 0), new Vector2(0.5f, 20f));
        Art.Collider("RightWall", null, 0, new Vector3(5.75f, 0, 0), new Vector2(0.5f, 20f));
        Art.Collider("TopWall", null, 0, new Vector3(0, 7.25f, 0), new Vector2(12f, 0.5f));
        Art.Collider("Paddle", null, 0, new Vector3(0, -6f, 0), new Vector2(3f, 0.3f)).tag = "Paddle";

        GameObject brick = Art.Make("Brick", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Brick));
        brick.GetComponent<SpriteRenderer>().sprite = Art.Blank();
        brick.tag = "Brick";
        brick.SetActive(false);
        BricksHandler handler = Art.Make("BricksHandler", null).AddComponent<BricksHandler>();
        handler.BrickPrefab = brick;

        GameObject ball = Art.Make("Ball", null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D));
        ball.layer = BallLayer;
        ball.GetComponent<SpriteRenderer>().sprite = Art.Blank();
        // The ball starts 0.85 above the paddle's top at -5.85, tilted slightly right of straight
        // up.
        ball.transform.position = new Vector3(0.3f, -5f, 0);
        ball.transform.up = new Vector3(0.1f, 1f, 0);
        Ball script = ball.AddComponent<Ball>();
        script.Speed = 6f;
        // ~(1 << 8) sets every bit but bit 8, giving a mask of all layers except the ball's own.
        script.mask = ~(1 << BallLayer);
    }
}
