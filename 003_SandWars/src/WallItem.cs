/*
 * Acts as a drill's collision target: an objective item of 9-unit radius, registered with the
 * collision system and AI selector, that records being hit instead of being removed.
 */
using static DalbeNo.Collide;
using Vault;
using SandWars;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo;

namespace SandWars
{
    public class DrillCollisionNode : ObjectiveItem
    {
        public bool IsHit
        {
            get;
            private set;
        }
        public DrillCollisionNode(Vector3 position)
            : base(position, 9.0f, AllItems.Wall)
        {
            itemInfo.ability = ItemAbility.Objective;
            // Registered as a dynamic collider so collisions are tested against it.
            God.Add(this, CollisionType.Dynamic);
            IsHit = false;
            AIEntitySelector.AddEntity(this);
        }
        public void Reset()
        {
            IsHit = false;
        }
        public override bool Active()
        {
            //Must always return true because of how it is collision checked
            return true;
        }
        /// <summary>
        /// Only sets the hit flag; Reset clears it, and the item stays in play.
        /// </summary>
        public override void Kill()
        {
            IsHit = true;
        }
    }
}
