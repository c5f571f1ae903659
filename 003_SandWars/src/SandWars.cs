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
			game.Run();
		}
	}
}
