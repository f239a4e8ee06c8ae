/*
 * Drives whole missions in a simulated scene: it builds the objects in code, presses simulated
 * keys, advances frames, then asserts on quest state, UI text and object placement. Scene fills
 * the shared PlayScene S, adds an interaction checker for layer 8 and hands out the first quest;
 * Thing builds objects on that layer, and UseAt stands the player behind one and presses E. Garden
 * assembles five bee-garden tables that share three inactive templates, and Build picks builds
 * directly without the card menu. Painter puts a 100-unit terrain under a camera looking straight
 * down, with the cursor at screen centre, so each click aims at the terrain middle.
 */
using System.Linq;
using Invector.vCharacterController;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;
using static UnityEditor.Events.UnityEventTools;

// The "colors of life" missions: bee garden (J21), animals (J22), forest fire (J23), vegetation painter (J24).
public class ColorsOfLifeTests : World
{
    /// <summary>
    /// Filled only by Scene; the tests that skip Scene use no player, message or quest areas.
    /// </summary>
    PlayScene S;
    // The test base adds its Test table to the last locale only.
    static LocalizedString Text(string name) => new LocalizedString("Test", "Title") { Arguments = new object[] { name } };

    void Scene(params QuestISO[] quests)
    {
        S = Play(quests);
        // Layer 8 must be named before GetMask is called, because GetMask finds layers by name; an
        // unnamed layer would give an empty mask, and the checker would see nothing.
        LayerMask.SetLayerName(8, "Interactable");
        var checker = S.Player.gameObject.AddComponent<PlayerInteractableChecker>();
        checker.detectionCenter = S.Player;
        checker.interactableLayer = LayerMask.GetMask("Interactable");
        S.Giver.GiveQuest();
    }

    // An interactable with a collider on the Interactable layer.
    static T Thing<T>(string name, Vector3 at, params (string, object)[] fields) where T : Component
    {
        var t = Make<T>(name, null, fields);
        t.transform.position = at;
        // Layer 8 matches the checker's mask and the box collider gives the query a shape to hit;
        // without both, E would not reach the object.
        t.gameObject.layer = 8;
        t.gameObject.AddComponent<BoxCollider>();
        return t;
    }

    /// <summary>
    /// Reads the header text of the i-th quest card under an area, in sibling order.
    /// </summary>
    static string Shown(Transform area, int i) => area.GetChild(i).GetComponent<QuestCanvasUIHolder>().QuestHeader.text;
    /// <summary>
    /// Reads the private target of the path controller singleton, which the tests take as the
    /// object the guide points at.
    /// </summary>
    static Transform Target() => Engine.Get<Transform>(PathController.Instance, "target");

    void UseAt(Component c)
    {
        // One unit behind on z puts the player within reach of just this object before E is
        // pressed.
        S.Player.position = c.transform.position + Vector3.back;
        Key(KeyCode.E);
    }

    // ---------- J21 ----------
    static LocalizationTitleSetter Counter()
    {
        // One title entry with pointer "pointer", plus a TextMeshPro to render into; the J21 test
        // reads PlaceableText to see the pollinated count.
        var c = Make<LocalizationTitleSetter>("Count", null,
            ("Titles", new[] { new TitleData { Title = new LocalizedString("MainMenu", "NicknameWarning"), TargetPointer = "pointer" } }));
        c.PlaceableText = c.gameObject.AddComponent<TextMeshProUGUI>();
        return c;
    }

