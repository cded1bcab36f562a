/*
 * Handles the modifier screen buttons. Two buttons jump the camera straight to the statistics or
 * perks point. The velocity and back buttons swap the three main buttons for the modifier list and
 * back again. The flagellum button buys a perk through PerkManager. Every frame, the mouse scroll
 * changes a clamped scale value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifireButton : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject perkPoint;
    public GameObject statPoint;

    [Header("Main Buttons")]
    public GameObject VelButton;
    public GameObject DefButton;
    public GameObject AtButton;
    public GameObject BackButton;    

    [Header("Vel List Buttons")]
    public GameObject flagellum;
    public GameObject modifireList;
    public Perk flagellaPerk;
    public Perk toughSegmentPerk;
    public PerkManager perkManager;
    [Header("Properties")]
    private float currentScale = 1f;

    public void Update()
    {
        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0)
        {
            // One scroll notch of 1 adds 0.1. The result stays between 0.2 and 3, so from 2.95 a
            // notch gives 3.
            currentScale = Mathf.Clamp(currentScale + scroll * 0.1f, 0.2f, 3f);
            Debug.Log($"Current scale: {currentScale}");
        }
    }

    public void OnStatistic()
    {
        if(gameManager == null)
        {
            gameManager = FindFirstObjectByType<GameManager>();
        }
        // Teleports the camera with no glide, and assumes GameManager exposes a mainCamera.
        gameManager.mainCamera.transform.position = statPoint.transform.position;
    }

    public void OnPerks()
    {
        if(gameManager == null)
        {
            gameManager = FindFirstObjectByType<GameManager>();
        }
        gameManager.mainCamera.transform.position = perkPoint.transform.position;
    }

    public void OnVelButton()
    {
        // Hides the main buttons while the list is shown. OnBackButton reverses exactly these four
        // changes.
        VelButton.SetActive(false);
        DefButton.SetActive(false);
        AtButton.SetActive(false);

        modifireList.SetActive(true);
    }

    public void OnBackButton()
    {
        VelButton.SetActive(true);
        DefButton.SetActive(true);
        AtButton.SetActive(true);

        modifireList.SetActive(false);
    }

    public void OnFlugellumButtonPerk()
    {
        // Runs the scroll check once more during the click before the purchase.
        Update();
        perkManager.PurchasePerk(flagellaPerk);
    }
}
