using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps at most one perk per segment index; every change ends by re-applying the whole set.
/// </summary>
public class BacteriaParts : MonoBehaviour
{
    // Словарь: индекс сегмента -> присоединённый перк
    private Dictionary<int, AttachedPerk> perksPerSegment = new Dictionary<int, AttachedPerk>();

    private BacteriaBase bacteria;

    private void Awake()
    {
        bacteria = GetComponent<BacteriaBase>();
        if (bacteria == null)
        {
            Debug.LogError("BacteriaParts требует компонент BacteriaBase");
        }
    }
    
    /// <summary>
    /// Добавляет перк на указанный сегмент (если перк уже есть на этом сегменте – заменяет).
    /// </summary>
    public void AddPerk(Perk perkType, int segmentIndex, Vector3 worldPosition, Vector3 worldNormal, float scale)
    {
        if (perkType == null)
        {
            Debug.LogError("Perk type is null!");
            return;
        }
        if (segmentIndex < 0 || segmentIndex >= bacteria.Segments.Count)
        {
            Debug.LogError($"Invalid segment index: {segmentIndex}");
            return;
        }

        // Если на этом сегменте уже есть перк, удаляем его
        if (perksPerSegment.TryGetValue(segmentIndex, out AttachedPerk existing))
        {
            // Removing first runs the old perk's Remove, so the replacement never stacks on the
            // perk it replaces.
            RemovePerk(existing);
        }

        // Позиция: немного отодвигаем от точки попадания вдоль нормали, чтобы перк был на поверхности
        Transform segmentTransform = bacteria.Segments[segmentIndex].transform;
        // Same 0.1 offset as the placement ghost, so the perk lands where the preview showed it.
        float offset = 0.1f; // отступ от поверхности вдоль нормали
        Vector3 spawnPos = worldPosition + worldNormal * offset;

        // Создаём визуальный объект
        GameObject perkObj = Instantiate(perkType.visualPrefab, spawnPos, Quaternion.identity);
        // SetParent keeps the world position; the scale set next is relative to the segment's
        // scale.
        perkObj.transform.SetParent(segmentTransform);
        perkObj.transform.localScale = Vector3.one * scale;

        AttachedPerk attached = perkObj.AddComponent<AttachedPerk>();
        attached.perkType = perkType;
        attached.scale = scale;
        attached.attachedSegmentIndex = segmentIndex;
        perksPerSegment[segmentIndex] = attached;

        ApplyAllPerks();
    }

    public void RemovePerk(AttachedPerk perk)
    {
        if (perk == null) return;
        // A perk no longer registered under its index is ignored, so a stale reference cannot
        // remove its replacement.
        if (perksPerSegment.ContainsKey(perk.attachedSegmentIndex) && perksPerSegment[perk.attachedSegmentIndex] == perk)
        {
            perksPerSegment.Remove(perk.attachedSegmentIndex);
            // Запускаем Remove стратегию перка
            if (perk.perkType != null)
            {
                perk.perkType.Remove(bacteria as PlayerBacteria, perk.scale);
            }
            Destroy(perk.gameObject);
            ApplyAllPerks();
        }
    }

    public void ApplyAllPerks()
    {
        // Resetting to base before each apply keeps repeated calls from compounding; only a
        // PlayerBacteria is affected.
        ResetBacteriaToBase();
        foreach (var perk in perksPerSegment.Values)
        {
            if (perk.perkType != null)
            {
                if (bacteria is PlayerBacteria p)
                    perk.perkType.Apply(p, perk.scale);
            }
        }
    }
    
    private void ResetBacteriaToBase()
    {
        // Возвращаем скорость к базовому значению
        if (bacteria is PlayerBacteria p)
        {
            p.moveSpeed = p.baseMoveSpeed;
            p.baseSpeed = p.baseMoveSpeed;
        }
    }
    
    // Метод для доступа к перкам (используется в PerkEditorUI)
    public IReadOnlyDictionary<int, AttachedPerk> GetPerks()
    {
        return perksPerSegment;
    }
    
    public void CopyFrom(BacteriaParts source)
    {
        // Удаляем все текущие перки
        foreach (var perk in perksPerSegment.Values)
        {
            if (perk != null)
                Destroy(perk.gameObject);
        }
        // Destroy is deferred to the frame end; clearing drops the old perks from the map at once.
        perksPerSegment.Clear();

        // Копируем перки из источника (без вызова Apply/Remove)
        foreach (var kvp in source.perksPerSegment)
        {
            int segmentIndex = kvp.Key;
            AttachedPerk sourcePerk = kvp.Value;
            // A perk on a segment index that this body does not have is not copied.
            if (sourcePerk == null || sourcePerk.perkType == null || sourcePerk.perkType.visualPrefab == null ||
                segmentIndex >= bacteria.Segments.Count)
                continue;

            Transform parent = bacteria.Segments[segmentIndex].transform;
            GameObject visual = Instantiate(sourcePerk.perkType.visualPrefab, parent);
            // Copying local values keeps each perk's pose relative to its segment identical to the
            // source.
            visual.transform.localPosition = sourcePerk.transform.localPosition;
            visual.transform.localRotation = sourcePerk.transform.localRotation;
            visual.transform.localScale = sourcePerk.transform.localScale;

            AttachedPerk newAttached = visual.AddComponent<AttachedPerk>();
            newAttached.perkType = sourcePerk.perkType;
            newAttached.scale = sourcePerk.scale;
            newAttached.attachedSegmentIndex = segmentIndex;
            perksPerSegment[segmentIndex] = newAttached;
        }

        // Применяем скопированные перки
        ApplyAllPerks();
    }
}
