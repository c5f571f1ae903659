/*
 * Loads and caches the game's item and enemy models so that entities can request their own model
 * instances at runtime. BuildModels must run first, because it fills the static item-template
 * array and the enemy-factory array that GetItemModel and GetEnemyModel read by enum index. Items
 * are read from FBX content assets. Enemies are produced by delegates that build a fresh model
 * object on every call. Bullet, flamer and box geometry are also created from primitives on the
 * renderer's graphics device, and GetGroup wraps any model in a named two-level group hierarchy.
 */
using DalbeNo;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Scene;

namespace SandWars
{
    public static class Creation
    {
        /// <summary>
        /// Suffix appended to the type name when GetGroup names the outer group.
        /// </summary>
        private const string Group = "Group";
        static string group = Group;

        private static FbxGroup mItemCrystal;
        private static FbxGroup mItemPowerBar;
        private static FbxGroup mItemHealthOrb;
        private static FbxGroup mItemSurvivorPod;
        private static FbxGroup mItemBaseConcrete;
        private static FbxGroup mItemTurret;
        private static FbxGroup mItemAmmoBox;
        private static FbxGroup mItemWall;
        private static FbxGroup mItemDrill;
        private static FbxGroup mItemExtended;

        private static Geometry<VertexPositionNormalUV> mBullet;
        private static Geometry<VertexPositionNormalUV> mFlamer;
        private static Geometry<VertexPositionNormalUV> mBox;
        /// <summary>
        /// One factory per EnemyTypes value, indexed by the enum's integer value; each call builds
        /// a new model.
        /// </summary>
        private static EnemyModels[] mEnemyModels;
        private static Node mBoss = null;
        private delegate Node EnemyModels();

        private static CreationTextures creationTextures;

        public class CreationTextures
        {
            public CreationTextures(ContentManager content)
            {
                Bullet = content.Load<Texture2D>(@"WeaponTextures\Lazer2");
            }
            public Texture2D Bullet { get; private set; }
        }

        /// <summary>
        /// Item templates indexed by the integer value of AllItems; GetItemModel builds instances
        /// from these.
        /// </summary>
        private static FbxGroup[] mItemModels;

