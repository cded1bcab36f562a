/*
 * Simulates a bacterium as a chain of points moved by Verlet integration, with one spawned segment
 * object per point. The positions, prevPositions and segments lists stay index-aligned.
 * InitializeDefault or InitializeWithSegments fills them and registers with BacteriaManager, and
 * FixedUpdate does nothing until they are filled. Each physics step, a subclass's
 * ApplyMovementImpulse shifts the head's previous position, all points are integrated, and ten
 * passes of constraints enforce spacing, bend and self-overlap. The points are then pinned to a
 * fixed height and copied to segment transforms. Biomass is both health and currency: cells add to
 * it, growth and division spend it, and damage that drives it to zero triggers Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BacteriaBase : MonoBehaviour
{
    public GameManager gameManager;

    [Header("Bacteria Settings")] public GameObject spawnPoint;

    public int startPointCount = 4;
    public float segmentLength = 1.0f;
    /// <summary>
    /// Fraction of each point's carried velocity kept per step; 0.98 keeps 98%.
    /// </summary>
    public float damping = 0.98f;
    public float moveSpeed = 5f;
    public float baseSpeed = 5f;
    private bool isSprinting;
    /// <summary>
    /// Sprint budget in seconds, capped at 10 by Sprint.
    /// </summary>
    private float sprintTimer = 10f;
    /// <summary>
    /// Minimum distance enforced between points that are not direct neighbours.
    /// </summary>
    public float collisionRadius = 0.8f;
    /// <summary>
    /// All points are pinned to this y value after every physics step, so motion stays in the XZ
    /// plane.
    /// </summary>
    public float height = 5f;
    public GameObject segmentPrefab;
    /// <summary>
    /// Scales both the spawn spacing and the segment prefab's scale.
    /// </summary>
    public float sizeModifire = 1f;

    [Header("Properties")] public float hitpoint;
    public float liveTime;
    public float velocity;
    public float currentBiomass;

    [Header("Healing in Cell")] public float healRate = 20f;

    [Header("Growth & Division")] public float segmentCost = 50f;
    public int maxSegments = 4;
    public int minSegmentsAfterDivision = 3;
    public int youngSegmentCount = 2;
    /// <summary>
    /// Subclasses steer by offsetting prevPositions[0]; it runs before integration each step.
    /// </summary>
    protected abstract void ApplyMovementImpulse(float dt);

    public bool IsPlayer { get; set; } = false;
    public IReadOnlyList<GameObject> Segments => segments;
    public IReadOnlyList<Vector3> Positions => positions;
    public IReadOnlyList<Vector3> PrevPositions => prevPositions;
    protected List<Vector3> positions;
    protected List<Vector3> prevPositions;
    protected List<GameObject> segments;
    /// <summary>
    /// Set by either initializer so that Start does not build a second default chain.
    /// </summary>
    protected bool initialized;
    /// <summary>
    /// Handle of the running heal coroutine; non-null means healing is active and blocks a second
    /// one.
    /// </summary>
    private Coroutine healCoroutine;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (!initialized)
        {
            InitializeDefault();
        }
    }


    /// <summary>
    /// Lays points along +x from spawnPoint, or from this transform if spawnPoint is null, at y =
    /// height. For example, 4 points with length 1 and modifier 1 get x offsets 0, 1, 2 and 3.
    /// </summary>
    public virtual void InitializeDefault()
    {
        positions = new List<Vector3>();
        prevPositions = new List<Vector3>();
        segments = new List<GameObject>();
        Vector3 position = Vector3.zero;
        for (int i = 0; i < startPointCount; i++)
        {
            if (spawnPoint == null)
                position = new Vector3(transform.position.x + i * (segmentLength * sizeModifire), height,
                    transform.position.z);
            else
                position = new Vector3(spawnPoint.transform.position.x + i * (segmentLength * sizeModifire), height,
                    spawnPoint.transform.position.z);
            // The scale is set on the prefab itself, so each instantiated copy inherits it.
            segmentPrefab.transform.localScale = new Vector3(sizeModifire, sizeModifire, sizeModifire);
            positions.Add(position);
            // Equal current and previous positions give every point zero starting velocity.
            prevPositions.Add(position);

            GameObject segment = Instantiate(segmentPrefab, position, Quaternion.identity);
            segment.transform.rotation = Quaternion.Euler(90, 0, 0);
            segment.SetActive(true);
            segments.Add(segment);

            Segment segmentComponent = segment.GetComponent<Segment>();
            if (segmentComponent != null)
            {
                segmentComponent.bacteria = this;
                segmentComponent.index = i;
            }
        }

        initialized = true;

        if (BacteriaManager.Instance != null) BacteriaManager.Instance.RegisterBacteria(this);
    }

    /// <summary>
    /// Adopts the given segment list itself but copies both position lists, then reindexes segments
    /// from 0 so Segment.index matches the new lists.
    /// </summary>
    public virtual void InitializeWithSegments(List<GameObject> existingSegments, List<Vector3> existingPositions,
        List<Vector3> existingPrevPositions)
    {
        segments = existingSegments;
        positions = new List<Vector3>(existingPositions);
        prevPositions = new List<Vector3>(existingPrevPositions);

        for (int i = 0; i < segments.Count; i++)
        {
            Segment seg = segments[i].GetComponent<Segment>();
            if (seg != null)
            {
                seg.bacteria = this;
                seg.index = i;
            }
        }

        initialized = true;
        if (BacteriaManager.Instance != null) BacteriaManager.Instance.RegisterBacteria(this);
    }

    protected virtual void FixedUpdate()
    {
        if (gameManager != null && gameManager.isPlayed)
        {
            // Guards against running before initialization or after Die has cleared the lists.
            if (positions == null || prevPositions == null || segments == null ||
                positions.Count == 0 || segments.Count == 0)
                return;

            float dt = Time.fixedDeltaTime;
            // Runs before integration so the head offset becomes velocity in this same step.
            ApplyMovementImpulse(dt);


            for (int i = 0; i < positions.Count; i++)
            {
                Vector3 temp = positions[i];
                // Verlet step: new = pos + (pos - prev) * damping. With prev 0, pos 1 and damping
                // 0.98, the point moves to 1.98.
                positions[i] = positions[i] + (positions[i] - prevPositions[i]) * damping;
                prevPositions[i] = temp;
            }


            // Repeating all three constraint passes ten times lets corrections spread along the
            // chain.
            int iterations = 10;
            for (int iter = 0; iter < iterations; iter++)
            {
                for (int i = 0; i < positions.Count - 1; i++)
                {
                    Vector3 delta = positions[i + 1] - positions[i];
                    float dist = delta.magnitude;
                    if (dist == 0) continue;
                    Vector3 direction = delta / dist;
                    float error = dist - segmentLength;


                    // The head is never moved by the distance constraint, so steering is not
                    // undone. The following point absorbs the whole error: at length 1 and
                    // distance 1.4 it moves 0.4 toward the head.
                    if (i == 0)
                    {
                        positions[i + 1] -= direction * error;
                    }
                    else
                    {
                        positions[i] += direction * error * 0.5f;
                        positions[i + 1] -= direction * error * 0.5f;
                    }
                }

                // Bend limit: points two apart are pushed to half a segment length apart around
                // their midpoint, which stops the chain folding back on itself.
                for (int i = 0; i < positions.Count - 2; i++)
                {
                    float dist = Vector3.Distance(positions[i + 2], positions[i]);

                    if (dist < segmentLength * 0.5f)
                    {
                        Vector3 dir = (positions[i + 2] - positions[i]).normalized;
                        Vector3 mid = (positions[i] + positions[i + 2]) * 0.5f;
                        positions[i] = mid - dir * (segmentLength * 0.5f);
                        positions[i + 2] = mid + dir * (segmentLength * 0.5f);
                    }
                }


                for (int i = 0; i < positions.Count; i++)
                {
                    // Starting at i + 2 skips direct neighbours, whose spacing the distance
                    // constraint already handles. Each point of an overlapping pair moves half the
                    // overlap, and coincident points (dist 0) are skipped.
                    for (int j = i + 2; j < positions.Count; j++)
                    {
                        float dist = Vector3.Distance(positions[i], positions[j]);
                        if (dist < collisionRadius && dist > 0)
                        {
                            Vector3 delta = positions[j] - positions[i];
                            Vector3 dir = delta.normalized;
                            float overlap = collisionRadius - dist;
                            positions[i] -= dir * overlap * 0.5f;
                            positions[j] += dir * overlap * 0.5f;
                        }
                    }
                }
            }


            for (int i = 0; i < positions.Count; i++)
                positions[i] = new Vector3(positions[i].x, height, positions[i].z);

            // Segment objects follow the point at the same index; destroyed entries are skipped.
            for (int i = 0; i < segments.Count; i++)
                if (segments[i] != null)
                    segments[i].transform.position = positions[i];
        }
    }


    /// <summary>
    /// Only one heal coroutine runs at a time, so entering a second cell while already healing does
    /// nothing.
    /// </summary>
    public void EnterCell(Cell cell)
    {
        if (healCoroutine == null && cell != null && cell.IsAlive)
            healCoroutine = StartCoroutine(HealInCell(cell));
    }

    /// <summary>
    /// Stops healing whichever cell is passed in.
    /// </summary>
    public void ExitCell(Cell cell)
    {
        if (healCoroutine != null)
        {
            StopCoroutine(healCoroutine);
            healCoroutine = null;
        }
    }

    /// <summary>
    /// Each physics step requests healRate * fixedDeltaTime, for example 20 * 0.02 = 0.4, and adds
    /// whatever the cell actually gives back. The loop ends once the cell dies or is destroyed, and
    /// then clears the handle so EnterCell can start healing again.
    /// </summary>
    private IEnumerator HealInCell(Cell cell)
    {
        while (cell != null && cell.IsAlive)
        {
            float consumed = cell.ConsumeEnergy(healRate * Time.fixedDeltaTime);
            currentBiomass += consumed;
            yield return new WaitForFixedUpdate();
        }

        healCoroutine = null;
    }


    /// <summary>
    /// Spends segmentCost per new segment until maxSegments is reached, then divides if at least
    /// twice segmentCost remains. For example, biomass 130, cost 50 and 3 of 4 segments yields one
    /// segment and 80 left, which is too little to divide.
    /// </summary>
    protected void CheckGrowthAndDivision()
    {
        if (segments == null || positions == null) return;
        while (currentBiomass >= segmentCost && segments.Count < maxSegments)
        {
            currentBiomass -= segmentCost;
            AddSegment();
        }

        if (segments.Count >= maxSegments && currentBiomass >= segmentCost * 2f &&
            segments.Count >= youngSegmentCount)
            Divide();
    }

    protected virtual void Divide()
    {
        if (segments == null || positions == null || prevPositions == null) return;
        // Tail size is the larger of the minimum and half the chain, then shrunk so the head part
        // keeps the minimum. Eight segments with minimum 3 split 4 and 4. Four segments give 3
        // then 1, so the split is corrected to a 1-segment tail and 3 kept.
        int desiredNewCount = Mathf.Max(minSegmentsAfterDivision, segments.Count / 2);
        int desiredKeepCount = segments.Count - desiredNewCount;
        if (desiredKeepCount < minSegmentsAfterDivision)
        {
            desiredNewCount = segments.Count - minSegmentsAfterDivision;
            desiredKeepCount = minSegmentsAfterDivision;
        }

        if (desiredNewCount <= 0 || desiredKeepCount <= 0) return;

        int splitIndex = desiredKeepCount;
        // The tail ranges are copied out before removal, so the new bacterium takes over the
        // existing segment objects.
        List<GameObject> newSegments = segments.GetRange(splitIndex, desiredNewCount);
        List<Vector3> newPositions = positions.GetRange(splitIndex, desiredNewCount);
        List<Vector3> newPrev = prevPositions.GetRange(splitIndex, desiredNewCount);

        segments.RemoveRange(splitIndex, desiredNewCount);
        positions.RemoveRange(splitIndex, desiredNewCount);
        prevPositions.RemoveRange(splitIndex, desiredNewCount);


        GameObject newObj = new GameObject("AIBacteria");
        newObj.transform.position = newPositions[0];
        AIBacteria newBacteria = newObj.AddComponent<AIBacteria>();
        // Logged before the copying below, so it shows the new component's defaults.
        Debug.Log(
            $"Divide created AI: startPointCount={newBacteria.startPointCount}, maxSegments={newBacteria.maxSegments}, moveSpeed={newBacteria.moveSpeed}, gameManager={newBacteria.gameManager != null}");
        newBacteria.gameManager = gameManager;
        newBacteria.segmentPrefab = segmentPrefab;
        newBacteria.segmentLength = segmentLength;
        newBacteria.damping = damping;
        newBacteria.moveSpeed = moveSpeed;
        newBacteria.baseSpeed = baseSpeed;
        newBacteria.sizeModifire = sizeModifire;
        newBacteria.collisionRadius = collisionRadius;
        newBacteria.height = height;
        newBacteria.healRate = healRate;
        newBacteria.segmentCost = segmentCost;
        newBacteria.maxSegments = maxSegments;
        newBacteria.minSegmentsAfterDivision = minSegmentsAfterDivision;
        newBacteria.youngSegmentCount = youngSegmentCount;
        newBacteria.startPointCount = startPointCount;
        newBacteria.currentBiomass = currentBiomass * 0.5f;
        // Marks the new bacterium initialized, so its own Start will not spawn a default chain.
        newBacteria.InitializeWithSegments(newSegments, newPositions, newPrev);

        BacteriaParts parts = GetComponent<BacteriaParts>();
        if (parts != null) newObj.AddComponent<BacteriaParts>().CopyFrom(parts);

        // Parent and offspring each end with half of the biomass the parent had before dividing.
        currentBiomass *= 0.5f;
    }

    public void AddSegment()
    {
        if (positions == null || positions.Count == 0 || segments == null)
        {
            Debug.LogError("Cannot add segment: bacteria not properly initialized");
            return;
        }

        Vector3 lastPos = positions[positions.Count - 1];
        Vector3 direction;
        if (positions.Count >= 2)
        {
            direction = lastPos - positions[positions.Count - 2];
            // Two coincident tail points give no usable direction, so +x is used.
            if (direction.magnitude < 0.001f) direction = Vector3.right;
            else direction.Normalize();
        }
        else
        {
            direction = Vector3.right;
        }

        // The new tail is placed one segment length beyond the last point, continuing the line
        // from the second-to-last point. With fewer than two points, it uses +x.
        Vector3 newPos = lastPos + direction * segmentLength;
        // The new point starts on the height plane with zero velocity.
        newPos.y = height;
        positions.Add(newPos);
        prevPositions.Add(newPos);

        segmentPrefab.transform.localScale = new Vector3(sizeModifire, sizeModifire, sizeModifire);
        GameObject newSeg = Instantiate(segmentPrefab, newPos, Quaternion.identity);
        newSeg.transform.rotation = Quaternion.Euler(90, 0, 0);
        newSeg.SetActive(true);
        segments.Add(newSeg);

        Segment segComp = newSeg.GetComponent<Segment>();
        if (segComp != null)
        {
            segComp.bacteria = this;
            // The index equals the new point's position in the lists, keeping segments and points
            // aligned.
            segComp.index = positions.Count - 1;
        }
    }

    public virtual void TakeDamage(float damage)
    {
        currentBiomass -= damage;
        // Zero or below counts as death.
        if (currentBiomass <= 0) Die();
    }

    /// <summary>
    /// Destroys each segment object individually, clears the lists so FixedUpdate's guard stops the
    /// simulation, reports a player death to the manager, then destroys this object.
    /// </summary>
    protected virtual void Die()
    {
        if (segments != null)
        {
            foreach (GameObject seg in segments)
                if (seg != null)
                    Destroy(seg);
            segments.Clear();
        }

        if (positions != null) positions.Clear();
        if (prevPositions != null) prevPositions.Clear();
        if (IsPlayer && BacteriaManager.Instance != null) BacteriaManager.Instance.PlayerDied();

        Destroy(gameObject);
    }

    /// <summary>
    /// Holding Left Shift drains the 10-second budget while speed eases toward 1.6 times baseSpeed.
    /// Once the budget is empty, speed eases back toward baseSpeed. Released, the budget refills at
    /// double rate, 5 s from empty, and speed returns toward base once it is full.
    /// </summary>
    protected virtual void Sprint()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            sprintTimer -= Time.deltaTime;
            if (sprintTimer > 0)
            {
                float targetSpeed = baseSpeed * 1.6f;
                moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, Time.deltaTime * 3f);
            }
            else
            {
                moveSpeed = Mathf.Lerp(moveSpeed, baseSpeed, Time.deltaTime * 3f);
            }
        }
        else
        {
            if (sprintTimer < 10f) sprintTimer += Time.deltaTime * 2f;
            if (sprintTimer >= 10f)
            {
                sprintTimer = 10f;
                moveSpeed = Mathf.Lerp(moveSpeed, baseSpeed, Time.deltaTime * 3f);
            }
        }

        sprintTimer = Mathf.Clamp(sprintTimer, 0f, 10f);
    }

    /// <summary>
    /// Unregisters from BacteriaManager whether this object was removed through Die or any other
    /// way.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (BacteriaManager.Instance != null) BacteriaManager.Instance.UnregisterBacteria(this);
    }

    public int GetSegmentIndex(GameObject segmentObj)
    {
        // Returns -1 when the object is not one of this bacterium's segments.
        return segments.IndexOf(segmentObj);
    }
}