    // The garden: five tables (each builds a hive 0, lavender 1 or daisy 2), the card menu, the hive controller.
    static BeeHiveController Garden(QuestISO quest, out TableInteractable[] tables, out GameObject menu, int pollinated = 0)
    {
        // The camera exists so the test can check that opening the card menu turns it off.
        Make<vThirdPersonCamera>(); Make<vThirdPersonController>();
        menu = new GameObject("Cards");
        // The menu starts hidden, because the J21 flow asserts that E opens it and that picking a
        // card hides it again.
        menu.SetActive(false);
        Make<GardenSelectionController>(null, null, ("SelectionArea", menu));
        // TotalFlowersToPollinate seeds the running count, so a test can start at 90 or 98 instead
        // of climbing all the way to 100.
        var ctrl = Make<BeeHiveController>(null, null, ("myQuest", quest), ("BeePolonize", Counter()), ("DaisyCount", Counter()),
            ("TotalFlowersToPollinate", pollinated));
        var prefabs = new GameObject("Prefabs").transform;
        // The templates sit under an inactive parent so they never run themselves; the tests find
        // each built copy as a child of its table.
        prefabs.gameObject.SetActive(false);
        var hive = Make<BeeHive>("Hive", prefabs);
        // The Animator lets the tests read the bee's Moveing flag.
        Make<BeeBehavior>("Bee", hive.transform).gameObject.AddComponent<Animator>();
        // The daisy template is a bare object with no component, unlike the hive and the lavender.
        var builds = new[] { hive.gameObject, Make<Lavander>("Lavender", prefabs).gameObject, new GameObject("Daisy") };
        builds[2].transform.SetParent(prefabs);
        tables = Enumerable.Range(0, 5).Select(i =>
        {
            var light = Make<Light>("Light");
            light.gameObject.SetActive(false);
            // Tables stand 10 units apart on x at z 10, so each UseAt reaches one table at a time.
            var t = Thing<TableInteractable>("Table" + i, new Vector3(10 * i, 0, 10), ("LocalizedString", Text("Build")),
                ("DestroyString", Text("Remove")), ("MyInteractionLight", light), ("highlightMaterial", new Material((Shader)null)));
            // Every table shares the same three templates, each paired with its array index as id
            // and with the table itself as spawn point.
            Engine.Set(t, "openAbleGameObjects", builds.Select((b, id) => new OpenAbleGameObject { id = id, gameObject = b, SpawnPos = t.transform }));
            return t;
        }).ToArray();
        return ctrl;
    }

    /// <summary>
    /// Gives table i the id ids[i] directly, skipping the card menu; tables past ids.Length are
    /// left as they are.
    /// </summary>
    static void Build(TableInteractable[] tables, params int[] ids) { for (int i = 0; i < ids.Length; i++) tables[i].SetSelectedGameObject(ids[i]); }
    /// <summary>
    /// Steps the engine 0.05 s at a time until done holds or the limit passes, and fails the test
    /// on timeout.
    /// </summary>
    static void Until(System.Func<bool> done, float seconds = 30) => Assert.True(Engine.RunUntil(done, seconds, 0.05f));

