// The start: a new game in the engine stand-in, one command a line from standard input; the end of
// input closes the app as quitting does.
using System;
using UnityEngine;

Game game = new Game();
Console.Write(game.Show());
string line;
while (!Application.IsQuit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.Write(game.Run(line));
}
if (!Application.IsQuit)
{
    Application.Quit();
    Console.Write(game.Show());
}
