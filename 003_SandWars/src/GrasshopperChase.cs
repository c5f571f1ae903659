using System;
using System.Collections.Generic;
using System.Linq;

using Vault;
using static DalbeNo.Collide;

using Vec2 = Vault.Vector2;

namespace SandWars
{
    /// <summary>
    /// A fixed-capacity set of distinct values, kept in insertion order. Clear only resets the
    /// count, so the storage is reused without reallocating.
    /// </summary>
    public class UniqueArray<T> where T : new()
    {
        public UniqueArray( int size )
        {
            data = new T[size];
            count = 0;
        }

        public void Clear()
        {
            count = 0;
        }

        /// <summary>
        /// Adds value unless the array already holds it.
        /// </summary>
        public void Insert( T value )
        {
            for ( int i = 0; i < count; ++i )
            {
                if ( data[i].Equals( value ) )
                    return;
            }
            // There is no capacity check: inserting more distinct values than the constructor size
            // throws IndexOutOfRangeException from the array.
            data[count++] = value;
        }

        public int Count
        {
            get { return count; }
        }

        public T this[int index]
        {
            get
            {
                // Bounds are checked against count, not capacity, so entries left over from before
                // a Clear can never be read.
                if ( index < 0 || index >= count )
                    throw new ArgumentOutOfRangeException();

                return data[index];
            }
        }

        int count;
        T[] data;
    }

    class ChaseTargetState : FSMState
    {
        /// <summary>
        /// Capacity 5 matches the five cell probes in GetSurroundingForces. All five can be
        /// distinct cells when the body straddles cell borders.
        /// </summary>
        UniqueArray<int> gridQueryList = new UniqueArray<int>( 5 );

        public ChaseTargetState( AiEnemy actor )
            : base( actor )
        { }

