/*
 * Grows a new AI bacterium inside a cell. Initialize must be called right after creation with the
 * host cell, growth time, segment prefab and parent bacterium. While the menu is closed the spore
 * counts up, and it removes itself if the host cell dies first. When the time is reached it
 * hatches a bot that copies the parent's movement and segmentation settings and its perks, then
 * takes 50 energy from the cell.
 */
using UnityEngine;

public class Spore : MonoBehaviour
{
    public GameManager gameManager;
    private Cell parentCell;
    private float growthTime;
    private GameObject segmentPrefab;
    private BacteriaBase parentBacteria;
    private float timer;
    
    public void Initialize(Cell cell, float time, GameObject prefab, BacteriaBase parent)
    {
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }
        parentCell = cell;
        growthTime = time;
        segmentPrefab = prefab;
        parentBacteria = parent;
        timer = 0f;
    }
    
    void Update()
    {
        if (!gameManager.isMenu)
        {
            if (parentCell == null || !parentCell.IsAlive)
            {
                // The spore dies with its host, so no bot hatches from a drained cell.
                Destroy(gameObject);
                return;
            }

            timer += Time.deltaTime;
            if (timer >= growthTime)
            {
                Hatch();
            }
        }
    }
    
    void Hatch()
    {
        // Создаём нового ИИ бота
        GameObject botGO = new GameObject("AIBacteria");
        botGO.transform.position = parentCell.transform.position;
        AIBacteria bot = botGO.AddComponent<AIBacteria>();
                    // Logged before the parent's values are copied in, so it shows the component's
                    // defaults.
                    Debug.Log($"Spore hatched AI: startPointCount={bot.startPointCount}, maxSegments={bot.maxSegments}, moveSpeed={bot.moveSpeed}, gameManager={bot.gameManager != null}");
        // Копируем настройки сегментации и движения от родителя
        bot.gameManager = parentBacteria.gameManager;
        bot.segmentPrefab = segmentPrefab;
        bot.segmentLength = parentBacteria.segmentLength;
        bot.damping = parentBacteria.damping;
        bot.moveSpeed = parentBacteria.moveSpeed;
        bot.collisionRadius = parentBacteria.collisionRadius;
        bot.height = parentBacteria.height;
        bot.healRate = parentBacteria.healRate;
        bot.segmentCost = parentBacteria.segmentCost;
        bot.maxSegments = parentBacteria.maxSegments;
        bot.minSegmentsAfterDivision = parentBacteria.minSegmentsAfterDivision;
        bot.youngSegmentCount = parentBacteria.youngSegmentCount;
        bot.startPointCount = parentBacteria.startPointCount;
        // Fixed starting biomass, not inherited from the parent.
        bot.currentBiomass = 50f;
        // The body is laid now rather than in Start, so the copied perks have segments.
        bot.InitializeDefault();
        
        // A parent that died while the spore grew has no perks left to copy.
        BacteriaParts parentParts = parentBacteria != null ? parentBacteria.GetComponent<BacteriaParts>() : null;
        if (parentParts != null)
        {
            BacteriaParts botParts = botGO.AddComponent<BacteriaParts>();
            // CopyFrom rebuilds the visuals on matching segment indices and reapplies the perks.
            botParts.CopyFrom(parentParts);
        }
        
        // Hatching costs the host 50 energy; a cell holding 50 or less is destroyed by
        // ConsumeEnergy.
        parentCell.ConsumeEnergy(50f);
        Destroy(gameObject);
    }
}
