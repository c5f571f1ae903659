using Vault;
using DalbeNo.Graphics;

namespace SandWars
{
    // Contains information about items that will be spawned in the world
    public class BaseConcrete : Item
    {
        #region Constants
        /// <summary>
        /// Added to z when placing concrete.
        /// </summary>
        public const float ConreteZAdd = 0.5f;
        #endregion

        #region Constructor
        // Sets cost + models etc for concrete
        public BaseConcrete(Vector3 position) : base(position, 7f, AllItems.BaseConcrete)
        {
            this.itemInfo.ability = ItemAbility.None;
            this.itemInfo.reaction = PlayerReaction.DontDoAnything;
            // Multiplying by Identity * 2.5 scales the model uniformly by 2.5.
            this.Model.Local.Orientation = Model.Local.Orientation * (Matrix3x3.Identity * 2.5f); // change size
        }
        #endregion

        #region Methods
        // Makes the item not inactive so it will be spawned
        public override void Commit(float elapsed)
        {
            // Commit only activates the item. Nothing else is updated per frame.
            this.ActiveItem = true;
        }

        // kills the object
        public override void Kill()
        {
            // Removal goes through the asset manager's level item list.
            Arena.AssetManager.RemoveItemLevel(this);
        }
        #endregion
    }
}
