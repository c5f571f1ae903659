/*
 * Runs one simulation frame for every entity in the arena. Static entities are updated and
 * committed once each, with no collision checks. Each dynamic entity is taken out of the spatial
 * grid, updated, then committed and tested against its collision cells in up to two passes. When a
 * registered response accepts a hit, the entity is moved back to where it was before the update,
 * and it goes back into the grid only if it was not removed. Responses live in a table keyed by a
 * pair of entity types. Ghosts are updated after the entities, and the camera is updated last.
 */
using System;
using System.Collections.Generic;

using Vault;
using Vault.Scene;

using DalbeNo.Graphics;
using static DalbeNo.Collide;

namespace SandWars
{
    public class God
    {
        // helps to debug
        public static int GodEntityCounter;

        /// <summary>
        /// A response returns true when it accepts the collision; Update then moves the moving
        /// entity back to its position from before this frame.
        /// </summary>
        public delegate bool Response(Entity a, Entity b, Contact contact);

        /// <summary>
        /// Hash puts the first type in the low 4 bits and the second in the next 4, so the table
        /// covers type values 0 to 15. Pairs never registered stay null, and Collision treats them
        /// as no collision.
        /// </summary>
        Response[] responses = new Response[16 * 16];
        List<Ghost> ghosts = new List<Ghost>();


        public int CollisionCounter { get; private set; }

        public static ListObject<Entity> DynamicEntities
        {
            get
            {
                return Arena.Connect.DynamicEntities;
                       }
        }

        public static ListObject<Entity> StaticEntities
        {
            get
            {
                return Arena.Connect.StaticEntities;
            }
        }


        public void Update(float elapsed)
        {
            // Both counters start again at zero each frame, so they count only this frame's
            // entities and response lookups.
            CollisionCounter = GodEntityCounter = 0;

            CuePool.Update();

            for (var entity = Arena.Connect.StaticEntities; entity != null; entity = entity.Next)
            {
                Entity a = entity.Data;
                GodEntityCounter++;
                a.Update(elapsed);
                a.Commit(elapsed);
            }

            for (var entity = Arena.Connect.DynamicEntities; entity != null; entity = entity.Next)
            {
                Entity a = entity.Data;
                GodEntityCounter++;

                // The entity stays out of the grid while it moves, and is inserted again below at
                // the cell of its new shape.
                Arena.Connect.Grid.Remove(a.GridObject);


                // This is saved before Update so that an accepted collision can put the entity
                // back here.
                Vector3 position = a.Position();

                a.Update(elapsed);

                //loop for new collision detection
                for (int collideDepth = 0; collideDepth < 2; collideDepth++)
                {
                    // The entity is committed again at the start of the second pass, after a
                    // rollback. If the second pass also finds an accepted collision, the loop ends
                    // with the entity at the saved position.
                    a.Commit(elapsed);
                    // An entity that went inactive during its update or a response gets no further
                    // collision checks.
                    if (!a.Active())
                    {
                        break;
                    }

                    //find cells that we need to check against
                    List<TableObject<Entity>> collideCells = Arena.Connect.CollisionCells(a);

                    //foreach collide cell find objects in the cell and pass a and b to collision
                    bool collisionFound = false;
                    for (int i = 0; i < collideCells.Count; ++i)
                    {
                        // Cells whose entity is inactive are skipped. Only the first accepted
                        // collision in a pass is handled before the rollback.
                        if (collideCells[i].Data.Active() &&
                            Collision(a, collideCells[i].Data, elapsed))
                        {
                            collisionFound = true;
                            a.Position(position);
                            break;
                        }
                    }

                    if (!collisionFound)
                    {
                        break;
                    }
                }

                // An entity removed during this frame is not put back into the grid.
                if (!(a.ListObject.Removed))
                {
                    Vector2 pos = GridHelper.GetPosition(a.Shape());
                    a.GridObject.Cell = Arena.Connect.Grid.CellIndex(pos.x, pos.y);
                    Arena.Connect.Grid.Insert(a.GridObject);
                }
            }

            UpdateGhosts(elapsed);

            // Update camera

            Arena.WarZone.UpdateCamera(elapsed);
        }

        void UpdateGhosts(float elapsed)
        {
            // The index moves forward only when a ghost is kept, so removing one does not skip the
            // ghost after it.
            for (int i = 0; i < ghosts.Count; )
            {
                if (!ghosts[i].Update(elapsed))
                {
                    ghosts.RemoveAt(i);
                }
                else i++;
            }
        }

        public static int SearchActiveEnemies(float elapsed)
        {
            return Arena.Connect.ActiveEnemies(elapsed);
        }

        public void Add(Ghost ghost)
        {
            ghosts.Add(ghost);
        }

        public static void Add(Entity entity, CollisionType type)
        {
            Arena.Connect.AddObject(entity, type);
        }

        public static void Remove(Entity entity)
        {
            Arena.Connect.Remove(entity);
        }

        public void Register(EntityType first, EntityType second, Response response)
        {
            // The reversed entry is written first. When both types are equal, both writes hit the
            // same slot, and the plain response overwrites the reversed one.
            responses[Hash(second, first)] = Reverse(response);
            responses[Hash(first, second)] = response;
        }

        // reverses the order when passing parameters to response
        Response Reverse(Response response)
        {
            // The wrapper passes the entities in the opposite order and negates the contact normal
            // to match that order.
            return new Response((Entity first, Entity second, Contact contact) =>
            {
                contact.normal = -contact.normal;
                return response(second, first, contact);
            }
            );
        }

        static int Hash(EntityType first, EntityType second)
        {
            // For example, types 3 and 5 give 3 | (5 << 4) = 83, while the swapped pair gives 5 |
            // (3 << 4) = 53.
            return (int)first | ((int)second << 4);
        }

        bool Collision(Entity first, Entity second, float elapsed)
        {
            CollisionCounter++;

            // The response is looked up before any contact is computed, so pairs with no response
            // cost nothing more. CollisionCounter still counts them.
            Response response = responses[Hash(first.Type(), second.Type())];

            if (response == null)
                return false;

            // A contact time of float.MaxValue or NaN counts as no hit, and the response is not
            // called.
            Contact contact = FindContact(first, second, elapsed);
            return
                contact.time != float.MaxValue &&
                !float.IsNaN(contact.time) &&
                response(first, second, contact);
        }

        static Contact FindContact(Entity a, Entity b, float elapsed)
        {
            // The relative motion over the frame is a's velocity minus b's, times elapsed, with z
            // dropped. This treats b as standing still while a sweeps along that translation.
            Vector3 translation = (a.Velocity() - b.Velocity()) * elapsed;
            return DalbeNo.Collide.Find(a.Shape(), new Vector2(translation.x, translation.y), b.Shape());
        }

        public void Reset()
        {
            Arena.Connect.Clear();
            ghosts.Clear();
            // The scene is emptied before the particle system is connected to it again.
            RemoveChildren(Arena.Scene);
            Arena.ParticleSystemManager.ConnectToSceneGraph();
        }

        void RemoveChildren(Vault.Scene.Group group)
        {
            // Removing the last child each time means the remaining children never need to shift
            // down.
            while (group.Children.Count != 0)
            {
                group.Remove(group.Children[group.Children.Count - 1]);
            }
        }
    }
}
