/*
 * Collision handlers, each taking the two colliding entities in the order of its name (a first, b
 * second) plus the contact, and applying the game reaction. The casts assume that order: `as`
 * yields null for another type, so the next member access would throw, while the direct casts
 * throw at once. Each handler returns a bool to the caller that runs these mappings.
 */
using static DalbeNo.Collide;
using SandWars;

namespace SandWars
{
    /// <summary>
    /// Collision responses are defined here. 
    /// The methods are mapped to certain entity A type and an entity B type in the level script.
    /// </summary>
    public static class Response
    {
        public static bool ItemPlayer(Entity a, Entity b, Contact contact)
        {
            Item item = a as Item;
            Player p = b as Player;

            // Pickup items are collected with no bounce, Stop items push the player back along the
            // contact normal, and other reactions do nothing.
            if (item.itemInfo.reaction == PlayerReaction.Pickup)
            {
                p.Pickup(item);
                return false;
            }
            else if (item.itemInfo.reaction == PlayerReaction.Stop)
            {
                p.Bounce(contact.normal, item);
                p.IsHit = true;
                return true;
            }
            return false;
        }

        public static bool ItemEnemy(Entity a, Entity b, Contact contact)
        {
            Item item = a as Item;
            AiEnemy e = b as AiEnemy;

            // Only objective items and base-attacking crawlers react. The crawler attacks and
            // destroys the item unless CannotAttack is set, but it is bounced off either way.
            if (item.itemInfo.ability == ItemAbility.Objective && e.EType() == EnemyTypes.CrawlerBaseAttack)
            {
                if (!e.CannotAttack)
                {
                    e.Attack();
                    item.Kill();
                }

                e.Bounce(contact.normal, item);
                return true;
            }
            return false;
        }

        public static bool EnemyPlayer(Entity a, Entity b, Contact contact)
        {
            AiEnemy e = a as AiEnemy;
            Player p = b as Player;

            // Non-collidable enemies and invincible players pass through each other with no
            // reaction.
            if (!e.Collidable() || p.Invincible)
            {
                return false;
            }

            e.React(p);
            // Here the normal is normalized for every push, while the world and item handlers pass
            // it unchanged.
            e.BounceAPlayer(contact.normal.Normalize(), p);

            p.IsHit = true;
            p.EmitHitSparks(contact.normal.Normalize());
            p.Bounce(contact.normal.Normalize(), e);

            return true;
        }

        public static bool WorldPlayer(Entity a, Entity b, Contact contact)
        {
            World world = a as World;
            Player p = b as Player;

            p.Bounce(contact.normal, world);
            p.IsHit = true;

            return true;
        }

        public static bool WorldEnemy(Entity a, Entity b, Contact contact)
        {
            World world = a as World;
            Enemy e = b as Enemy;

            e.Bounce(contact.normal, world);

            return true;
        }

        public static bool WorldBullet(Entity a, Entity b, Contact contact)
        {
            Projectile projectile = (Projectile)b;
            // For a StorageGrenade, Remove also sets off the blast if it has not exploded yet.
            projectile.Remove();
            return true;
        }

        public static bool BulletEnemy(Entity a, Entity b, Contact contact)
        {
            Projectile projectile = (Projectile)a;
            Enemy enemy = (Enemy)b;
            // Only projectiles owned by players or items hurt enemies; the projectile itself is
            // left alive here.
            if (projectile.Owner.Type() == EntityType.Player || projectile.Owner.Type() == EntityType.Item)
            {
                enemy.Hit(projectile);
            }
            return false;
        }

        public static bool BulletPlayer(Entity a, Entity b, Contact contact)
        {
            Projectile projectile = (Projectile)a;
            Player player = (Player)b;
            // Any projectile owned by any player, including the other player, is ignored, so
            // players cannot hurt each other with projectiles.
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                if (projectile.Owner == Arena.Players.Player(i) || projectile.Owner.Type() == EntityType.Item)
                    return false;
            }

            // A damage of -1 marks a knockback-only projectile: the player is pushed and flagged
            // as hit, and the projectile survives.
            if (projectile.Damage == -1)
            {
                player.Bounce(contact.normal.Normalize(), projectile);
                player.IsHit = true;
            }
            else
            {
                // Damage is truncated to int; for example, a StorageGrenade's 6 costs 6 health,
                // and its Kill sets off the blast on the first hit.
                player.Health -= (int)projectile.Damage;
                player.IsHit = true;
                projectile.Kill();
            }

            return false;
        }

        public static bool PlayerPlayer(Entity a, Entity b, Contact contact)
        {
            Player p1 = (Player)a;
            Player p2 = (Player)b;
            if (p1.Invincible || p2.Invincible) return false;

            // A zero-length normal gives no push direction, so the bounce is skipped but true is
            // still returned.
            if (contact.normal.Norm() > 0)
            {
                // The two players are pushed in opposite directions along the same normal.
                p1.Bounce(contact.normal.Normalize(), p2);
                p2.Bounce(-contact.normal.Normalize(), p1);
            }

            return true;
        }
    }
}
