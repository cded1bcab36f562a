/*
 * Moves an object at constant speed in a random horizontal direction that changes on a timer. It
 * can also bob up and down on a sine wave around the height it started or respawned at. When it
 * leaves the bounds given through SetBounds, it jumps to a random point inside them, preferring
 * one the main camera cannot see, and picks a new direction. Bounds default to zero size, so until
 * SetBounds is called the object is sent back to the origin every frame.
 */
using UnityEngine;

public class DriftingObject : MonoBehaviour
{
    [Header("Movement")]
    public float speedXZ = 2f;
    public float changeDirectionInterval = 5f;

    [Header("Vertical Drift")]
    public float yAmplitude = 0.5f;   // 0 = без вертикального колебания
    public float ySpeed = 0.5f;

    private Vector3 directionXZ;
    private Vector3 startPosition;
    private float verticalTimer;
    private float verticalOffset;
    private float timer;
    private Bounds spawnBounds;
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        ChooseNewDirection();
        timer = changeDirectionInterval;
        startPosition = transform.position;
        verticalOffset = Random.Range(0f, Mathf.PI * 2);
        verticalTimer = 0f;
    }

    void Update()
    {
        // Горизонтальное движение (только XZ)
        transform.Translate(directionXZ * speedXZ * Time.deltaTime, Space.World);

        // Вертикальное движение (если разрешено)
        if (yAmplitude > 0f)
        {
            // A random phase keeps objects out of step; the offset swings between -yAmplitude and
            // +yAmplitude, so 0.5 gives a one-unit range.
            float yOffset = Mathf.Sin(Time.time * ySpeed + verticalOffset) * yAmplitude;
            // Only Y is overwritten, so the horizontal translation above is kept.
            transform.position = new Vector3(transform.position.x, startPosition.y + yOffset, transform.position.z);
        }

        // Смена направления
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            ChooseNewDirection();
            timer = changeDirectionInterval;
        }

        // Проверка выхода за зону спавна
        if (!spawnBounds.Contains(transform.position))
        {
            Respawn();
        }
    }

    void ChooseNewDirection()
    {
        // Случайное направление в XZ
        float angle = Random.Range(0f, 360f);
        // Cos and sin of one angle already form a unit vector in XZ; normalizing only absorbs
        // rounding.
        directionXZ = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), 0f, Mathf.Sin(angle * Mathf.Deg2Rad)).normalized;
    }

    void Respawn()
    {
        Vector3 newPos;
        int attempts = 0;
        do
        {
            newPos = new Vector3(
                Random.Range(spawnBounds.min.x, spawnBounds.max.x),
                Random.Range(spawnBounds.min.y, spawnBounds.max.y),
                Random.Range(spawnBounds.min.z, spawnBounds.max.z)
            );
            attempts++;
        }
        while (IsInCameraView(newPos) && attempts < 20);
        transform.position = newPos;
        // Resetting the base height makes the bob continue around the new point instead of pulling
        // it back to the old Y.
        startPosition = newPos;
        ChooseNewDirection();
    }

    bool IsInCameraView(Vector3 worldPos)
    {
        if (mainCamera == null) return false;
        // A point counts as visible when its viewport X and Y are both within 0 to 1 and it lies
        // in front of the camera (positive z).
        Vector3 viewportPos = mainCamera.WorldToViewportPoint(worldPos);
        // Проверяем, находится ли точка в пределах видимой области камеры
        return viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1 && viewportPos.z > 0;
    }

    public void SetBounds(Bounds bounds)
    {
        spawnBounds = bounds;
    }

    public void SetVerticalDrift(float amplitude, float speed)
    {
        yAmplitude = amplitude;
        ySpeed = speed;
        // A fresh phase is rolled together with the new settings.
        verticalOffset = Random.Range(0f, Mathf.PI * 2);
    }
}
