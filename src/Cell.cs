/*
 * Holds an energy pool, filled to the maximum in Start, that callers drain until the cell destroys
 * itself.
 */
using UnityEngine;

public class Cell : MonoBehaviour
{
    public float maxEnergy = 200f;
    public float currentEnergy;

    public bool IsAlive => currentEnergy > 0;

    void Start()
    {
        currentEnergy = maxEnergy;
    }

    public float ConsumeEnergy(float amount)
    {
        // Clamps to what is left: asking for 80 with 50 remaining returns 50.
        float consumed = Mathf.Min(amount, currentEnergy);
        currentEnergy -= consumed;
        if (currentEnergy <= 0)
            Die();
        return consumed;
    }

    private void Die()
    {
        Destroy(gameObject);
    }
}
