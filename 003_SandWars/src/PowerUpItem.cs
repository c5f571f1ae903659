/*
 * The base for pickup orbs. PlayerClose works in two phases. Until mClose is set, it scans the
 * players with positive health and locks onto one closer than 25 units. After that, it moves the
 * item straight toward the locked player at 120 units per second and updates the collision shape
 * to the new x and y. Reset deactivates the item, drops the lock and restores a five-second life.
 */
using System;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace SandWars
{
    public abstract class PowerUpItem : Item
    {
        protected bool mClose;
        protected float timeToLive;
        protected PowerUps type;
        protected int arrayIndex;
        private Player player;
        private Vector3 mMoveCloser = new Vector3();

        public PowerUpItem(Vector3 position, int arrayIndex, float radius, AllItems type) : base(position, radius, type)
        {
            itemInfo.ability = ItemAbility.PowerUp;
            itemInfo.reaction = PlayerReaction.Pickup;
            this.arrayIndex = arrayIndex;
        }

        public void PlayerClose(float elapsed)
        {
            if (!mClose)
            {
                // The loop does not break, so when several players are within 25 units, the
                // highest-indexed one is locked.
                for (int i = 0; i < Arena.Players.PlayerCount; ++i)
                {
                    if (Arena.Players.Player(i).Health > 0)
                    {
                        mMoveCloser = (Arena.Players.Player(i).Position() - Position());
                        if (mMoveCloser.Norm() < 25f)
                        {
                            player = Arena.Players.Player(i);
                            mClose = true;
                        }
                    }
                }
            }
            else
            {
                // Normalising the direction makes the pull speed independent of distance. At
                // elapsed = 1/60, the item moves 2 units per frame.
                mMoveCloser = (player.Position() - Position()).Normalize();
                group.Local.Position += mMoveCloser * (elapsed * 120f);
                // The shape follows the group's new x and y so pickup collision tracks the moving
                // orb.
                ShapePosition(new Vector2(group.Local.Position.x, group.Local.Position.y));
            }
        }

        public PowerUps PowerUpType
        {
            get { return type; }
        }

        public virtual void Reset()
        {
            ActiveItem = false;
            mClose = false;
            timeToLive = 5f;
        }
    }
}
