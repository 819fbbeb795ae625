// The host: Unity would load the scene and run the scripts; this builds the scene, runs the player
// loop and reads the player's actions from standard input, one a line. The device's id may be given.
using System;
using UnityEngine;

if (args.Length > 0)
    Native_Brige.SetUUID(args[0]);
Scene scene = Scene.Build();
bool quit = false;
Application.quitting += () => quit = true;
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    try
    {
        string output = scene.Do(line.Trim());
        if (output.Length > 0)
            Console.WriteLine(output.TrimEnd());
    }
    catch (Exception e)
    {
        // As in Unity's console, an error in one action is shown and the game goes on.
        Console.WriteLine("[Exception] " + e);
    }
}
