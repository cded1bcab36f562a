using UnityEngine;

/// <summary>
/// Follows a target from straight above, easing toward it each frame; the distance field is not
/// used.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public GameManager gameManager;
    public Transform target;       // Биоморф
    public float distance = 10f;   // Расстояние до бактерии
    public float height = 5f;      // Высота над бактерией
    public float smoothSpeed = 5f; // Скорость следования

    private Vector3 desiredPosition;

    public void Start()
    {
        // Overrides any GameManager assigned in the inspector.
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }
    }

    void LateUpdate()
    {
        // Throws if no GameManager was found in Start.
        if (!gameManager.isMenu)
        {
            if (target == null) return;

            // Определяем позицию камеры над бактерией
            desiredPosition = target.position + Vector3.up * height;

            // Плавно перемещаем камеру
            transform.position = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);

            // Камера всегда смотрит на бактерию
           transform.LookAt(target);   
        }
        
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }
}
