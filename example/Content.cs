using UnityEngine;

public static partial class Scenes
{
    // placeholder, to be replaced
    static void FirstSceneContent(GameObject canvas, GameObject dasteBandiPanel, GameObject kharidEshterakPanel,
        GameObject editProfilePanel, GameObject purchasedPanel, GameObject paymentsPanel) { }
    static void Download() { }
    static void ArScene() { }
    static void Manual() { }
    static void Payment() { }
}
