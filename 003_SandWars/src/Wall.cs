/*
 * Wall segment around a player's base that loses health when hit and fails the base-defence
 * objective once destroyed. The constructor turns the offset (-0.5, 0.5, 0) by angle, scales it by
 * 32 and moves the entity by it. The collision shape goes back half that way, and the model group
 * is shifted back by the full offset. Kill is the hit handler: each call takes 0.02 health and
 * reports the attack to the objective manager.
 */
using DalbeNo;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using SandWars;
using System.Xml.Serialization;
using Vault;
using Vault.Render;
using Vault.Scene;
using Vault.Sheet;
using static DalbeNo.Collide;

namespace SandWars
{
    /// <summary>
    /// For creating walls around the players base
    /// </summary>
    public class Wall : ObjectiveItem
    {

        //Construct the wall
        public Wall(Vector3 position, float angle, int wallIndex)
            : base(position, 8f, AllItems.Wall)
        {            
            Vector3 dir = new Vector3(-0.5f, 0.5f, 0);
            dir = Vector3.Transform(dir, Matrix4x4.Rotation(angle, 0, 0, 1));
            // With angle 0, dir is (-16, 16, 0).
            dir *= 32f;


            // The health bar is placed before the entity moves, so it is measured from the
            // original position. At angle 0 it sits at position + (-5.2, 11).
            if (wallIndex == 0 || wallIndex == 2)
            {
                ObjectiveHealthInfo.Position = new Vector3(Position().x + (dir.x * 0.45f)+2, Position().y + (dir.y * 0.5f)+3, 0);
                ObjectiveHealthInfo.Size     = new Vector2(30, 12);
            }
            else
            {
                ObjectiveHealthInfo.Position = new Vector3(Position().x + (dir.x * 0.45f)+2, Position().y + (dir.y * 0.5f) + 3, 0);
                ObjectiveHealthInfo.Size     = new Vector2(30, 12);
            }
            Model.Local.Orientation = (Matrix3x3.Identity * Matrix3x3.Rotation(angle, 0, 0, 1));

            Position(new Vector3(position.x + dir.x, position.y + dir.y, position.z));

            // Position() now includes dir, so the shape centre lands at the original position +
            // dir/2, which is (-8, 8) at angle 0.
            ShapePosition(new Vector2(Position().x - (dir.x * 0.5f), Position().y - (dir.y * 0.5f)));
            
            group.Local.Position = group.Local.Position - new Vector3(dir.x, dir.y,0);


            itemInfo.ability = ItemAbility.Objective;
            itemInfo.reaction = PlayerReaction.Stop;
        }

        public override void Commit(float elapsed){}

        /// <summary>
        /// Damage/destroy the wall
        /// </summary>
        public override void  Kill()
        {
            // Every hit removes a fixed 0.02, so health h needs more than h/0.02 calls to fall
            // below zero.
            SetHealth(Health() - 0.02f);

            Arena.AssetManager.ObjectiveManager.UnderAttack = true;
            Arena.AssetManager.ObjectiveManager.BaseHasBeenHit = true;
            Arena.AssetManager.ObjectiveManager.Position = Position();
            Arena.SoundManager.PlaySound(SoundCue.ItemHit, true);


            // Clearing ActiveItem makes the failure and removal happen once, even if hits keep
            // arriving below zero health.
            if (Health() < 0 && ActiveItem == true)
            {
                Arena.AssetManager.ObjectiveManager.HasFailed = true;
                Arena.AssetManager.ObjectiveManager.SetCurrentFail(ObjectiveSettings.WhatHasfailed.BaseDefence);
                ActiveItem = false;
                AIEntitySelector.RemoveEntity(this);
                Arena.AssetManager.RemoveItemLevel(this);
            }
        }
    }
}
