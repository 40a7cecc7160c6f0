/*
 * Builds one ItemsManual button per book of GameManager.instance.payeTahsili when enabled and
 * destroys the buttons on disable. Each button gets its book, title and cover URL before its cover
 * download starts. With no books, the error object is shown.
 */
using UnityEngine;

public class ManualMenu : MonoBehaviour
{
    public GameObject booksBtn;
    public GameObject parent;
    public GameObject error;
    // Start is called before the first frame update
    void OnEnable()
    {
        FirstActions();
    }
    private void OnDisable() {
        LastAction();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void FirstActions()
    {
        if (GameManager.instance.payeTahsili.books.Count > 0)
        {
            for (int i = 0; i < GameManager.instance.payeTahsili.books.Count; i++)
            {
                ItemsManual Items = Instantiate(booksBtn, parent.transform).GetComponent<ItemsManual>();
                Items.book = GameManager.instance.payeTahsili.books[i];
                // Book names are shown as stored, without the Fa.faConvert step that the skill
                // list applies.
                Items.maintext.text = GameManager.instance.payeTahsili.books[i].name;
                Items.urlImageJeld = GameManager.instance.payeTahsili.books[i].ImageBookJeld;
                // urlImageJeld must be set first, because DownloadJeld reads it when the coroutine
                // is created.
                Items.DownloadJeld();
            }
        }
        else
        {
            error.SetActive(true);
        }
    }

    public void LastAction()
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
        error.SetActive(false);
    }

    public void ArBTN()
    {
        GameManager.instance.SceneLoad(2);
    }

    public void OpenInstagram()
    {
        Application.OpenURL("https://instagram.com/learnhub_app");
    }
}
