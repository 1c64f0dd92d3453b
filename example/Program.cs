/*
 * Commands are split into word lists before the scene loads. Each command then drives MainScene
 * and is followed by one PlayerLoop.Frame, so its effect settles before the next. The first
 * unknown or wrongly sized command stops the run with exit code 2, while a failed click or type
 * only prints a message and the run goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads the main scene, runs frames, takes the commands (from the arguments, else one a
/// line on standard input) and prints the screen.
///   click PATH | type PATH TEXT | wait SECONDS | seed N | show
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var commands = args.Length > 0 ? Split(args) : ReadLines();
        MainScene.Load();
        PlayerLoop.Frame();
        var shown = false;
        foreach (var command in commands)
        {
            // Reset for each command, so the final print is skipped only when show comes last:
            // "show wait 1" prints the screen twice.
            shown = false;
            switch (command[0])
            {
                case "click" when command.Count == 2:
                    if (!MainScene.Click(command[1])) Console.WriteLine("cannot click " + command[1]);
                    break;
                case "type" when command.Count == 3:
                    if (!MainScene.Type(command[1], command[2])) Console.WriteLine("cannot type into " + command[1]);
                    break;
                case "wait" when command.Count == 2:
                    PlayerLoop.Run(float.Parse(command[1], CultureInfo.InvariantCulture));
                    break;
                case "seed" when command.Count == 2:
                    UnityEngine.Random.InitState(int.Parse(command[1]));
                    break;
                case "show" when command.Count == 1:
                    Console.Write(MainScene.Screen());
                    shown = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + string.Join(" ", command));
                    return 2;
            }
            PlayerLoop.Frame();
        }
        if (!shown) Console.Write(MainScene.Screen());
        return 0;
    }

    /// <summary>
    /// Gives the number of words that follow each command name; an unknown name counts 0, so it
    /// becomes a one-word command that Main rejects.
    /// </summary>
    private static readonly Dictionary<string, int> Arity = new Dictionary<string, int>
    {
        ["click"] = 1, ["type"] = 2, ["wait"] = 1, ["seed"] = 1, ["show"] = 0
    };

    private static List<List<string>> Split(string[] args)
    {
        var commands = new List<List<string>>();
        for (var i = 0; i < args.Length;)
        {
            // Example: "type Panel/Input hi seed 3" gives [type, Panel/Input, hi] and [seed, 3];
            // too few remaining words give a short list that fails Main's count check.
            var count = Arity.TryGetValue(args[i], out var n) ? n : 0;
            commands.Add(args.Skip(i).Take(count + 1).ToList());
            i += count + 1;
        }
        return commands;
    }

    private static List<List<string>> ReadLines()
    {
        var commands = new List<List<string>>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            var words = line.Trim().Split(' ');
            var count = Arity.TryGetValue(words[0], out var n) ? n : 0;
            // Splitting into at most count + 1 pieces lets the last argument keep its spaces:
            // "type A hello world" types "hello world".
            commands.Add(line.Trim().Split(new[] { ' ' }, count + 1).ToList());
        }
        return commands;
    }
}
