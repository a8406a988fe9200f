// The start: registers the scenes MainMenu and Game, loads MainMenu and passes typed commands to the game, one a line.
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.LoadScene("MainMenu");
		Commands commands = new Commands(System.Console.Out);
		commands.Run("wait 0.1");
		System.Console.WriteLine("Ludo 3D. Commands: click PATH, send PATH MESSAGE [VALUE], slide PATH VALUE, touch PATH, wait SECONDS, until TEXT [SECONDS], look, quit");
		string line;
		while ((line = System.Console.ReadLine()) != null && commands.Run(line))
		{
		}
	}
}
