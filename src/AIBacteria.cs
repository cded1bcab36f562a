/*
 * Drives a computer-controlled bacterium whose behaviour comes from its Species asset. Each
 * physics step the base class calls ApplyMovementImpulse. That method refreshes the target at most
 * once per second, then steers the head toward the target, away from it, or along a wandering
 * direction. After the base physics has run, FixedUpdate counts down the attack cooldown and hits
 * the target once it is within half the detection range. A null species leaves the bacterium
 * wandering with a one-second cooldown.
 */
using UnityEngine;

public class AIBacteria : BacteriaBase
{
    [Header("Species")] public Species species;

    [Header("Combat")] public float attackCooldown;
    private float attackTimer;
    private BacteriaBase currentTarget;

    /// <summary>
    /// Kept between steps so a wandering bacterium holds its heading until the random check below
    /// picks a new one.
    /// </summary>
    private Vector3 wanderDirection = Vector3.forward;

    /// <summary>
    /// Time of the last target scan, used to throttle UpdateTarget to one scan per second.
    /// </summary>
    private float lastTargetUpdate;

    protected override void Awake()
    {
        base.Awake();
        // Species values replace the inspector's moveSpeed and starting biomass, so a species-less
        // instance keeps its inspector values.
        if (species != null)
        {
            moveSpeed = species.baseMoveSpeed;
            currentBiomass = species.baseHealth;
        }

        attackCooldown = species != null ? species.attackCooldown : 1f;
    }

    protected override void ApplyMovementImpulse(float dt)
    {
        UpdateTarget();
        Vector3 impulse = Vector3.zero;
        // Aggressive species steer the head straight at the target's head.
        if (currentTarget != null && species.type == OrganismType.Aggressive)
        {
            Vector3 dir = (currentTarget.Positions[0] - positions[0]).normalized;
            impulse += dir * moveSpeed;
        }
        else if (currentTarget != null && species.type == OrganismType.Oportunistic)
        {
            // Opportunistic species flip the vector to run from the target instead of chasing it.
            Vector3 dir = (positions[0] - currentTarget.Positions[0]).normalized;
            impulse += dir * moveSpeed;
        }
        else
        {
            // A 2% chance per physics step; at a 0.02 s fixed step that is about one new direction
            // per second.
            if (Random.Range(0f, 1f) < 0.02f) wanderDirection = Random.insideUnitSphere.normalized;
            impulse += wanderDirection * moveSpeed;
        }

        if (impulse != Vector3.zero)
        {
            // Normalizing keeps the step length at moveSpeed * dt whatever the branch produced,
            // for example 5 * 0.02 = 0.1 units.
            impulse = impulse.normalized * moveSpeed * dt;
            // Moving the head's previous position backward makes the base Verlet step read it as
            // velocity, so the head is pushed by impulse times damping next step.
            prevPositions[0] = prevPositions[0] - impulse;
        }
    }

    private void UpdateTarget()
    {
        // Without a species there is nothing to hunt or flee, so it only wanders.
        if (species == null) return;
        if (Time.time - lastTargetUpdate > 1f)
        {
            // Starting at detectionRange means only candidates strictly closer than that range can
            // be chosen.
            float nearestDist = species.detectionRange;
            BacteriaBase potentialTarget = null;
            foreach (BacteriaBase bacteria in BacteriaManager.Instance.AllBacteria)
            {
                if (bacteria == this) continue;
                AIBacteria aiBacteria = bacteria as AIBacteria;
                // Only other AI bacteria and the player are candidates; any other BacteriaBase
                // subclass is skipped.
                if (aiBacteria == null && !(bacteria is PlayerBacteria)) continue;
                bool shouldTarget = false;
                if (species.type == OrganismType.Aggressive)
                {
                    // Aggressive bacteria hunt the player and any AI of a different Species asset,
                    // compared by reference.
                    if (bacteria is PlayerBacteria)
                        shouldTarget = true;
                    else if (aiBacteria != null && aiBacteria.species != species)
                        shouldTarget = true;
                }
                else if (species.type == OrganismType.Oportunistic)
                {
                    // Opportunistic bacteria react to the player and to aggressive AIs, which they
                    // then flee.
                    if (bacteria is PlayerBacteria)
                        shouldTarget = true;
                    else if (aiBacteria != null && aiBacteria.species != null &&
                             aiBacteria.species.type == OrganismType.Aggressive)
                        shouldTarget = true;
                }

                if (shouldTarget)
                {
                    float dist = Vector3.Distance(positions[0], bacteria.Positions[0]);
                    if (dist < nearestDist)
                    {
                        nearestDist = dist;
                        potentialTarget = bacteria;
                    }
                }
            }

            // Null when nothing qualified in range, which sends ApplyMovementImpulse to the
            // wandering branch.
            currentTarget = potentialTarget;
            lastTargetUpdate = Time.time;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (gameManager.isPlayed)
        {
            if (attackTimer > 0) attackTimer -= Time.fixedDeltaTime;
            if (currentTarget != null && attackTimer <= 0)
            {
                float distance = Vector3.Distance(positions[0], currentTarget.Positions[0]);
                // Attacks need the target within half the detection range, so a bacterium can
                // chase or flee a target before it can hit it.
                if (distance < species.detectionRange * 0.5f)
                {
                    Attack(currentTarget);
                    attackTimer = attackCooldown;
                }
            }
        }
    }

    private void Attack(BacteriaBase target)
    {
        target.TakeDamage(species.baseDamage);
        // The reward is paid only when this hit brings the target's biomass to zero or below.
        if (target.currentBiomass <= 0) currentBiomass += species.biomassReward;
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
    }
}
