using MissionTester;
using Vault;

namespace SandWars
{
	/// <summary>
	/// The main class.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			using (SandWars game = new SandWars())
			{
				// The flag attaches a virtual gamepad before the game loop starts.
				if (System.Array.IndexOf(args, "--virtual-gamepad") >= 0) Stubs.VirtualGamePad.Attach();
				game.Run();
			}
		}
	}
}
