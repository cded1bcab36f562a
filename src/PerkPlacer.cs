/*
 * Lets the player place perks on their own bacterium with the mouse while the perk editor panel is
 * shown. Each frame it reads the selected perk and scale from PerkEditorUI, and a ghost copy of
 * the perk's visual, drawn with ghostMaterial, follows the cursor over player segments. A left
 * click away from the UI passes the hit point, normal and segment index to that bacterium's
 * BacteriaParts.AddPerk. The first instance becomes the singleton, and any later one destroys its
 * game object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PerkPlacer : MonoBehaviour
{
    public static PerkPlacer Instance { get; private set; }
    public Camera playerCamera;
    public LayerMask segmentLayer;
    public Material ghostMaterial;
    
    private Perk selectedPerk;
    private float currentScale;
    private GameObject ghostObject;
    private Perk ghostPerk;
    
    private void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }
    
    void Update()
    {
        if (PerkEditorUI.Instance != null)
        {
            // Without PerkEditorUI the previous selection and scale remain, but the ghost and
            // input steps return early anyway.
            selectedPerk = PerkEditorUI.Instance.GetSelectedPerk();
            currentScale = PerkEditorUI.Instance.GetCurrentScale();
        }

        UpdateGhost();
        HandleInput();
    }

    private void UpdateGhost()
    {
        // A panel faded to alpha 0 counts as closed, which hides the ghost without destroying it.
        if (PerkEditorUI.Instance == null || PerkEditorUI.Instance.GetComponent<CanvasGroup>().alpha == 0 || selectedPerk == null)
        {
            if (ghostObject != null) ghostObject.SetActive(false);
            return;
        }

        // Создаём призрак при необходимости
        if (ghostObject != null && ghostPerk != selectedPerk)
        {
            // Another perk was selected, so its own ghost replaces this one.
            Destroy(ghostObject);
            ghostObject = null;
        }

        if (ghostObject == null && selectedPerk.visualPrefab != null)
        {
            ghostObject = Instantiate(selectedPerk.visualPrefab);
            ghostPerk = selectedPerk;
            SetGhostMaterial(ghostObject);
            // Disabling colliders keeps the ghost out of physics queries and trigger contacts.
            foreach (var col in ghostObject.GetComponentsInChildren<Collider>())
                col.enabled = false;
        }

        if (ghostObject == null) return;

        Ray ray = playerCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, segmentLayer))
        {
            Segment seg = hit.collider.GetComponent<Segment>();
            if (seg != null && seg.bacteria is PlayerBacteria)
            {
                // Lifted 0.1 along the surface normal, matching the offset AddPerk applies to the
                // spawn point.
                ghostObject.transform.position = hit.point + hit.normal * 0.1f;
                ghostObject.transform.up = hit.normal; // основание вверх от поверхности
                // The ghost has no parent, so this local scale is also its world scale.
                ghostObject.transform.localScale = Vector3.one * currentScale;
                ghostObject.SetActive(true);
            }
            else
            {
                ghostObject.SetActive(false);
            }
        }
        else
        {
            ghostObject.SetActive(false);
        }
    }

    void SetGhostMaterial(GameObject obj)
    {
        foreach (var rend in obj.GetComponentsInChildren<Renderer>())
            rend.material = ghostMaterial;
    }

    void HandleInput()
    {
        if (PerkEditorUI.Instance == null || PerkEditorUI.Instance.GetComponent<CanvasGroup>().alpha == 0)
            return;
        
        // Проверяем, не находится ли курсор над UI
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = playerCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, segmentLayer))
            {
                Segment seg = hit.collider.GetComponent<Segment>();
                if (seg != null && seg.bacteria is PlayerBacteria p)
                {
                    // A negative index from GetSegmentIndex is treated as not found and skips
                    // placement.
                    int index = p.GetSegmentIndex(seg.gameObject);
                    if (index >= 0)
                    {
                        BacteriaParts parts = p.GetComponent<BacteriaParts>();
                        if (parts != null && selectedPerk != null)
                        {
                            // AddPerk replaces any perk already on that segment and reapplies all
                            // perk effects.
                            parts.AddPerk(selectedPerk, index, hit.point, hit.normal, currentScale);
                            Debug.Log($"Perk placed on segment {index} at {hit.point}");
                        }
                    }
                }
            }
        }
    }
}
