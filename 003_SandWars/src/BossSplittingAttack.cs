/*
 * Drives the worm boss through one split attack. On entry it aims at the player and fans that aim
 * into two directions, one either side, then builds two ground segments from them, clipped against
 * the arena. Each update counts a timer down and fires both segments at the worm once, inside a
 * short window. The HasFired boss flag is cleared on entry. It is set again if there is no target,
 * if too small an offset cancels the attack, or once the countdown passes zero.
 */
using System.Linq;
using Vault;
using DalbeNo.Graphics;

namespace SandWars
{
    /// <summary>
    /// Attacking for the worm boss. A wedge of sand will rush towards the player.
    /// </summary>
    public class BossSplittingAttack : FSMState
    {
        /// <summary>
        /// Distance from the worm to the far end of each segment before clipping.
        /// </summary>
        private const float LengthOfSplit = 80f;
        private Matrix4x4[] rotation;
        private Vector3[] direction;
        private Vault.Sheet.Segment[] splitLine;
        private PathRedirector redirector;
        private Entity target;
        private float waitForGroundHit;
        private float piSplit4;
        private bool startSplitAttack;

        public BossSplittingAttack(AiEnemy actor)
            : base(actor)
        {
            redirector = new PathRedirector(actor);
            // 0.78539816 is a quarter of pi, so each segment swings 45 degrees from the aim and
            // the two are 90 degrees apart.
            piSplit4 = 0.78539816f;
        }

        public override void OnEnter()
        {
            startSplitAttack = true;
            ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, false);
            target = Actor.QueryPlayer();
            if (target == null)
            {
                ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                startSplitAttack = false;
                return;
            }

            Worm worm = (Worm)Actor;

            // Two seconds of countdown; Update fires the split between 1.0 and 0.7 seconds
            // remaining.
            waitForGroundHit = 2.0f;
            worm.PlayAnimation("Take 001");

            Vector3 wPosition = Actor.Position();

            direction = new Vector3[2];

            Vector3[] endPosition;

            Vector3 d = target.Position() + target.Velocity() - wPosition;

            // The check uses the player's position plus velocity, while the aim uses the current
            // position only. If that offset is tiny, both directions stay zero and the later steps
            // still run, but startSplitAttack is false, so Update never fires them.
            if (d.Norm() > 0.01f)
            {
                direction[0] = (target.Position() - wPosition).Normalize();
                direction[1] = direction[0];
            }
            else
            {
                ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                startSplitAttack = false;
            }

            rotation = new Matrix4x4[2];
            rotation[0] = Matrix4x4.Rotation(piSplit4, 0f, 0f, 1.0f);
            rotation[1] = Matrix4x4.Rotation(-piSplit4, 0f, 0f, 1.0f);

            direction[0] = Vector3.Transform(direction[0], rotation[0]);
            direction[1] = Vector3.Transform(direction[1], rotation[1]);

            endPosition = new Vector3[2];

            splitLine = new Vault.Sheet.Segment[2];

            endPosition[0] = wPosition + direction[0] * LengthOfSplit;
            endPosition[1] = wPosition + direction[1] * LengthOfSplit;

            // Segments start 6 units out along each direction rather than at the worm's own
            // position.
            splitLine[0].start = new Vector2(wPosition.x + direction[0].x * 6.0f,
                wPosition.y + direction[0].y * 6.0f);
            splitLine[1].start = new Vector2(wPosition.x + direction[1].x * 6.0f,
                wPosition.y + direction[1].y * 6.0f);

            splitLine[0].end = new Vector2(endPosition[0].x, endPosition[0].y);
            splitLine[1].end = new Vector2(endPosition[1].x, endPosition[1].y);

            float t = 0f;

            // CollisionRay gives a fraction t along the segment, and clamping it to 1 keeps the
            // end no further than its full length. For a flat direction the segment spans 74
            // units, so t = 0.5 moves the end to 37 units from the start.
            t = Arena.Connect.CollisionRay(splitLine[0].start, splitLine[0].end);
            Vector2 displacement = (splitLine[0].end - splitLine[0].start) * Math.Min(t, 1f);
            splitLine[0].end = splitLine[0].start + displacement;

            t = Arena.Connect.CollisionRay(splitLine[1].start, splitLine[1].end);
            displacement = (splitLine[1].end - splitLine[1].start) * Math.Min(t, 1f);
            splitLine[1].end = splitLine[1].start + displacement;
        }

        public override void Update(float deltaTime)
        {
            Worm w = (Worm)Actor;
            waitForGroundHit -= deltaTime;

            // Fires once, because startSplitAttack is cleared here. From a 2-second start the
            // window opens after 1.0 s and closes after 1.3 s, so a single frame longer than 0.3 s
            // can step over it.
            if (waitForGroundHit > 0.7 && waitForGroundHit < 1f && startSplitAttack)
            {
                w.PlayAnimation("Default");
                startSplitAttack = false;
                w.StoneAttackSplit(splitLine[0], splitLine[1]);
            }

            // Keeps setting HasFired on every update after zero, so the flag stays true until the
            // next OnEnter clears it.
            if (waitForGroundHit < 0.0f)
            {
                ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
            }
        }

        public override void OnExit()
        {
        }
    }
}
