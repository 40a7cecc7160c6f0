/*
 * Builds a sample launcher whose left buttons each show a panel of sample buttons, one per scene
 * in the build. A persistent recorder object, created on the first load and reached through a
 * static field, remembers which left button was last clicked by its name. When the menu scene
 * loads again, the recorder darkens and re-clicks that button, so the same panel returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AllSamplesLauncher
{
    public class MainScene : MonoBehaviour
    {
        public List<Button> Buttons = new List<Button>();
        public GameObject RightRoot;

        /// <summary>
        /// Kept static so it survives scene reloads; its GameObject is marked DontDestroyOnLoad, so
        /// the component stays alive too.
        /// </summary>
        private static SceneRecorder sceneRecorder = null;

        private void Start()
        {
            if (sceneRecorder == null)
            {
                GameObject sceneRecorderObj = new GameObject("SceneRecorder");
                DontDestroyOnLoad(sceneRecorderObj);
                sceneRecorder = sceneRecorderObj.AddComponent<SceneRecorder>();
                sceneRecorder.Record(Buttons[0], this);
            }
            else
            {
                // This runs before the Record listeners below are added, so Recover's Invoke does
                // not call Record.
                sceneRecorder.Recover(this);
            }

            foreach (var item in Buttons)
            {
                item.onClick.AddListener(() => { sceneRecorder.Record(item, this); });
            }

            // Child i of RightRoot is paired with Buttons[i], so Buttons must have at least as
            // many entries as RightRoot has children.
            for (int i = 0; i < RightRoot.transform.childCount; i++)
            {
                var unavailable = 0;
                var gameObject = RightRoot.transform.GetChild(i).gameObject;
                for (int j = 0; j < gameObject.transform.childCount; j++)
                {
                    var sample = gameObject.transform.GetChild(j).gameObject;
                    // Each sample is named after a scene; samples whose scene is not in the build
                    // are hidden and counted.
                    if (Application.CanStreamedLevelBeLoaded(sample.name))
                    {
                        sample.GetComponent<Button>().onClick.AddListener(() => 
                        {
                            UnityEngine.SceneManagement.SceneManager.LoadScene(sample.name);
                        });
                    }
                    else
                    {
                        sample.SetActive(false);
                        unavailable++;
                    }
                }
                // A panel with no children also matches here (0 == 0), so its left button is
                // hidden.
                if (unavailable == gameObject.transform.childCount)
                {
                    Buttons[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public class SceneRecorder : MonoBehaviour
    {
        private string buttonName;

        public void Record(Button button, MainScene main)
        {
            Button lastButton = null;
            foreach (var item in main.Buttons)
            {
                // The match is by name; if several buttons share a name, the last one wins.
                if (item.gameObject.name == buttonName)
                {
                    lastButton = item;
                }
            }

            if (lastButton == button)
                return;

            if (lastButton != null)
            {
                // Color multiplication scales alpha too: (1,1,1,1) halved becomes
                // (0.5,0.5,0.5,0.5), and doubling it restores (1,1,1,1).
                lastButton.targetGraphic.color = lastButton.targetGraphic.color * 2;
            }
            buttonName = button.gameObject.name;
            button.targetGraphic.color = button.targetGraphic.color * 0.5f;
        }

        public void Recover(MainScene main)
        {
            Button lastButton = null;
            foreach (var item in main.Buttons)
            {
                if (item.gameObject.name == buttonName)
                {
                    lastButton = item;
                }
            }

            if (lastButton != null)
            {
                lastButton.targetGraphic.color = lastButton.targetGraphic.color * 0.5f;
                lastButton.onClick.Invoke();
            }
        }
    }
}
