using UnityEngine;
using UnityEngine.UI;

public class PerkEditorUI : MonoBehaviour
{
    public Button flagellaButton;
    public Button toughSegmentButton;
    public Perk flagellaPerk;
    public Perk toughSegmentPerk;
    private CanvasGroup canvasGroup;
    private Perk selectedPerk;
    private float currentScale = 1f;

    public static PerkEditorUI Instance { get; private set; }

    private void Awake()
    {
        // A later copy destroys its whole GameObject, not only this component.
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.LogError("CanvasGroup missing on PerkEditorCanvas!");
            // Returning here skips wiring the buttons and leaves the panel visible.
            return;
        }
        if (flagellaButton != null)
            flagellaButton.onClick.AddListener(() => SelectPerk(flagellaPerk));
        else
            Debug.LogError("flagellaButton not assigned!");

        if (toughSegmentButton != null)
            toughSegmentButton.onClick.AddListener(() => SelectPerk(toughSegmentPerk));
        else
            Debug.LogError("toughSegmentButton not assigned!");

        // Hidden, non-interactive and transparent to clicks, so the panel does not block UI
        // underneath until toggled.
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            TogglePanel();
        }

        if (selectedPerk != null && Input.GetKey(KeyCode.LeftControl))
        {
            float scroll = Input.mouseScrollDelta.y;
            if (scroll != 0)
            {
                // A scroll of 1 adds 0.1, clamped to 0.2–3.
                currentScale = Mathf.Clamp(currentScale + scroll * 0.1f, 0.2f, 3f);
                Debug.Log($"Current scale: {currentScale}");
            }
        }
    }

    private void TogglePanel()
    {
        // Any alpha above zero counts as visible, so a toggle hides it fully.
        bool isVisible = canvasGroup.alpha > 0;
        canvasGroup.alpha = isVisible ? 0f : 1f;
        canvasGroup.interactable = !isVisible;
        canvasGroup.blocksRaycasts = !isVisible;
    }

    private void SelectPerk(Perk perk)
    {
        if (perk == null)
        {
            Debug.LogError("Selected perk is null!");
            return;
        }
        // Logs the previous perk's scale, because the reset happens below.
        Debug.Log($"Selected perk: {perk.name}, scale: {currentScale}");
        selectedPerk = perk;
        currentScale = 1f; // Сбрасываем масштаб
    }

    public Perk GetSelectedPerk() => selectedPerk;
    public float GetCurrentScale() => currentScale;
}
