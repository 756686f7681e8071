// Starts the game as its host would: loads the menu, then reads one command a line (see Game.Command)
// and prints the screen after each, until the input ends or the game quits.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Game.Build();
SceneManager.LoadScene(0);
Engine.Step();
Console.Write(Game.Screen());
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    Game.Command(line);
    Console.Write(Game.Screen());
}
