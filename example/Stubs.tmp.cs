public static partial class Scenes
{
    static void FirstScene() { }
    static void Download() { }
    static void ArScene() { }
    static void Manual() { }
    static void Payment() { }
}
