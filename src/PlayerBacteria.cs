using UnityEngine;

public class PlayerBacteria : BacteriaBase
{
    [Header("Camera")]
    public Camera playerCamera;  
    public float cameraDistance = 10f;  
    public float zoomSpeed = 2f;  
    public float smoothness = 1f;  
    public float minDistance = 3f;  // Минимальное расстояние камеры
    public float maxDistance = 20f; // Максимальное расстояние камеры
    [Header("Spore")]
    public GameObject sporePrefab;
    public float sporeGrowthTime = 5f;
    private float targetDistance;
    private float velocityDistance;
    private Cell currentCell;
    [HideInInspector] public float baseMoveSpeed;
    public float baseBiomass;
    private bool isReady;
    private GameObject perkEditPanel;
    public Vector3 currentMoveDirection {get; private set;}
    protected override void Awake()
    {
        // If GameManager is missing, this returns before base.Awake, so the base setup is skipped.
        gameManager = FindFirstObjectByType<GameManager>();
        if (gameManager == null)
        {
            Debug.LogError("GameManager не найден в сцене!");
            return;
        }
        base.Awake();
    }
    protected override void Start()
    {
        // Captured before base.Start runs, as the starting values for speed and biomass.
        baseMoveSpeed = moveSpeed;
        baseBiomass = currentBiomass;

        if(gameManager == null)
        {
            gameManager = FindFirstObjectByType<GameManager>();
        }
        
        base.Start();
        IsPlayer = true;
        
        if (gameManager != null && gameManager.isPlayed)
        {
            // The camera is placed here only if play has already begun. Otherwise ActivatePlayer
            // does it later.
            SetupCamera();
        }
        
        isReady = true;
    }

    private void SetupCamera()
  {
      if (playerCamera == null)
      {
          playerCamera = Camera.main;
      }

      targetDistance = cameraDistance;
      // With no head position there is nothing to look at, so the camera is left where it is.
      if (playerCamera != null && positions != null && positions.Count > 0)
      {
          playerCamera.transform.position = positions[0] + Vector3.up * cameraDistance;
          playerCamera.transform.LookAt(positions[0]);
      }
  }

  protected override void ApplyMovementImpulse(float dt)
    {
        // Returns early until Start finishes or while there is no previous head position to shift.
        if (!isReady || prevPositions == null || prevPositions.Count == 0) return;

        Vector3 moveDir = Vector3.zero;
        if (Input.GetMouseButton(1)) 
        {
            // A horizontal plane at the body's height. The cursor ray's hit point on it gives a
            // world target for the head.
            Plane plane = new Plane(Vector3.up, new Vector3(0, height, 0));
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float enter;

            if (plane.Raycast(ray, out enter))
            {
                Vector3 targetPos = ray.GetPoint(enter);
                // The direction runs from the head to the cursor point. A ray parallel to the
                // plane misses, and no impulse is applied.
                moveDir = (targetPos - positions[0]).normalized;
            }
        }
        else
        {
            // Opposite keys cancel out: D and A together leave x at 0.
            if (Input.GetKey(KeyCode.D)) moveDir.x += 1; 
            if (Input.GetKey(KeyCode.A)) moveDir.x -= 1;
            if (Input.GetKey(KeyCode.W)) moveDir.z += 1;
            if (Input.GetKey(KeyCode.S)) moveDir.z -= 1;
        }

        if (moveDir != Vector3.zero)
        {
            // W with D gives (1,0,1), which normalizes to about 0.707 per axis, so diagonals are
            // not faster.
            moveDir = moveDir.normalized;
            // Shifts the stored previous head position against moveDir. With moveSpeed 5 and dt
            // 0.02, the shift is 0.1 units.
            prevPositions[0] -= moveDir * moveSpeed * dt;
        }
    }

