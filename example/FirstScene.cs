using UnityEngine;

public static partial class Scenes
{
    // placeholder, to be replaced
    static void FirstScene() { }
}
