// The start: does the Unity player's part and no more. Builds the scene as the Unity scene holds it
// (objects, components, inspector values, the buttons' On Click), steps the frames, and takes typed
// commands, one a line, as a player's touches, keys and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's state lives in static fields, so build must run before run or describe, and a second
/// build discards every object of the first scene together with the remembered UI state.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The root of the UI tree: step reports only objects below it, never the canvas itself.
    /// </summary>
    static Transform canvas;
    /// <summary>
    /// Each UI object's activeInHierarchy as last reported, so step prints only what changed since
    /// the previous frame.
    /// </summary>
    static Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();
    /// <summary>
    /// The last seen text of each label and sprite of each image. A first sighting is only
    /// recorded, so nothing is printed for the values an object starts with.
    /// </summary>
    static Dictionary<Text, string> texts = new Dictionary<Text, string>();
    static Dictionary<Image, Sprite> sprites = new Dictionary<Image, Sprite>();

    public static void Main()
    {
        // PlayerPrefs are read from a JSON file next to the program, so LEVEL, settings and
        // unlocks carry over between runs. A missing file starts with empty prefs.
        PlayerPrefs.UseFile(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        build();
        // This is the board before any command, after build has already run its first frames.
        Console.Write(describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines get no echo and run no frame.
            if (line.Trim().Length == 0) continue;
            // The echo lets a transcript show which output came from which command.
            Console.WriteLine("> " + line.Trim());
            try
            {
                run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("commands: swipe up|down|left|right, key Q|N|W|E|S, tap, wait SECONDS, click NAME [N]");
            }
            // Saved after every line, rejected ones included.
            PlayerPrefs.Save();
            Console.Write(describe());
        }
    }

    public static void run(string line)
    {
        // Empty pieces are dropped, so extra spaces between words are harmless. words[0] exists
        // because Main skips blank lines.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "swipe":
                // Swipes start at the centre of the stub's 1080x1920 screen and move 300 units, so
                // "swipe up" touches (540,960) for one frame and (540,1260) for the next. The
                // release is seen in settle's first frame.
                var from = new Vector3(540, 960, 0);
                Input.Touch(from);
                step();
                Input.Touch(from + words[1] switch
                {
                    "up" => new Vector3(0, 300, 0),
                    "down" => new Vector3(0, -300, 0),
                    "left" => new Vector3(-300, 0, 0),
                    "right" => new Vector3(300, 0, 0),
                    _ => throw new ArgumentException(words[1])
                });
                step();
                Input.Release();
                break;
            case "tap":
                // A tap is a press low on the screen for one frame. The release is seen in
                // settle's first frame.
                Input.Touch(new Vector3(540, 200, 0));
                step();
                Input.Release();
                break;
            case "key":
                // Upper-cased so that "key q" names KeyCode.Q. The press is seen in settle's first
                // frame and cleared after it.
                Input.PressKey(Enum.Parse<KeyCode>(words[1].ToUpperInvariant()));
                break;
            case "wait":
                // The bound is parsed again on each pass, and each frame is 1/60 s, so "wait 2"
                // runs about 120 frames. Returning skips settle, so a wait runs just those frames.
                for (float t = 0; t < float.Parse(words[1], CultureInfo.InvariantCulture); t += 1f / 60f) step();
                return;
            case "click":
                // N is 1-based and counts matching buttons in creation order. "click use" and
                // "click use 1" are the same, while "click use 0" finds nothing.
                int n = words.Length > 2 ? int.Parse(words[2]) : 1;
                // Only enabled buttons whose object is active all the way up the tree count. A
                // hidden button gives the "no button" line instead of a click.
                Button button = Resources.FindObjectsOfTypeAll<Button>().Where(b => b.gameObject.name == words[1] && b.enabled && b.gameObject.activeInHierarchy).ElementAtOrDefault(n - 1);
                if (button == null)
                {
                    Console.WriteLine($"no button {words[1]} {n} on screen");
                    return;
                }
                // The listeners are called at once, in the order they were added, outside any
                // frame.
                button.onClick.Invoke();
                break;
            default:
                throw new ArgumentException(words[0]);
        }
        // Every command that completes, except wait and a missed click, then runs frames until the
        // game is quiet.
        settle();
    }

    // frames until the board is still and no timer falls due soon
    static void settle()
    {
        // Runs at least one frame and at most 600 (10 s at 60 a second). Busy(3f) holds while a
        // tween moves a Transform or a timer is due within 3 s. So UIController's playNextLevel,
        // 1.5 s after a completed level, runs inside the same command, while a timer further out
        // is left for wait.
        int frames = 0;
        do
        {
            step();
        }
        while (++frames < 600 && PlayerLoop.Busy(3f));
    }

    // the board and LEVEL
    public static string describe()
    {
        // LEVEL is the saved zero-based index, read through LevelManager, so the first level
        // prints as LEVEL 0.
        string level = "LEVEL " + LevelManager.instance.LEVEL;
        if (GameController.instance.gameMode == GameMode.IMPUZZLEBLE) level += ", impuzzle level " + GameController.instance.lastPlayedImpuzzleLevel;
        return TextView.Render() + level + "\n";
    }

    // a frame, then what it showed or hid and the texts and pictures it changed
    static void step()
    {
        PlayerLoop.Step();
        var text = new StringBuilder();

        // Every object below the canvas, active or not, including ones created this frame.
        var ui = Resources.FindObjectsOfTypeAll<GameObject>().Where(go => onCanvas(go.transform)).ToList();
        // An object seen for the first time counts as changed only if it is active, so panels
        // built hidden stay silent until they are shown.
        bool changed(GameObject go) => shown.TryGetValue(go, out bool was) ? was != go.activeInHierarchy : go.activeInHierarchy;
        // A change is listed only at its topmost changed object: a panel that appears with its
        // children prints once as a tree, not once per child.
        var changes = ui.Where(go => changed(go) && !(go.transform.parent != null && changed(go.transform.parent.gameObject))).ToList();
        // Example: the skins button with its active label gives skins[skinsText "+skins"]. The
        // hidden ! badge is left out because only children with activeSelf are included.
        string tree(GameObject go)
        {
            var inside = ui.Where(c => c.transform.parent == go.transform && c.activeSelf).Select(tree).ToList();
            return go.name + (go.GetComponent<Text>() is Text t ? $" \"{t.text}\"" : "") + (inside.Count > 0 ? "[" + string.Join(", ", inside) + "]" : "");
        }
        if (changes.Any(go => go.activeInHierarchy)) text.AppendLine("shown: " + string.Join(", ", changes.Where(go => go.activeInHierarchy).Select(tree)));
        if (changes.Any(go => !go.activeInHierarchy)) text.AppendLine("hidden: " + string.Join(", ", changes.Where(go => !go.activeInHierarchy).Select(go => go.name)));
        // Every UI object's current state is recorded, changed or not, so the next frame is
        // compared with this one.
        foreach (GameObject go in ui)
        {
            shown[go] = go.activeInHierarchy;
            Text label = go.GetComponent<Text>();
            // A text change prints only for a label already seen with another value, even if the
            // label is hidden at the time.
            if (label != null && texts.TryGetValue(label, out string said) && said != label.text) text.AppendLine($"text {go.name}: \"{label.text}\"");
            if (label != null) texts[label] = label.text;
            Image image = go.GetComponent<Image>();
            if (image != null && sprites.TryGetValue(image, out Sprite was) && was != image.sprite)
            {
                Rect size = image.rectTransform.rect;
                // A size is added only when the RectTransform has one: crossAd, set to 900x1200,
                // prints "image crossAd: NAME 900x1200". A removed sprite prints an empty name.
                text.AppendLine($"image {go.name}: {image.sprite?.name}" + (size.width > 0 ? $" {size.width}x{size.height}" : ""));
            }
            if (image != null) sprites[image] = image.sprite;
        }
        Console.Write(text);
    }

    /// <summary>
    /// True only for strict descendants of canvas. The canvas itself has no parent and gives false.
    /// </summary>
    static bool onCanvas(Transform t) => t != null && (t.parent == canvas || onCanvas(t.parent));

    public static void build()
    {
        // Engine state is wiped first, and the host's own records with it, since they refer to
        // objects of the scene being replaced.
        PlayerLoop.Reset();
        shown.Clear();
        texts.Clear();
        sprites.Clear();
        // Clearing the legend restarts TextView's letters for new colours at a.
        TextView.legend.Clear();

        // The stub's Camera constructor makes this Camera.main.
        new GameObject("Main Camera").AddComponent<Camera>();
        canvas = new GameObject("Canvas").transform;
        // Seeded because the canvas is never in step's list. Unseeded, it would count as newly
        // shown, and step would suppress every direct child of it as covered by a changed parent.
        shown[canvas.gameObject] = true;
        var managers = new GameObject("Managers");

        // the ball, its trail, skins and the ground under the board
        var ball = new GameObject("Player");
        // TextView draws this transform and everything under it, the skin spheres included, as @.
        TextView.marked = ball.transform;
        PlayerController player = ball.AddComponent<PlayerController>();
        player.trailRenderer = part("Trail", ball.transform).AddComponent<TrailRenderer>();
        // The ground cube sits at y -1, below the board cells at y 0. TextView keeps the highest
        // renderer per cell, so it shows the ground only where no cell covers it.
        player.bgPlane = GameObject.CreatePrimitive(PrimitiveType.Cube);
        player.bgPlane.transform.position = new Vector3(0, -1, 0);
        player.bgMaterialList = new List<Material> { new Material { color = new Color(0.9f, 0.9f, 1f) }, new Material { color = new Color(1f, 0.9f, 0.9f) } };
        player.skinMainColorList = new List<Color> { new Color(1, 1, 1), new Color(0.1f, 0.8f, 0.3f), new Color(0.6f, 0.2f, 0.9f), new Color(1f, 0.5f, 0.7f) };
        // This is the same list, not a copy, so both are indexed by skin id.
        player.skinTellerImageColorList = player.skinMainColorList;
        player.skinGameobjectList = new List<GameObject>();
        // Four skin spheres go under the ball, with only skin0 shown. Each takes its colour from
        // the list above by the same index.
        for (int i = 0; i < 4; i++)
        {
            GameObject skin = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            skin.name = "skin" + i;
            skin.transform.SetParent(ball.transform, false);
            skin.SetActive(i == 0);
            skin.GetComponent<MeshRenderer>().material.color = player.skinMainColorList[i];
            player.skinGameobjectList.Add(skin);
        }

        // All managers sit on one object. Their Awake and Start wait for the first frame, in the
        // settle at the end of build. Every Awake in a frame runs before any Start, so the order
        // of these AddComponent calls does not decide which instance fields are set when Start
        // reads them.
        GameController game = managers.AddComponent<GameController>();
        game.myPlayerController = player;
        game.confettiParticleSystem = new GameObject("Confetti").AddComponent<ParticleSystem>();

        LevelManager levels = managers.AddComponent<LevelManager>();
        levels.wallColor = new Color(0.2f, 0.2f, 0.25f);
        levels.floorColor = new Color(0.95f, 0.95f, 0.95f);
        // Wall and floor get fixed characters. Any other colour, such as paint, gets the next free
        // letter in TextView.
        TextView.legend[levels.wallColor] = '#';
        TextView.legend[levels.floorColor] = '.';

        AdManager ads = managers.AddComponent<AdManager>();
        managers.AddComponent<RetentionManager>();
        RateUs rate = managers.AddComponent<RateUs>();
        Purchaser purchaser = managers.AddComponent<Purchaser>();
        SoundManager sound = managers.AddComponent<SoundManager>();
        VibrationManager vibration = managers.AddComponent<VibrationManager>();
        SettingsManager settings = managers.AddComponent<SettingsManager>();
        SkinManager skins = managers.AddComponent<SkinManager>();
        ImpuzzlebleManager impuzzle = managers.AddComponent<ImpuzzlebleManager>();
        UIController hud = managers.AddComponent<UIController>();
        CrossManager cross = managers.AddComponent<CrossManager>();

        // the HUD
        hud.levelTellerImageContainer = part("levelTeller", canvas).AddComponent<Image>();
        hud.swipeHint = part("swipeHint", canvas);
        // replay starts shown, while skip and exitPuzzle start hidden.
        hud.replayButton = button("replay", canvas, game.restartLevel);
        hud.skipButton = button("skip", canvas, ads.ShowIncentivizedAdForSkipLevel, false);
        hud.exitPuzzleButton = button("exitPuzzle", canvas, impuzzle.impuzzleLevelExitClicked, false).gameObject;
        button("noAds", canvas, purchaser.BuyNoAds);
        button("restore", canvas, purchaser.RestorePurchases);

        // the settings menu
        button("settings", canvas, settings.settingsButtonClicked);
        // Settings entries start hidden with a fully transparent image. The returned Image is the
        // one whose sprite SoundManager and VibrationManager set in Start.
        settings.vibrationButton = fadedButton("vibration", vibration.vibrationButtonClicked);
        settings.soundButton = fadedButton("sound", sound.soundButtonClicked);
        settings.ppButton = fadedButton("privacy", settings.ppButtonClicked);
        settings.settings_tutorial_panel = part("settingsTutorial", canvas, false);
        sound.audioSource = managers.AddComponent<AudioSource>();
        sound.movementClip = new AudioClip { name = "roll" };
        sound.successClip = new AudioClip { name = "success" };
        sound.soundOnSprite = sprite("soundOn");
        sound.soundOffSprite = sprite("soundOff");
        vibration.vibrationOnSprite = sprite("vibrationOn");
        vibration.vibrationOffSprite = sprite("vibrationOff");

        // skins: 0 default, 1 at level 5, 2 at impuzzle level 2, 3 on day 3
        Button skinsButton = button("skins", canvas, skins.skinButtonClicked);
        skins.skinsText = part("skinsText", skinsButton.transform).AddComponent<Text>();
        skins.skinsText.text = "+skins";
        // The ! badge starts hidden.
        skins.skinUnlem = part("!", skinsButton.transform, false);
        skins.skinPanel = part("skinPanel", canvas, false);
        skins.karakterMaskGridImage = part("karakterMask", skins.skinPanel.transform).AddComponent<Image>();
        button("skinsClose", skins.skinPanel.transform, skins.skinHideClicked);
        // The index in this list is the skin id, matching skinGridItemList and the skin spheres
        // above.
        skins.skinDefinitionList = new List<SkinDefinition>
        {
            new SkinDefinition { unlockType = UnlockType.STANDART, unlockValue = 0, descriptionText = "the ball", sprite = sprite("skin0") },
            new SkinDefinition { unlockType = UnlockType.STANDART, unlockValue = 5, descriptionText = "level 5", sprite = sprite("skin1") },
            new SkinDefinition { unlockType = UnlockType.IMPUZZLEBLE, unlockValue = 2, descriptionText = "impuzzle 2", sprite = sprite("skin2") },
            new SkinDefinition { unlockType = UnlockType.RETENTION_DAY, unlockValue = 3, descriptionText = "day 3", sprite = sprite("skin3") },
        };
        skins.skinGridItemList = new List<SkinGridItem>();
        for (int i = 0; i < 4; i++)
        {
            // Created with no listener, then given the grid item's clicked once that component
            // exists.
            Button skinButton = button("skin" + i, skins.skinPanel.transform, null);
            SkinGridItem item = skinButton.gameObject.AddComponent<SkinGridItem>();
            skinButton.onClick.AddListener(item.clicked);
            item.bgImage = skinButton.GetComponent<Image>();
            item.skinImageContainer = part("picture", skinButton.transform).AddComponent<Image>();
            item.descriptionText = part("description", skinButton.transform).AddComponent<Text>();
            item.lockBgColor = new Color(0.5f, 0.5f, 0.5f);
            item.unLockedBgColor = new Color(1, 1, 1);
            item.activeBgColor = new Color(0.3f, 1f, 0.3f);
            item.playerController = player;
            skins.skinGridItemList.Add(item);
        }
        // The unlock popup starts hidden. Its use button hands the remembered skin id to
        // useSkinClicked.
        hud.skinUnlockedPanel = part("skinUnlockedPanel", canvas, false);
        hud.skinUnlockedImage = part("skinUnlockedImage", hud.skinUnlockedPanel.transform).AddComponent<Image>();
        button("use", hud.skinUnlockedPanel.transform, hud.useSkinClicked);

        // impuzzleble mode: the panel, its grid item prefab and its warnings
        button("impuzzle", canvas, impuzzle.showPanel);
        impuzzle.impuzzleBlePanel = part("impuzzlePanel", canvas, false);
        button("impuzzleClose", impuzzle.impuzzleBlePanel.transform, impuzzle.closePanel);
        impuzzle.viewPort = part("viewPort", impuzzle.impuzzleBlePanel.transform).AddComponent<Image>();
        impuzzle.gridParent = part("grid", impuzzle.viewPort.transform).transform;
        impuzzle.warningPanel = okPanel("warning", impuzzle.impuzzleBlePanel.transform);
        impuzzle.notNowWarningPanel = okPanel("notNow", canvas);
        impuzzle.impuzzlebePanelSuggestorPanel = okPanel("suggestor", canvas);
        // Kept inactive and outside the canvas, so it never runs Awake, Start or Update and never
        // appears in step's reports. The stub's Instantiate copies it and points the Button
        // listener at the copy's own grid item.
        var prefab = new GameObject("puzzle");
        prefab.SetActive(false);
        ImpuzzlebleGridItem gridItem = prefab.AddComponent<ImpuzzlebleGridItem>();
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>().onClick.AddListener(gridItem.gridItemClicked);
        prefab.AddComponent<Animation>();
        gridItem.idText = part("id", prefab.transform).AddComponent<Text>();
        gridItem.completedImage = part("completed", prefab.transform).AddComponent<Image>();
        gridItem.currentImage = part("current", prefab.transform).AddComponent<Image>();
        gridItem.notNowBg = part("notNow", prefab.transform).AddComponent<Image>();
        gridItem.comingSoonPanel = part("comingSoon", prefab.transform);
        impuzzle.impuzzlebleGridItemPrefab = gridItem;

        // rate us
        rate.androidPopUp = part("ratePopup", canvas, false);
        // The popup's three answers pass -1, 0 and 1 to one handler.
        button("rateNever", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(-1));
        button("rateLater", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(0));
        button("rateNow", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(1));

        // cross-promotion: the big ad in its frame, and the small icon
        cross.playerController = player;
        cross.parent = part("crossAdPanel", canvas, false);
        cross.image = button("crossAd", cross.parent.transform, null).GetComponent<Image>();
        // The size is set so that step prints the ad picture's dimensions when its sprite changes.
        cross.image.rectTransform.sizeDelta = new Vector2(900, 1200);
        button("crossClose", cross.parent.transform, cross.CloseAd);
        cross.iconParentForDisable = part("crossIconParent", canvas, false);
        // The icon has a Button with no listener, so clicking it does nothing here.
        cross.miniIcon = part("crossIcon", cross.iconParentForDisable.transform, false).AddComponent<RawImage>();
        cross.miniIcon.gameObject.AddComponent<Button>();
        cross.iconText = part("crossIconText", cross.iconParentForDisable.transform, false).AddComponent<Text>();

        // The first frames run every Awake and Start, then settle continues until start-up tweens
        // and near timers are done.
        settle();
    }

    /// <summary>
    /// The world position stays, but every object here is at the origin, so local and world
    /// positions agree.
    /// </summary>
    static GameObject part(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// onClick may be null for callers that add their listener only after creating the component
    /// that owns it.
    /// </summary>
    static Button button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = part(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Image fadedButton(string name, UnityAction onClick)
    {
        Image image = button(name, canvas, onClick, false).GetComponent<Image>();
        image.color = new Color(1, 1, 1, 0);
        return image;
    }

    static GameObject okPanel(string name, Transform parent)
    {
        GameObject panel = part(name + "Panel", parent, false);
        // The lambda captures this panel, so each OK button hides only its own panel.
        button(name + "Ok", panel.transform, () => panel.SetActive(false));
        return panel;
    }

    static Sprite sprite(string name)
    {
        // A blank 100x100 sprite: only its name reaches the output.
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
