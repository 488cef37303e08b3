// The game's start: builds the scene, runs two seconds of frames before each print of the state,
// and reads the player's commands (click NAME, drag SLOT X Y) from standard input.
using System;
using UnityEngine;

Scene scene = Scene.Build();
Engine.Run(2);
Console.Write(scene.State());

string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    string error = scene.Command(line);
    if (error != null) Console.WriteLine(error);
    Engine.Run(2);
    Console.Write(scene.State());
}
