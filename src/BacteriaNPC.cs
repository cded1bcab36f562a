/*
 * A bacterium spawned beside a parentPosition object that receives no steering. Its own Start
 * always builds the default chain, laying points along +x from parentPosition at that object's y
 * rather than at height, then registers with BacteriaManager. Because ApplyMovementImpulse is
 * empty, it moves only from leftover velocity and the base constraints, and base FixedUpdate moves
 * its points to height once the game is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class BacteriaNPC : BacteriaBase
{
    public GameObject parentPosition;

    private void Start()
    {
        InitializeDefault();
    }

    private void Update()
    {
    }

    public override void InitializeDefault()
    {
        positions = new List<Vector3>();
        prevPositions = new List<Vector3>();
        segments = new List<GameObject>();

        for (int i = 0; i < startPointCount; i++)
        {
            Vector3 spawnPos = parentPosition.transform.position;
            Vector3 position = new Vector3(spawnPos.x + i * (segmentLength * sizeModifire), spawnPos.y, spawnPos.z);
            segmentPrefab.transform.localScale = new Vector3(sizeModifire, sizeModifire, sizeModifire);
            positions.Add(position);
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

    protected override void ApplyMovementImpulse(float dt)
    {
    }
}
