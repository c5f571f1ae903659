/*
 * Simulates one player's hovercraft and its game state. The player integrates gravity, drag and
 * vehicle forces into a body, holds it above the terrain, tilts the model to the slope, and tracks
 * health, score, carried objective cargo and trophies. Spawn builds a fresh body and registers the
 * player with the collision world, the scene and the AI selector; Kill and Restart undo that
 * registration. Per-frame work is split: Update applies forces and integrates velocity, and Commit
 * handles death, lets the vehicle finish the move, grounds the body and refreshes the model and
 * tail. Health, lives, score, crystals and kills are stored in the GUI object, so ReInstate's new
 * GUI brings new values.
 */
using static DalbeNo.Collide;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using Math = Vault.Math;


namespace SandWars
{
    /// <summary>
    /// A player-controlled entity whose side flag (Left) selects slot 0 or 1 in every per-player
    /// table it touches.
    /// </summary>
    public class Player : Entity
    {
        /// <summary>
        /// Radius of the 2D collision circle returned by Shape.
        /// </summary>
        private const float Radius = 5.2f;
        /// <summary>
        /// Scales horizontal velocity into an opposing force each Update; at velocity x = 10 it
        /// adds a force of -5.
        /// </summary>
        private const float Drag = -0.5f;
        /// <summary>
        /// Seconds of shielded invincibility granted by each Spawn.
        /// </summary>
        private const float InvincibleTime = 2f;
        /// <summary>
        /// Commit resets this to lastVeichle after every vehicle commit, so Turn, Brake and Thrust
        /// reach whatever vehicle is current at the time.
        /// </summary>
        private Veichle veichle;
        private Veichle lastVeichle;
        private Hover hover;
        private Body body;
        private Gui.PlayerGui mGui;
        private DustFly model;
        public bool Left = true;
        private Gun gun;
        private FlyTail flyTail;
        private Upgrades upgrades;
        private Circle shape;
        private ObjectiveItem currentItem;
        private ParticleSystemPackage psPlayerPicksUpCrystal, psPlayerPicksUpHealth;
        /// <summary>
        /// Added to the body's force on every Update, pulling the craft down until Commit's ground
        /// clamp stops it.
        /// </summary>
        private static readonly Vector3 Gravity = new Vector3(0, 0, -66);
        /// <summary>
        /// Countdown in seconds that limits how often the power-up pickup sound plays; Pickup
        /// resets it to 0.1 when the sound plays.
        /// </summary>
        private float canPlaySound = 0.1f;
        /// <summary>
        /// Ring of five reusable shake effects cycled by AddNewShakeCameraEffect.
        /// </summary>
        CameraEffectShake[] cameraEffectShake = new CameraEffectShake[5];

        Vector3 tailColor;
        Vector3 previousPosition;

        public bool HasBeenKilledOneTime;
        public bool IsHit;
        public bool IsDead;
        public float restartTimer = 4;
        private bool active;
        private float invincibleTimer;
        private bool hasBeenRemoved;
        /// <summary>
        /// Next slot in cameraEffectShake to reuse.
        /// </summary>
        int currentCamera = 0;

