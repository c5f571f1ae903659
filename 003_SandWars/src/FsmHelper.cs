/*
 * Builds the finite state machine for each enemy type. InitFsmLoad fills a shared static table of
 * builder delegates indexed by the EnemyTypes value, and FSMFetch runs the builder for a type on
 * the given actor. Each builder registers named states, wires edges between those names with
 * transition conditions, and often pairs a condition with its ! form for the return edge. It then
 * forces the starting state and records that name on the actor. InitFsmLoad must run before any
 * FSMFetch call.
 */
using MissionTester;
using Vault;

namespace SandWars
{
	public static class FsmHelper
	{
		/// <summary>
		/// Null until InitFsmLoad runs; each slot holds the builder for the enemy type whose
		/// integer value is that index.
		/// </summary>
		static FSMLoad[] fsmLoad;
		public static void InitFsmLoad()
		{
			// Eight slots are allocated and seven assigned below; FSMFetch on a type whose slot
			// stays unassigned invokes a null delegate and throws.
			fsmLoad = new FSMLoad[8];
			fsmLoad[(int)EnemyTypes.Crawler] = Crawler;
			fsmLoad[(int)EnemyTypes.CrawlerBaseAttack] = CrawlerBase;
			fsmLoad[(int)EnemyTypes.Spitter] = Spitter;
			fsmLoad[(int)EnemyTypes.Hider] = Hider;
			fsmLoad[(int)EnemyTypes.Collector] = Collector;
			fsmLoad[(int)EnemyTypes.GrassHopper] = GrassHopper;
			fsmLoad[(int)EnemyTypes.OlMightyBasterd] = BossHard;
		}
		delegate FSM FSMLoad(AiEnemy actor);
		/// <summary>
		/// Casts the enum to int to index the table, so a value of 8 or more throws
		/// IndexOutOfRangeException, and a call before InitFsmLoad throws because the table is
		/// null.
		/// </summary>
		public static FSM FSMFetch(EnemyTypes type, AiEnemy actor)
		{
			return fsmLoad[(int)type](actor);
		}
		/// <summary>
		/// Crawler graph: leave the cave and chase, drop to Wander when the target is lost, reroute
		/// through GenerateAndFollowPath when blocked, and chase again once the path clears.
		/// </summary>
		static FSM Crawler(AiEnemy actor)
		{
			FSM fsm = new FSM();
			// States are keyed by string and AddTransition refers to these exact strings, so
			// renaming one means renaming it in every edge; the compiler does not catch a
			// mismatch.
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new ChaseTargetState(actor), "ChaseTarget");
			fsm.AddState(new WanderState(actor), "Wander");
			fsm.AddState(new GenerateAndFollowPath(actor), "GenerateAndFollowPath");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "ChaseTarget");
			fsm.AddTransition(new NoTargetTransition(actor), "ChaseTarget", "Wander");
			// The return edge reuses the same condition type through the overloaded ! operator,
			// with a separate transition object for each edge.
			fsm.AddTransition(!new NoTargetTransition(actor), "Wander", "ChaseTarget");

			fsm.AddTransition(new PathObstructedTransition(actor), "ChaseTarget", "GenerateAndFollowPath");
			fsm.AddTransition(new NoTargetTransition(actor), "GenerateAndFollowPath", "Wander");
			fsm.AddTransition(!new PathObstructedTransition(actor), "GenerateAndFollowPath", "ChaseTarget");

