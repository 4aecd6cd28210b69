using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene the Unity editor would hold, runs it for a moment, then takes the
/// player's typed commands from the keyboard or a piped file until quit or end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = Scene.Load();
        Host.Run(0.5f);
        Console.WriteLine("Bowling runner on the engine stand-in. Type: click NAME | drag FROM TO [SECONDS] | wait SECONDS | show | quit");
        Console.WriteLine(Commands.Show(scene));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string result = Commands.Run(line, scene);
            if (result.Length > 0)
                Console.WriteLine(result);
            if (line.Trim() == "quit")
                return;
        }
        Commands.Run("quit", scene);
    }
}
