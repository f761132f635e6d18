/*
 * Registers itself as the shared instance on Awake and, on Show, plays a timed slide-in, hold and
 * slide-out before running the callback, skipping it when null. After a 0.5 s pause it moves
 * toward local (10,0,0) over 0.4 s and settles at the origin in 0.1 s. It then holds 1 s, swings
 * to (-10,0,0) in 0.1 s and slides out over 0.4 s. Show does not activate the GameObject, so it
 * must already be active for the coroutine to start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast {
    public class UIStartObjectivesPanel : MonoBehaviour {
        public static UIStartObjectivesPanel instance;
        public RectTransform objectiveParent;
        public RectTransform[] objectiveRect;
        void Awake() {
            instance = this;
        }

        public void Show(Action cb) {
            StartCoroutine(ShowAndHide(cb));
        }

        /// <summary>
        /// A count of 1 or 3 moves objectiveParent 35 units right, and other counts leave it in
        /// place. The offset is added, so each call shifts it again.
        /// </summary>
        public void SetObjectiveCount(int count) {
            float x = 0f;
            if(count == 3) x = 35f;
            if(count == 1) x = 35f;
            objectiveParent.transform.localPosition += new Vector3(x, 0f);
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
                // Clamped to 1 so each phase ends exactly on its target; 0.05 s into a 0.1 s phase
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
                // Ends at the mirror of the start: (-800,0,0) finishes at (800,0,0).
                transform.localPosition = Vector3.Lerp(-tilt, -startPos, normalize);
                yield return null;
            }
            if(cb != null) cb();
        }
    }
}
