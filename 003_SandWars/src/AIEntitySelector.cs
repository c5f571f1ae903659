using System.Collections.Generic;
using System.Linq;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Shared by every enemy. Player slots are indexed by player index, and a null slot means no
    /// player is in it.
    /// </summary>
    public static class AIEntitySelector
    {
        private static List<Entity> targetEntities = new List<Entity>();
        private static Entity[] playerEntitys = new Entity[PlayerConnector.MaxPlayers];
        private static Vault.Vector3 distVector;

        #region targeting
        public static void AddPlayer(Entity entity, int index)
        {
            playerEntitys[index] = entity;
        }
        public static void RemovePlayer(int index)
        {
            playerEntitys[index] = null;
        }

        /// <summary>
        /// Adds an entity to the target list
        /// </summary>
        /// <param name="entity"></param>
        public static void AddEntity(Entity entity)
        {
            targetEntities.Add(entity);
        }

        /// <summary>
        /// Removes an entity from the target list
        /// </summary>
        /// <param name="entity"></param>
        public static void RemoveEntity(Entity entity)
        {
            targetEntities.Remove(entity);
        }

        /// <summary>
        /// Removes all the entities from the list.  Including the players
        /// </summary>
        public static void FlushEntities()
        {
            targetEntities.Clear();
            playerEntitys[0] = null;
            playerEntitys[1] = null;
        }

        /// <summary>
        /// Pass the enemy in and it will search for all entities and return the highest priority
        /// target based on distance.
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public static Entity GetHighPriorityEntity(Enemy enemy)
        {
            //If there are no targets do not even try to search
            if (targetEntities.Count == 0)
            {
                return null;
            }

            Entity result = null;
            float curDistance = float.MaxValue;
            bool firstHit = false;

            for (int i = 0; i < targetEntities.Count; i++)
            {

                // Squared distance keeps the same ordering as true distance, so the square root
                // can be skipped. For example, 3 and 4 compare as 9 and 16.
                float distance = SqrdDistance(enemy, targetEntities[i]);


                // Strict less-than means a tie keeps the entity that comes earlier in the list.
                if (distance < curDistance)
                {
                    result = targetEntities[i];
                    curDistance = distance;
                    firstHit = true;
                }
            }

            // This is reached only when no distance was below float.MaxValue, for example when
            // every distance is NaN or infinite.
            if (firstHit == false)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Pass the enemy in and it will search for all entities and return the highest priority
        /// target, based on distance.
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public static Entity GetHighPriorityPlayer(Enemy enemy)
        {
            // This stays true only when every player slot is null. In that case hitIndex is still
            // -1 and must not be used.
            bool result = true;
            float curDistance = float.MaxValue;
            int hitIndex = -1;

            for (int i = 0; i < playerEntitys.Length; i++)
            {
                if (playerEntitys[i] != null)
                {
                    float distance = SqrdDistance(enemy, playerEntitys[i]);

                    if (distance < curDistance)
                    {
                        hitIndex = i;
                        curDistance = distance;
                    }
                    result = false;
                }
            }

            if (result)
            {
                return null;
            }

            return playerEntitys[hitIndex];
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// helper function used to calculate the distances
        /// </summary>
        /// <param name="enemy"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        private static float SqrdDistance(Enemy enemy, Entity entity)
        {
            // The vector runs from the enemy to the entity. Only its length is used, so the
            // direction does not matter.
            distVector = entity.Position() - enemy.Position();
            return distVector.NormSquared();
        }
        #endregion

    }
}
