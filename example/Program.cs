// The example: starts scene 0 of the app (or the sample launcher with "launcher") and reads
// console commands from standard input, one a line, until "quit" or the app quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        bool launcher = args.Length > 0 && args[0] == "launcher";
        Host.Start(launcher ? Scenes.LauncherBuild : Scenes.AppBuild);
        Console.WriteLine("commands: show, tap NAME, type NAME TEXT, key escape, wait SECONDS, found NAME, lost NAME, end NAME, quit");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Run(line));
        }
        return 0;
    }
}
