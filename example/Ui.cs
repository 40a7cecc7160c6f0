// What a scene file holds, written as code: objects, components, inspector values and the
// listeners wired in the inspector. No art: images are blank.
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    static GameObject prefabs;

    public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>A template that scripts instantiate, kept under an inactive root of the scene.</summary>
    public static GameObject Prefab(string name)
    {
        if (!prefabs) prefabs = Obj("(prefabs)", null, false);
        return Obj(name, prefabs);
    }

    public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    public static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        var label = Obj(name, parent, active).Add<Text>();
        label.text = text;
        return label;
    }

    public static TMP_Text TmpLabel(GameObject parent, string name, string text = "", bool active = true)
    {
        var label = Obj(name, parent, active).Add<TMP_Text>();
        label.text = text;
        return label;
    }

    public static Image Image(GameObject parent, string name, bool active = true) => Obj(name, parent, active).Add<Image>();

    /// <summary>A button with its image as target graphic and, when given, a label child.</summary>
    public static Button Button(GameObject parent, string name, string label = null, bool active = true)
    {
        var go = Obj(name, parent, active);
        var button = go.Add<Button>();
        button.targetGraphic = go.Add<Image>();
        if (label != null) Label(go, "Label", label);
        return button;
    }

    /// <summary>An onClick listener as the inspector sets it: target.method(args).</summary>
    public static Button On(this Button button, Object target, string method, params object[] args)
    {
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    public static TMP_InputField TmpInput(GameObject parent, string name) => Obj(name, parent).Add<TMP_InputField>();

    public static InputField Input(GameObject parent, string name) => Obj(name, parent).Add<InputField>();

    public static Slider Slider(GameObject parent, string name) => Obj(name, parent).Add<Slider>();

    /// <summary>A hidden marker (an error sign, a badge) with a text.</summary>
    public static GameObject Marker(GameObject parent, string name, string text)
    {
        var go = Obj(name, parent, false);
        go.Add<Text>().text = text;
        return go;
    }

    /// <summary>A video player whose events go to listener.OnVideoEvent, when given.</summary>
    public static MediaPlayer Player(GameObject parent, string name, string path = "", Object listener = null, bool active = true)
    {
        var player = Obj(name, parent, active).Add<MediaPlayer>();
        player.m_VideoPath = path;
        if (listener != null) player.Events.AddPersistentListener(listener, "OnVideoEvent");
        return player;
    }

    public static Color Rgb(float r, float g, float b) => new Color(r, g, b);
}