        /// <summary>
        /// Must be called once with the content manager before any item or enemy model is
        /// requested, since both lookup arrays stay null until it runs.
        /// </summary>
        public static void BuildModels(ContentManager content)
        {
            creationTextures = new CreationTextures(content);
            // Sized by AllItems.Last, so any AllItems value below Last that is not assigned below
            // leaves a null template.
            mItemModels = new FbxGroup[(int)AllItems.Last];
            mItemCrystal = LoadFbxModel(@"Items\CrystalModel", "Money", content);
            mItemPowerBar = LoadFbxModel(@"Items\PowerOrb", "PowerOrb", content);
            mItemHealthOrb = LoadFbxModel(@"Items\HealthOrb", "HealthOrb", content);
            mItemBaseConcrete = LoadFbxModel(@"Items\Floor", "BaseConcrete", content);
            mItemSurvivorPod = LoadFbxModel(@"Items\Pod", "SurvivorPod", content);
            // The ammo box and the turret load the same animated turret asset.
            mItemAmmoBox = LoadFbxModel(@"Items\AnimatedTurret", "AmmoBox", content);
            mItemTurret = LoadFbxModel(@"Items\AnimatedTurret", "Turret", content);
            mItemWall = LoadFbxModel(@"Items\WallCircle", "WallCircle", content);
            mItemDrill = LoadFbxModel(@"Items\drill_01", "Drill", content);
            mItemExtended = LoadFbxModel(@"Items\drill_02", "DrillExtended", content);


            mItemModels[(int)AllItems.Crystal] = mItemCrystal;
            mItemModels[(int)AllItems.CashOrb] = mItemPowerBar;
            mItemModels[(int)AllItems.HealthOrb] = mItemHealthOrb;
            mItemModels[(int)AllItems.Drill] = mItemDrill;
            mItemModels[(int)AllItems.DrillExtended] = mItemExtended;
            mItemModels[(int)AllItems.SurvivorPod] = mItemSurvivorPod;
            mItemModels[(int)AllItems.AmmoPod] = mItemAmmoBox;
            mItemModels[(int)AllItems.Turret] = mItemTurret;
            mItemModels[(int)AllItems.BaseConcrete] = mItemBaseConcrete;
            mItemModels[(int)AllItems.Wall] = mItemWall;

            // A cube spanning -1.5 to 1.5 on each axis, so 3 units per side; Basic renders enemies
            // with it.
            mBox = Primitive.Box(Arena.Renderer.Graphics.Device, -1.5f, 1.5f, -1.5f, 1.5f, -1.5f, 1.5f);

            mBoss = ModelBoss();

            // A square plane 2.5 units on each side for bullets; the flamer plane is stretched to
            // 12 by 2.2.
            mBullet = Primitive.Plane(Arena.Renderer.Graphics.Device, 2.5f, 2.5f);
            mFlamer = Primitive.Plane(Arena.Renderer.Graphics.Device, 12, 2.2f);

            // Stores method references rather than built models, so GetEnemyModel returns a
            // separate node for each spawned enemy.
            mEnemyModels = new EnemyModels[(int)EnemyTypes.CountEnemies];
            mEnemyModels[(int)EnemyTypes.GrassHopper] = ModelGrassHopper;
            mEnemyModels[(int)EnemyTypes.Spitter] = ModelSpitter;
            mEnemyModels[(int)EnemyTypes.Crawler] = ModelCrawler;
            mEnemyModels[(int)EnemyTypes.CrawlerBaseAttack] = ModelCrawlerBase;
            mEnemyModels[(int)EnemyTypes.Hider] = ModelHider;
            mEnemyModels[(int)EnemyTypes.Collector] = ModelCollector;
            mEnemyModels[(int)EnemyTypes.OlMightyBasterd] = Boss;
        }
        /// <summary>
        /// Returns a new FbxGroup constructed from the cached template for this item type; it
        /// throws if BuildModels has not filled the array.
        /// </summary>
        public static Node GetItemModel(AllItems type)
        {
            return new FbxGroup(mItemModels[(int)type]);
        }
        /// <summary>
        /// The `as` cast yields null when the loaded node is not an FbxGroup.
        /// </summary>
        private static FbxGroup LoadFbxModel(string filename, string group, ContentManager content)
        {
            FbxGroup fbxGroup = content.Load<Node>(filename) as FbxGroup;
            return fbxGroup;
        }
        public static Node ModelBoss()
        {
            return new BossModel().Model;
        }
        /// <summary>
        /// Invokes the factory registered for the enemy type; a type without a factory gives a null
        /// delegate and the call throws.
        /// </summary>
        public static Node GetEnemyModel(EnemyTypes type)
        {
            return mEnemyModels[(int)type]();
        }
        public static Node ModelGrassHopper()
        {
            return new GrasshopperModel().Model;
        }
        public static Node ModelCrawler()
        {
            return new CrawlerModelNormal().Model;
        }
        public static Node ModelCrawlerBase()
        {
            return new CrawlerBase().Model;
        }        
        public static Node ModelHider()
        {
            return new CrawlerModelHide().Model;
        }
        public static Node ModelCollector()
        {
            return new CrawlerModelCollector().Model;
        }
        public static Node ModelSpitter()
        {
            return new CrawlerSpitter().Model;
        }
        /// <summary>
        /// Builds an "Enemy" model from the shared box geometry with the "PhongOpaque" effect.
        /// </summary>
        public static Node Basic()
        {
            return new Model<VertexPositionNormalUV>("Enemy", mBox
                    , Arena.Renderer, "PhongOpaque");
        }
        public static Node Boss()
        {
            return new BossModel().Model;
        }
        /// <summary>
        /// For type "Turret", the outer group is named "TurretGroup"; it holds an inner group that
        /// carries the transform, and that group holds the model.
        /// </summary>
        public static Group GetGroup(string type, Transform transform, Node model)
        {
            return new Group(type + Group).Add(new Group(type + model, transform).Add(model));
        }
    }
}
