using System.IO;
using easyar;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// On the GameManager object. When the AR scene loads, it registers one image target per page
/// image that DownloadAndSave recorded, and wires the scene's back button.
/// </summary>
public class ArScene : MonoBehaviour
{
    public GameObject videoList;

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// fehrest maps a book's index page to the book. fasl maps a chapter page to the chapter, and
    /// booksCount holds that chapter's book at the same position.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != "ArScene")
        {
            return;
        }
        Transform targets = GameObject.FindWithTag("targets").transform;
        // Looked up while still active, then hidden until a page is found.
        videoList = GameObject.FindWithTag("arvideo");
        videoList.SetActive(false);
        GameObject.FindWithTag("arback").GetComponent<Button>().onClick.AddListener(Back);

        foreach (var page in GameManager.instance.fehrest)
        {
            int book = page.Value;
            AddTarget(page.Key, targets, () =>
            {
                GameManager.instance.mainBook = GameManager.instance.payeTahsili.books[book];
                GameManager.instance.allbook = true;
            });
        }

        int position = 0;
        foreach (var page in GameManager.instance.fasl)
        {
            int book = GameManager.instance.booksCount[position];
            int chapter = page.Value;
            position++;
            AddTarget(page.Key, targets, () =>
            {
                GameManager.instance.mainFasl = GameManager.instance.payeTahsili.books[book].bookFasl[chapter];
                GameManager.instance.allbook = false;
            });
        }
    }

    /// <summary>
    /// The target is named after the image file. Finding it selects its page and reopens the
    /// video list for it.
    /// </summary>
    void AddTarget(string path, Transform parent, System.Action select)
    {
        GameObject target = new GameObject(Path.GetFileName(path));
        target.transform.SetParent(parent);
        target.SetActive(false);
        ImageTargetController controller = target.AddComponent<ImageTargetController>();
        controller.ImageFileSource.Path = path;
        controller.ImageFileSource.Name = target.name;
        controller.TargetFound += () =>
        {
            select();
            videoList.SetActive(false);
            videoList.SetActive(true);
        };
    }

    public void Back()
    {
        GameManager.instance.arSceneToFirstScene = true;
        GameManager.instance.SceneLoad(1);
    }
}
