// Starts the game: level 0, then one command a line from standard input (see README.md).
using System;

Game.Start("prefs.txt");
string line;
while ((line = Console.ReadLine()) != null)
	if (!Game.Run(line))
		return;
Game.Run("quit");
