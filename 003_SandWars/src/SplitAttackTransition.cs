/*
 * Transition that becomes valid while the boss's Split flag is set, as BossChooseAttackState does
 * at level 3 within 40 units.
 */
using SandWars;
using System;
using Vault;

namespace SandWars
{
    public class SplitAttackTransition : FSMTransition
    {
        public SplitAttackTransition(AiEnemy actor)
            : base(actor)
        {
        }

        public override bool IsTransitionValid(float deltaTime)
        {
            return ((BossCharacter)this.Actor).GetBossFlag(BossStates.Split);
        }
    }
}
