/*
 * Holds the global game-state flags and switches between the menu and the running game world. A
 * single instance persists across scene loads. Start scales the player UI for two screen
 * resolutions, gives the fade image to a CameraFader, and hides the game world. Each frame, Update
 * toggles menu and play state on Escape or Tab, either pausing time, moving the camera to a menu
 * point and hiding the world, or resuming and showing it. It then shows or hides the menu object
 * based on isPlayed. Other scripts read isMenu to pause their own spawning.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance. DontDestroyOnLoad keeps it across scene loads, and any later
    /// duplicate destroys itself.
    /// </summary>
    public static GameManager Instance { get; private set; }

    public bool isMenu = true;
    public bool isTutorial = true;
    public bool isStatistic = true;

    public bool isPlayed = false;

    public bool isCameraMoving = false;

    public bool isSettings;
    public bool isBack;

    public bool isStartTutorial;
    public bool isBattleTutorial;
    public bool isEatTutorial;

    [Header("Оптимизация")]
    public GameObject GameWorld;
    public GameObject Menu;
    public Canvas PlayerUi;

    [Header("Затемнение экрана")]
    public Image fadeImage;

    [Header("Переход к меню")]
    public GameObject menuPoint;

    [Header("Таб меню")]
    public GameObject tabMenuPoint;
    public Camera mainCamera;
    public Camera uiCamera;

    [Header("Руководство")]
    public GameObject ControllTutorial;
    public GameObject BattleTutorial;


    public int playerCount;
    public int netralCount;
    public int botOneCount;
    public int botsTwoCount;
    public int botsTreeCount;

    Resolution res;

    CameraFader cameraFader = new CameraFader();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        res = Screen.currentResolution;
        // Any other resolution keeps whatever scale factor the canvas already has.
        if (res.width == 1920 && res.height == 1080)
        {
            PlayerUi.scaleFactor = 1f;
        }
        else if (res.width == 1366 && res.height == 768)
        {
            PlayerUi.scaleFactor = 0.72f;
        }
        cameraFader.fadeImage = fadeImage;
        // The world starts hidden and is only shown when the menu flags are toggled off.
        DeactivateGameWorld();
    }

    void Update()
    {
        if(isPlayed == true && isMenu == false)
        {
            if (isStartTutorial == true)
            {
                ControllTutorial.SetActive(true);
            }
        }            

        // IsInvoking stops the repeat from being scheduled again every frame. The first call comes
        // after 360 seconds and then every 10 seconds.
        if (!IsInvoking("UpdateEvolution"))
            InvokeRepeating("UpdateEvolution", 360, 10);

        //меню
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // isMenu and isPlayed flip together, so they stay opposite only if they start
            // opposite; their defaults are true and false.
            isMenu = !isMenu;
            isPlayed = !isPlayed;

            if (isMenu == true)
            {
                // A timeScale of 0 stops scaled-time updates, and deactivating the world also
                // stops its objects from running.
                Time.timeScale = 0;
                // StopAllCoroutines before each StartCoroutine cancels any fade still running, so
                // only the FadeFromBlack started last keeps running.
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeToBlack());
                mainCamera.transform.position = menuPoint.transform.position;
                DeactivateGameWorld();
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeFromBlack());
            }
            else if (isMenu == false)
            {
                Time.timeScale = 1;
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeToBlack());
                ActivateGameWorld();
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeFromBlack());
            }
            
        }

        //табМеню
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab uses the same toggle as Escape but moves the camera to the tab menu point
            // instead.
            isMenu = !isMenu;
            isPlayed = !isPlayed;

            if (isMenu == true)
            {
                Time.timeScale = 0;
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeToBlack());
                mainCamera.transform.position = tabMenuPoint.transform.position;
                DeactivateGameWorld();
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeFromBlack());
            }
            else if (isMenu == false)
            {
                Time.timeScale = 1;
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeToBlack());
                ActivateGameWorld();
                StopAllCoroutines();
                StartCoroutine(cameraFader.FadeFromBlack());
            }

        }
        #region активация меню

        // This block runs every frame, so while playing, the menu is deactivated and a new
        // FadeFromBlack coroutine is started on each frame.
        if (isPlayed == true)
        {
            DeactivateMenu();
            uiCamera.enabled = true;
            StartCoroutine(cameraFader.FadeFromBlack());
        }
        else if (isPlayed == false)
        {
            ActivateMenu();
            // The UI camera renders only while isPlayed is true.
            uiCamera.enabled = false;
        }

        #endregion
    }

    public void UpdateEvolution()
    {
 
    }

    #region реализация перехода между меню и игрой

    public void ActivateGameWorld()
    {
        GameWorld.SetActive(true);
    }

    public void DeactivateGameWorld()
    {
        GameWorld.SetActive(false);
    }

    #endregion

    #region Реализация перехода между игрой и меню

    public void ActivateMenu()
    {
        Menu.SetActive(true);
    }

    public void DeactivateMenu()
    {
        Menu.SetActive(false);
    }

    #endregion
}
