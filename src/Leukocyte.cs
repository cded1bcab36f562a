/*
 * Drives a hunter that, while the menu is closed, re-picks its target on an interval: the nearest
 * segment of any registered bacterium within detection range that is not inside a cell. It then
 * moves straight toward that target. Touching a segment outside a cell starts a single damage
 * coroutine, which drains that segment's bacterium each physics step until its biomass runs out or
 * the segment leaves the trigger. It registers with BacteriaManager in Start, unregisters when
 * destroyed, and dies when its own health reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Leukocyte : MonoBehaviour
{
    [Header("Movement")]
    public float speed = 3f;
    public float detectionRadius = 30f;
    public float targetUpdateInterval = 1f;

    [Header("Combat")]
    public float damagePerSecond = 20f;
    public float health = 50f;

    public GameManager gameManager;
    
    private Segment targetSegment;
    private float lastTargetUpdate;
    private Coroutine attackCoroutine;
    private Segment attackedSegment;

    void Start()
    {
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }
        // Регистрируем себя в менеджере
        if (BacteriaManager.Instance != null)
            BacteriaManager.Instance.RegisterLeukocyte(this);
    }

    void Update()
    {
        // Retargeting and movement pause while the menu is open; an attack coroutine already
        // running is not affected by this check.
        if (!gameManager.isMenu)
        {
            // Обновляем цель раз в targetUpdateInterval
            if (Time.time - lastTargetUpdate > targetUpdateInterval)
            {
                UpdateTarget();
                lastTargetUpdate = Time.time;
            }

            // Движение к цели (если есть)
            if (targetSegment != null && targetSegment.bacteria != null)
            {
                // Straight-line movement at constant speed, only while the target segment still
                // has a bacterium.
                Vector3 direction = (targetSegment.transform.position - transform.position).normalized;
                transform.position += direction * speed * Time.deltaTime;
            }
        }
    }

    void UpdateTarget()
    {
        // Starting at detectionRadius means only segments closer than it can win; with none in
        // range the target becomes null and the leukocyte stops.
        float closestDist = detectionRadius;
        Segment bestTarget = null;

        foreach (var bacteria in BacteriaManager.Instance.AllBacteria)
        {
            if (bacteria == null) continue;
            for (int i = 0; i < bacteria.Segments.Count; i++)
            {
                var seg = bacteria.Segments[i];
                if (seg == null) continue;
                // Segments overlapping a Cell collider are never chosen as targets.
                if (IsInsideCell(seg.transform.position)) continue;
                float dist = Vector3.Distance(transform.position, seg.transform.position);
                if (dist < closestDist)
                {
                    closestDist = dist;
                    bestTarget = seg.GetComponent<Segment>();
                }
            }
        }
        targetSegment = bestTarget;
    }

    // Упрощённая проверка: использует OverlapSphere для поиска коллайдеров с компонентом Cell
    bool IsInsideCell(Vector3 point)
    {
        // Радиус 0.1, чтобы гарантированно поймать триггер клетки
        Collider[] colliders = Physics.OverlapSphere(point, 0.1f);
        foreach (var col in colliders)
        {
            if (col.GetComponent<Cell>() != null) // Проверяем наличие компонента Cell
                return true;
        }
        return false;
    }
    
    void OnTriggerEnter(Collider other)
    {
        Segment segment = other.GetComponent<Segment>();
        if (segment != null && segment.bacteria != null && !IsInsideCell(segment.transform.position))
        {
            // Only one attack runs at a time; touching another segment during an attack is
            // ignored.
            if (attackCoroutine == null)
            {
                attackedSegment = segment;
                attackCoroutine = StartCoroutine(AttackSegment(segment));
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only the segment being attacked leaving stops the attack.
        if (other.GetComponent<Segment>() == attackedSegment && attackCoroutine != null)
        {
            StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }
    }

    System.Collections.IEnumerator AttackSegment(Segment segment)
    {
        // Each step deals damagePerSecond times the fixed step, so 20 per second at a 0.02 s step
        // deals 0.4 per physics tick.
        while (segment != null && segment.bacteria != null && segment.bacteria.currentBiomass > 0)
        {
            segment.bacteria.TakeDamage(damagePerSecond * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }
        // Clearing the handle lets the next trigger contact start a new attack.
        attackCoroutine = null;
    }

    public void TakeDamage(float damage)
    {
        health -= damage;
        if (health <= 0)
            Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (BacteriaManager.Instance != null)
            BacteriaManager.Instance.UnregisterLeukocyte(this);
    }
}
