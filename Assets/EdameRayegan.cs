using UnityEngine;

/// <summary>
/// The free-preview prompt shown over a cover video (jeld) for a grade that is not bought.
/// </summary>
public class EdameRayegan : MonoBehaviour
{
    public JeldMediaPlayer jeld;

    /// <summary>
    /// Goes on with the free preview: the prompt hides and the cover video keeps playing.
    /// </summary>
    public void Edame()
    {
        this.gameObject.SetActive(false);
        jeld.media.Control.Play();
    }

    /// <summary>
    /// Opens the purchase panel in scene 1, where GameManager reads arsceneToKharidEshterak.
    /// </summary>
    public void Kharid()
    {
        GameManager.instance.arsceneToKharidEshterak = true;
        GameManager.instance.SceneLoad(1);
    }
}
