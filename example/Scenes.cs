// The five scenes of the build list, built in code from the game's scripts with the objects, tags
// and field values that the scripts look up. Clips, sprites and textures are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("SplashScreen", () =>
        {
            AddCamera();
            Make("Splash Screen").AddComponent<SplashScreen>();
        });
        Engine.RegisterScene("MainMenu", MainMenuScene);
        Engine.RegisterScene("Stage1", () => Stage(3, 1, true));
        Engine.RegisterScene("Stage2", () => Stage(4, 2, false));
        Engine.RegisterScene("Stage3", () => Stage(1, 2, false));
    }

    static void MainMenuScene()
    {
        AddCamera();
        GameObject root = Make("Main Menu");
        AddAudio(root, "Menu Music", true);
        MainMenu menu = root.AddComponent<MainMenu>();
        menu.MainMenuPanel = Make("Main Menu Panel", parent: root);
        menu.stageSelection = Make("Stage Selection", parent: root);
        foreach (string level in new[] { "easy", "medium", "hard" })
        {
            for (int i = 1; i <= 3; i++)
            {
                typeof(MainMenu).GetField(level + "Panel" + i).SetValue(menu, Make(level + "Panel" + i, parent: root));
            }
        }
        menu.LevelList = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject button = Make("Level " + i, parent: menu.easyPanel1);
            StageSelectStars stars = button.AddComponent<StageSelectStars>();
            stars.levelName = "Stage" + i;
            (stars.oneStar, stars.twoStars, stars.threeStars) = MakeStars(button);
            menu.LevelList.Add(button);
        }

        menu.OptionsPanel = Make("Options Panel", parent: root);
        menu.musicSlider = AddSlider("Music Slider", "Untagged", menu.OptionsPanel);
        menu.musicValue = Label("Music Value", "Untagged", menu.OptionsPanel);
        menu.soundSlider = AddSlider("Sound Slider", "Untagged", menu.OptionsPanel);
        menu.soundValue = Label("Sound Value", "Untagged", menu.OptionsPanel);
        menu.tutorialToggle = Make("Tutorial", parent: menu.OptionsPanel).AddComponent<Toggle>();

        menu.CreditsPanel = Make("Credits Panel", "CreditsPanel", root);
        AddAudio(menu.CreditsPanel, "Credits Music", false);
        menu.CreditsList = new[] { "Design", "Programming", "Music" }
            .Select(role => Label(role, "Untagged", menu.CreditsPanel, role + ": the team").gameObject).ToList();

        menu.loadScreen = Make("Load Screen", parent: root);
        menu.loadIcon = Make("Load Icon", parent: menu.loadScreen);
        menu.emptyProgressBar = new Texture { name = "Empty Bar" };
        menu.fullProgressBar = new Texture { name = "Full Bar" };
    }

    /// <summary>
    /// The player rig stands left at (-6, 0) with the goal straight right of it; a fixed South
    /// magnet lies above the straight path, out of its reach, and the pitfall below it.
    /// </summary>
    static void Stage(int nextSceneToLoad, int nextStageToUnlock, bool tutorial)
    {
        AddAudio(AddCamera(), "Stage Music", true);
        foreach (string tag in new[] { "SwitchAudio", "RemoveAudio", "PlaceAudio", "LaunchSfx", "CollisionSfx" })
        {
            AddAudio(Make(tag, tag), tag, false);
        }
        GameObject hud = Make("Interface", "Interface");
        foreach (string tag in new[] { "TimerText", "MagnetCountText", "StaticMagnetText", "ElectroMagnetText", "LevelName" })
        {
            Label(tag, tag, hud);
        }
        GameObject pause = Make("Pause Menu", "PauseMenu");
        AddSlider("Music Slider", "MusicSlider", pause);
        Label("Music Value", "MusicSliderText", pause);
        AddSlider("Sound Slider", "SoundSlider", pause);
        Label("Sound Value", "SoundSliderText", pause);
        GameObject results = Make("Results Screen", "ResultsScreen");
        Label("Completion Time", "CompletionTimeValue", results);
        Label("Magnets Used", "MagnetsUsedValue", results);
        GameObject loadScreen = Make("Load Screen");
        GameObject loadIcon = Make("Load Icon", parent: loadScreen);

        // Templates, built inactive.
        GameObject rig = MakeRig();
        GameObject buttonTemplate = Make("Radial Button");
        RadialButton button = buttonTemplate.AddComponent<RadialButton>();
        button.circle = Make("Circle", parent: buttonTemplate).AddComponent<Image>();
        button.icon = Make("Icon", parent: buttonTemplate).AddComponent<Image>();
        GameObject menuTemplate = Make("Radial Menu");
        RadialMenu menu = menuTemplate.AddComponent<RadialMenu>();
        menu.label = Label("Label", "Untagged", menuTemplate);
        menu.buttonPrefab = button;
        menu.createNorth = MakeMagnet("North", "StaticMagnet", 1, 0, 0, "Remove");
        menu.createSouth = MakeMagnet("South", "StaticMagnet", -1, 0, 0, "Remove");
        menu.createElectroMagnet = MakeMagnet("ElectroMagnet", "ElectroMagnet", 1, 0, 0, "ElectroNorth", "ElectroSouth", "ElectroOff", "Remove");
        foreach (GameObject template in new[] { rig, buttonTemplate, menuTemplate, menu.createNorth.gameObject, menu.createSouth.gameObject, menu.createElectroMagnet.gameObject })
        {
            template.SetActive(false);
        }

        GameObject area = Make("Magnet Spawn Area", "MagnetSpawnArea");
        AddCollider(area, 3.2f, true);
        area.AddComponent<Interactable>().options = Options("North", "South", "ElectroMagnet");
        Make("Canvas").AddComponent<RadialMenuSpawner>().menuPrefab = menu;
        Make("Respawn", "Respawn", x: -6);
        Object.Instantiate(rig).name = rig.name;
        MakeMagnet("Fixed Magnet", "Untagged", -1, 0, 3.5f);
        AddCollider(Make("Goal", "Goal", x: 6), 0.8f, true);
        AddCollider(Make("Pitfall", "Pitfall", x: -2.5f, y: -3.5f), 1, true);
        AddCollider(Make("Wall", "Level", x: 2, y: 4.5f), 0.5f, false);
        GameObject block = Make("Moving Block", "Level", x: 3);
        AddCollider(block, 0.5f, false);
        block.AddComponent<Rigidbody2D>().isKinematic = true;
        MovingObject moving = block.AddComponent<MovingObject>();
        moving.velocityValue = new Vector3(0, 0.03f, 0);
        moving.rotationValue = new Vector3(0, 0, 0.5f);
        moving.boundingLimit = new[] { 4f, 2f, 2f, -2f };
        moving.hasBoundingLimit = true;
        if (tutorial)
        {
            GameObject dialogue = Make("Dialogue");
            dialogue.transform.localPosition = new Vector3(0, 0, -1);
            dialogue.AddComponent<Text>().text = "Pull the magnet back and let go. Click to go on.";
            AddCollider(dialogue, 20, true);
            dialogue.AddComponent<Dialogue>().dialogueEndIndex = 2;
        }

        GameObject gameManager = Make("Game Manager", "Game Manager");
        MagnetManager manager = gameManager.AddComponent<MagnetManager>();
        manager.respawnPlayer = rig;
        manager.storedMagnets = new List<Magnet>();
        (manager.oneStar, manager.twoStars, manager.threeStars) = MakeStars(results);
        StageParameters stage = gameManager.AddComponent<StageParameters>();
        stage.staticMagnetCount = 2;
        stage.electroMagnetCount = 1;
        stage.parSeconds = 10;
        stage.parAttempts = 1;
        stage.nextSceneToLoad = nextSceneToLoad;
        stage.nextStageToUnlock = nextStageToUnlock;
        stage.loadScreen = loadScreen;
        stage.loadIcon = loadIcon;
        stage.emptyProgressBar = new Texture { name = "Empty Bar" };
        stage.fullProgressBar = new Texture { name = "Full Bar" };
    }

    static GameObject MakeRig()
    {
        GameObject rig = Make("Player Rig", "Start", x: -6);
        Rigidbody2D anchor = Make("Anchor", parent: rig).AddComponent<Rigidbody2D>();
        anchor.isKinematic = true;
        GameObject player = Make("Player", "Player", rig);
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        player.AddComponent<SpringJoint2D>().connectedBody = anchor;
        AddCollider(player, 0.5f, false);
        Magnet_Player magnet = player.AddComponent<Magnet_Player>();
        magnet.anchorPosition = anchor.gameObject;
        magnet.arrowMarker = Make("Arrow Marker", parent: player);
        return rig;
    }

    static Magnet MakeMagnet(string name, string tag, float charge, float x, float y, params string[] options)
    {
        GameObject g = Make(name, tag, x: x, y: y);
        Magnet magnet = g.AddComponent<Magnet>();
        magnet.charge = charge;
        magnet.rangeFinderImage = Make("Range", parent: g);
        AddCollider(g, 0.5f, false);
        if (options.Length > 0) g.AddComponent<Interactable>().options = Options(options);
        return magnet;
    }

    static Interactable.Action[] Options(params string[] titles) =>
        titles.Select(title => new Interactable.Action { title = title, color = new Color(1, 1, 1), sprite = new Sprite { name = title } }).ToArray();

    static (GameObject, GameObject, GameObject) MakeStars(GameObject parent) =>
        (Make("One Star", parent: parent), Make("Two Stars", parent: parent), Make("Three Stars", parent: parent));

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject AddCamera()
    {
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        return camera;
    }

    static Text Label(string name, string tag, GameObject parent, string text = "")
    {
        Text label = Make(name, tag, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Slider AddSlider(string name, string tag, GameObject parent)
    {
        Slider slider = Make(name, tag, parent).AddComponent<Slider>();
        slider.value = 1;
        return slider;
    }

    static void AddAudio(GameObject g, string clip, bool playOnAwake)
    {
        AudioSource audio = g.AddComponent<AudioSource>();
        audio.clip = new AudioClip { name = clip };
        audio.playOnAwake = playOnAwake;
    }

    static void AddCollider(GameObject g, float radius, bool isTrigger)
    {
        Collider2D collider = g.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }
}
