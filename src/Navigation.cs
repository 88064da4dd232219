/*
 * Scene switching with a fade, plus the Escape-key handler. LoadLevel shows the loading canvas and
 * fades loadingPanel, then loads the scene by build index. When the new scene arrives,
 * OnLevelWasLoaded fades the panel back and hides the canvas. isInLoading ignores further load
 * requests until that fade-out finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Navigation : MonoBehaviour {

    public static Navigation Instance;

    /// <summary>
    /// Values are passed straight to SceneManager.LoadScene as build indices, so they must match
    /// the build order.
    /// </summary>
    public enum LEVEL { GAMEPLAY = 0, PURCHASE = 4, STAT = 1, LANGUAGE = 2, MORE = 3, INCENTIVE_WHEEL = 5}

    public GameObject canvasParent;

    public Image loadingPanel;

    private bool isInLoading;

    public float fadeDuration = 0.8f;

    void Awake()
    {
        if(Instance == null)
        {
            Init();
        }
    }

    void Init()
    {
        Instance = this;
    }

    public void LoadLevel(LEVEL levelNo)
    {
        StartLoading((int)levelNo);
    }

    void Update()
    {
        // Checked only when time runs at normal speed; while timeScale is 0, Escape does nothing
        // here.
        if(Input.GetKeyUp(KeyCode.Escape) && Time.timeScale == 1)
        {
            if(GlobalData.isInGamePlay)
            {
                GameManager.Instance.DoPause();
            }
            else
            {
                Back();
            }
        }
    }

    public void Back()
    {
        // Scene 0 is the root: Back quits there and returns to scene 0 from anywhere else.
        if(Application.loadedLevel == 0)
        {
            Application.Quit();
        }
        else
        {
            GlobalData.isInGameOver = false;
            LoadLevel(LEVEL.GAMEPLAY);
        }
    }

    private void OnApplicationPause()
    {
        if(GlobalData.isInGamePlay)
        {
            GameManager.Instance.DoPause();
        }
    }

    void StartLoading(int levelNo)
    {
        if(!isInLoading)
        {
            canvasParent.SetActive(true);

            isInLoading = true;

            // The scene loads inside the fade callback, so the switch waits for the fade to
            // finish.
            TransformService.Fade(loadingPanel, 2, fadeDuration, (isDone) =>
            {
                SceneManager.LoadScene(levelNo);
            });
        }
    }

    void EndLoading()
    {
        TransformService.Fade(loadingPanel, 0, fadeDuration, (isDone) =>
        {
            isInLoading = false;

            canvasParent.SetActive(false);
        });
    }

    void OnLevelWasLoaded()
    {
        EndLoading();
    }
}
