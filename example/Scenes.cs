// The build lists and the scenes that are small: the sample launcher and the Splash scene (0),
// with the persistent GameManager object. Inspector values are set here as the scene file holds them.
using System;
using System.Collections.Generic;
using AllSamplesLauncher;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static readonly (string name, Action build)[] AppBuild =
    {
        ("Splash", Splash), ("FirstScene", FirstScene), ("Download", Download),
        ("ArScene", ArScene), ("Manual", Manual), ("Payment", Payment),
    };

    public static readonly (string name, Action build)[] LauncherBuild = { ("AllSamplesLauncher", Launcher) };

    /// <summary>Category buttons paired by position with RightRoot's children; each sample is named after a scene.</summary>
    static void Launcher()
    {
        var canvas = Ui.Obj("Canvas");
        var main = Ui.Obj("Main", canvas).Add<MainScene>();
        var left = Ui.Obj("Categories", canvas);
        main.RightRoot = Ui.Obj("RightRoot", canvas);
        var samples = new (string category, string[] scenes)[]
        {
            ("Basic", new[] { "AllSamplesLauncher", "ImageTracking" }),
            ("Scenes", new[] { "AllSamplesLauncher" }),
            ("Tracking", new[] { "ImageTracking", "SurfaceTracking" }),
        };
        foreach (var (category, scenes) in samples)
        {
            main.Buttons.Add(Ui.Button(left, category, category));
            var list = Ui.Obj(category + "Samples", main.RightRoot);
            foreach (var scene in scenes) Ui.Button(list, scene, scene);
        }
    }

    /// <summary>Scene 0: the splash video and the GameManager object that every later scene uses.</summary>
    static void Splash()
    {
        var root = Ui.Obj("GameManager");
        var manager = root.Add<GameManager>();
        root.Add<Web>();
        root.Add<UserData>();
        root.Add<M3U8Parse>();
        root.Add<ArScene>();
        manager.buildVersion = 12;
        manager.numberOfResolution = 7;
        manager.startTimerScan = true;
        manager.videoUrl = new List<string> { "first.mp4", "last.mp4" };

        var grade = Ui.Obj("PayeTahsili", root);
        manager.payeTahsili = grade.Add<PayeTahsili>();
        grade.Add<GradeInfos>().paye = manager.payeTahsili;
        manager.dasteBandi = Ui.Obj("DasteBandi", root).Add<PayeTahsili>();
        var skills = Ui.Obj("Skills", root);
        manager.SkillPayeTahsili = skills.Add<GetSkill>();
        manager.SkillPayeTahsili.paye = skills.Add<PayeTahsili>();

        var splash = Ui.Obj("Splash").Add<SplashScreen>();
        Ui.Label(splash.gameObject, "Logo", "Lessons");
        Ui.Player(splash.gameObject, "SplashVideo", "splash.mp4", splash);
    }
}
