using System;
using System.IO;
using UnityEngine;

// The program: plays the Unity player's part. It registers the scene list and the placeholder prefabs,
// starts scene 0 (or the scene that `--scene N` names) and runs the typed commands (from standard input, or from the file named on the command line).
public static class Program
{
    public static int Main(string[] args)
    {
        int scene = 0;
        if (args.Length > 1 && args[0] == "--scene")
        {
            scene = int.Parse(args[1]);
            args = args[2..];
        }
        Player.Start(null, scene);
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            try
            {
                if (!Player.Run(line))
                    break;
            }
            catch (Exception e)
            {
                // A mistyped command, or a handler that threw: the player goes on, as the engine does.
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }
}