    [Fact]
    public void J21_bee_garden_built_by_cards_pollinates_and_loads_recycle_warriors()
    {
        var quest = Quest("Bees");
        Scene(quest, Quest("Next"));
        // Completion ends in loading Recycle Warriors, so that scene must be in the build list.
        SceneManager.BuildList = new[] { "Garden", "Recycle Warriors" };
        Make<SceneLoadManager>();
        // Starting at 90 leaves ten flowers before the cap of 100 that the test later asserts.
        var ctrl = Garden(quest, out var tables, out var menu, pollinated: 90);
        var cards = Enumerable.Range(0, 3).Select(id => Make<Button>("Card" + id, menu.transform)).ToArray();
        // Each card calls SelectCard with its own index through a persistent int listener, so card
        // 0 builds a hive, card 1 lavender and card 2 a daisy.
        for (int id = 0; id < 3; id++) AddIntPersistentListener(cards[id].onClick, GardenSelectionController.Instance.SelectCard, id);
        Frames(2);
        UseAt(tables[0]);
        Assert.False(menu.activeSelf); // before the mission starts E does nothing

        ctrl.InvokeMissionStarted();
        // One hive and one lavender give the bee a flower to fly to; three daisies are what
        // completion needs, as the full-pollination test shows.
        int[] plan = { 0, 1, 2, 2, 2 };
        for (int i = 0; i < 5; i++)
        {
            UseAt(tables[i]);
            // E on an empty table must open the menu and disable the third-person camera, and
            // picking a card must hide the menu again.
            Assert.True(menu.activeSelf && !Object.FindFirstObjectByType<vThirdPersonCamera>().enabled);
            cards[plan[i]].onClick.Invoke();
            Assert.False(menu.activeSelf);
        }
        Assert.Equal("Build title", S.Message.text);
        UseAt(tables[4]); // E on a built table removes it
        // The daisy object is gone from the table, and the daisy count has fallen from three to
        // two.
        Assert.Equal((0, 2), (tables[4].transform.childCount, ctrl.DaisyesCount));
        // Building a daisy again brings the count back to 3, so DaisyesCount follows removals and
        // rebuilds.
        UseAt(tables[4]); cards[2].onClick.Invoke();
        Assert.Equal(3, ctrl.DaisyesCount);

        var bee = tables[0].GetComponentInChildren<BeeBehavior>();
        var flower = tables[1].GetComponentInChildren<Lavander>().transform;
        // The bee from table 0's hive must start its Moveing animation and then wait within 0.2
        // units of the lavender on table 1.
        Until(() => bee.GetComponent<Animator>().GetBool("Moveing"));
        Until(() => bee.currentState == BeeState.WaitingAtTarget);
        Assert.True(Vector3.Distance(bee.transform.position, flower.position) < 0.2f);

        // 300 s leaves room for pollination to climb from 90 to the cap.
        Until(() => quest.isCompleted, 300);
        // The count stops at exactly 100, and the BeePolonize text shows that number.
        Assert.Equal(100, ctrl.TotalFlowersToPollinate);
        Assert.Contains("100", Engine.Get<LocalizationTitleSetter>(ctrl, "BeePolonize").PlaceableText.text);
        // The finished quest leaves a single card in the info area.
        Assert.Equal(1, S.InfoArea.childCount);
        Until(() => SceneManager.GetActiveScene().name == "Recycle Warriors");
    }

    [Fact]
    public void J21_every_table_filled_without_a_hive_clears_the_garden()
    {
        // No Scene call: this check needs only the tables and the controller.
        var ctrl = Garden(Quest("Bees"), out var tables, out _);
        Frames(2);
        Build(tables, 0, 2); // a check sees this hive; then both are removed
        tables[0].DestroyBuildedObject(); tables[1].DestroyBuildedObject();
        Build(tables, 2, 1, 1, 2, 2); // a daisy on the first table: its removal re-ran the check on itself without end
        Frames(1);
        // SelectedID -1 marks an empty table; every table must end cleared, with no daisy counted
        // and no lavender left.
        Assert.All(tables, t => Assert.Equal(-1, t.SelectedID));
        Assert.Equal(0, ctrl.DaisyesCount);
        Assert.Empty(Object.FindObjectsByType<Lavander>(FindObjectsSortMode.None));
    }

    [Fact]
    public void J21_full_pollination_waits_for_three_daisies()
    {
        var quest = Quest("Bees");
        Scene(quest);
        // 98 leaves the count two short of 100, so a hive and a lavender alone reach the cap
        // quickly.
        var ctrl = Garden(quest, out var tables, out _, pollinated: 98);
        Frames(2);
        ctrl.InvokeMissionStarted();
        Build(tables, 0, 1);
        Until(() => ctrl.TotalFlowersToPollinate >= 100, 60);
        // Reaching 100 is not enough while fewer than three daisies stand.
        Assert.False(quest.isCompleted);
        // Daisies on tables 2 to 4 make the needed three.
        foreach (var t in tables.Skip(2)) t.SetSelectedGameObject(2);
        Until(() => quest.isCompleted, 120);
    }

