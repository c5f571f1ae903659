/*
 * Picks the boss worm's next attack by raising one BossStates flag per Update, which transitions
 * such as SplitAttackTransition read. OnEnter clears all five flags. Update then either raises
 * Spawn on every third call or turns the worm toward the player and chooses by worm Level and 3D
 * distance. At close range it raises Close, or Split at level 3. Farther away it raises Long at
 * level 1, and at levels 2 and 3 it flips a coin between Long and Chase.
 */
using System;
using SandWars;
using Vault;


namespace SandWars
{
    public class BossChooseAttackState : FSMState
    {
        /// <summary>
        /// Counts Updates down to the next Spawn. It is not reset in OnEnter, so the count carries
        /// over between visits to this state.
        /// </summary>
        int spawnEnemies = 3;
        int currentResetSpawn = 3;

        public BossChooseAttackState(AiEnemy actor)
            : base(actor)
        {
        }

        public override void OnEnter()
        {
            ((BossCharacter)Actor).SetBossFlag(BossStates.Close, false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.Long, false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.Spawn, false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.Split, false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.Chase, false);
        }

        public override void Update(float deltaTime)
        {
            // Starting from 3 the values go 2, 1, 0, so the third Update raises Spawn and skips
            // every other choice on that call.
            this.spawnEnemies--;
            if (this.spawnEnemies <= 0)
            {
                this.spawnEnemies = this.currentResetSpawn;
                ((BossCharacter)Actor).SetBossFlag(BossStates.Spawn, true);
                return;
            }

            Entity player = Actor.QueryPlayer();
            // With no player found, no flag is raised on this call.
            if (player == null)
                return;

            Worm w = (Worm)Actor;
            // The heading uses only x and y, while the distance checks below also include height.
            w.headingBoss = (new Vector2(player.Position().x, player.Position().y) - new Vector2(w.Position().x, w.Position().y)).Normalize();
            // Levels other than 1, 2 and 3 raise no flag.
            switch (w.Level)
            {
                case 1:
                    {
                        Vector3 distance = player.Position() - w.Position();
                        if (distance.Norm() < 30)
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Close, true);
                        else
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Long, true);
                    }
                    break;
                case 2:
                    {
                        Vector3 distance = player.Position() - w.Position();
                        if (distance.Norm() < 30)
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Close, true);
                        else
                        {
                            // Next(2) returns 0 or 1, so Long and Chase are each picked about half
                            // the time.
                            int x = Arena.Random.Next(2);
                            if(x == 0)
                            {
                                ((BossCharacter)Actor).SetBossFlag(BossStates.Long, true);
                                return;
                            }
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Chase, true);
                        }
                    }
                    break;
                case 3:
                    {
                        Vector3 distance = player.Position() - w.Position();
                        if (distance.Norm() < 40)
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Split, true);
                        else
                        {
                            int x = Arena.Random.Next(2);
                            if (x == 0)
                            {
                                ((BossCharacter)Actor).SetBossFlag(BossStates.Long, true);
                                return;
                            }
                            ((BossCharacter)Actor).SetBossFlag(BossStates.Chase, true);
                        }
                    }
                    break;
            }
        }
    }
}
