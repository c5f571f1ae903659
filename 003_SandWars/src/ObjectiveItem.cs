/*
 * Extends items with the state objectives need: health starting at 100, a destination, a crash
 * flag, travel time, an owner and a health-bar info object.
 */
using SandWars;
using DalbeNo;
using Vault;

namespace SandWars
{
    public class ObjectiveItem : Item, ObjectiveHealth
    {
        /// <summary>
        /// Travel time value at which SurvivorPod treats its flight as finished.
        /// </summary>
        internal const float ArrivalTime = 8;
        private float health;
        public ObjectiveHealthInfo ObjectiveHealthInfo { get; set; }
        public ObjectiveItem(Vector3 position, float radii, AllItems type)
            : base(position, radii, type)
        {
            SetHealth(100f);
            Destination = new Vector3();
            Crashed = false;
            TravelTime = 0.0f;
            Owner = null;
            ObjectiveHealthInfo = new ObjectiveHealthInfo();
        }
        public void SetHealth(float amount)
        {
            health = amount;
        }
        public float Health()
        {
            return health;
        }
        /// <summary>
        /// Removes the item from the AI target selector before deactivating it.
        /// </summary>
        public override void KillInstant()
        {
            AIEntitySelector.RemoveEntity(this);
            base.KillInstant();
        }
        public void SetDestination(Vector3 destination)
        {
            Destination = destination;
        }
        public Vector3 Destination
        {
            get;
            set;
        }
        public bool Crashed
        {
            get;
            set;
        }
        public Entity Owner
        {
            get;
            set;
        }
        public float TravelTime
        {
            get;
            set;
        }
    }
}