    [Fact]
    public void J21_garden_selections_are_saved_and_restored_across_runs()
    {
        // The selections are expected to be saved when the garden is left, so MainMenu must be
        // loadable.
        SceneManager.BuildList = new[] { "Garden", "MainMenu" };
        Garden(Quest("Bees"), out var tables, out _);
        Make<BeeHiveSaver>();
        Frames(2);
        int[] plan = { 2, 0, 2, 1, 2 };
        Build(tables, plan);
        SceneManager.LoadScene("MainMenu");
        Frames(2);

        Engine.Reset(DataPath); // the next run
        var ctrl = Garden(Quest("Bees"), out tables, out _);
        Make<BeeHiveSaver>();
        Frames(3);
        // The plan {2, 0, 2, 1, 2} comes back table for table: three daisies, a hive on table 1
        // and lavender on table 3.
        Assert.Equal(plan, tables.Select(t => t.SelectedID));
        Assert.Equal(3, ctrl.DaisyesCount);
        Assert.NotNull(tables[1].GetComponentInChildren<BeeHive>());
        Assert.NotNull(tables[3].GetComponentInChildren<Lavander>());
    }

    [Fact]
    public void J21_butterfly_follows_its_own_spline_and_bee_model_commands_set_the_animator()
    {
        var path = Make<SplineContainer>("Path");
        static BezierKnot K(float x, float z) => new BezierKnot(new float3(x, 0, z));
        // Spline 0 runs along x; the butterfly gets index 1, whose first leg runs 20 units along
        // +z.
        path.Splines = new[] { new Spline(new[] { K(0, 0), K(1, 0) }), new Spline(new[] { K(0, 0), K(0, 20), K(20, 20) }) };
        var butterfly = Make<ButterflyPath>("Butterfly", null, ("splineContainer", path), ("splineIndex", 1));
        Frames(60); // one second, along spline 1's first leg
        // After one second at speed units per second it sits at (0, 0, speed) within 0.02, which
        // shows it used spline 1 and not spline 0.
        Assert.True(Vector3.Distance(new Vector3(0, 0, butterfly.speed), butterfly.transform.position) < 0.02f);

        var model = Make<Animator>("BeeModel");
        var test = model.gameObject.AddComponent<beeAnimTest>();
        Frames(1);
        // Sent as messages, TriggerFly and TriggerIdle set and clear Moveing on the same object's
        // Animator.
        Engine.Send(test, "TriggerFly");
        Assert.True(model.GetBool("Moveing"));
        Engine.Send(test, "TriggerIdle");
        Assert.False(model.GetBool("Moveing"));
    }

    // ---------- J22 ----------
    [Fact]
    public void J22_each_found_animal_opens_its_card_guides_to_the_next_and_completes_the_quest()
    {
        var quest = Quest("Animals");
        Scene(quest, Quest("Next"));
        // The info cards reuse the quest panel prefab, so each one has a QuestHeader that Shown
        // can read.
        var panel = Engine.Get<QuestCanvasUIHolder>(QuestManager.Instance, "QuestPanelPrefab");
        var cards = new GameObject("Cards").transform;
        // The card stays inactive while ScreenAnimation is added, so EndPos is set before the
        // component's Awake and OnEnable run.
        var card = new GameObject("Card", typeof(RectTransform));
        card.SetActive(false);
        var screen = card.AddComponent<ScreenAnimation>();
        screen.EndPos = new GameObject("Open", typeof(RectTransform)).GetComponent<RectTransform>();
        card.SetActive(true);
        var ctrl = Make<AnimalMissionController>(null, null, ("myQuest", quest), ("ScreenAnimation", screen),
            ("infoCanvasController", Make<InfoCanvasController>(null, null, ("InfoPanelPrefab", panel), ("InfoArea", cards))));
        int completed = 0;
        // Counts completions, so the test can show that a repeat find does not finish the mission
        // a second time.
        Engine.Get<UnityEvent>(ctrl, "onMissionComplete").AddListener(() => completed++);
        var animals = new[] { "Fox", "Owl", "Deer" }.Select((name, i) =>
        {
            // Each animal's info asset holds its localized name, and the card title must equal
            // that name.
            var info = ScriptableObject.CreateInstance<AnimalInfoISO>();
            Engine.Set(info, "localizedAnimalName", Text(name));
            var a = Thing<AnimalInteractable>(name, new Vector3(10 * i, 0, 20), ("LocalInteractText", Text("Look")));
            Engine.Set(a.gameObject.AddComponent<AnimalInfoSender>(), "animalInfoISO", info);
            return a.transform;
        }).ToArray();
        Engine.Run(0.2f);
        // After a short run the guide points at the first animal.
        Assert.Same(animals[0], Target());

        for (int i = 0; i < 3; i++)
        {
            // Each find must leave exactly one card in the area, showing the newest animal, and
            // move the guide on to the next animal.
            UseAt(animals[i]);
            Assert.Equal(animals[i].name + " title", Shown(cards, 0));
            Assert.Equal(1, cards.childCount);
            if (i < 2) Assert.Same(animals[i + 1], Target());
        }
        Engine.Run(0.6f);
        Assert.Equal(Vector2.zero, card.GetComponent<RectTransform>().anchoredPosition); // the card slid in
        UseAt(animals[2]); // found already: no new card, no second completion
        Assert.True(quest.isCompleted);
        Assert.Equal(1, completed);
        Assert.Equal("Next title", Shown(S.QuestArea, 1));
    }

