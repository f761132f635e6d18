using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast {
    /// <summary>
    /// The colour bomb's lightning: a bolt to each tile in turn, each tile hit directly. onFinish runs
    /// once every hit piece has finished, so the bomb's own count holds the move until then.
    /// </summary>
    public class LightningEffect : MonoBehaviour {
        public float HitDelay = 0.05f;

        public void HitTiles(List<Tile> tiles, Action onFinish) {
            StartCoroutine(Hit(tiles, onFinish));
        }

        private IEnumerator Hit(List<Tile> tiles, Action onFinish) {
            CounterByReferance counter = new CounterByReferance();
            List<GameObject> bolts = new List<GameObject>();
            for(int i = 0; i < tiles.Count; i++) {
                GameObject bolt = ReferanceHandler.Get(ReferanceHandler.instance.Lightning);
                bolt.transform.position = tiles[i].transform.position;
                bolt.SetActive(true);
                bolts.Add(bolt);
                tiles[i].OnDirectHit(PlayObject.PlayObjectType.Normal, counter, 0f, tiles, PlayObject.PlayObjectColor.Non, false);
                yield return new WaitForSeconds(HitDelay);
            }
            while(counter.counter > 0) yield return null;
            for(int i = 0; i < bolts.Count; i++) bolts[i].SetActive(false);
            onFinish();
            gameObject.SetActive(false);
        }
    }
}
