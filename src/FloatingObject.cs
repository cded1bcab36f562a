/*
 * Bobs an object on independent sine waves along each enabled axis around the position it had at
 * Start, and can spin it about its own up axis. Each axis gets a random phase, and any amplitude,
 * speed or rotation speed left at zero is replaced with a random value at Start.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
    [Header("Movement Settings")]
    public bool moveX = true;
    public bool moveY = true;
    public bool moveZ = true;

    [Header("Amplitudes")]
    public float amplitudeX = 0.5f;
    public float amplitudeY = 0.5f;
    public float amplitudeZ = 0.5f;

    [Header("Speeds")]
    public float speedX = 1f;
    public float speedY = 1f;
    public float speedZ = 1f;

    [Header("Rotation")]
    public bool rotate = true;
    public float rotationSpeed = 20f;

    private Vector3 startPosition;
    private float offsetX, offsetY, offsetZ;

    void Start()
    {
        // Position is set outright each frame from this fixed centre, so other movement applied to
        // the object does not build up.
        startPosition = transform.position;
        offsetX = Random.Range(0f, Mathf.PI * 2);
        offsetY = Random.Range(0f, Mathf.PI * 2);
        offsetZ = Random.Range(0f, Mathf.PI * 2);

        // Zero is treated as unset, so an axis cannot be stilled with a zero amplitude; clear its
        // move flag instead.
        if (amplitudeX == 0) amplitudeX = Random.Range(0.2f, 1f);
        if (amplitudeY == 0) amplitudeY = Random.Range(0.2f, 1f);
        if (amplitudeZ == 0) amplitudeZ = Random.Range(0.2f, 1f);
        if (speedX == 0) speedX = Random.Range(0.5f, 1.5f);
        if (speedY == 0) speedY = Random.Range(0.5f, 1.5f);
        if (speedZ == 0) speedZ = Random.Range(0.5f, 1.5f);
        if (rotationSpeed == 0) rotationSpeed = Random.Range(10f, 30f);
    }

    void Update()
    {
        Vector3 newPos = startPosition;

        if (moveX)
            newPos.x += Mathf.Sin(Time.time * speedX + offsetX) * amplitudeX;
        if (moveY)
            newPos.y += Mathf.Sin(Time.time * speedY + offsetY) * amplitudeY;
        if (moveZ)
            newPos.z += Mathf.Sin(Time.time * speedZ + offsetZ) * amplitudeZ;

        transform.position = newPos;

        if (rotate)
            transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
    }
}
