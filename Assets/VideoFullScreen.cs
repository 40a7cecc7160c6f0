using UnityEngine;

/// <summary>
/// The full-screen view of the lesson player.
/// </summary>
public class VideoFullScreen : MonoBehaviour
{
    public GameObject fullScreenPanel;

    /// <summary>
    /// Leaves full screen; the small player stays as it is.
    /// </summary>
    public void Back()
    {
        fullScreenPanel.SetActive(false);
    }
}
