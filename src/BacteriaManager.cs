/*
 * Keeps a scene-wide registry of bacteria and leukocytes behind a static Instance. Spawners fill
 * it through the Register methods, and other code reads it through the enumerable properties. When
 * the player dies, PlayerDied picks the non-player bacterium whose head is nearest the main
 * camera. It copies that bacterium's body and tuning values, replaces its component with a
 * PlayerBacteria on the same GameObject, and hands control to it. A bacterium can only be chosen
 * if it was registered before PlayerDied runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BacteriaManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Any later copy destroys its own GameObject, so only one
    /// registry is live at a time.
    /// </summary>
    public static BacteriaManager Instance { get; private set; }

    private List<BacteriaBase> allBacteria = new List<BacteriaBase>();
    private List<Leukocyte> allLeukocytes = new List<Leukocyte>();

    /// <summary>
    /// Exposes the live list as IEnumerable, so callers see later registrations, and registering or
    /// unregistering while a caller iterates throws.
    /// </summary>
    public IEnumerable<BacteriaBase> AllBacteria => allBacteria;

    public IEnumerable<Leukocyte> AllLeukocytes => allLeukocytes;


    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }


    public void RegisterBacteria(BacteriaBase bacteria)
    {
        // Contains stops a bacterium from being listed twice. It is a linear scan, so each
        // registration costs time proportional to the list size.
        if (!allBacteria.Contains(bacteria))
            allBacteria.Add(bacteria);
    }

    public void UnregisterBacteria(BacteriaBase bacteria)
    {
        // List.Remove does nothing when the item is not present, so unregistering twice is
        // harmless.
        allBacteria.Remove(bacteria);
    }

    public void RegisterLeukocyte(Leukocyte leukocyte)
    {
        if (!allLeukocytes.Contains(leukocyte))
            allLeukocytes.Add(leukocyte);
    }

    public void UnregisterLeukocyte(Leukocyte leukocyte)
    {
        allLeukocytes.Remove(leukocyte);
    }

    
    public void PlayerDied()
    {
        BacteriaBase closest = null;
        float closestDist = float.MaxValue;
        // Without a main camera, distances are measured from the world origin.
        Vector3 cameraPos = Camera.main != null ? Camera.main.transform.position : Vector3.zero;

        foreach (var bact in allBacteria)
        {
            // Destroyed Unity objects compare equal to null, so entries destroyed without
            // unregistering are skipped, as is the current player.
            if (bact == null || bact.IsPlayer) continue;
            var positions = bact.Positions;
            if (positions.Count == 0) continue;

            // Element 0 of Positions is treated as the head, and bodies with no positions were
            // skipped above.
            Vector3 head = positions[0];
            float dist = Vector3.Distance(cameraPos, head);
            if (dist < closestDist)
            {
                closestDist = dist;
                closest = bact;
            }
        }

        if (closest != null)
        {
            GameObject obj = closest.gameObject;

            // Copies are taken before the component is destroyed, so the new component gets lists
            // of its own instead of references to the old component's lists.
            List<GameObject> segments = new List<GameObject>(closest.Segments);
            List<Vector3> positions = new List<Vector3>(closest.Positions);
            List<Vector3> prevPositions = new List<Vector3>(closest.PrevPositions);

            float segmentLength = closest.segmentLength;
            float damping = closest.damping;
            float moveSpeed = closest.moveSpeed;
            float collisionRadius = closest.collisionRadius;
            GameObject segmentPrefab = closest.segmentPrefab;
            float height = closest.height;
            float healRate = closest.healRate;
            float segmentCost = closest.segmentCost;
            int maxSegments = closest.maxSegments;
            int minSegmentsAfterDivision = closest.minSegmentsAfterDivision;
            float currentBiomass = closest.currentBiomass;

            // Only the BacteriaBase component is destroyed. The GameObject and its segment objects
            // stay in the scene and are handed to the new component.
            Destroy(closest);

            var pb = obj.AddComponent<PlayerBacteria>();
            pb.segmentLength = segmentLength;
            pb.damping = damping;
            pb.moveSpeed = moveSpeed;
            pb.collisionRadius = collisionRadius;
            pb.segmentPrefab = segmentPrefab;
            pb.height = height;
            pb.healRate = healRate;
            pb.segmentCost = segmentCost;
            pb.maxSegments = maxSegments;
            pb.minSegmentsAfterDivision = minSegmentsAfterDivision;
            pb.currentBiomass = currentBiomass;
            pb.IsPlayer = true;

            // Passing the copied segments and positions lets the new player continue with the same
            // body instead of building a fresh one.
            pb.InitializeWithSegments(segments, positions, prevPositions);

            pb.ForceCameraUpdate();
        }
        else
        {
            // Reached when no non-player bacterium with a body exists; only a message is logged
            // and no player is recreated.
            Debug.Log("Game Over: нет бактерий для реинкарнации");
        }
    }

}
