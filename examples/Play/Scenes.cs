// The engine's part of the game: the prefabs and the scenes "Splash" and "GameScene", built in code as
// Unity would load them from their files, with the serialized fields a saved scene holds.
using System.Reflection;
using EvbeVan.GGJ2018Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the prefabs and both scenes with the engine.</summary>
    public static void Register()
    {
        // Built inactive, so the template and any clone Object.Instantiate makes of it, which
        // copies the active flag, stay inactive until activated.
        GameObject unit = Make("PhoneUnit", active: false);
        PhoneUnitScript script = unit.AddComponent<PhoneUnitScript>();
        // The four renderers sit under one "Sprites" child; Instantiate remaps the array's entries
        // to each clone's own renderers.
        GameObject sprites = Make("Sprites", unit.transform);
        var renderers = new SpriteRenderer[4];
        for (int a = 0; a < renderers.Length; a++)
            renderers[a] = Make("Sprite " + a, sprites.transform).AddComponent<SpriteRenderer>();
        Set(script, "m_SpritePartParentTransform", sprites.transform);
        Set(script, "m_SpriteRenderers", renderers);
        Set(script, "m_ParticleSystem", unit.AddComponent<ParticleSystem>());
        Set(script, "m_Rigidbody2D", unit.AddComponent<Rigidbody2D>());
        Set(script, "m_BoxCollider2D", unit.AddComponent<BoxCollider2D>());
        Set(script, "m_SineWaveManipulation", new Vector3(2f, 8f, 1f));
        // Prefab paths are "Prefabs/" plus a PooledObjectsEnum name; this and the four particles
        // below cover every entry before Count.
        Resources.Register("Prefabs/PhoneUnit", unit);

        foreach (string name in new[] { "PlayerSwapPar", "MessageGetParticle", "PlayerSuccessParticle", "PlayerDeadParticle" })
        {
            GameObject particle = Make(name, active: false);
            ParticleSystem system = particle.AddComponent<ParticleSystem>();
            // main is a plain field in the stub, so this sets the duration on the system itself.
            system.main.duration = 0.5f;
            Set(particle.AddComponent<ParticleScript>(), "m_ParticleSystem", system);
            Resources.Register("Prefabs/" + name, particle);
        }

        // Only stores the builder methods by scene name; neither runs here.
        SceneManager.scenes["Splash"] = Splash;
        SceneManager.scenes["GameScene"] = GameScene;
    }

    static void Splash()
    {
        GameObject splash = Make("Splash");
        // This CanvasGroup is the one whose alpha Program.Status prints before GameScene exists.
        Set(splash.AddComponent<GGJSplash>(), "m_CanvasGroup", splash.AddComponent<CanvasGroup>());
    }

    static void GameScene()
    {
        GameObject cameraObject = Make("Main Camera", tag: "MainCamera");
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        // The stub reads only this nine-character form: B7, C3, D3 and FF give 183, 195, 211 and
        // 255, each divided by 255.
        ColorUtility.TryParseHtmlString("#B7C3D3FF", out camera.backgroundColor);

        GameObject game = Make("GameController");
        // The only AudioSource in the scene, so Program.Status reads the played sounds from it.
        Set(game.AddComponent<GameController>(), "m_SoundSource", game.AddComponent<AudioSource>());
        Make("ObjectPooler").AddComponent<ObjectPooler>();

        GameObject levels = Make("Levels");
        LevelCardsController cards = levels.AddComponent<LevelCardsController>();
        LevelCard level1 = Level1(levels.transform);
        LevelCard level2 = Level(levels.transform, "Level 2");
        // Level 2 holds a single message, two units right of its start.
        Box(Make("Message", level2.transform, 2f, 0f, "CollectForEnd", "Pickup"));
        Make("Background", levels.transform);

        // The order of the children below is a rule: Menu, Gameplay and Finish must match the
        // Panels values, and the transition overlay must stay last, since Program.Children drops
        // the last child.
        GameObject panels = Make("Panels");
        PanelsController panelsController = panels.AddComponent<PanelsController>();
        GameObject menu = Make("Menu", panels.transform);
        // Child order gives the button indices: New game is 0 and Continue is 1, which Status
        // checks to show whether Continue is hidden.
        Make("New game", menu.transform);
        Set(menu.AddComponent<MenuController>(), "m_ContinueButton", Make("Continue", menu.transform));

        GameObject gameplay = Make("Gameplay", panels.transform);
        GameplayController gameplayController = gameplay.AddComponent<GameplayController>();
        Set(gameplayController, "m_Camera", camera);
        Set(gameplayController, "m_CameraTransform", cameraObject.transform);
        // Each UI part is its own child of Gameplay and is assigned to the field of the same name.
        foreach (string field in new[] { "m_WarningGroup", "m_WhiteScreen", "m_MessagesLeftPanel", "m_MessagesContainer" })
            Set(gameplayController, field, Make(field, gameplay.transform).AddComponent<CanvasGroup>());
        foreach (string field in new[] { "m_WarningText", "m_LevelText", "m_MessagesLeftText" })
            Set(gameplayController, field, Make(field, gameplay.transform).AddComponent<TextMeshProUGUI>());
        foreach (string field in new[] { "m_ReceptionBar", "m_WarningImageBar", "m_LackingSignal" })
            Set(gameplayController, field, Make(field, gameplay.transform).AddComponent<Image>());
        Set(gameplayController, "m_LevelCardController", cards);

        GameObject finish = Make("Finish", panels.transform);
        // Finish's only child, so "button 0" reaches FinishController on that panel.
        Make("Menu", finish.transform);
        finish.AddComponent<FinishController>();

        GameObject overlay = Make("Transition", panels.transform);
        TransitionScript transition = overlay.AddComponent<TransitionScript>();
        GameObject transitionImage = Make("Transition Image", overlay.transform);
        Set(transition, "m_ParentImage", overlay.AddComponent<Image>());
        Set(transition, "m_TransitionImage", transitionImage.AddComponent<Image>());
        Set(transition, "m_TransitionImgRect", transitionImage.AddComponent<RectTransform>());
        // Both curves map time 0–1 straight onto 0–1; for example 0.25 gives 0.25.
        Set(transition, "m_OutCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        Set(transition, "m_InCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        Set(transition, "m_TransitionColors", new[] { new Color(0.32f, 0.24f, 0.66f), new Color(0.72f, 0.76f, 0.83f) });
        Set(panelsController, "m_CameraComponent", camera);
        Set(panelsController, "m_TransitionController", transition);

        // The designer's editor helpers: each level card with only its level active, then the lists.
        level2.gameObject.SetActive(false);
        level1.ResetLevelCard();
        level1.gameObject.SetActive(false);
        level2.gameObject.SetActive(true);
        level2.ResetLevelCard();
        // The lines above leave Level 2 as the active card and Level 1 inactive.
        cards.CatchLevelCards();
        panelsController.ResetPanels();
    }

    static LevelCard Level1(Transform levels)
    {
        // The card sits at the world origin, so the local positions below are also world
        // positions: player point at -4, messages at 3 and 5, satellite at (8, 3).
        LevelCard card = Level(levels, "Level 1");
        Transform level = card.transform;
        Make("Point", level, -4f, 0f, "PlayerPoint");
        foreach (float x in new[] { 3f, 5f })
            Set(Box(Make("Message", level, x, 0f, "CollectForEnd", "Pickup")).gameObject.AddComponent<AnimEaseInOutScale>(), "m_SineWaveManipulation", new Vector3(3f, 0.2f, 1f));
        AnimEaseInOutScale satellitePulse = Box(Make("Satellite", level, 8f, 3f, "Satellite")).gameObject.AddComponent<AnimEaseInOutScale>();
        Set(satellitePulse, "m_SineWaveManipulation", new Vector3(2f, 0.1f, 1f));
        Set(satellitePulse, "m_isAbsolute", true);
        // T1 sits 3 units above the satellite and starts open; T2 at (-8, 4) starts locked.
        Transmission(level, "T1", 8f, 6f, false);
        Transmission(level, "T2", -8f, 4f, true);

        GameObject interference = Make("Interference", level, 11f, 1.5f, "Interference", "Overlapping");
        Box(interference);
        Set(interference.AddComponent<InterferenceObject>(), "m_Rings", new[] { Make("Ring", interference.transform).transform });

        GameObject bluetooth = Make("Bluetooth", level, -10f, 0f);
        BluetoothObject bluetoothObject = bluetooth.AddComponent<BluetoothObject>();
        // The door sits at the Bluetooth object's origin, (-10, 0) in the world, and the lock 2 up
        // and 2 right of it, at (-8, 2).
        GameObject door = Make("Door", bluetooth.transform, 0f, 0f, "BluetoothDoor", "Overlapping");
        Box(door);
        GameObject bluetoothLock = Make("Lock", bluetooth.transform, 2f, 2f);
        BluetoothLock lockScript = bluetoothLock.AddComponent<BluetoothLock>();
        Set(lockScript, "m_BluetoothParent", bluetoothObject);
        // Box returns the collider it adds, so the lock script gets the lock's own collider.
        Set(lockScript, "m_Collider2D", Box(bluetoothLock));
        Set(bluetoothObject, "m_LockTransform", bluetoothLock.transform);
        Set(bluetoothObject, "m_DoorTransform", door.transform);
        Set(bluetoothObject, "m_OpenedDoorPos", new Vector2(0f, 3f));
        return card;
    }

    /// <summary>A level card with its starting point at the origin and its ground.</summary>
    static LevelCard Level(Transform levels, string name)
    {
        GameObject level = Make(name, levels);
        LevelCard card = level.AddComponent<LevelCard>();
        // The start point carries both the PlayerPoint tag and the StartingPlayer layer, at the
        // card's own origin.
        Set(card, "m_StartingPlayerPoint", Make("Start", level.transform, 0f, 0f, "PlayerPoint", "StartingPlayer").transform);
        // The ground is 40 wide and 1 high, one unit below the start point, on the Ground layer.
        Box(Make("Ground", level.transform, 0f, -1f, layer: "Ground"), 40f);
        return card;
    }

    static void Transmission(Transform level, string name, float x, float y, bool locked)
    {
        // Each hub gets the Transmission tag, the Overlapping layer and a 1 by 1 box.
        GameObject hub = Make(name, level, x, y, "Transmission", "Overlapping");
        Box(hub);
        TransmissionObject transmission = hub.AddComponent<TransmissionObject>();
        Set(transmission, "m_isLockedAtFirst", locked);
        Set(transmission, "m_Transform", hub.transform);
        Set(transmission, "m_LineRenderer", hub.AddComponent<LineRenderer>());
        Set(transmission, "m_LockIcon", Make("Lock Icon", hub.transform));
        Set(transmission, "m_SquareParent", Make("Squares", hub.transform).transform);
        Set(transmission, "m_Rings", new[] { Make("Ring", hub.transform).transform });
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, string tag = null, string layer = null, bool active = true)
    {
        var go = new GameObject(name);
        // The active flag is set before any component is added, so an inactive prefab's components
        // all join an object that is already inactive.
        go.SetActive(active);
        // worldPositionStays false keeps the coordinates local; a null parent leaves the object at
        // the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        // A null tag keeps the default "Untagged"; a null layer gives layer 0, otherwise
        // LayerMask.NameToLayer picks it.
        go.tag = tag ?? go.tag;
        go.layer = layer == null ? 0 : LayerMask.NameToLayer(layer);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width = 1f)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, 1f);
        return box;
    }

    /// <summary>Sets a serialized field, private or not, as Unity's serializer does.</summary>
    static void Set(object target, string field, object value)
    {
        // A misspelt name makes GetField return null, so building the scene throws
        // NullReferenceException here.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