			// Forces the first state directly, then stores the same name on the actor; keep both
			// strings identical when changing where the machine starts.
			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		/// <summary>
		/// Same cave exit as Crawler, but it then runs TrackSpecialEntityState and has no
		/// path-finding state, so there is no edge for an obstructed path.
		/// </summary>
		static FSM CrawlerBase(AiEnemy actor)
		{
			FSM fsm = new FSM();
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new TrackSpecialEntityState(actor), "TrackSpecialEntityState");
			fsm.AddState(new WanderState(actor), "Wander");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "TrackSpecialEntityState");
			fsm.AddTransition(new NoTargetTransition(actor), "TrackSpecialEntityState", "Wander");
			fsm.AddTransition(!new NoTargetTransition(actor), "Wander", "TrackSpecialEntityState");

			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		static FSM Spitter(AiEnemy actor)
		{
			FSM fsm = new FSM();
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new ChaseTargetState(actor), "ChaseTarget");
			fsm.AddState(new FireAtTarget(actor), "FireAtTarget");
			fsm.AddState(new WanderState(actor), "Wander");
			fsm.AddState(new GenerateAndFollowPath(actor), "GenerateAndFollowPath");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "ChaseTarget");
			fsm.AddTransition(new CloserThanTimer(actor, 95.0f), "ChaseTarget", "FireAtTarget");
			// Leaves FireAtTarget when either condition holds (the | combination), so losing the
			// target mid-shot also returns to ChaseTarget, which can then drop to Wander.
			fsm.AddTransition(new HasFiredTransition(actor) | new NoTargetTransition(actor), "FireAtTarget", "ChaseTarget");
			fsm.AddTransition(new NoTargetTransition(actor), "ChaseTarget", "Wander");
			fsm.AddTransition(!new NoTargetTransition(actor), "Wander", "ChaseTarget");

			fsm.AddTransition(new PathObstructedTransition(actor), "ChaseTarget", "GenerateAndFollowPath");
			// This path state has no NoTarget edge; it only returns to ChaseTarget, and Wander is
			// reached from there.
			fsm.AddTransition(!new PathObstructedTransition(actor), "GenerateAndFollowPath", "ChaseTarget");

			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		static FSM Hider(AiEnemy actor)
		{
			FSM fsm = new FSM();
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new ChaseTargetState(actor), "ChaseTarget");
			// Uses as, so Emerge and Submerge receive null unless the actor is a SubmergableEnemy;
			// Hider must be given such an actor.
			fsm.AddState(new EmergeState(actor as SubmergableEnemy), "Emerge");
			fsm.AddState(new Submerge(actor as SubmergableEnemy, 12.0f), "Submerge");
			fsm.AddState(new WanderState(actor), "Wander");
			fsm.AddState(new GenerateAndFollowPath(actor), "GenerateAndFollowPath");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "ChaseTarget");
			// Hiding starts from chasing or path following; then Submerge, Emerge once submerged
			// or the target is lost, and ChaseTarget once no longer submerged.
			fsm.AddTransition(new GoingToHideTransition(actor), "ChaseTarget", "Submerge");
			fsm.AddTransition(new GoingToHideTransition(actor), "GenerateAndFollowPath", "Submerge");
			fsm.AddTransition(new IsSubmergedTransition(actor) | new NoTargetTransition(actor), "Submerge", "Emerge");
			fsm.AddTransition(!new IsSubmergedTransition(actor), "Emerge", "ChaseTarget");
			fsm.AddTransition(new NoTargetTransition(actor), "ChaseTarget", "Wander");
			fsm.AddTransition(!new NoTargetTransition(actor), "Wander", "ChaseTarget");

			fsm.AddTransition(new PathObstructedTransition(actor), "ChaseTarget", "GenerateAndFollowPath");
			fsm.AddTransition(!new PathObstructedTransition(actor), "GenerateAndFollowPath", "ChaseTarget");

			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		static FSM Collector(AiEnemy actor)
		{
			FSM fsm = new FSM();
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new ChaseTargetState(actor), "ChaseTarget");
			fsm.AddState(new WanderState(actor), "Wander");
			fsm.AddState(new GenerateAndFollowPath(actor), "GenerateAndFollowPath");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "ChaseTarget");
			fsm.AddTransition(new NoTargetTransition(actor), "ChaseTarget", "Wander");
			fsm.AddTransition(!new NoTargetTransition(actor), "Wander", "ChaseTarget");

			fsm.AddTransition(new PathObstructedTransition(actor), "ChaseTarget", "GenerateAndFollowPath");
			fsm.AddTransition(!new PathObstructedTransition(actor), "GenerateAndFollowPath", "ChaseTarget");

			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		static FSM GrassHopper(AiEnemy actor)
		{
			FSM fsm = new FSM();
			fsm.AddState(new EscapeCaveState(actor), "EscapeCave");
			fsm.AddState(new BounceApproachState(actor), "BounceApproach");
			fsm.AddState(new BounceEvadeState(actor), "BounceEvade");
			fsm.AddState(new JumpAttackState(actor), "JumpAttack");
			// These two states take the actor cast with as to GrassHopperNormal, so they get null
			// unless the actor is that type.
			fsm.AddState(new BounceGeneratePathFollow(actor as GrassHopperNormal), "GenerateAndFollowPath");
			fsm.AddState(new JumperNullState(actor as GrassHopperNormal), "NullState");


			fsm.AddTransition(new OutOfCaveTransition(actor), "EscapeCave", "BounceApproach");
			fsm.AddTransition(new PathObstructedTransition(actor), "BounceApproach", "GenerateAndFollowPath");
			// Distance bands: under 30 evade, 30 to 50 jump attack, beyond 50 approach. At 40,
			// TargetCloserThen(30) fails and Further(30) & Closer(50) holds, so BounceApproach
			// goes to JumpAttack; at 60, JumpAttack and BounceEvade return to BounceApproach
			// through Further(50).
			fsm.AddTransition(new TargetCloserThenTransition(actor, 30.0f), "BounceApproach", "BounceEvade");
			fsm.AddTransition(new TargetFurtherThenTransition(actor, 30.0f) & new TargetCloserThenTransition(actor, 50.0f), "BounceApproach", "JumpAttack");
			fsm.AddTransition(!new PathObstructedTransition(actor), "GenerateAndFollowPath", "BounceApproach");

			fsm.AddTransition(new PathObstructedTransition(actor), "JumpAttack", "GenerateAndFollowPath");
			fsm.AddTransition(new TargetCloserThenTransition(actor, 30.0f), "JumpAttack", "BounceEvade");
			fsm.AddTransition(new TargetFurtherThenTransition(actor, 50.0f), "JumpAttack", "BounceApproach");
			fsm.AddTransition(new TargetFurtherThenTransition(actor, 50.0f), "BounceEvade", "BounceApproach");
			fsm.AddTransition(new TargetFurtherThenTransition(actor, 30.0f) & new TargetCloserThenTransition(actor, 50.0f), "BounceEvade", "JumpAttack");
			// Every active state drops to NullState when the target is lost, and NullState resumes
			// through GenerateAndFollowPath, not BounceApproach, once a target exists.
			fsm.AddTransition(new NoTargetTransition(actor), "BounceEvade", "NullState");
			fsm.AddTransition(new NoTargetTransition(actor), "JumpAttack", "NullState");
			fsm.AddTransition(new NoTargetTransition(actor), "BounceApproach", "NullState");
			fsm.AddTransition(new NoTargetTransition(actor), "GenerateAndFollowPath", "NullState");
			fsm.AddTransition(!new NoTargetTransition(actor), "NullState", "GenerateAndFollowPath");



			fsm.ForceChangeState("EscapeCave");
			actor.startState = "EscapeCave";
			return fsm;
		}
		/// <summary>
		/// Resets submerged state and both boss flags to false, then builds a search, emerge,
		/// choose, attack, submerge cycle; a long-distance choice goes straight to SubMergeBoss
		/// with no attack state of its own.
		/// </summary>
		static FSM Boss(AiEnemy actor)
		{
			FSM fsm = new FSM();
			(actor as SubmergableEnemy).Submerged(false);
			(actor as BossCharacter).SetBossFlag(BossStates.Immobilized, false);
			(actor as BossCharacter).SetBossFlag(BossStates.TargetSearch, false);

			fsm.AddState(new BossSearchState(actor), "Search");
			fsm.AddState(new EmergeBossState(actor), "EmergeBoss");
			fsm.AddState(new BossChooseAttackState(actor), "WormChoose");
			fsm.AddState(new BossCloseAttack(actor), "CloseAttack");
			fsm.AddState(new SubmergeBossState(actor, 42.0f), "SubMergeBoss");
			fsm.AddState(new BossImmobilizedState(actor), "Immobilized");

			fsm.AddTransition(new HasFoundTargetTransition(actor), "Search", "EmergeBoss");
			fsm.AddTransition(!new IsSubmergedTransition(actor), "EmergeBoss", "WormChoose");
			fsm.AddTransition(new HasFiredBossTransition(actor), "CloseAttack", "SubMergeBoss");
			fsm.AddTransition(new CloseAttackTransition(actor), "WormChoose", "CloseAttack");
			fsm.AddTransition(new LongDistaceAttackTransition(actor), "WormChoose", "SubMergeBoss");
			fsm.AddTransition(new IsSubmergedTransition(actor), "SubMergeBoss", "Search");
			fsm.AddTransition(!new BossImmobilizedTransition(actor), "Immobilized", "SubMergeBoss");

			// Immobilization only interrupts while surfaced: the & with !IsSubmerged keeps a
			// submerged boss out of Immobilized.
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "WormChoose", "Immobilized");
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "CloseAttack", "Immobilized");

			fsm.ForceChangeState("Search");
			actor.startState = "Search";
			return fsm;
		}
		static FSM BossHard(AiEnemy actor)
		{
			// The casts that follow use as, so the actor must be both a SubmergableEnemy and a
			// BossCharacter, or the call is made on null and throws.
			FSM fsm = new FSM();
			(actor as SubmergableEnemy).Submerged(true);
			(actor as BossCharacter).SetBossFlag(BossStates.TargetSearch, false);
			(actor as BossCharacter).SetBossFlag(BossStates.Immobilized, false);

			fsm.AddState(new BossSearchState(actor), "Search");
			fsm.AddState(new EmergeBossState(actor), "EmergeBoss");
			fsm.AddState(new BossChooseAttackState(actor), "WormChoose");
			fsm.AddState(new BossCloseAttack(actor), "CloseAttack");
			fsm.AddState(new BossLongAttack(actor), "LongAttack");
			fsm.AddState(new SubmergeBossState(actor, 55.0f), "SubMergeBoss");
			fsm.AddState(new BossImmobilizedState(actor), "Immobilized");
			fsm.AddState(new BossChaseAttack(actor), "ChaseAttack");
			fsm.AddState(new BossSplittingAttack(actor), "SplitAttack");
			fsm.AddState(new BossSpawnEnemies(actor), "SpawnEnemies");

			fsm.AddTransition(new HasFoundTargetTransition(actor), "Search", "EmergeBoss");
			fsm.AddTransition(!new IsSubmergedTransition(actor), "EmergeBoss", "WormChoose");
			fsm.AddTransition(new CloseAttackTransition(actor), "WormChoose", "CloseAttack");
			fsm.AddTransition(new LongDistaceAttackTransition(actor), "WormChoose", "LongAttack");
			fsm.AddTransition(new SplitAttackTransition(actor), "WormChoose", "SplitAttack");
			fsm.AddTransition(new ChaseAttackTransition(actor), "WormChoose", "ChaseAttack");
			fsm.AddTransition(new SpawnEnemiesTransition(actor), "WormChoose", "SpawnEnemies");

			fsm.AddTransition(new HasFiredBossTransition(actor), "LongAttack", "SubMergeBoss");
			// ChaseAttack returns straight to Search instead of SubMergeBoss, and it is the one
			// attack state with no Immobilized edge.
			fsm.AddTransition(new HasFiredBossTransition(actor), "ChaseAttack", "Search");
			fsm.AddTransition(new HasFiredBossTransition(actor), "SplitAttack", "SubMergeBoss");
			fsm.AddTransition(new HasFiredBossTransition(actor), "CloseAttack", "SubMergeBoss");
			fsm.AddTransition(new HasFiredBossTransition(actor), "SpawnEnemies", "SubMergeBoss");
			fsm.AddTransition(new IsSubmergedTransition(actor), "SubMergeBoss", "Search");
			fsm.AddTransition(!new BossImmobilizedTransition(actor), "Immobilized", "SubMergeBoss");

			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "WormChoose", "Immobilized");
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "SplitAttack", "Immobilized");
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "LongAttack", "Immobilized");
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "CloseAttack", "Immobilized");
			fsm.AddTransition(new BossImmobilizedTransition(actor) & !new IsSubmergedTransition(actor), "SpawnEnemies", "Immobilized");

			fsm.ForceChangeState("Search");
			actor.startState = "Search";
			return fsm;
		}
	}
}
