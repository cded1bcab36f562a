using UnityEngine;

public class Food : MonoBehaviour
{
    public float biomassValue = 10f;

    void OnTriggerEnter(Collider other)
    {
        // Segments are not children of their bacterium, so the touching segment names the player.
        Segment segment = other.GetComponent<Segment>();
        PlayerBacteria bacteria = segment != null ? segment.bacteria as PlayerBacteria : null;
        if (bacteria != null)
        {
            bacteria.currentBiomass += biomassValue;
            Destroy(gameObject);
        }
    }
}