        /// <summary>
        /// Builds the model, GUI entry and particle packages, but not the body state used for play;
        /// Spawn must run before the player simulates.
        /// </summary>
        public Player(Microsoft.Xna.Framework.Content.ContentManager content, bool left)
        {
            for(int a= 0; a < cameraEffectShake.Length; a++)
            {
                cameraEffectShake[a] = new CameraEffectShake();
            }

            // A single circle is allocated here and repositioned on each Shape call.
            shape = new Circle(Radius);
            hover = new Hover();
            upgrades = new Upgrades();
            active = true;
            Left = left;
            // Both vehicle references start on the hover, so the reset in Commit keeps the hover
            // in use.
            veichle = lastVeichle = hover;
            gun = new Gun(this);

            // The model variant follows the side: left uses "DF", the other side "DFGreen".
            string variant = left ? "DF" : "DFGreen";
            model = new DustFly(content, variant, ArrayIndex());
            model.Group.Local.Position = body.position;
            previousPosition = body.position;
            HasBeenKilledOneTime = false;
            
            // The GUI must exist before Health or the other stats are touched, because those
            // properties read and write it.
            mGui = Arena.InGameGui.AddPlayerGui(left);

            // Each package holds 20 particles, matching the 20-particle bursts in
            // EmitCrystalPickup and EmitHealthPickup.
            psPlayerPicksUpCrystal = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(20),
                ParticleEmitter = FindEmitter.PlayerPickingUpCrystal(4.2f, 3.9999998f),
                ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\crystalParticle"),
            };
            psPlayerPicksUpHealth = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(20),
                ParticleEmitter = FindEmitter.PlayerPickingUpHealth(4.2f, 3.9999998f),
                ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\crystalParticle"),
            };
        }
        
        public override EntityType Type()
        {
            return EntityType.Player;
        }

        public override Shape Shape()
        {
            // Collision is planar: only x and y of the body position are copied, so height plays
            // no part in overlap tests.
            shape.position = new Vector2(body.position.x, body.position.y);
            return shape;
        }

        public override bool Active()
        {
            return active;
        }

        public override Vector3 Velocity()
        {
            return body.velocity;
        }
        public void Velocity(Vector3 velocity)
        {
            body.velocity = velocity;
        }

        public override Vector3 Position()
        {
            return body.position;
        }
        public override void Position(Vector3 position)
        {
            body.position = position;
        }

        public void AddForce(Vector3 force)
        {
            body.force += force;
        }

        /// <summary>
        /// Steering always goes to the hover, even when the current vehicle differs.
        /// </summary>
        public void Steer(Vector2 direction)
        {
            hover.Steer(direction);
        }

        public Vector3 Heading()
        {
            return body.Heading();
        }

        public float GunAngle()
        {
            return gun.Angle();
        }

        public void Restart()
        {
            // Only a live player with health is unregistered here; the shield is switched off if
            // the invincibility timer is still running, while the timer itself is left unchanged.
            if (!IsDead && Health > 0)
            {
                God.Remove(this);
                Arena.Scene.Remove(model.Group);
                flyTail.Remove();

                gun.Reset();

                if (invincibleTimer > 0f)
                {
                    model.DeactivateShield();
                }
            }
        }

        /// <summary>
        /// Reads tailColor, so callers must set it first, as Spawn does.
        /// </summary>
        private void AddFlyTail(Vector3 position)
        {
            flyTail = new FlyTail(.6f, tailColor);
            flyTail.LineWidth = 2;
            flyTail.NewPoint(new Vector3(position.x, position.y, position.z));
            Arena.God.Add(flyTail);
        }

        public void ReInstate(Vector3 position)
        {
            // The shield is switched off first because Spawn switches it on again.
            if (invincibleTimer > 0f)
            {
                model.DeactivateShield();
            }

            gun.Reset();

            God.Remove(this);
            // Replacing the GUI also replaces the health, score and other stats, which are stored
            // in it.
            mGui = Arena.InGameGui.AddPlayerGui(Left);
            gun = new Gun(this);
            Spawn(position);
        }

        public void Spawn(Vector3 position)
        {
            hasBeenRemoved = false;
            // The body must be recreated before Position is called below, since Position writes
            // into it.
            body = new Body();

            if (Left)
            {
                tailColor = new Vector3(22, 103, 146);
                AddFlyTail(position);
            }
            else
            {
                tailColor = new Vector3(123, 235, 87);
                AddFlyTail(position);
            }
            
            // Any item still held is released so it can be picked up again.
            if (currentItem != null)
            {
                currentItem.Owner = null;
            }

            Health = 100;
            Position(position);
            previousPosition = position;
            currentItem = null;
            // Starts the two-second invincibility window that Update counts down.
            invincibleTimer = InvincibleTime;
            active = true;
            model.ActivateShield();

            God.Add(this, CollisionType.Dynamic);
            Arena.Scene.Add(model.Group);

            // Registers under slot 0 for the left player and 1 for the other, matching the slot
            // Kill removes.
            AIEntitySelector.AddPlayer(this, Left ? 0 : 1);
        }

        public void Kill()
        {
            // The flag makes repeated calls harmless until the next Spawn clears it; Commit relies
            // on this while health stays at or below zero.
            if (!hasBeenRemoved)
            {
                hasBeenRemoved = true;
           
                AIEntitySelector.RemovePlayer(Left ? 0 : 1);
                God.Remove(this);
                Arena.Scene.Remove(model.Group);
            }
        }

        public override void Update(float elapsed)
        {
            // The shield is switched off on the frame the timer falls below zero: with 0.05 left
            // and elapsed 0.1 it becomes -0.05 and deactivates, and the block is skipped on later
            // frames.
            if (invincibleTimer > 0f)
            {
                invincibleTimer -= elapsed;
                if (invincibleTimer < 0f)
                {
                    model.DeactivateShield();
                }
            }

            canPlaySound -= elapsed;
            UpdateItem(elapsed);

            //TRACK DISTANCE//
            TraveledDistance += (previousPosition - Position()).Norm() * .8f;
            previousPosition = Position();

            // Vertical velocity is set aside so drag and the vehicle update act only on horizontal
            // motion; gravity still enters the force. With velocity (10,0,-3), drag adds (-5,0,0),
            // and the -3 is restored afterwards.
            float zvelocity = body.velocity.z;
            body.velocity.z = 0;
            body.force += Gravity + body.velocity * Drag;
            body = veichle.Update(body, elapsed);
            body.velocity.z = zvelocity;

            // Explicit Euler step: with elapsed 0.1 and only gravity in z, -3 becomes -9.6. The
            // force is then cleared, so AddForce contributions last exactly one frame.
            body.velocity += body.force * elapsed;
            body.force = new Vector3();
            
            // Pickups can push health above 100, for example 95 + 10 = 105, until this clamp
            // brings it back to 100.
            Health = (int)MathHelper.Clamp(Health, 0, 100);

            // The engine sound starts only once the drill has arrived, and its "shipSpeed"
            // variable is the full 3D speed.
            if (this == Arena.Players.Player(0) && Arena.AssetManager.ObjectiveManager.Drill.Arrived)
            {
                Arena.SoundManager.soundCues[(int)SoundCue.DustFlyEnginePlayer1].SetVariable("shipSpeed", body.velocity.Norm());
                Arena.SoundManager.PlaySound(SoundCue.DustFlyEnginePlayer1, true);
            }
            else if (this == Arena.Players.Player(1) && Arena.AssetManager.ObjectiveManager.Drill.Arrived)
            {
                Arena.SoundManager.soundCues[(int)SoundCue.DustFlyEnginePlayer2].SetVariable("shipSpeed", body.velocity.Norm());
                Arena.SoundManager.PlaySound(SoundCue.DustFlyEnginePlayer2, true);
            }

            gun.Update(body, elapsed);
        }

        public override void Commit(float elapsed)
        {
            // Death is handled here: the gun is reset, the player is unregistered through Kill,
            // and the rest of the commit is skipped on this and every later frame while health
            // stays at or below zero.
            if (Health <= 0 && !IsDead)
            {
                gun.Reset();
                HasBeenKilledOneTime = true;
                Kill();
                return;
            }

            body = veichle.Commit(body, elapsed);
            Vector2 coord = new Vector2(body.position.x, body.position.y);
            float height = Arena.Heightmap[coord];
            // Restores the default vehicle after each commit.
            veichle = lastVeichle;

            // Keeps the craft 4 units above the heightmap unless it is rising at 1 or more. With
            // ground at 10, z 12 and vz -5, it is set to z 14 and vz 0.
            if (body.position.z < height + 4 && body.velocity.z < 1)
            {
                body.position.z = height + 4;
                body.velocity.z = 0;
            }

            Vector3 normal = Arena.Heightmap.Normal(coord);
            Vector3 heading = body.Heading();
            // Horizontal side vector at right angles to the heading, used for roll.
            Vector3 vec = new Vector3(0, 0, 1).Cross(heading).Normalize();
            Body tilted = body;
            // Subtracting a right angle means flat ground, whose normal is perpendicular to the
            // heading, adds no tilt. The clamp keeps acos inside its domain when rounding pushes
            // the dot product past ±1.
            tilted.pitch += Math.Acos(Math.Clamp(normal.Dot(heading), -1, 1)) - 1.5707964f;
            tilted.roll += Math.Acos(Math.Clamp(normal.Dot(vec), -1, 1)) - 1.5707964f;

            // tilted carries the slope-matched pitch and roll to the model update.
            model.Update(tilted, gun.Angle(), elapsed, ArrayIndex());

            flyTail.Extrude(body.position, body.Heading());

            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.CleansingTheSands);
            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.ShortDistance);
            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.Streaker);
        }

        public void Bounce(Vector2 normal, Entity entity)
        {
            Vector3 n = new Vector3(normal.x, normal.y, 0);
            if (entity.Type() == EntityType.Enemy)
            {
                // The hull-hit sound plays only for impacts faster than 40 against enemies.
                if (Velocity().Norm() > 40)
                {
                    Arena.SoundManager.PlaySound(SoundCue.DustFlyHullHit, false);
                }
                // Removes the velocity component along the unit normal and then 20% more, giving a
                // weak bounce: with n = (1,0,0) and vx = -30, vx becomes 6.
                body.velocity -= (1 + .2f) * n.Dot(body.velocity) * n;
            }
            else
            {
                Vector2 v = new Vector2(body.velocity.x, body.velocity.y);
                // Costs 1 health and shakes the camera only when moving into the surface faster
                // than 20 along the normal.
                if (normal.Dot(v) < -20 )
                {
                    Health -= 1;
                    AddNewShakeCameraEffect();
                }
                body.velocity -= (1 + .2f) * n.Dot(body.velocity) * n;
            }
        }

        public void AddNewShakeCameraEffect()
        {
            // Reuses the five effects round robin, so a sixth quick hit restarts the first shake.
            cameraEffectShake[currentCamera].Reset();
            Arena.Camera.AddEffect(cameraEffectShake[currentCamera]);

            currentCamera++;
            if(currentCamera > cameraEffectShake.Length-1)
            {
                currentCamera = 0;
            }
        }

        public void Turn(float value)
        {
            veichle.Turn(value);
        }

        public void Brake(float value)
        {
            veichle.Brake(value);
        }

        public void Thrust(float value)
        {
            veichle.Thrust(value);
        }

        public void Aim(float angle)
        {
            gun.Aim(angle);
        }

        public void Fire(float value)
        {
            gun.Fire(value);
        }

        public void SetWeapon(FbxGroup group)
        {
            model.AddLatestGunModel(group, ArrayIndex());
        }

        /// <summary>
        /// True while the spawn timer is positive.
        /// </summary>
        public bool Invincible
        {
            get
            {
                return invincibleTimer > 0f;
            }
        }
        public Gui.PlayerGui Gui
        {
            get
            {
                return mGui;
            }
        }

        /// <summary>
        /// Stored in the GUI rather than the player; Update clamps it to the range 0 to 100.
        /// </summary>
        public int Health
        {
            get
            {
                return mGui.Health;
            }
            set
            {
                mGui.Health = value;
            }
        }
        public int Lives
        {
            get
            {
                return mGui.Lives;
            }
            set
            {
                mGui.Lives = value;
            }
        }
        public long Crystals
        {
            get
            {
                return mGui.Crystals;
            }
            set
            {
                mGui.Crystals = value;
            }
        }
        public long Score
        {
            get
            {
                return mGui.Score;
            }
            set
            {
                mGui.Score = value;
            }
        }
        /// <summary>
        /// Read-only, because the GUI owns the multiplier.
        /// </summary>
        public int Multiplier
        {
            get
            {
                return mGui.ScoreMultiplier;
            }
        }
        public long Kills
        {
            get
            {
                return mGui.Kills;
            }
            set
            {
                mGui.Kills = value;
            }
        }

        public long TotalKills
        {
            get
            {
                return mGui.TotalKills;
            }
            set
            {
                mGui.TotalKills = value;
            }
        }

        /// <summary>
        /// Accumulated in Update at 0.8 of the actual distance.
        /// </summary>
        public float TraveledDistance { get; set; }

        public Upgrades Upgrades
        {
            get
            {
                return upgrades;
            }
        }

        public int GetWeaponLevel(SelectableUpgrades type)
        {
            return upgrades.GetWeaponLevel(type);
        }

        public Gun Gun
        {
            get
            {
                return gun;
            }
        }

        public void EmitHitSparks(Vector2 normal)
        {
        }

        public void EmitHealthPickup()
        {
            // Moves the emitter to the player's position before bursting 20 particles.
            psPlayerPicksUpHealth.ParticleEmitter.Transform = Matrix.CreateTranslation(Position().x, Position().y, Position().z);
            psPlayerPicksUpHealth.ParticleEmitter.BurstEmit((uint)
                (20));

            Arena.ParticleSystemManager.Play(psPlayerPicksUpHealth, ParticleSystemID.NoOp);
        }

        public void EmitCrystalPickup()
        {
            psPlayerPicksUpCrystal.ParticleEmitter.Transform = Matrix.CreateTranslation(Position().x, Position().y, Position().z);
            psPlayerPicksUpCrystal.ParticleEmitter.BurstEmit((uint)
                (20));

            Arena.ParticleSystemManager.Play(psPlayerPicksUpCrystal, ParticleSystemID.NoOp);
        }

        public bool IsCarrying()
        {
            if (currentItem == null)
                return false;
            // Only items with the Objective ability count as cargo.
            if (currentItem.itemInfo.ability != ItemAbility.Objective)
                return false;
            return true;
        }

        public void SetNotCarrying()
        {
            currentItem = null;
        }

        public ObjectiveItem DropOffCargo()
        {
            // Returns the carried item without clearing it; SetNotCarrying or DestroyItem does
            // that.
            return currentItem;
        }

        public void DestroyItem()
        {
            // Requires a carried item; it grants 10000 points.
            Score += 10000;
            currentItem.KillInstant();
            currentItem = null;
        }

        public void ClearedTrophy(int index, string trophyName)
        {
            int trueIndex = Left ? 0 : 1;

            // Marks the trophy as acquired (1) in this side's player info and queues its on-screen
            // display.
            Arena.Players.PlayerInfo.Container[trueIndex].acquiredTrophies[index] = 1;
            Arena.TrophyChecker.TrophyShow.AddTrophy(trophyName, Arena.Players.PlayerInfo.Container[trueIndex].Name, trueIndex);
        }

        /// <summary>
        /// Gets the amount of trophies collected for a specific player.
        /// </summary>
        public int CollectedTrophies()
        {
            // Counts entries equal to 1 among the first TrophyCollection.Count slots of this
            // side's record.
            int trophies = 0;
            for (int a = 0; a < (int)TrophyCollection.Count; a++)
            {
                if (Arena.Players.PlayerInfo.Container[Left ? 0 : 1].acquiredTrophies[a] == 1)
                    trophies++;
            }
            return trophies;
        }

        public void SetSavedData(PlayerSaveData savedData)
        {
            Kills = savedData.Kills;
            TotalKills = savedData.TotalKills;
            Score = savedData.Score;
            Crystals = savedData.Crystal;
            // Left is restored before trueIndex and SetWeapon use it, so the weapon model comes
            // from the saved side.
            Left = savedData.LeftSide;
            int trueIndex = Left ? 0 : 1;

            gun.Switch(savedData.Weapon);
            // The gun level and shop model both use the saved upgrade level of the saved weapon.
            gun.ChangeLevel(savedData.Upgrade.GetWeaponLevel((SelectableUpgrades)savedData.Weapon));
            SetWeapon(Arena.Shop.GetWeapon(trueIndex, savedData.Weapon, savedData.Upgrade.GetWeaponLevel((SelectableUpgrades)savedData.Weapon)));
            upgrades.SetLevel(SelectableUpgrades.GrenadeLauncher, savedData.Upgrade.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher));
            upgrades.SetLevel(SelectableUpgrades.Laser, savedData.Upgrade.GetWeaponLevel(SelectableUpgrades.Laser));
            upgrades.SetLevel(SelectableUpgrades.Flamer, savedData.Upgrade.GetWeaponLevel(SelectableUpgrades.Flamer));
        }

        public void ResetToStart(int arrayIndex, bool left)
        {
            // Writes a zeroed save with the objective manager's starting lives and the Laser, then
            // returns the live gun and upgrades to Laser level 1 with the other weapons at 0.
            Arena.Players.SaveData[arrayIndex].Set(0, 0, 0, 0, Arena.AssetManager.ObjectiveManager.StartingLives, upgrades, Weapons.Laser, left);
            gun.Switch(Weapons.Laser);
            gun.ChangeLevel(1);
            currentItem = null;
        
            this.Upgrades.SetLevel(SelectableUpgrades.Flamer, 0);
            this.Upgrades.SetLevel(SelectableUpgrades.GrenadeLauncher, 0);
            this.Upgrades.SetLevel(SelectableUpgrades.Laser, 1);
        }

        /// <summary>
        /// Resets the player for the next level.
        /// </summary>
        public void ResetExtras(int arrayIndex)
        {
            if (IsDead)
            {
                // A dead player's score is added to the highscore total, and the slot is cleared
                // with -1 written as lives.
                Highscore.HighscoreSave += Arena.Players.Player(arrayIndex).Score;
                Arena.Players.SaveData[arrayIndex].Set(0, 0, 0, 0, -1, upgrades, Weapons.Laser, Left);
                gun.ChangeLevel(1);
            
                this.Upgrades.SetLevel(SelectableUpgrades.Flamer, 0);
                this.Upgrades.SetLevel(SelectableUpgrades.GrenadeLauncher, 0);
                this.Upgrades.SetLevel(SelectableUpgrades.Laser, 1);
                return;
            }

            // A surviving player's state is saved under its side's slot, which can differ from
            // arrayIndex.
            int index = Arena.Players.Player(arrayIndex).Left ? 0 : 1;
            Arena.Players.SaveData[index].Set(Arena.Players.Player(arrayIndex));
        }

        public void Pickup(Item item)
        {
            // Money gives 10 crystals and 500 points; power-ups give 10 points plus either 1
            // crystal or 10 health.
            if (item.itemInfo.ability == ItemAbility.Money)
            {
                Arena.SoundManager.PlayFrequentSound(SoundUnits.TreasureFound);
                mGui.crystalAlpha = 1.0f;
                Crystals += 10;
                Score += 500;

                EmitCrystalPickup();
            }
            else if (item.itemInfo.ability == ItemAbility.PowerUp)
            {
                PowerUpItem pui = item as PowerUpItem;
                Score += 10;

                // The pickup sound plays at most once per 0.1 seconds.
                if (canPlaySound < 0)
                {
                    canPlaySound = .1f;
                    Arena.SoundManager.PlayFrequentSound(SoundUnits.ItemPickup);
                }

                if (pui.PowerUpType == PowerUps.MoneyPiece)
                {
                    mGui.crystalAlpha = 1.0f;
                    Crystals++;
                    EmitCrystalPickup();
                }
                else if (pui.PowerUpType == PowerUps.SmallHealthBoost)
                {
                    Health += 10;
                    EmitHealthPickup();
                }
            }
            // Non-objective items are consumed; objective items stay in the world and are attached
            // instead.
            if (item.itemInfo.ability != ItemAbility.Objective)
            {
                item.Kill();
            }
            else
            {
                ObjectiveItem o = (ObjectiveItem)item;
                // An objective can be taken only after it has crashed, and taking it from another
                // player clears that player's carry.
                if (item.itemInfo.reaction == PlayerReaction.Pickup && o.Crashed && this != o.Owner)
                {
                    if(o.Owner != null)
                        ((Player)o.Owner).SetNotCarrying();

                    if(canPlaySound < 0)
                         Arena.SoundManager.PlayFrequentSound(SoundUnits.TreasureFound);

                    currentItem = (ObjectiveItem)item;
                    currentItem.radius = .5f;
                    o.Owner = this;
                }
            }
        }

        public void DropItem()
        {
            // Requires a carried item.
            currentItem.radius = .5f;
            currentItem.Owner = null;
            currentItem = null;
        }
     
        private void UpdateItem(float elapsed)
        {
            if (currentItem != null)
            {
                Vector3 vec = Position() - currentItem.Position();
                vec.z = 0;
                float length = vec.Norm();
                // Drags the item so it stays at most 10 units away horizontally. With the player
                // at (25,0) and the item at (10,0), the excess is 5, so the item moves to (15,0).
                if (length >= 10.0f)
                {
                    float otherLength = length - 10.0f;
                    Vector3 otherVec = vec.Normalize();
                    currentItem.Position(currentItem.Position() + otherVec * otherLength);
                    currentItem.ObjectiveHealthInfo.Position = new Vector3(currentItem.Position().x, currentItem.Position().y, 0);
                }
            }
        }
        private int ArrayIndex()
        {
            // Slot index: 0 for the left player, 1 for the other.
            return Left ? 0 : 1;
        }
    }
}
