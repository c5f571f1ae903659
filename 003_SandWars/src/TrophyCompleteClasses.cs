/*
 * Defines the award rules for trophies. Each subclass's Complete tests its own condition for each
 * active player and, the first time it holds, sets that player's PlayerComplete flag and calls
 * ClearedTrophy with the trophy index and display name. PlayerTaken seeds those flags from stored
 * counts, so players who already hold a trophy are skipped. AlphaTeam instead hands its award to
 * Arena.TrophyChecker.
 */
namespace SandWars
{
	using Vault;

	/// <summary>
	/// PlayerComplete has one flag per player slot (two slots) and keeps a trophy from being
	/// awarded to the same player twice.
	/// </summary>
	public abstract class CompleteTrophy
	{			
		public string TrophyName = string.Empty;
		public bool[] PlayerComplete = new bool[2];

		public CompleteTrophy(string trophyName)
		{
			TrophyName = trophyName;
		}
		/// <summary>
		/// Called with the trophy's index; each subclass tests its own condition.
		/// </summary>
		public abstract void Complete(int index);
		/// <summary>
		/// Awards the trophy to every living player not already flagged, with no further condition.
		/// </summary>
		public virtual void SetComplete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				if ((Arena.Players.Player(i).Health > 0) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}
		/// <summary>
		/// Any nonzero count means the trophy is taken. For example, (0, 3) gives {false, true}, so
		/// only the first player can still earn it.
		/// </summary>
		public void PlayerTaken(int player1Taken, int player2Taken)
		{
			PlayerComplete[0] = !(player1Taken == 0);
			PlayerComplete[1] = !(player2Taken == 0);
		}
	}

	public class FeelingThePain : CompleteTrophy
	{
		public FeelingThePain() : base ("Feeling The Pain"){}
		public override void Complete(int index)
		{			
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// Only a single-player game qualifies, and the player must be alive.
				if ((Arena.Players.PlayerCount == 1) && (Arena.Players.Player(i).Health > 0) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}
	}

	public class Streaker : CompleteTrophy
	{
		/// <summary>
		/// The test is strictly greater: 61 kills earns it, 60 does not.
		/// </summary>
		private const int StreakBoundary = 60;
		public Streaker() : base ("Streaker"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				if ((Arena.Players.Player(i).Kills > StreakBoundary) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
					// This is the only rule in this set that plays the trophy sound itself.
					Arena.SoundManager.PlaySound(SoundCue.GetTrophy, false);
				}
			}
		}
	}
	
	public class StoneSkin : CompleteTrophy
	{
		public StoneSkin() : base ("Stone Skin"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// Earned by a player who has never been killed.
				if ((!Arena.Players.Player(i).HasBeenKilledOneTime) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}
	}

	public class Protector : CompleteTrophy
	{
		public Protector() : base ("Protector"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// Depends only on whether the base was hit, so every unflagged player earns it at
				// the same time.
				if ((!Arena.AssetManager.ObjectiveManager.BaseHasBeenHit) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}

	}

	public class IMadeThis : CompleteTrophy
	{
		public IMadeThis() : base ("I Made This"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// The player's score must exceed the objective manager's DeveloperScore; a tie
				// does not count.
				if ((Arena.Players.Player(i).Score > Arena.AssetManager.ObjectiveManager.DeveloperScore) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}
	}

	public class AlphaTeam : CompleteTrophy
	{
		public AlphaTeam() : base ("Alpha Team"){}
		public override void Complete(int index)
		{			
			// Needs exactly two players. It ignores index and PlayerComplete and passes the award
			// to the trophy checker by its TrophyCollection entry.
			if (Arena.Players.PlayerCount == 2)
			{
				Arena.TrophyChecker.CompleteSelectedTrophy(TrophyCollection.AlphaTeam);							
			}
		}

	}

	public class WeaponSpecialist : CompleteTrophy
	{		
		public WeaponSpecialist() : base ("Weapon Specialist"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// Laser at level 1, with the grenade launcher and flamer left at level 0.
				if ((Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser) == 1) &&
					(Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher) == 0) &&
					(Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer) == 0) &&
					(!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}

	}

	public class ShortDistance : CompleteTrophy
	{
		
		public ShortDistance() : base ("Short Distance"){}

		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// Distance must pass 65535 in the units of TraveledDistance.
				if ((Arena.Players.Player(i).TraveledDistance > 65535) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}
	}

	public class TechGuy : CompleteTrophy
	{
		
		public TechGuy() : base ("Tech Guy"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				// All three weapons must be at level 3.
				if ((Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser) == 3) &&
					(Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher) == 3) &&
					(Arena.Players.Player(i).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer) == 3) &&
					(!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}

	}

	public class CleansingTheSands : CompleteTrophy
	{
		/// <summary>
		/// Same kill test as Streaker with a higher bar: 251 kills earns it.
		/// </summary>
		private const int StreakBoundary = 250;
		public CleansingTheSands() : base ("Cleansing The Sands"){}
		public override void Complete(int index)
		{
			for (int i=0;i<Arena.Players.PlayerCount;i++)
			{
				if ((Arena.Players.Player(i).Kills > StreakBoundary) && (!PlayerComplete[i]))
				{
					PlayerComplete[i] = true;					
					Arena.Players.Player(i).ClearedTrophy(index, TrophyName);							
				}
			}
		}

	}
}