    void Update()
    {
        if (!gameManager.isMenu)
        {
            if (!isReady || gameManager == null || !gameManager.isPlayed) return;
            
            if (Input.GetKeyDown(KeyCode.E) && currentCell != null && currentCell.IsAlive)
            {
                PlaceSpore();
            }
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            // Find skips inactive objects, so the panel is kept once found, to show it again.
            if (perkEditPanel == null) perkEditPanel = GameObject.Find("PerkEditPanel");

            if (perkEditPanel != null){
                perkEditPanel.SetActive(!perkEditPanel.activeSelf);
            }
        }
        Sprint();
    }

    void OnTriggerEnter(Collider other)
    {
        BacteriaEvolution evolution = other.GetComponent<BacteriaEvolution>();
        
        if(evolution != null)
        {
            Debug.Log("sssssss");
        }
    }

    void LateUpdate()
    {
        if (!gameManager.isMenu)
        {
            if (!isReady || gameManager == null || !gameManager.isPlayed) return;
            if (positions == null || positions.Count == 0) return;

            // Growth and division are checked only during play.
            CheckGrowthAndDivision();

            if (playerCamera == null)
            {
                playerCamera = Camera.main;
                if (playerCamera == null) return;
            }

            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // Scrolling up brings the camera closer. A scroll of 0.1 with zoomSpeed 2 lowers the
            // target by 0.2, clamped to between minDistance and maxDistance.
            targetDistance = Mathf.Clamp(targetDistance - scroll * zoomSpeed, minDistance, maxDistance);
            // SmoothDamp eases toward the target over roughly smoothness seconds, and keeps its
            // velocity between frames in velocityDistance.
            cameraDistance = Mathf.SmoothDamp(cameraDistance, targetDistance, ref velocityDistance, smoothness);

            if (positions.Count > 0)
            {
                Vector3 targetPos = positions[0];
                playerCamera.transform.position = targetPos + Vector3.up * cameraDistance;
                playerCamera.transform.LookAt(targetPos);
            }
    }
    }

    void PlaceSpore()
  {
      if (sporePrefab == null || currentCell == null) return;

      GameObject sporeObj = Instantiate(sporePrefab, currentCell.transform.position, Quaternion.identity);
      Spore spore = sporeObj.GetComponent<Spore>();
      if (spore != null)
      {
          // The spore receives the cell, growth time, segment prefab and this player.
          spore.Initialize(currentCell, sporeGrowthTime, segmentPrefab, this);
      }
  }

    public void SetCurrentCell(Cell cell)
    {
        currentCell = cell;

        // The reference is stored even for a dead or null cell, but EnterCell runs only for a live
        // one.
        if(cell != null && cell.IsAlive)
        {
            EnterCell(cell);
        }
    }

    /// <summary>
    /// Exits the cell before clearing the reference, so ExitCell receives the cell being left.
    /// Leaving a cell other than the current one keeps the current one.
    /// </summary>
    public void ClearCurrentCell(Cell cell)
    {
        if (currentCell != cell) return;
        if (currentCell != null)
        {
            ExitCell(currentCell);
        }
        currentCell = null;
    }

    /// <summary>
    /// Uses the same placement as LateUpdate but skips the isPlayed check, so it can run right
    /// after activation.
    /// </summary>
    public void ForceCameraUpdate()
  {
      // Don't update camera if player is not ready
      if (!isReady) return;

      if (playerCamera == null)
      {
          playerCamera = Camera.main;
      }

      if (playerCamera != null && positions != null && positions.Count > 0)
      {
          Vector3 targetPos = positions[0];
          playerCamera.transform.position = targetPos + Vector3.up * cameraDistance;
          playerCamera.transform.LookAt(targetPos);
          Debug.Log($"ForceCameraUpdate: Camera positioned at {playerCamera.transform.position}");
      }
  }

    public void ActivatePlayer()
    {
        // Setting isReady first lets movement and the camera run as soon as positions exist.
        isReady = true;
        
        // Ensure player has positions
        if (positions == null || positions.Count == 0)
        {
            // Builds a default body when none exists, so SetupCamera has a head position to look
            // at.
            InitializeDefault();
        }
        
        SetupCamera();
    }

    public int GetSegmentIndex(GameObject segmentObj) => segments.IndexOf(segmentObj);
}