        /// <summary>
        /// Returns a push away from the nearest mesh edge between this enemy and the target. It is
        /// zero unless that edge lies within 20 units.
        /// </summary>
        public Vector3 GetSurroundingForces( Vec2 targetPos )
        {
            // vector to pass only if target is closer than us
            Vec2 enemyPos = new Vec2( Actor.Position().x, Actor.Position().y );
            Vec2 dirEnemyTarget = targetPos - enemyPos;
            Vec2 normDirEnemyTarget = dirEnemyTarget.Normalize();
            
            // vector to pass on left and right side of enemy to avoid giving a force when much closer to
            // the obstacle only
            Vec2 widthArranged = normDirEnemyTarget.Perpendicular() * Actor.EBody.Radius;
            
            // The repulsive force that will be returned
            Vec2 repulsiveForce = new Vec2( 0, 0 );
            // This is a sentinel. If no edge qualifies it stays at 1000, the `< 20` test below
            // fails, and the method returns a zero vector.
            float minDistance = 1000.0f;

            // List of grids from enemy position 
            gridQueryList.Clear();
            // These probe the centre and the points one body radius left, right, down and up.
            // Insert drops duplicates, so a cell is scanned once even when several probes land in
            // it.
            gridQueryList.Insert( Arena.Connect.Grid.CellIndex( enemyPos.x - Actor.EBody.Radius, enemyPos.y ) );
            gridQueryList.Insert( Arena.Connect.Grid.CellIndex( enemyPos.x, enemyPos.y ) );
            gridQueryList.Insert( Arena.Connect.Grid.CellIndex( enemyPos.x + Actor.EBody.Radius, enemyPos.y ) );
            gridQueryList.Insert( Arena.Connect.Grid.CellIndex( enemyPos.x, enemyPos.y - Actor.EBody.Radius ) );
            gridQueryList.Insert( Arena.Connect.Grid.CellIndex( enemyPos.x, enemyPos.y + Actor.EBody.Radius ) );

            // For all grids lookup all entities in this grid
            for ( int i = 0; i < gridQueryList.Count; ++i )
            {
                int index = gridQueryList[i];
                for (TableObject<Entity> entity = Arena.Connect.Grid[ index ]; entity != null; entity = entity.Next)
                {
                    // The two ifs nest without braces. Only entities of the default EntityType
                    // whose shape is a mesh are considered.
                    if ( entity.Data.Type() == default(EntityType) )
                    if (entity.Data.Shape().Type() == ShapeType.Mesh)
                    {
                        DalbeNo.Collide.Mesh mesh_ent = (DalbeNo.Collide.Mesh)entity.Data.Shape();
                        // Consecutive point pairs form the edges, starting at 1. No edge joins the
                        // last point back to the first, and a mesh with fewer than two points adds
                        // nothing.
                        for ( int iPoints = 1; iPoints < mesh_ent.points.Length; ++iPoints )
                        {
                            Vault.Sheet.Segment seg = new Vault.Sheet.Segment( mesh_ent.points[iPoints-1], mesh_ent.points[iPoints] );
                                
                            //obstacle edge vector
                            Vector2 obstacle_edge = seg.end - seg.start;
                                    
                            //the normal of the obstacle edge
                            Vector2 push_normal = obstacle_edge.Perpendicular().Normalize();

                            // From normal to obstacle create a vector to 
                            // get the distance from obstacle to enemy
                            Vector2 vectorToEnemy = seg.start;
                                    
                            // calculate the angle of enemyPos
                            if (dirEnemyTarget.Dot( push_normal ) < 0 )
                            {
                                // get distance from obstacle plane to enemypos
                                float distance = push_normal.Dot(enemyPos) - push_normal.Dot(vectorToEnemy);
                                    
                                // push_normal is unit length, so this is the signed distance from
                                // the edge's infinite line to the enemy. Only enemies on the
                                // normal's side count.
                                if (distance > 0)
                                {
                                    // Check if we are not obstructed for
                                    // this vector. That is, if there are no walls
                                    // blocking this direction.
                                    // multiple checks for each side.
                                    float chosen_distance = Arena.Connect.CollisionRay(enemyPos + widthArranged - normDirEnemyTarget, targetPos + widthArranged);
                                    float chosen_distance2 = Arena.Connect.CollisionRay(enemyPos - widthArranged - normDirEnemyTarget, targetPos - widthArranged);
                                    if (chosen_distance < 1f || chosen_distance2 < 1f)
                                    {
                                        // The closest qualifying edge wins, and its normal becomes
                                        // the force direction.
                                        if (distance < minDistance)
                                        {
                                            minDistance = distance;
                                            repulsiveForce = push_normal;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            Vector3 ret = new Vector3();
            // The scaling is exp(-(d/10)^2), giving magnitude 200 at d = 0, about 74 at d = 10,
            // and about 3.7 near the d = 20 cutoff.
            if ( minDistance < 20 )
            {
                // Transform minDistance to a function from 1 to 0
                // using exponential function.
                float scaling = Vault.Math.Exp( -( minDistance * 0.1f ) * ( minDistance * 0.1f ) );

                // return distance point along repulsive force direction
                ret = new Vector3( repulsiveForce.x, repulsiveForce.y, 0 ) * 200 * scaling;
            }

            // Zero point does not contribute
            return ret;
        }

        public override void Update( float deltaTime )
        {
            Entity target = Actor.QueryPlayer();

            // With no player, Actor.Force is not written this frame.
            if ( target == null )
                return;

            // Target position.
            Vector3 targetPos = target.Position();

            // direction towards target
            Vector3 direction = targetPos - Actor.Position();
            Vector3 normDirection = direction.Normalize();

            // direction and speed of target entity
            Vector3 targetDir = target.Velocity();
            Vector3 normTargetDir = new Vector3();
            float distToTarget = direction.Norm();
            // A target moving slower than 0.1 (squared speed 0.01) leaves normTargetDir at zero,
            // which avoids normalizing a near-zero vector.
            if ( targetDir.NormSquared() > 0.01f )
                normTargetDir = targetDir.Normalize();

            // move toward target
            {
                float divider = 625.0f;
                // Equals exp(-(dist/25)^2): 1 when touching, about 0.37 at 25 units, so prediction
                // fades out with distance.
                float angleWeight = Vault.Math.Exp( -( distToTarget * distToTarget ) / divider );
                // Lead is largest when the target moves across the line of sight and zero when it
                // moves straight toward or away.
                float fAngle = (1.0f - Vault.Math.Abs( normDirection.Dot( normTargetDir ) )) * angleWeight;
                // MaxSpeed must be nonzero.
                float flyTime = ( direction.Norm() ) / Actor.EBody.MaxSpeed;

                Vector3 fXYPos = target.Position() + targetDir * flyTime * fAngle;

                // indirect prediction
                Vector3 newVelocity = ( fXYPos - Actor.Position() ).Normalize() * Actor.EBody.MaxSpeed;
                Vector3 deltaVelocity = AiEnemy.Mass * ( newVelocity - Actor.Velocity() );

                // Dividing by ten frame lengths closes the velocity gap over about ten frames
                // instead of one. deltaTime must be positive.
                Actor.Force = deltaVelocity / ( deltaTime * 10 );
            }

        }
    }
}