    // ---------- J23 ----------
    [Fact]
    public void J23_each_fire_put_out_sends_its_animal_to_safety_and_all_out_completes_the_quest()
    {
        var quest = Quest("Fire");
        Scene(quest, Quest("Next"));
        var safe = new GameObject("Safe").transform;
        // The safe point is 30 units off on -x; an animal counts as arrived within 3 units of it.
        safe.position = new Vector3(-30, 0, 0);
        Make<ForestFireMissionController>(null, null, ("AnimalSafePoint", safe), ("myQuest", quest));
        var animals = new GameObject[2];
        var fires = Enumerable.Range(0, 2).Select(i =>
        {
            animals[i] = new GameObject("Animal" + i, typeof(UnityEngine.AI.NavMeshAgent), typeof(AnimalMovement));
            animals[i].transform.position = new Vector3(1 + 10 * i, 0, 2); // the first within 3 of the origin
            animals[i].SetActive(false);
            return Thing<FireQuestObjectController>("Fire" + i, new Vector3(10 * i, 0, 20), ("Animals", new[] { animals[i] }),
                ("Effect", new GameObject("Flames")), ("localizedString", Text("Put out")));
        }).ToArray();
        Engine.Run(0.2f);
        Assert.Same(fires[1].transform, Target()); // the last to register is shown first
        Assert.True(animals[0].activeSelf); // stays while its fire burns

        UseAt(fires[0]);
        // Putting out fire 0 hides its flames, while the guide stays on fire 1.
        Assert.False(Engine.Get<GameObject>(fires[0], "Effect").activeSelf);
        Assert.Same(fires[1].transform, Target());
        // The rescued animal walks off and deactivates, ending within 3 units of the safe point.
        Until(() => !animals[0].activeSelf);
        Assert.True(Vector3.Distance(animals[0].transform.position, safe.position) <= 3);

        UseAt(fires[1]);
        // The last fire completes the quest at once, adds one info card and hides the guide, since
        // no fire is left.
        Assert.True(quest.isCompleted);
        Assert.Equal(1, S.InfoArea.childCount);
        Assert.False(S.Guide.gameObject.activeSelf);
        Assert.Equal("Next title", Shown(S.QuestArea, 1));
    }

