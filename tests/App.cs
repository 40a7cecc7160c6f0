// Test helper: the web-service stand-in started once in this process, and the app started as the
// example starts it, with a fresh data folder, driven by the console's commands.
using System;
using System.IO;
using UnityEngine;
using LessonsStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App
{
    static LessonsServer server;
    public static LessonsServer Server => server ??= LessonsServer.Start("http://127.0.0.1:0");

    public readonly string Data;
    readonly StringWriter printed = new StringWriter();

    /// <summary>What the app printed on standard output (opened addresses, quit).</summary>
    public string Printed => printed.ToString();

    public App(bool withServer = true, string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("lessons").FullName;
        Environment.SetEnvironmentVariable("LESSONS_DATA", Data);
        // Nothing listens on the discard port, so every request fails as with no server.
        Environment.SetEnvironmentVariable("LESSONS_SERVER", withServer ? Server.Url : "http://127.0.0.1:9");
        Console.SetOut(printed);
        Console.SetError(TextWriter.Null);
        Host.Start(Scenes.AppBuild);
    }

    /// <summary>A second start with the same data folder.</summary>
    public App Restart() => new App(true, Data);

    public string Run(params string[] commands)
    {
        string output = "";
        foreach (var command in commands) output += Host.Run(command);
        return output;
    }

    public string Show() => Host.Show();

    public GameObject Find(string name) => Host.Find(name);

    /// <summary>Past the splash and the help, signed in with the code the server sent.</summary>
    public App SignIn(string mobile = "09120000001")
    {
        Run("wait 4", "tap Accept", "type MobileInput " + mobile, "tap SendButton");
        Run("type CodeInput " + Server.CodeFor(mobile), "tap CodeButton");
        return this;
    }
}
