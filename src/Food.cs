using UnityEngine;

public class Food : MonoBehaviour
{
    public float biomassValue = 10f;

    void OnTriggerEnter(Collider other)
    {
        // GetComponentInParent lets a hit on any child segment collider credit the PlayerBacteria.
        PlayerBacteria bacteria = other.GetComponentInParent<PlayerBacteria>();
        if (bacteria != null)
        {
            bacteria.currentBiomass += biomassValue;
            Destroy(gameObject);
        }
    }
}