    // ---------- J24 ----------
    TerrainData asset;
    /// <summary>
    /// The terrain object stays inactive until the painter's fields are set, so its setup sees the
    /// quest, trees, grass textures and indicator.
    /// </summary>
    RuntimeVegetationPainter Painter(QuestISO quest, params GameObject[] trees)
    {
        var cam = Make<Camera>("Camera").transform;
        cam.tag = "MainCamera";
        cam.SetPositionAndRotation(new Vector3(50, 50, 50), Quaternion.Euler(90, 0, 0)); // looks down at the middle
        var go = new GameObject("Terrain");
        go.SetActive(false);
        // A 100 by 100 terrain puts the middle at (50, 0, 50), straight under the camera, which is
        // normalized position 0.5.
        go.AddComponent<Terrain>().terrainData = asset = new TerrainData { size = new Vector3(100, 10, 100) };
        go.AddComponent<TerrainCollider>();
        var p = go.AddComponent<RuntimeVegetationPainter>();
        p.myQuest = quest;
        p.treePrefabsForKeys = trees;
        // Two textures give grass layers 0 and 1, which keys 3 and 4 select.
        p.grassTexturesForKeys = new[] { new Texture2D(4, 4), new Texture2D(4, 4) };
        Engine.Set(p, "TransparetnIndicator", new GameObject("Indicator"));
        go.SetActive(true);
        // The centre of a 1920 by 1080 screen, so every click casts at the terrain middle.
        Input.mousePosition = new Vector3(960, 540);
        return p;
    }

    /// <summary>
    /// Sums every cell of one detail layer across the whole map, giving the total grass painted on
    /// it.
    /// </summary>
    static int Grass(TerrainData d, int layer) => d.GetDetailLayer(0, 0, d.detailWidth, d.detailHeight, layer).Cast<int>().Sum();

    [Fact]
    public void J24_keys_choose_trees_or_grass_clicks_plant_them_and_200_end_the_quest_once()
    {
        var quest = Quest("Plant");
        Scene(quest);
        var p = Painter(quest, new GameObject("Oak"), new GameObject("Pine"));
        int reached = 0;
        // Counts threshold events, to show the quest ends once even though clicks go on past 200.
        p.OnThresholdReached.AddListener(() => reached++);
        Frames(1);
        // The painter plants into the terrain's current data; the original asset gains no trees,
        // so the two are different objects.
        var data = p.GetComponent<Terrain>().terrainData;
        // One click per key: keys 1 and 2 plant five trees of prefab 0 and then of prefab 1, key 3
        // paints 30 grass on layer 0, and key 4 starts layer 1.
        foreach (var key in new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 })
        {
            Key(key);
            Key(KeyCode.Mouse0);
        }
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1, 1, 1, 1 }, data.treeInstances.Select(t => t.prototypeIndex));
        // Every tree lands near normalized x 0.5, under the centred cursor.
        Assert.All(data.treeInstances, t => Assert.InRange(t.position.x, 0.47f, 0.53f));
        Assert.Empty(asset.treeInstances);
        for (int i = 0; i < 6; i++) Key(KeyCode.Mouse0); // 5 + 5 + 30 + 6 * 30 = 220
        // The crossing click took the total from 190 to 220, so the loop's last click and this one
        // add nothing, and layer 1 stays at 180.
        Key(KeyCode.Mouse0);
        Assert.Equal((30, 180), (Grass(data, 0), Grass(data, 1)));
        Assert.True(quest.isCompleted);
        Assert.Equal(1, reached);
    }

    [Fact]
    public void J24_an_empty_slot_or_a_click_off_the_terrain_plants_nothing()
    {
        Scene();
        // Prefab slot 1 is null, so key 2 selects an empty slot.
        var p = Painter(Quest("Plant"), new GameObject("Oak"), null);
        var rock = Make<BoxCollider>("Rock").transform;
        rock.position = new Vector3(50, 0, 50);
        // A 4 by 20 box centred at (50, 0, 50) reaches y 10, right under the cursor ray.
        rock.localScale = new Vector3(4, 20, 4);
        Key(KeyCode.Alpha1);
        Key(KeyCode.Mouse0);
        Assert.InRange(Engine.Get<GameObject>(p, "TransparetnIndicator").transform.position.y, 10f, 10.2f); // on the rock
        rock.gameObject.SetActive(false);
        // With the rock gone the ray reaches the terrain, but the empty slot plants no tree and a
        // message is logged.
        Key(KeyCode.Alpha2);
        Key(KeyCode.Mouse0);
        Assert.True(Logged("prefab atanmad"));
        Assert.Empty(p.GetComponent<Terrain>().terrainData.treeInstances);
    }
}
