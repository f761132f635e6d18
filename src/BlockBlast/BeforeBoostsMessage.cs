/*
 * Activates the message and plays a timed slide-in, hold and slide-out, then runs the callback
 * given to Show, skipping it when null. After a 0.5 s pause it moves toward local (10,0,0) over
 * 0.4 s and settles at the origin in 0.1 s. It then holds for 1 s, swings to (-10,0,0) in 0.1 s
 * and slides out over 0.4 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast {
    public class BeforeBoostsMessage : MonoBehaviour {
        public void Show(Action cb) {
            gameObject.SetActive(true);
            StartCoroutine(ShowAndHide(cb));
        }

        private IEnumerator ShowAndHide(Action cb) {
            yield return new WaitForSeconds(0.5f);
            float startTime = Time.time;
            float normalize = 0f;
            Vector3 startPos = transform.localPosition;
            Vector3 tilt = new Vector3(10f, 0f, 0f);
            float speed = 0.4f;
            float tiltSpeed = 0.1f;
            while(normalize < 1f) {
                // Elapsed time is divided by the phase length and clamped to 1, so the last frame
                // lands exactly on the target and ends the loop; e.g. 0.2 s into the 0.4 s phase
                // gives 0.5.
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1f ? 1f : normalize;
                transform.localPosition = Vector3.Lerp(startPos, tilt, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0f;
            while(normalize < 1f) {
                normalize = (Time.time - startTime) / tiltSpeed;
                normalize = normalize > 1f ? 1f : normalize;
                transform.localPosition = Vector3.Lerp(tilt, Vector3.zero, normalize);
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            startTime = Time.time;
            normalize = 0f;
            while(normalize < 1f) {
                normalize = (Time.time - startTime) / tiltSpeed;
                normalize = normalize > 1f ? 1f : normalize;
                transform.localPosition = Vector3.Lerp(Vector3.zero, -tilt, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0f;
            while(normalize < 1f) {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1f ? 1f : normalize;
                // Ends at the mirror of the starting point: a start at (-800,0,0) finishes at
                // (800,0,0).
                transform.localPosition = Vector3.Lerp(-tilt, -startPos, normalize);
                yield return null;
            }
            if(cb != null) cb();
        }
    }
}
