/*
 * Closes the control tutorial panel and clears GameManager's tutorial flag when continue is
 * pressed. GameManager is looked up if not assigned.
 */
using UnityEngine;

public class TutorilaButtonsScript : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject controllTutorial;

    private void Start()
    {
        if(gameManager == null)
        {
            gameManager = FindFirstObjectByType<GameManager>();
        }
    }

    public void OnContinueControllTutorial()
    {
        controllTutorial.SetActive(false);
        gameManager.isStartTutorial = false;
    }
}
