/*
 * Animates a rocket blast as two missiles flying apart from the effect's centre along one axis,
 * then hides itself. The effect scales itself to the board's tile size, starts both flights each
 * time it is enabled, and lowers the counter handed over by PlayObject once, early in the flight.
 */
using System.Collections;
using UnityEngine;
namespace BlockBlast
{
    public class RocketEffect : MonoBehaviour
    {
        public bool Vertical;
        public float Speed;
        public Transform[] Missles;
        public CounterByReferance Counter;
        public float Range = 10;

        void Awake()
        {
            // Sizes a missile to 1.2 tiles: with a tile 0.5 wide and a sprite 1 wide, the scale is
            // 0.6.
            var scale = Board.instance.GetWorldTileSize() * 1.2f / Missles[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x;
            transform.localScale = Vector3.one * scale;
        }

        public void OnEnable()
        {
            if (Vertical)
            {
                StartCoroutine(Animate(Missles[0], new Vector3(0, -Range, 0), Vector3.zero));
                StartCoroutine(Animate(Missles[1], new Vector3(0, Range, 0), Vector3.zero));
            }
            else
            {
                StartCoroutine(Animate(Missles[0], new Vector3(-Range, 0, 0), Vector3.zero));
                StartCoroutine(Animate(Missles[1], new Vector3(Range, 0, 0), Vector3.zero));
            }
        }

        IEnumerator Animate(Transform missle, Vector3 target, Vector3 source)
        {
            var startTime = Time.time;
            var normalize = 0f;
            // normalize is elapsed time divided by Speed, so Speed is the number of seconds to
            // cover Range. Lerp clamps, leaving the missile at its target once normalize passes 1.
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) /
                Speed;

                missle.localPosition = Vector3.Lerp(source, target, normalize);
                yield return null;
                // Both coroutines share Counter. Whichever first reaches this check after a frame,
                // while still under halfway, lowers it and clears it, so the counter drops only
                // once.
                if (normalize < .5f)
                {
                    if (Counter != null)
                    {
                        Counter.counter--;
                        Counter = null;
                    }
                }
            }

            // Each missile's coroutine hides the whole effect one second after arriving.
            yield return new WaitForSeconds(1);
            gameObject.SetActive(false);
        }
    }// end class
}
