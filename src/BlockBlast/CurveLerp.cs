using System.Collections;
using UnityEngine;

namespace BlockBlast {
    /// <summary>
    /// Flies a pooled sprite along an arc to a target, then switches it off so the pool can hand it
    /// out again.
    /// </summary>
    public class CurveLerp : MonoBehaviour {
        public float Duration = 0.6f;
        public float Height = 2f;

        public void Show(Vector3 target) {
            gameObject.SetActive(true);
            StartCoroutine(Fly(transform.position, target));
        }

        private IEnumerator Fly(Vector3 source, Vector3 target) {
            float startTime = Time.time;
            float normalize = 0f;
            while(normalize < 1f) {
                normalize = Mathf.Min(1f, (Time.time - startTime) / Duration);
                transform.position = Vector3.Lerp(source, target, normalize) + Vector3.up * Height * Mathf.Sin(normalize * Mathf.PI);
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}
