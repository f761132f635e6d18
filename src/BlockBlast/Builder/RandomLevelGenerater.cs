/*
 * Fills the level builder with a random layout. Non-empty cells are reset to the basic type, then
 * up to four obstacle kinds are stamped as small squares, each possibly mirrored across a 9 by 9
 * grid. Finally the objectives, colour count and move count are written into the builder's input
 * fields. Random is the entry point and runs these steps in that fixed order: HaveClouds reads the
 * cells after placement, and HaveKeys reads the objective field that SetRandomObjectives has just
 * written. All state lives in the LevelBuilderHandler and LevelBuilderObjectives singletons, which
 * must exist before Random is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace BlockBlast.Builder
{
    public class RandomLevelGenerater : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so each newly awakened generator replaces the previous reference.
        /// </summary>
        public static RandomLevelGenerater instance;
        /// <summary>
        /// Bring-down presets: x goes to the type-count field and y to the amount field;
        /// SetRandomObjectives picks one entry at random.
        /// </summary>
        public IntInt[] BringDown = new IntInt[]{
            new IntInt(1,3),
            new IntInt(2,6),
            new IntInt(3,9),
            new IntInt(1,2),
            new IntInt(2,4),
            new IntInt(3,8)
        };

        /// <summary>
        /// Collect-colour presets use the same x/y layout; for example (2,40) writes 2 into the
        /// colour-types field and 40 into the count field.
        /// </summary>
        public IntInt[] CollectColor = new IntInt[]{
            new IntInt(1,20),
            new IntInt(2,40),
            new IntInt(3,60),
            new IntInt(4,80),
            new IntInt(1,25),
            new IntInt(2,50),
            new IntInt(3,75),
            new IntInt(4,100),
            new IntInt(1,30),
            new IntInt(2,60),
            new IntInt(3,90),
            new IntInt(4,120),
            new IntInt(1,40),
            new IntInt(2,80),
            new IntInt(3,120),
            new IntInt(4,160),
            new IntInt(1,70),
            new IntInt(1,80),
            new IntInt(1,90),
            new IntInt(1,99)
        };

        /// <summary>
        /// Box presets; only y is written, to the box field, so the x values have no effect here.
        /// </summary>
        public IntInt[] DestroyBox = new IntInt[]{
            new IntInt(1,20),
            new IntInt(1,25),
            new IntInt(1,30)
        };


        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Cells must be placed first because the cloud check reads them. Objectives must be set
        /// before the move count because HaveKeys reads the field they fill.
        /// </summary>
        public void Random()
        {
            PlaceRandomObjects();
            var haveClouds = HaveClouds();
            SetRandomObjectives();
            // Objectives are rerolled while clouds and a bring-down objective coincide, so the
            // loop only exits without that pair. Each reroll has a one-in-three chance of picking
            // bring-down, so it usually ends after a few tries.
            while (haveClouds && HaveKeys())
                SetRandomObjectives();

            // Seven moves by default, and one fewer when the level has clouds or a bring-down
            // objective.
            var movesCount = 7;
            if (haveClouds || HaveKeys())
                movesCount = 6;

            // Range with int arguments excludes the maximum, so the colour count is 4 or 5.
            LevelBuilderHandler.instance.ColorsInputField.text = UnityEngine.Random.Range(4, 6).ToString();
            LevelBuilderHandler.instance.MovesInputField.text = movesCount.ToString();
        }

        bool HaveClouds()
        {
            // Returns true as soon as any builder cell has the Spreading type; the enum is cast to
            // int because builder cells store their type as a plain int.
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == (int)PlayObject.PlayObjectType.Spreading)
                    return true;
            }
            return false;
        }
        bool HaveKeys()
        {
            // In Random this is only read after SetRandomObjectives has written a number here; any
            // other text would make int.Parse throw.
            return int.Parse(LevelBuilderObjectives.instance.BringDownTypesInput.text)>0;
        }

        public void SetRandomObjectives()
        {
            LevelBuilderObjectives.instance.BringDownTypesInput.text = "0";
            LevelBuilderObjectives.instance.BringDownTypesCount.text = "0";
            LevelBuilderObjectives.instance.CollectColorTypesInput.text = "0";
            LevelBuilderObjectives.instance.CollectColorTypesCount.text = "0";
            LevelBuilderObjectives.instance.DestroyIceToggle.isOn = false;
            LevelBuilderObjectives.instance.DestroyBoxInput.text = "0";

            IntInt bringDown = new IntInt(0, 0);
            IntInt collectCol = new IntInt(0, 0);
            IntInt destBox = new IntInt(0, 0);

            
            // Each objective is rolled independently. Range(0, 3) yields 0, 1 or 2, so there is a
            // one-in-three chance of taking a random preset; otherwise the zero pair stays and the
            // field shows 0.
            bringDown = UnityEngine.Random.Range(0, 3) == 0?BringDown[UnityEngine.Random.Range(0,BringDown.Length)]:bringDown;
            collectCol = UnityEngine.Random.Range(0, 3) == 0?CollectColor[UnityEngine.Random.Range(0,CollectColor.Length)]:collectCol;
            destBox = UnityEngine.Random.Range(0, 3) == 0?DestroyBox[UnityEngine.Random.Range(0,DestroyBox.Length)]:destBox;
            // Ice has no preset table; only x is used, as a one-in-three on/off flag.
            IntInt destIce = new IntInt(UnityEngine.Random.Range(0,3)==0?1:0,0);
            
            LevelBuilderObjectives.instance.BringDownTypesInput.text = bringDown.x.ToString();
            LevelBuilderObjectives.instance.BringDownTypesCount.text = bringDown.y.ToString();
            LevelBuilderObjectives.instance.CollectColorTypesInput.text = collectCol.x.ToString();
            LevelBuilderObjectives.instance.CollectColorTypesCount.text = collectCol.y.ToString();
            LevelBuilderObjectives.instance.DestroyIceToggle.isOn = (destIce.x > 0);
            // Only the y of the box preset is shown, so picking (1,25) writes 25.
            LevelBuilderObjectives.instance.DestroyBoxInput.text =  destBox.y.ToString();
        }

        /// <summary>
        /// Type-0 cells are left untouched and never receive an object. Placement order sets
        /// priority: SetCellsByType refuses cells already above type 1, so an earlier kind keeps
        /// its cells when a later square overlaps them.
        /// </summary>
        private void PlaceRandomObjects()
        {
            for(int i=0;i< LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                var cell = LevelBuilderHandler.instance.AllCells[i];
                if (cell.MainType == 0)
                    continue;

                cell.SetMainType(1);
            }

            PlaceObject((int)PlayObject.PlayObjectType.UnmatchableDestroyFall);
            PlaceObject((int)PlayObject.PlayObjectType.UnmatchableDestroyStay);
            PlaceObject((int)PlayObject.PlayObjectType.FallBlock);
            PlaceObject((int)PlayObject.PlayObjectType.StayBlock);
        }

        /// <summary>
        /// Stamps one square of the given type plus a mirrored copy, or does nothing with a
        /// one-in-four chance. Example: size 2 and origin (1,3) give (1,3),(1,4),(2,3),(2,4); a
        /// left-right mirror adds (6,3),(6,4),(7,3),(7,4).
        /// </summary>
        void PlaceObject(int objectType)
        {
            if (UnityEngine.Random.Range(0, 4) == 0)
                return;

            // Size is 2 or 3, and each origin index runs from 0 to 8 minus size. A size-3 square
            // can therefore start at 5 at most and end at 7.
            int size = UnityEngine.Random.Range(2, 4);
            IntInt origin = new IntInt(UnityEngine.Random.Range(0, 9 - size), UnityEngine.Random.Range(0, 9 - size));
            List<IntInt> source = new List<IntInt>();
            for (int j = origin.x; j < (origin.x + size); j++)
            {
                for (int k = origin.y; k < (origin.y + size); k++)
                {
                    source.Add(new IntInt(j, k));
                }
            }
            var result = GetReflected(source, size);
            // Mirrored coordinates that coincide with the original square are skipped, so each
            // coordinate is listed once. A distance under 0.01 between integer points just means
            // equal coordinates.
            for (var i = 0; i < result.Count; i++)
            {
                var _new = true;
                for (var j = 0; j < source.Count; j++)
                {
                    if (Vector2.Distance(new Vector2(result[i].x, result[i].y), new Vector2(source[j].x, source[j].y)) < 0.01f)
                        _new = false;
                }
                if (_new)
                    source.Add(result[i]);
            }
            SetCellsByType(source, objectType);
        }

        /// <summary>
        /// All-or-nothing: a cell is collected for each coordinate it matches, but only while its
        /// type is 0 or 1. If any coordinate finds no such cell, for example because an earlier
        /// object holds it, the counts differ and nothing is changed.
        /// </summary>
        void SetCellsByType(List<IntInt> xy, int objectType)
        {
            List<LevelBuilderCell> result = new List<LevelBuilderCell>();
            for (var i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                var cell = LevelBuilderHandler.instance.AllCells[i];
                if (cell.MainType > 1)
                    continue;

                for (var j = 0; j < xy.Count; j++)
                {
                    if (xy[j].x == cell.IndexX)
                    {
                        if (xy[j].y == cell.IndexY)
                        {
                            result.Add(cell);
                        }
                    }
                }

            }
            if (result.Count != xy.Count)
                return;

            for (var i = 0; i < result.Count; i++)
            {
                // Type-0 cells inside the square still count as matched but keep their type, so
                // the stamped shape keeps those gaps.
                if (result[i].MainType == 0)
                    continue;

                result[i].SetMainType(objectType);
            }

        }

        /// <summary>
        /// Picks one of four outcomes: mirror left-right, top-bottom, both, or, for 3, an empty
        /// list that leaves the square unmirrored. Index i mirrors to 8 - i, so a square starting
        /// at x spans 9 - x - size to 8 - x. Only origin[0] is read, which is the square's low
        /// corner because PlaceObject fills from the origin upward.
        /// </summary>
        List<IntInt> GetReflected(List<IntInt> origin, int size)
        {
            List<IntInt> result = new List<IntInt>();
            var which = UnityEngine.Random.Range(0, 4);
            if (which == 0)
            {
                var newOriginx = 8 - origin[0].x - size + 1;
                var newOriginy = origin[0].y;
                for (var j = newOriginx; j < newOriginx + size; j++)
                {
                    for (var k = newOriginy; k < newOriginy + size; k++)
                    {
                        result.Add(new IntInt(j, k));
                    }
                }
            }
            if (which == 1)
            {
                var newOriginx = origin[0].x;
                var newOriginy = 8 - origin[0].y - size + 1;
                for (var j = newOriginx; j < newOriginx + size; j++)
                {
                    for (var k = newOriginy; k < newOriginy + size; k++)
                    {
                        result.Add(new IntInt(j, k));
                    }
                }
            }
            if (which == 2)
            {
                var newOriginx = 8 - origin[0].x - size + 1;
                var newOriginy = 8 - origin[0].y - size + 1;
                for (var j = newOriginx; j < newOriginx + size; j++)
                {
                    for (var k = newOriginy; k < newOriginy + size; k++)
                    {
                        result.Add(new IntInt(j, k));
                    }
                }
            }
            return result;
        }
    }
}
