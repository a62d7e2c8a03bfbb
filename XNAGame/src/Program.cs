namespace XNAGame
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			using (var game = new SpellCircle())
			{
                // Set before Run so the arguments are available while the game runs.
                game.args = args;
	            game.Run();
            }
		}
	}
}
