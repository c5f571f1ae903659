namespace SandWars
{
	/// <summary>
	/// Fires once this enemy has spent its timer while the player is within range. Actor must be a
	/// TimerEnemy, or the casts below throw InvalidCastException.
	/// </summary>
	public class CloserThanTimer : FSMTransition 
	{
		float range;
		/// <summary>
		/// Starts at MaxValue so nothing fires before the player has been in range once.
		/// </summary>
		float time = float.MaxValue;
		public CloserThanTimer(AiEnemy actor, float range) : base(actor)
		{
			this.range = range;
		}

		public override bool IsTransitionValid(float deltaTime)
		{
			// Hämta spelaren
			Entity player = Actor.QueryPlayer();
			if (player == null)
				return false;

			float distance = (player.Position() - Actor.Position()).Norm();

			// minska timer
			if (distance < range)
			{
				time = ((TimerEnemy)Actor).GetEnemyTimer();
				time -= deltaTime;
				((TimerEnemy)Actor).SetEnemyTimer(time);
			}
			

			// On firing, restore the enemy's timer to its reset value so the next countdown starts
			// fresh.
			if (time < 0)
			{
				// om mindre än timer så skippa i associationen och hämta ut timern
                time = ((TimerEnemy)Actor).GetEnemyTimer();
				// sätt timern till default
				((TimerEnemy)Actor).SetEnemyTimer(((TimerEnemy)Actor).ResetEnemyTimer());
                time = ((TimerEnemy)Actor).GetEnemyTimer();
				return true;
			}
			return false;
		}
	}
}
