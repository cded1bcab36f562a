/*
 * Moves the main camera between a UI pivot and a play pivot when a card is clicked. Each of the
 * three click handlers runs the same guards and picks its target the same way: whichever pivot the
 * camera is not currently nearer to. Only one glide may run at a time. isMoving blocks new clicks,
 * and moveCoroutine holds the running glide. The play glide does extra work at each end: it
 * activates the game world, disables the player during the move, and afterwards sets GameManager's
 * isPlayed, isMenu and isCameraMoving flags. The settings and back glides only move the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardButton : MonoBehaviour
{
    private Button button;
    private Coroutine moveCoroutine;
    public Camera mainCamera;
    public GameObject uiPivot;
    public GameObject playPivot;
    public float moveSpeed = 2f;
    private GameManager gameManager;
    private bool isMoving = false;

    [Header("Debug")]
    public bool logMovement = true;

    void Awake()
    {
        // The Button is assumed to be on the same object. Only OnCardClick is wired here; the
        // settings, back and exit handlers must be hooked up some other way.
        button = GetComponent<Button>();
        button.onClick.AddListener(OnCardClick);
        
        // Find GameManager
        FindGameManager();
    }

    void FindGameManager()
    {
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
        }
    }

    public void OnEixtButton()
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    public void OnCardClick()
    {
        // The lookup is retried on click in case the GameManager did not exist yet when Awake ran.
        if (gameManager == null)
        {
            FindGameManager();
            if (gameManager == null) return;
        }

        if (mainCamera == null) 
        {
            Debug.LogError("MainCamera not assigned!");
            return;
        }
        
        if (uiPivot == null || playPivot == null)
        {
            Debug.LogError("Pivots not assigned!");
            return;
        }

        // Rejects clicks while a glide is running, so the start position and flags of the current
        // glide are not overwritten midway.
        if (isMoving)
        {
            Debug.Log("Already moving, ignoring click");
            return;
        }

        Vector3 targetPosition;
        
        // This is a toggle. With the camera 2 units from the play pivot and 8 from the UI pivot,
        // the target is the UI pivot. Equal distances fall to the else branch, which picks the
        // play pivot.
        float uiDist = Vector3.Distance(mainCamera.transform.position, uiPivot.transform.position);

        if (Vector3.Distance(mainCamera.transform.position, playPivot.transform.position) < uiDist)
        {
            targetPosition = uiPivot.transform.position;
            if (logMovement) Debug.Log("Moving to UI Pivot");
        }
        else
        {
            targetPosition = playPivot.transform.position;
            if (logMovement) Debug.Log("Moving to Play Pivot");
        }
        
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        // The glide runs on this component, so disabling or destroying this object stops it
        // partway, and isMoving stays true.
        moveCoroutine = StartCoroutine(MoveCameraToPlay(targetPosition));
    }

    public void OnSettingsCardClick()
    {
        if (gameManager == null)
        {
            FindGameManager();
            if (gameManager == null) return;
        }

        if (mainCamera == null) 
        {
            Debug.LogError("MainCamera not assigned!");
            return;
        }
        
        if (uiPivot == null || playPivot == null)
        {
            Debug.LogError("Pivots not assigned!");
            return;
        }

        if (isMoving)
        {
            Debug.Log("Already moving, ignoring click");
            return;
        }

        Vector3 targetPosition;
        
        float uiDist = Vector3.Distance(mainCamera.transform.position, uiPivot.transform.position);

        if (Vector3.Distance(mainCamera.transform.position, playPivot.transform.position) < uiDist)
        {
            targetPosition = uiPivot.transform.position;
            if (logMovement) Debug.Log("Moving to UI Pivot");
        }
        else
        {
            targetPosition = playPivot.transform.position;
            if (logMovement) Debug.Log("Moving to Play Pivot");
        }
        
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        moveCoroutine = StartCoroutine(MoveCameraToSettings(targetPosition));
    }

    public void OnBackCardClick()
    {
        if (gameManager == null)
        {
            FindGameManager();
            if (gameManager == null) return;
        }

        if (mainCamera == null) 
        {
            Debug.LogError("MainCamera not assigned!");
            return;
        }
        
        if (uiPivot == null || playPivot == null)
        {
            Debug.LogError("Pivots not assigned!");
            return;
        }

        if (isMoving)
        {
            Debug.Log("Already moving, ignoring click");
            return;
        }

        Vector3 targetPosition;
        
        float uiDist = Vector3.Distance(mainCamera.transform.position, uiPivot.transform.position);

        if (Vector3.Distance(mainCamera.transform.position, playPivot.transform.position) < uiDist)
        {
            targetPosition = uiPivot.transform.position;
            if (logMovement) Debug.Log("Moving to UI Pivot");
        }
        else
        {
            targetPosition = playPivot.transform.position;
            if (logMovement) Debug.Log("Moving to Play Pivot");
        }
        
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        moveCoroutine = StartCoroutine(MoveCameraToBack(targetPosition));
    }

    /// <summary>
    /// Glides the camera and, on arrival, sets isPlayed and isMenu from which pivot was reached; the
    /// player is disabled during the glide.
    /// </summary>
    private IEnumerator MoveCameraToPlay(Vector3 targetPosition)
    {
        // Called before the glide starts and whichever pivot is the target, including when
        // returning to the UI pivot.
        gameManager.ActivateGameWorld();

        isMoving = true;
        if (gameManager != null)
        {
            gameManager.isCameraMoving = true;
        }

        // Disable PlayerBacteria
        PlayerBacteria player = FindFirstObjectByType<PlayerBacteria>();
        if (player != null)
        {
            player.enabled = false;
            if (logMovement) Debug.Log("PlayerBacteria disabled");
        }

        float elapsedTime = 0f;
        // A moveSpeed of 2 gives a 0.5 second glide, whatever the distance.
        float duration = 1f / moveSpeed;
        
        Vector3 startingPos = mainCamera.transform.position;
        
        if (logMovement)
        {
             Debug.Log($"Starting move from {startingPos} to {targetPosition}");
        }

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // t can pass 1 on the last frame. Vector3.Lerp clamps it, so the camera does not
            // overshoot.
            float t = elapsedTime / duration;
            
            mainCamera.transform.position = Vector3.Lerp(startingPos, targetPosition, t);
            
            yield return null;
        }
        
        // Snaps to the exact target, since the last Lerp step may fall short by a frame's
        // fraction.
        mainCamera.transform.position = targetPosition;
        
        // Unity's Vector3 equality is approximate. This matches because targetPosition was copied
        // from a pivot, unless the play pivot moved during the glide.
        bool isOnPlay = (targetPosition == playPivot.transform.position);
        
        if (gameManager != null)
        {
            // Reaching the play pivot means playing. Reaching the UI pivot means back in the menu.
            gameManager.isPlayed = isOnPlay;
            gameManager.isMenu = !isOnPlay;
            gameManager.isCameraMoving = false;
        }
        
        // Re-enable PlayerBacteria
        if (player != null)
        {
            player.enabled = true;
            // Play beginning sets up the player's camera; back at the UI pivot the camera stays there.
            if (isOnPlay) player.ActivatePlayer();
            // Force camera update after enabling
            yield return null; // Wait one frame for the player to initialize
            if (isOnPlay) player.ForceCameraUpdate();
            
            if (logMovement)
            {
                Debug.Log($"PlayerBacteria enabled. Camera position: {mainCamera.transform.position}");
                // Prints an empty count if Positions is null.
                Debug.Log($"Player positions count: {player.Positions?.Count}");
            }
        }
        
        // Cleared only when the glide ends, so the next click sees no running glide to stop.
        moveCoroutine = null;
        isMoving = false;
        if (logMovement) Debug.Log($"Move complete. isPlayed = {gameManager?.isPlayed}");
    }

    /// <summary>
    /// The same timed glide as the play move, but without touching GameManager flags or the player.
    /// </summary>
    private IEnumerator MoveCameraToSettings(Vector3 targetPosition)
    {
        isMoving = true;

        float elapsedTime = 0f;
        float duration = 1f / moveSpeed;
        
        Vector3 startingPos = mainCamera.transform.position;
        
        if (logMovement)
        {
             Debug.Log($"Starting move from {startingPos} to {targetPosition}");
        }

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            
            mainCamera.transform.position = Vector3.Lerp(startingPos, targetPosition, t);
            
            yield return null;
        }
        
        mainCamera.transform.position = targetPosition;
        moveCoroutine = null;
        isMoving = false;
    }

    /// <summary>
    /// Identical to the settings glide except that it writes no log lines.
    /// </summary>
    private IEnumerator MoveCameraToBack(Vector3 targetPosition)
    {
        isMoving = true;

        float elapsedTime = 0f;
        float duration = 1f / moveSpeed;
        
        Vector3 startingPos = mainCamera.transform.position;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            
            mainCamera.transform.position = Vector3.Lerp(startingPos, targetPosition, t);
            
            yield return null;
        }
        
        mainCamera.transform.position = targetPosition;
        moveCoroutine = null;
        isMoving = false;
    }
}
