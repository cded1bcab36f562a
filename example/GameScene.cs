/*
 * Builds the whole game scene in code and keeps references to its key parts. Build clears the
 * engine, sets the screen and runs Create inside Engine.LoadScene, so every object exists and
 * every public field is wired before any Awake runs. One frame then follows to run the Starts.
 * Create works top down: hidden prefabs, perk and species assets, cameras and anchor points, the
 * GameWorld, the PlayerUi canvas, the Menu, the Cards and last the GameManager, which is then
 * handed to components made before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the Unity scene holds it: its objects, prefabs and inspector
/// values. The game world comes before the GameManager, so its Starts run before the GameManager's
/// Start hides it for the menu.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer number given to the segment prefab, and so to its clones, which copy the layer.
    /// PerkPlacer takes it as the bit mask 1 &lt;&lt; 8 = 256, so both uses follow this one
    /// constant.
    /// </summary>
    public const int SegmentLayer = 8;

    public GameManager gameManager;
    public PlayerBacteria player;
    public Camera mainCamera;
    public GameObject cellPrefab;
    public FlagellaPerk flagellaPerk;
    public ToughSegmentPerk toughSegmentPerk;
    public Species aggressive, oportunistic;

    /// <summary>
    /// Loads the scene and runs its first frame, which Unity shows before any input can reach it.
    /// </summary>
    public static GameScene Build(int screenWidth = 1920, int screenHeight = 1080)
    {
        // Reset comes first so that a second Build starts from an empty engine, with time, input
        // and the Random seed restored. Without it, objects from an earlier scene would stay in
        // AllObjects and Find would return them before the new ones.
        Engine.Reset();
        // SetScreen must follow Reset, because Reset sets the screen back to 1920 by 1080 and
        // would overwrite the size asked for.
        Engine.SetScreen(screenWidth, screenHeight);
        GameScene scene = new GameScene();
        // LoadScene runs Create with loading set, so AddComponent wakes nothing early. Afterwards
        // it wakes the behaviours on active objects in the order they were added, which leaves
        // prefab and tutorial components asleep.
        Engine.LoadScene(scene.Create);
        // One frame of 1/60 s runs the Starts and Update. The fixed step is 0.02 s, so 0.0167 s is
        // too short for a FixedUpdate; the first one comes in the second frame, at about 0.033 s.
        Engine.Frame();
        return scene;
    }

    /// <summary>
    /// Any object by name, active or not.
    /// </summary>
    public static GameObject Find(string name) => Engine.AllObjects.FirstOrDefault(go => go.name == name);

    /// <summary>
    /// The coordinates are applied after parenting through Transform.position, so they are world
    /// coordinates, not offsets from the parent. Rock and Weed, made with the default zeros,
    /// therefore sit at the world origin rather than at Scenery's (-5, 8, 5).
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// A null onClick leaves the button without a listener, as for FlagellaButton,
    /// ToughSegmentButton, DefButton, AtButton and Play; Continue gets its listener added
    /// afterwards.
    /// </summary>
    private static Button MakeButton(string name, GameObject parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    private static Image MakeImage(string name, GameObject parent) => Make(name, parent).AddComponent<Image>();

    /// <summary>
    /// Each species gets its own new empty startingPerks list, so adding the flagella perk to
    /// Scavenger leaves every other species with none.
    /// </summary>
    private static Species MakeSpecies(string name, OrganismType type, GameObject body)
    {
        Species species = ScriptableObject.CreateInstance<Species>();
        species.name = species.speciesName = name;
        species.type = type;
        species.bodyPrefab = body;
        species.startingPerks = new List<Perk>();
        return species;
    }

    /// <summary>
    /// Order matters wherever a later step reads an earlier one: modifire reads the player's
    /// PerkManager, the menu buttons take modifire's methods, and the GameManager is made last and
    /// then given to earlier components.
    /// </summary>
    private void Create()
    {
        // Prefabs sit under an inactive object, so they don't run; their clones do.
        GameObject prefabs = Make("Prefabs");
        // Deactivated before the prefabs are made under it, so none of their behaviours wakes
        // during loading. Clone copies each prefab's own activeSelf, which is true, so clones come
        // out active.
        prefabs.SetActive(false);
        GameObject segment = Make("Segment", prefabs);
        segment.layer = SegmentLayer;
        segment.AddComponent<Segment>();
        // These radii feed the engine's sphere overlap test: two segment clones touch when their
        // centres are under 1 unit apart, and a segment and a cell when under 2.5.
        segment.AddComponent<SphereCollider>().radius = 0.5f;
        segment.AddComponent<MeshRenderer>();
        cellPrefab = Make("Cell", prefabs);
        cellPrefab.AddComponent<Cell>();
        cellPrefab.AddComponent<SphereCollider>().radius = 2f;
        GameObject leukocyte = Make("Leukocyte", prefabs);
        leukocyte.AddComponent<Leukocyte>();
        leukocyte.AddComponent<SphereCollider>().radius = 0.6f;
        GameObject spore = Make("Spore", prefabs);
        spore.AddComponent<Spore>();
        GameObject prop = Make("Prop", prefabs);
        prop.AddComponent<MeshRenderer>();
        GameObject flagellaVisual = Make("FlagellaVisual", prefabs);
        flagellaVisual.AddComponent<MeshRenderer>();
        GameObject toughVisual = Make("ToughSegmentVisual", prefabs);
        toughVisual.AddComponent<MeshRenderer>();

        // One instance of each perk is shared: flagella by Scavenger, PerkEditorUI and
        // ModifireButton, tough segment by the last two, so a change to its values shows
        // everywhere.
        flagellaPerk = ScriptableObject.CreateInstance<FlagellaPerk>();
        flagellaPerk.name = flagellaPerk.perkName = "Flagella";
        flagellaPerk.cost = 20;
        flagellaPerk.baseEffectValue = 1.5f;
        flagellaPerk.visualPrefab = flagellaVisual;
        toughSegmentPerk = ScriptableObject.CreateInstance<ToughSegmentPerk>();
        toughSegmentPerk.name = toughSegmentPerk.perkName = "ToughSegment";
        toughSegmentPerk.cost = 30;
        toughSegmentPerk.baseEffectValue = 25f;
        toughSegmentPerk.visualPrefab = toughVisual;

        aggressive = MakeSpecies("Aggressor", OrganismType.Aggressive, segment);
        oportunistic = MakeSpecies("Scavenger", OrganismType.Oportunistic, segment);
        oportunistic.startingPerks.Add(flagellaPerk);
        // The three bot species go only to BotManager; SpeciesManager's list holds just Aggressor
        // and Scavenger.
        Species botOne = MakeSpecies("BotOne", OrganismType.Aggressive, segment);
        Species botTwo = MakeSpecies("BotTwo", OrganismType.Oportunistic, segment);
        Species botThree = MakeSpecies("BotThree", OrganismType.Aggressive, segment);

        // The main camera starts where UiPivot stands, (0, 30, -80), level with StatPoint and
        // PerkPoint, which sit 60 units to either side; MenuPoint and TabMenuPoint stand further
        // back, at z -120.
        GameObject mainCameraObject = Make("Main Camera", null, 0, 30, -80);
        // Camera.main finds a camera by this tag in Unity.
        mainCameraObject.tag = "MainCamera";
        mainCamera = mainCameraObject.AddComponent<Camera>();
        Camera uiCamera = Make("UI Camera", null, 0, 0, -10).AddComponent<Camera>();
        GameObject uiPivot = Make("UiPivot", null, 0, 30, -80);
        GameObject playPivot = Make("PlayPivot", null, 0, 15, 0);
        GameObject menuPoint = Make("MenuPoint", null, 0, 50, -120);
        GameObject tabMenuPoint = Make("TabMenuPoint", null, 60, 50, -120);
        GameObject statPoint = Make("StatPoint", null, -60, 30, -80);
        GameObject perkPoint = Make("PerkPoint", null, 60, 30, -80);

        GameObject world = Make("GameWorld");
        // SpawnArea is a live object under GameWorld, not a prefab, although four spawners take it
        // in fields named spawnAreaPrefab. It is scaled to 100 by 220 by 100 and centred at y -50.
        GameObject spawnArea = Make("SpawnArea", world, 0, -50, 0);
        spawnArea.transform.localScale = new Vector3(100, 220, 100);

        GameObject playerObject = Make("Player", world);
        playerObject.tag = "Player";
        player = playerObject.AddComponent<PlayerBacteria>();
        player.spawnPoint = Make("PlayerSpawn", world);
        player.segmentPrefab = segment;
        player.sporePrefab = spore;
        player.playerCamera = mainCamera;
        player.startPointCount = 3;
        player.maxSegments = 6;
        player.currentBiomass = 30f;
        playerObject.AddComponent<BacteriaParts>();
        playerObject.AddComponent<PerkManager>();
        playerObject.AddComponent<BacteriaMeshGenerator>().bacteriaMaterial = new Material();

        CellSpawner cells = Make("CellSpawner", world).AddComponent<CellSpawner>();
        cells.cellPrefab = cellPrefab;
        cells.spawnAreaPrefab = spawnArea;
        Make("LeukocyteSpawner", world).AddComponent<LeukocyteSpawner>().leukocytePrefab = leukocyte;
        SpeciesManager species = Make("SpeciesManager", world).AddComponent<SpeciesManager>();
        species.spawnAreaPrefab = spawnArea;
        species.speciesList = new List<Species> { aggressive, oportunistic };
        BotManager bots = Make("BotManager", world).AddComponent<BotManager>();
        bots.BotOne = botOne;
        bots.BotTwo = botTwo;
        bots.BotThree = botThree;
        // The bot spawn points sit on three corners of a 60 by 60 square at y 0; the corner (-30,
        // 0, -30) has none.
        bots.BotOneSpawnPoint = Make("BotOneSpawnPoint", world, 30, 0, 30);
        bots.BotTwoSpawnPoint = Make("BotTwoSpawnPoint", world, -30, 0, 30);
        bots.BotThreeSpawnPoint = Make("BotThreeSpawnPoint", world, 30, 0, -30);
        PropsSpawner props = Make("PropsSpawner", world).AddComponent<PropsSpawner>();
        props.spawnAreaPrefab = spawnArea;
        // A single props layer with spawnInterval 2 uses the same Prop prefab that
        // WaterAreaGenerator gets as propsLayer1.
        props.layers = new[] { new PropsSpawner.SpawnLayer { prefab = prop, layerName = "Layer1", spawnInterval = 2f } };
        WaterAreaGenerator water = Make("WaterAreaGenerator", world).AddComponent<WaterAreaGenerator>();
        water.propsLayer1 = prop;
        water.spawnAreaPrefab = spawnArea;
        // All three objects are named Food, so Find returns only the first, at (0, 5, -4).
        foreach (Vector3 at in new[] { new Vector3(0, 5, -4), new Vector3(10, 5, 10), new Vector3(-10, 5, -10) })
        {
            GameObject food = Make("Food", world, at.x, at.y, at.z);
            food.AddComponent<Food>();
            food.AddComponent<SphereCollider>();
        }

        BacteriaNPC npc = Make("BacteriaNPC", world).AddComponent<BacteriaNPC>();
        npc.parentPosition = Make("NPCNest", world, 20, 5, -20);
        npc.segmentPrefab = segment;
        Make("FloatingObject", world, 5, 8, 5).AddComponent<FloatingObject>();
        GameObject scenery = Make("Scenery", world, -5, 8, 5);
        scenery.AddComponent<FrustumCuller>();
        Make("Rock", scenery).AddComponent<MeshRenderer>();
        Make("Weed", scenery).AddComponent<MeshRenderer>();
        GameObject follow = Make("FollowCamera", world, 0, 20, 0);
        follow.AddComponent<Camera>();
        follow.AddComponent<CameraFollow>().target = playerObject.transform;

        GameObject ui = Make("PlayerUi");
        Canvas canvas = ui.AddComponent<Canvas>();
        Image fade = MakeImage("FadeImage", ui);
        fade.color = new Color(0, 0, 0, 1);
        fade.gameObject.AddComponent<CameraFader>().fadeImage = fade;
        Image bar = MakeImage("VisualStatistic", ui);
        // The cast assumes the image's object carries a RectTransform. Both anchors at the
        // bottom-left corner with offsets (20, 20) and (420, 40) give a bar 400 wide and 20 high,
        // inset 20 pixels from that corner.
        RectTransform barRect = (RectTransform)bar.transform;
        barRect.anchorMin = barRect.anchorMax = Vector2.zero;
        barRect.offsetMin = new Vector2(20, 20);
        barRect.offsetMax = new Vector2(420, 40);
        VisualStatistic statistic = bar.gameObject.AddComponent<VisualStatistic>();
        statistic.mainImage = bar;
        statistic.playerImage = MakeImage("PlayerShare", bar.gameObject);
        statistic.netralImage = MakeImage("NeutralShare", bar.gameObject);
        statistic.botsOneImage = MakeImage("BotOneShare", bar.gameObject);
        statistic.botsTwoImage = MakeImage("BotTwoShare", bar.gameObject);
        statistic.botsTreeImage = MakeImage("BotThreeShare", bar.gameObject);
        GameObject editor = Make("PerkEditorCanvas", ui);
        editor.AddComponent<CanvasGroup>();
        PerkEditorUI editorUi = editor.AddComponent<PerkEditorUI>();
        editorUi.flagellaButton = MakeButton("FlagellaButton", editor, null);
        editorUi.toughSegmentButton = MakeButton("ToughSegmentButton", editor, null);
        editorUi.flagellaPerk = flagellaPerk;
        editorUi.toughSegmentPerk = toughSegmentPerk;
        GameObject tutorial = Make("ControllTutorial", ui);
        // Hidden before its children are made, so the Continue button's TutorilaButtonsScript
        // stays asleep until the tutorial is shown, when the engine wakes that tree.
        tutorial.SetActive(false);
        Button next = MakeButton("Continue", tutorial, null);
        TutorilaButtonsScript tutorialButtons = next.gameObject.AddComponent<TutorilaButtonsScript>();
        tutorialButtons.controllTutorial = tutorial;
        next.onClick.AddListener(tutorialButtons.OnContinueControllTutorial);
        GameObject battleTutorial = Make("BattleTutorial", ui);
        battleTutorial.SetActive(false);

        GameObject menu = Make("Menu");
        ModifireButton modifire = menu.AddComponent<ModifireButton>();
        modifire.perkPoint = perkPoint;
        modifire.statPoint = statPoint;
        modifire.flagellaPerk = flagellaPerk;
        modifire.toughSegmentPerk = toughSegmentPerk;
        // Reads the PerkManager added to the player earlier in Create; placed before that step,
        // GetComponent would give null.
        modifire.perkManager = playerObject.GetComponent<PerkManager>();
        MakeButton("StatisticButton", menu, modifire.OnStatistic);
        MakeButton("PerksButton", menu, modifire.OnPerks);
        modifire.VelButton = MakeButton("VelButton", menu, modifire.OnVelButton).gameObject;
        modifire.DefButton = MakeButton("DefButton", menu, null).gameObject;
        modifire.AtButton = MakeButton("AtButton", menu, null).gameObject;
        modifire.modifireList = Make("ModifireList", menu);
        modifire.modifireList.SetActive(false);
        modifire.BackButton = MakeButton("BackButton", modifire.modifireList, modifire.OnBackButton).gameObject;
        modifire.flagellum = MakeButton("Flagellum", modifire.modifireList, modifire.OnFlugellumButtonPerk).gameObject;

        // The cards are not under Menu: play begins by hiding Menu, which would end the glide.
        GameObject cards = Make("Cards");
        // Play gets no listener of its own; the CardButton on the same object is given the main
        // camera, UiPivot and PlayPivot.
        Button play = MakeButton("Play", cards, null);
        CardButton card = play.gameObject.AddComponent<CardButton>();
        card.mainCamera = mainCamera;
        card.uiPivot = uiPivot;
        card.playPivot = playPivot;
        MakeButton("Settings", cards, card.OnSettingsCardClick);
        MakeButton("Back", cards, card.OnBackCardClick);
        MakeButton("Exit", cards, card.OnEixtButton);

        gameManager = Make("GameManager").AddComponent<GameManager>();
        gameManager.GameWorld = world;
        gameManager.Menu = menu;
        gameManager.PlayerUi = canvas;
        gameManager.fadeImage = fade;
        gameManager.menuPoint = menuPoint;
        gameManager.tabMenuPoint = tabMenuPoint;
        gameManager.mainCamera = mainCamera;
        gameManager.uiCamera = uiCamera;
        gameManager.ControllTutorial = tutorial;
        gameManager.BattleTutorial = battleTutorial;
        gameManager.isStartTutorial = true;
        gameManager.playerCount = 1;
        gameManager.netralCount = 4;
        gameManager.botOneCount = 2;
        gameManager.botsTwoCount = 2;
        gameManager.botsTreeCount = 1;
        // These three components were made before the GameManager existed, so their gameManager
        // fields can only be filled now.
        tutorialButtons.gameManager = gameManager;
        statistic.gameManager = gameManager;
        modifire.gameManager = gameManager;
        Make("BacteriaManager").AddComponent<BacteriaManager>();
        Make("EventSystem").AddComponent<EventSystem>();
        PerkPlacer placer = Make("PerkPlacer").AddComponent<PerkPlacer>();
        placer.playerCamera = mainCamera;
        placer.segmentLayer = 1 << SegmentLayer;
        placer.ghostMaterial = new Material();
    }
}
