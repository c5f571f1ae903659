/*
 * Drives stone attacks from two fixed pools of StoneRising objects built from named nodes in stone
 * models. SplitAttack places rising stones along two segments and Emit places a ring of six stones
 * around a point. Both reuse pool slots in round-robin order and register each stone once in
 * attackStones. Update advances every registered stone each frame and drops those that report
 * KillMe.
 */
using System;
using System.Collections.Generic;
using Vault;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using Vault.Scene;
using Vault.Sheet;

namespace SandWars
{
    public class StoneThrow
    {
        private const int NumberToEmitFall = 6;
        private const int NumberToEmitRise = 10;
        private const int DifferentStonesRise = 20;
        private const int DifferentStonesFall = 8;
        /// <summary>
        /// Spacing between stones placed along a line.
        /// </summary>
        private const float StoneRadius = 6f;

        private StoneModel[] stone;
        private Node[] stoneModels = new Node[DifferentStonesFall];
        private Node[] stoneRisingModels = new Node[DifferentStonesRise];
        private StoneRising[] throwStones = new StoneRising[DifferentStonesFall];
        private StoneRising[] risingStones = new StoneRising[DifferentStonesRise];
        /// <summary>
        /// Active stones. The Contains checks keep each pooled stone here at most once; restarting
        /// a slot that is still active just resets it in place.
        /// </summary>
        private List<Stone> attackStones = new List<Stone>();
        /// <summary>
        /// Round-robin index into throwStones. It wraps at 7, so slots 0 to 6 are used.
        /// </summary>
        private int currentStoneCounter;
        /// <summary>
        /// Round-robin index into risingStones, wrapping at 20.
        /// </summary>
        private int currentStone;

        public StoneThrow()
        {
            FindStones();
        }

        /// <summary>
        /// Count is length / StoneRadius truncated and capped at 10. A 45-unit line gives 7 stones
        /// spaced 45/7 ≈ 6.43 apart. A line shorter than 6 gives count 0, so delta is an infinite
        /// float division and no stones are placed. Heights start 10 below the terrain at the line
        /// start and drop one more per stone; the z of 4 in position is not passed on.
        /// </summary>
        private void SpawnRocksAlongLine(Segment line, Entity owner)
        {
            Vector2 unitVector = (line.end - line.start).Normalize();
            int count = (int)((line.end - line.start).Norm() / StoneRadius);
            count = Vault.Math.Min(count, NumberToEmitRise);
            float delta = (line.end - line.start).Norm() / count;
            float baseHeight = Arena.Heightmap[new Vector2(line.start.x, line.start.y)] - 10;
            for (int i = 0; i < count; i++)
            {
                Vector3 position = new Vector3(line.start.x + unitVector.x * (delta * i), line.start.y + unitVector.y * (delta * i), 4);
                risingStones[currentStone].RestartRisingStone(
                    new Vector3(position.x, position.y, baseHeight - i),
                    new Vector3(0, 0, 1),
                    owner);
                if (!attackStones.Contains(risingStones[currentStone]))
                {
                    attackStones.Add(risingStones[currentStone]);
                }
                currentStone++;
                if (currentStone >= DifferentStonesRise)
                {
                    currentStone = 0;
                }
            }
        }

        public void SplitAttack(Segment first, Segment second, Entity owner)
        {
            SpawnRocksAlongLine(first, owner);
            SpawnRocksAlongLine(second, owner);
        }

        /// <summary>
        /// Six stones 10 units from position, starting at 120° and stepping 60°, so together they
        /// complete one full circle. The spread argument is not read.
        /// </summary>
        public void Emit(Vector3 position, float spread, Entity owner)
        {
            float offset = 2.0943952f; //120 degrees
            float speed = 10;
            Vector3 baseVector = new Vector3(1, 0, 0);

            for (int i = 0; i < NumberToEmitFall; i++)
            {
                Vector3 velocity = Vector3.Transform(baseVector, Matrix4x4.Rotation(offset, 0, 0, 1));
                offset += 1.0471976f;

                throwStones[currentStoneCounter].RestartRisingStone(
                                                    position + velocity * speed,
                                                    new Vector3(0, 0, 1),
                                                    owner);
                if (!attackStones.Contains(throwStones[currentStoneCounter]))
                {
                    attackStones.Add(throwStones[currentStoneCounter]);
                }
                currentStoneCounter++;
                if (currentStoneCounter >= DifferentStonesFall - 1)
                {
                    currentStoneCounter = 0;
                }
            }
        }

        /// <summary>
        /// The index advances only when no stone is removed, because Remove shifts the later stones
        /// down into the current index.
        /// </summary>
        public void Update(float elapsed)
        {
            int i = 0;
            while (i < attackStones.Count)
            {
                attackStones[i].Update(elapsed);
                if (attackStones[i].KillMe)
                {
                    attackStones.Remove(attackStones[i]);
                }
                else
                {
                    i++;
                }
            }
        }

        private void FindStones()
        {
            CreateStones(throwStones, DifferentStonesFall, "FallingStones", "Fall");
            CreateManyStones(risingStones, DifferentStonesRise, "RisingStones");
        }

        /// <summary>
        /// Collects, in match order, every node named "Rock0" followed by i for i from 0 to
        /// creationCount-1, then builds a StoneRising from the first creationCount-1 nodes, only
        /// when type is "Fall". For falling stones this fills slots 0 to 6, matching the wrap in
        /// Emit.
        /// </summary>
        private void CreateStones(Stone[] stones, int creationCount, string group, string type)
        {
            stone = new StoneModel[1];
            int counter = 0;
            stone[0] = new StoneModel();
            FbxGroup fbxStone = stone[0].Model;
            for (int i = 0; i < creationCount; ++i)
            {
                Vault.Scene.Find.ForEach(fbxStone, "Rock0" + (i).ToString(Arena.Culture), node => { stoneModels[counter] = node; counter++; });                
            }


            for (int i = 0; i < creationCount - 1; ++i)
            {
                if (type == "Fall")
                {
                    stones[i] = new StoneRising(stoneModels[i], group + "0" + i.ToString(Arena.Culture));
                }
            }
        }

        /// <summary>
        /// Uses three separate StoneModel copies, so the same Rock00 to Rock07 names yield distinct
        /// nodes. If each name matches one node, the copies give 8, 8 and then 4 nodes, reaching
        /// 20. The break exits only the inner loop.
        /// </summary>
        private void CreateManyStones(Stone[] stones, int creationCount, string group)
        {
            int differentStones = 3;

            stone = new StoneModel[differentStones];
            FbxGroup[] fbxStone = new FbxGroup[differentStones];
            for (int j = 0; j < differentStones; j++)
            {
                stone[j] = new StoneModel();
                fbxStone[j] = stone[j].Model;
            }

            int counter = 0;
            for (int j = 0; j < differentStones; j++)
            {
                for (int i = 0; i < 8; ++i)
                {
                    Vault.Scene.Find.ForEach(fbxStone[j], "Rock0" + (i).ToString(Arena.Culture), node => { stoneRisingModels[counter] = node; counter++; });
                    if (counter == creationCount)
                        break;
                }
            }

            for (int i = 0; i < creationCount; ++i)
            {
                stones[i] = new StoneRising(stoneRisingModels[i], group + "0" + i.ToString(Arena.Culture));
            }
        }
    }
}
