/*
 * Moves a ball at constant Speed along its up direction. Each physics step it casts a ray one
 * brick-height ahead against mask and, on a hit, turns to the reflected direction. Off the paddle,
 * the bounce angle comes instead from how far the ball is from the paddle's center. A brick that
 * is hit is told about it.
 */
using UnityEngine;

namespace BrickBreaker {
    public class Ball : MonoBehaviour {
        private Rigidbody2D Body;
        public float Speed;
        public LayerMask mask;
        void OnEnable() {
            Body = GetComponent<Rigidbody2D>();
            Vector3 scale = transform.localScale;
            // Makes the ball's width equal to one brick's height; needs BricksHandler.instance
            // already set.
            scale.x *= BricksHandler.instance.BrickSize.y / GetComponent<SpriteRenderer>().bounds.size.x;
            scale.y = scale.x;
            transform.localScale = scale;
            Body.velocity = transform.up * Speed;
        }

        void FixedUpdate() {
            RaycastHit2D hitted = Physics2D.Raycast(transform.position, transform.up, BricksHandler.instance.BrickSize.y, mask);
            if(hitted.collider != null) {
                Vector3 reflect = Vector3.Reflect(transform.up, hitted.normal);
                transform.up = reflect;
                if(hitted.collider.tag == "Paddle") {
                    Vector3 newUp = transform.position;
                    // E.g. with the paddle at (0,-4) and the ball at (0.5,-3.8), x becomes 1.0 +
                    // 0.5 = 1.5 and y rises by 1, giving direction (1,1,0); the farther the ball
                    // is off center, the more sideways it goes.
                    newUp.x = Mathf.Abs(hitted.transform.position.x - transform.position.x) * 2f;
                    newUp.x = transform.position.x > hitted.transform.position.x ? newUp.x : -newUp.x;
                    newUp.x = newUp.x + transform.position.x;
                    newUp += hitted.transform.position.y < transform.position.y ? Vector3.up : -Vector3.up;
                    reflect = newUp - transform.position;
                } else if(hitted.collider.tag == "Brick") {
                    hitted.collider.GetComponent<Brick>().OnBallHit(this);
                }
                transform.up = reflect;
                Body.velocity = transform.up * Speed;
            }
        }

        void OnTriggerEnter2D(Collider2D col) {
        }
    }
}
