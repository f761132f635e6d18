/*
 * Represents one board piece, from coloured items and power-ups to obstacles, frames, clouds and
 * mission keys, and drives its sprite, selection overlay, type changes and destruction. ChangeType
 * and ActDestroy each raise a shared CounterByReferance, then after a delay play an animation. The
 * matching finish handler lowers the counter again; it is reached from the animation listener, or
 * at once when GameHandler's MoveDownSpeed is 0. Destruction ends by hiding the object, running a
 * type-specific effect, adding score and sending a flying copy of the sprite toward an objective.
 * Sprites and pooled effects come from ReferanceHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BlockBlast
{
    public class PlayObject : MonoBehaviour
    {
        public Animator Mator;
        public SpriteRenderer MainSpriteA;
        public SpriteRenderer MainImageOnSelect;
        public SpriteRenderer SpecialImageA;
        public PlayObjectType MainType;
        public PlayObjectColor SubType;
        public Tile CurrentTile;

        /// <summary>
        /// Counter from the latest ChangeType or ActDestroy. Finish handlers lower it once and
        /// clear it, so a repeated finish call cannot lower it again.
        /// </summary>
        CounterByReferance CounterRef;

        /// <summary>
        /// Type-specific effect set by ActDestroy; it runs once, after the destroy animation ends,
        /// and is then cleared.
        /// </summary>
        Action OnDestroyAnimFinish;

        /// <summary>
        /// Public one-shot hook, run after a type change finishes and then cleared.
        /// </summary>
        public Action OnChangeAnimFinish;

        void Start()
        {
            // Hooks this piece's finish handlers to the AnimationListener on MainSpriteA, which
            // reports when the destroy or change animation ends.
            var animListener = MainSpriteA.GetComponent<AnimationListener>();
            animListener.OnDestroyAnimFinish += OnDestroyAnimationFinished;
            animListener.OnChangeAnimFinish += OnChangeAnimationFinished;
        }

        public void Init(PlayObjectType type, PlayObjectColor colorType)
        {
            MainType = type;
            SubType = colorType;
            // Each mission key is listed in GameHandler only once, so calling Init twice does not
            // add a duplicate entry.
            if (MainType == PlayObjectType.MissionKey
                && !GameHandler.instance.MissionKeys.Contains(this))
                GameHandler.instance.MissionKeys.Add(this);

            InitMainSprite();
            LevelObjectives.instance.OnPlayobjectCreated(this);
        }

        private void InitMainSprite()
        {
            var sortingOrder = GetSortingOrderByMainType(MainType);
            MainSpriteA.sprite = GetSpriteByMainType(MainType, SubType);
            MainSpriteA.sortingOrder = sortingOrder;
        }


        int GetSortingOrderByMainType(PlayObjectType mainType)
        {
            // Frames, ice and locks draw at order 2, one above every other type at 1.
            int sortingOrder = 1;
            switch (mainType)
            {
                case PlayObjectType.TileCollectable:
                    sortingOrder++;
                    break;
                case PlayObjectType.FallBlock:
                    sortingOrder++;
                    break;
                case PlayObjectType.StayBlock:
                    sortingOrder++;
                    break;
            }
            return sortingOrder;
        }

        public static Sprite GetSpriteByMainType(PlayObjectType  mainType,PlayObjectColor subType)
        {
            switch (mainType)
            {
                case PlayObjectType.Normal:
                    // Colours start at Blue = 1 because Non = 0, hence the minus one: Blue maps to
                    // Items[0] and Pink (6) to Items[5]. Non, or a colour past the array's end, is
                    // logged and drawn as Blue.
                    if (ReferanceHandler.instance.Items.Length <= (int)subType-1
                        || (int)subType - 1 < 0)
                    {
                        Debug.LogError("(int)subType "+(int)subType + " subType " +subType);
                        subType = PlayObjectColor.Blue;
                    }
                    return ReferanceHandler.instance.Items[(int)subType-1];
                case PlayObjectType.Bomb:
                    return ReferanceHandler.instance.Bomb;
                case PlayObjectType.ColorDestroy:
                    return ReferanceHandler.instance.ColorBomb;
                case PlayObjectType.Horizontal:
                    return ReferanceHandler.instance.RocketHorzFull;
                case PlayObjectType.Vertical:
                    return ReferanceHandler.instance.RocketVertFull;
                case PlayObjectType.ColorSwitch:
                    return ReferanceHandler.instance.ColorBottle;
                case PlayObjectType.UnmatchableDestroyFall:
                    return ReferanceHandler.instance.Box;
                case PlayObjectType.UnmatchableDestroyStay:
                    return ReferanceHandler.instance.IceBlock;
                case PlayObjectType.TileCollectable:
                    return ReferanceHandler.instance.JellyFrame;
                case PlayObjectType.FallBlock:
                    return ReferanceHandler.instance.Ice;
                case PlayObjectType.StayBlock:
                    return ReferanceHandler.instance.Lock;
                case PlayObjectType.Spreading:
                    return ReferanceHandler.instance.Cloud;
                case PlayObjectType.MissionKey:
                    // Key kinds start at Bunny = 7, so Bunny, Egg and Flower map to MissionKey[0],
                    // [1] and [2]. An ordinary colour on a key is logged and falls back to the
                    // first key sprite.
                    if (subType < PlayObjectColor.Bunny)
                    {
                        Debug.LogError("s "+ subType +" i "+ (int)subType +" r "+ ((int)subType - (int)PlayObjectColor.Bunny));
                        return ReferanceHandler.instance.MissionKey[0];
                    }
                    return ReferanceHandler.instance.MissionKey[(int)subType - (int)PlayObjectColor.Bunny];
                // Non and any type not listed above use the box sprite.
                default:
                    return ReferanceHandler.instance.Box;
            }
        }

        public void OnSelect(PlayObjectType creationType)
        {
            // Turns on the selection highlight. Only the four power-ups listed below add an
            // overlay sprite; any other creation type, Vertical included, stops after the
            // highlight.
            MainImageOnSelect.gameObject.SetActive(true);
            Sprite item = null;
            switch (creationType)
            {
                case PlayObjectType.Horizontal:
                    item = ReferanceHandler.instance.RocketHorzFull;
                    break;
                case PlayObjectType.Bomb:
                    item = ReferanceHandler.instance.Bomb;
                    break;
                case PlayObjectType.ColorDestroy:
                    item = ReferanceHandler.instance.ColorBomb;
                    break;
                case PlayObjectType.ColorSwitch:
                    item = ReferanceHandler.instance.ColorBottle;
                    break;
            }
            if (item == null)
                return;

            SpecialImageA.gameObject.SetActive(true);
            SpecialImageA.sprite = item;
        }

        public void OnUnselect()
        {
            MainImageOnSelect.gameObject.SetActive(false);
            SpecialImageA.gameObject.SetActive(false);
        }

        public void ChangeType(PlayObjectType creationType, CounterByReferance counter, float delay,PlayObjectColor changeToColor)
        {
            counter.counter++;
            CounterRef = counter;
            // Non for the type or for the colour keeps the current value, so a call can change
            // only one of them. The new sprite only appears when OnChangeAnimationFinished calls
            // InitMainSprite.
            if (creationType != PlayObjectType.Non)
                MainType = creationType;
            if (changeToColor!=PlayObjectColor.Non)
                SubType = changeToColor;
            OnUnselect();
            // Runs after the delay: a Normal piece plays the colour-switch animation, any other
            // type tilts and grows. With MoveDownSpeed 0 the finish handler is called directly
            // instead of waiting for the animation event.
            Action callback = delegate {
                if (MainType == PlayObjectType.Normal)
                    Mator.Play("colorSwitchChange");
                else
                    Mator.Play("tiltAndGrow");
                if (GameHandler.instance.MoveDownSpeed==0)
                    OnChangeAnimationFinished();

                // The sparkle comes from the pool, which hands out inactive copies, so activating
                // it here is what marks it as in use.
                GameObject chengeParticel = ReferanceHandler.Get(ReferanceHandler.instance.SmallSparklesEffect);
                chengeParticel.transform.position = transform.position;
                chengeParticel.SetActive( true);
            };
            StartCoroutine(delayCallback(callback, delay));
        }

        public bool CanBeHitByNeighbor()
        {
            return MainType == PlayObjectType.UnmatchableDestroyFall 
                || MainType == PlayObjectType.UnmatchableDestroyStay
                || MainType == PlayObjectType.Spreading;
        }

        public void ReciveHit(CounterByReferance counter, float delay, List<Tile> affectedTiles, bool ignoreEffect)
        {
            // Mission keys ignore hits and can only be removed through a direct ActDestroy call.
            if (MainType == PlayObjectType.MissionKey)
                return;

            ActDestroy(counter, delay,affectedTiles, ignoreEffect);
        }

        public void ActDestroy(CounterByReferance counter, float delay,List<Tile> affectedTiles,bool ignoreEffect)
        {
            // Passing null only notifies the current tile that the piece left; CurrentTile itself
            // stays set.
            TileChanged(null);
            if (MainType == PlayObjectType.MissionKey 
                && GameHandler.instance.MissionKeys.Contains(this))
                GameHandler.instance.MissionKeys.Remove(this);

            CounterRef = counter;
            // Every branch below raises the counter exactly once; a type not listed, such as Non,
            // leaves it unchanged and plays nothing.
            if (MainType==PlayObjectType.Normal ||
                MainType == PlayObjectType.ColorSwitch)
            {
                counter.counter++;
                Action callback = delegate {
                    Mator.Play("growAndFade");
                    if (GameHandler.instance.MoveDownSpeed == 0)
                        OnDestroyAnimationFinished();
                };
                OnDestroyAnimFinish = delegate
                {
                    GameObject chengeParticel = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                    chengeParticel.transform.position = transform.position;
                    chengeParticel.SetActive(true);
                };
                StartCoroutine(delayCallback(callback, delay));
            }
            else if (MainType == PlayObjectType.UnmatchableDestroyFall
                || MainType == PlayObjectType.UnmatchableDestroyStay
                || MainType == PlayObjectType.FallBlock
                || MainType == PlayObjectType.StayBlock
                || MainType == PlayObjectType.TileCollectable
                || MainType == PlayObjectType.MissionKey
                || MainType == PlayObjectType.Spreading)
            {
                counter.counter++;
                Action callback = delegate {
                    Mator.Play("growAndFade");
                    if (GameHandler.instance.MoveDownSpeed == 0)
                        OnDestroyAnimationFinished();
                };
                // Obstacles, frames, keys and clouds fade with no extra effect; the empty handler
                // replaces any effect left over from an earlier call.
                OnDestroyAnimFinish = delegate
                {
                };
                StartCoroutine(delayCallback(callback, delay));
            }
            else if (MainType == PlayObjectType.Bomb)
            {
                counter.counter++;
                Action callback = delegate {
                    Mator.Play("growAndFade");
                    if (GameHandler.instance.MoveDownSpeed == 0)
                        OnDestroyAnimationFinished();
                };
                OnDestroyAnimFinish = delegate
                {
                    // ignoreEffect suppresses only the explosion and its sound; the bomb still
                    // fades, scores and flies out.
                    if (ignoreEffect)
                        return;

                    GameObject bombParticel = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
                    bombParticel.transform.position = transform.position;
                    bombParticel.SetActive(true);
                    Audio.instance.playSound("BlockBlast-Bomb");
                };
                StartCoroutine(delayCallback(callback, delay));
            }
            else if (MainType == PlayObjectType.Vertical
                || MainType == PlayObjectType.Horizontal)
            {
                counter.counter++;
                Action callback = delegate {
                    Mator.Play("growAndFade");
                    if (GameHandler.instance.MoveDownSpeed == 0)
                        OnDestroyAnimationFinished();
                };
                OnDestroyAnimFinish = delegate
                {
                    if (ignoreEffect)
                        return;

                    // Rocket effects are created with Instantiate, not taken from the pool.
                    // Counter is assigned after activation, which still works because RocketEffect
                    // first reads it only after one frame.
                    GameObject roketParticel = MainType == PlayObjectType.Vertical ?
                        Instantiate(ReferanceHandler.instance.VerticalRocketEffect)
                        :Instantiate(ReferanceHandler.instance.HorizontalRocketEffect);
                    roketParticel.transform.position = transform.position;
                    roketParticel.SetActive(true);
                    roketParticel.GetComponent<RocketEffect>().Counter = counter;

                
                    gameObject.SetActive(false);

                    Audio.instance.playSound("BlockBlast-Rocket");
                };
                StartCoroutine(delayCallback(callback, delay));
            }
            else if (MainType == PlayObjectType.ColorDestroy)
            {
                counter.counter++;
                // When the lightning runs, the normal finish handler is bypassed. onFinish is
                // handed to LightningEffect.HitTiles, and when invoked it only lowers the counter
                // and hides the piece, with no score, fly-out or sound from this object.
                Action onFinish = delegate
                {
                    if (CounterRef != null)
                        CounterRef.counter--;
                    gameObject.SetActive(false);
                };
                Action callback = delegate {
                    if (ignoreEffect)
                    {
                        Mator.Play("growAndFade");
                        if (GameHandler.instance.MoveDownSpeed == 0)
                            OnDestroyAnimationFinished();
                        return;
                    }
                    // Order 6 draws the piece above the other pieces, which use orders 1 and 2,
                    // while the lightning plays.
                    MainSpriteA.sortingOrder = 6;
                    var LightningObj = ReferanceHandler.Get(ReferanceHandler.instance.LightningStarter);
                    LightningObj.SetActive(true);
                    LightningObj.transform.position = transform.position;
                    LightningObj.GetComponent<LightningEffect>().HitTiles(affectedTiles, onFinish);
                    return;
                };
                StartCoroutine(delayCallback(callback, delay));
            }
        }
        
        /// <summary>
        /// Runs on this component, and Unity stops a component's coroutines when its object is
        /// deactivated, so the callback is lost if that happens during the delay.
        /// </summary>
        IEnumerator delayCallback(Action cb, float delay)
        {
            yield return new WaitForSeconds(delay);
            cb();
        }

        public void CreateSpinFallDown()
        {
            // A target at the world origin means LevelObjectives gave no destination. Obstacles
            // and clouds without one still fly off, to world y -10 and 2 units left or right; for
            // example a piece at (3,1) goes to (1,-10) or (5,-10).
            var pos = LevelObjectives.instance.OnPlayobjectDestroyed(this);
            var want = Vector3.Distance(pos, Vector3.zero) > 0.01f;
            if (!want)
            {
                if (MainType == PlayObjectType.UnmatchableDestroyFall
                    || MainType == PlayObjectType.UnmatchableDestroyStay
                    || MainType == PlayObjectType.FallBlock
                    || MainType == PlayObjectType.StayBlock
                    || MainType == PlayObjectType.Spreading)
                {
                    pos = transform.position;
                    pos.y = -10;
                    pos.x += (UnityEngine.Random.Range(0, 2) == 0 ? -2 : 2);
                    want = true;
                }
            }
            if (want)
            {
                // The flying copy is a pooled sprite showing the current image; CurveLerp moves it
                // to the target.
                var sprite = ReferanceHandler.Get(ReferanceHandler.instance.CurveSprite);
                sprite.GetComponent<SpriteRenderer>().sprite = MainSpriteA.sprite;
                sprite.transform.position = transform.position;
                sprite.GetComponent<CurveLerp>().Show(pos);
            }
        }

        /// <summary>
        /// Order matters here. The counter is lowered and cleared first, so repeated calls change
        /// it only once; then the one-shot effect runs and is cleared; then score, fly-out and
        /// sound follow. transform.position still holds after the object is hidden.
        /// </summary>
        public void OnDestroyAnimationFinished()
        {
            if (CounterRef != null)
                CounterRef.counter--;
            CounterRef = null;

            gameObject.SetActive(false);
            if (OnDestroyAnimFinish != null)
                OnDestroyAnimFinish();
            OnDestroyAnimFinish = null;
            GameHandler.instance.OnScoreMade(transform.position,GetScoreAmount());
            CreateSpinFallDown();
            Audio.instance.playSound("BlockBlast-Match");

            // Keys also report their kind to the objectives once they are gone.
            if (MainType == PlayObjectType.MissionKey)
                LevelObjectives.instance.OnKeyStatusChange(SubType,true);
        }

 
        /// <summary>
        /// Lowers the counter, redraws the sprite for the new type and colour, and runs
        /// OnChangeAnimFinish once before clearing it.
        /// </summary>
        public void OnChangeAnimationFinished()
        {
            if (CounterRef != null)
                CounterRef.counter--;
            CounterRef = null;
            InitMainSprite();
            if (OnChangeAnimFinish != null)
                OnChangeAnimFinish();
            OnChangeAnimFinish = null;
            Audio.instance.playSound("BlockBlast-ChangeType");
        }

        public void OnSelectedOneNotification()
        {
            Mator.Play("cantSelect");
        }

        /// <summary>
        /// The five power-up types; GetScoreAmount gives them 50 points.
        /// </summary>
        public bool IsBoost()
        {
            return MainType == PlayObjectType.Bomb
                || MainType == PlayObjectType.Vertical
                || MainType == PlayObjectType.Horizontal
                || MainType == PlayObjectType.ColorSwitch
                || MainType == PlayObjectType.ColorDestroy;
        }

        /// <summary>
        /// Power-ups, Normal, keys and falling boxes; IsMain checks exactly the same set.
        /// </summary>
        public bool CanFallDown()
        {
            return IsBoost() 
                || MainType == PlayObjectType.Normal 
                || MainType == PlayObjectType.MissionKey
                || MainType == PlayObjectType.UnmatchableDestroyFall;
        }

        public bool IsMain()
        {
            return MainType == PlayObjectType.Normal || IsBoost()
                || MainType == PlayObjectType.MissionKey
                || MainType == PlayObjectType.UnmatchableDestroyFall;
        }

        public void OnFinishFallDown()
        {
            Mator.Play("fallEnded");
            Audio.instance.playSound("BlockBlast-Drop");
        }

        public void TileChanged(Tile tile)
        {
            // The old tile is told the piece left and the new tile that it arrived; CurrentTile
            // changes only when a tile is given.
            if (CurrentTile != null)
                CurrentTile.OnPlayObjectExit(this);
            if (tile != null)
            {
                tile.OnPlayObjectEnter(this);
                CurrentTile = tile;
            }
        }


        public int GetScoreAmount()
        {
            // Example: a Bomb scores 50, a Normal piece 10, and any obstacle, frame, cloud or key
            // 100.
            if (IsBoost())
                return 50;

            if (MainType == PlayObjectType.Normal)
                return 10;

            return 100;
        }

        /// <summary>
        /// Numbered from Non = 0, so the six colours are 1 to 6 and Bunny, Egg and Flower are 7 to
        /// 9. Sprite lookups subtract 1 or Bunny from these values, so the order must stay as it
        /// is.
        /// </summary>
        public enum PlayObjectColor
        {
            Non, Blue, Red, Yellow, Purple, Green, Pink,
            Bunny,Egg,Flower
        }
        /// <summary>
        /// Numbered from Non = 0 up to MissionKey = 13. The level builder stores types as ints,
        /// compares them with these members and writes 0 and 1 directly, so the numbering must not
        /// shift.
        /// </summary>
        public enum PlayObjectType
        {
            Non, Normal, Horizontal, Vertical, Bomb, ColorDestroy, ColorSwitch,
            UnmatchableDestroyFall, UnmatchableDestroyStay,TileCollectable,
            FallBlock,StayBlock,Spreading,MissionKey
        }
    }

   
}
