/*
 * Defines money items: MoneyItem only passes its arguments on to Item, and Crystal is a money
 * pickup with a radius of 2.5 and a sparkle particle system. The sparkles start on the first
 * Commit, not in the constructor. Kill and KillInstant both deactivate the crystal, remove it from
 * the level and end emission.
 */
#region Using Statements

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DalbeNo.Graphics;

#endregion

namespace SandWars
{
    public abstract class MoneyItem : Item
    {
        public MoneyItem(Vault.Vector3 position, float radius, AllItems type)
            : base(position, radius, type)
        {
        }
    }

    public class Crystal : MoneyItem
    {
        ParticleSystemPackage ppCrystalEmit;
        bool emitFirst = true;
        public Crystal(Vault.Vector3 position) :
            base(position, 2.5f, AllItems.Crystal)
        {
            base.itemInfo.ability = ItemAbility.Money;
            itemInfo.reaction = PlayerReaction.Pickup;
            ppCrystalEmit = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(20U),
                ParticleEmitter = FindEmitter.CrystalEmit(base.radius, 0),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\crystalParticle"),
            };

            ActiveItem = true;
        }
        public override void Kill()
        {
            ActiveItem = false;
            Arena.AssetManager.RemoveItemLevel(this);
            ppCrystalEmit.ParticleEmitter.EndEmit();
        }

        public override void KillInstant()
        {
            ActiveItem = false;
            Arena.AssetManager.RemoveItemLevel(this);
            ppCrystalEmit.ParticleEmitter.EndEmit();
        }

        public override void Commit(float elapsed)
        {
            if (emitFirst)
            {
                emitFirst = false;
                
                // emitFirst limits this to one call. The emitter sits 6 units above the crystal's
                // position as it is at that first Commit.
                ppCrystalEmit.ParticleEmitter.Transform = Matrix.CreateTranslation(Position().x, Position().y, Position().z + 6);
                ppCrystalEmit.ParticleEmitter.Emit();
                Arena.ParticleSystemManager.Play(ppCrystalEmit, ParticleSystemID.NoOp);
            }
        }
    }
}
