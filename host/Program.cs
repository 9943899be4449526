using System;
using UnityEngine;

/// <summary>
/// Console start: `dotnet run --project host -- [scene]` loads the scene ("menu" when none is
/// named), then runs one command from standard input per line until Application.Quit or the end of
/// the input. See Commands for the commands.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "menu");
        var commands = new Commands();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                commands.Run(line, Console.Out);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e));
            }
        }
    }
}
