/*
 * Disappears by deactivating its GameObject when a ball reports a hit.
 */
using UnityEngine;

namespace BrickBreaker {
    public class Brick : MonoBehaviour {
        void Start() {

        }

        public void OnBallHit(Ball ball) {
            gameObject.SetActive(false);
        }
    }
}
