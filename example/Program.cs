using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene (with GameLoop, or the launcher named as the argument), runs its
/// first two seconds, then reads a player's commands, one a line, from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : null);
        Host.Run(2);

        string line;
        while ((line = Console.ReadLine()) != null && Scene.Execute(line, Console.WriteLine))
        {
        }
    }
}
