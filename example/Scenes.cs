// The host's scenes: Game_Menu and the four levels, built from the game's classes and wired as the
// inspector would wire them. Art is blank: an object carries only the components the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene afresh on every load from plain objects and the game's components, and fills
/// three tables that Program.Run reads: Buttons for tap, Triggers for down and up, Sliders for
/// slide. Clear empties all three at the start of each build, so only the loaded scene's entries
/// can be reached.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// What the loaded scene's buttons call when tapped, the Left and Right event triggers, and the
    /// sliders' OnValueChanged calls.
    /// </summary>
    public static readonly Dictionary<string, (GameObject obj, Action click)> Buttons = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// Keyed by object name; the action gets true on pointer down and false on pointer up.
    /// </summary>
    public static readonly Dictionary<string, Action<bool>> Triggers = new Dictionary<string, Action<bool>>();
    /// <summary>
    /// Keyed by slider name; Run calls the entry after it has set the slider's value.
    /// </summary>
    public static readonly Dictionary<string, Action> Sliders = new Dictionary<string, Action>();

    public static void Register()
    {
        Engine.AddScene("Game_Menu", BuildMenu);
        // Scene names come from Level.ToString, so each level's scene is named after its enum
        // member.
        foreach (Level level in new[] { Level.Classic, Level.Energy, Level.Accuracy, Level.Racing })
        {
            // The foreach variable is fresh on each pass, so each builder keeps its own level.
            Engine.AddScene(level.ToString(), () => BuildLevel(level));
        }
    }

    static void BuildMenu()
    {
        // Without this the previous scene's buttons, triggers and sliders would stay tappable.
        Clear();
        GameObject menu = Obj("Menu", null);
        MenuManager manager = menu.AddComponent<MenuManager>();
        menu.AddComponent<AudioSource>();
        manager.buttonsClip = new AudioClip { name = "ButtonClick" };
        LocalizationManager localization = menu.AddComponent<LocalizationManager>();
        LevelsScript levels = menu.AddComponent<LevelsScript>();
        // The chained assignment adds one LevelManager and both stores it in LevelsScript and
        // keeps it locally.
        LevelManager levelManager = levels.levelManager = menu.AddComponent<LevelManager>();
        MenuColorSheme colorSheme = menu.AddComponent<MenuColorSheme>();

        var texts = new List<Texts>();
        var menuButtons = new List<Menu_Button>();
        // Collects every localized text; the list goes to LocalizationManager at the end of the
        // build.
        void Localize(Text text, string rus, string en) => texts.Add(new Texts { text = text, rusText = rus, enText = en });

        GameObject canvas = Obj("Canvas", null);
        levels.moneyCount = Label(canvas, "Coins", "0");
        // Adds a tappable button under the canvas, an optional localized Text, and a Menu_Button
        // with Border and Inner child images; every look is kept for the colour schemes.
        GameObject MenuButton(string name, Action click, string rus = null, string en = null)
        {
            GameObject obj = Button(canvas, name, click);
            if (rus != null)
            {
                Localize(obj.AddComponent<Text>(), rus, en);
            }
            Menu_Button look = obj.AddComponent<Menu_Button>();
            look.borderImage = Add<Image>(obj, "Border");
            look.InImage = Add<Image>(obj, "Inner");
            menuButtons.Add(look);
            return obj;
        }

        MenuButton("Classic", () => levels.LoadLevel("Classic"), "Классика", "Classic");
        var levelButtons = new List<LevelButton>();
        foreach (var (name, price, rus) in new[] { ("Energy", 25, "Энергия"), ("Accuracy", 50, "Точность"), ("Racing", 75, "Гонка") })
        {
            LevelButton button = null;
            // button is declared first so the lambda captures it; the lambda runs only on a tap,
            // after this line has stored the LevelButton, so LoadLevel gets the component rather
            // than null.
            button = MenuButton(name, () => levels.LoadLevel(button)).AddComponent<LevelButton>();
            button.price = price;
            button.levelName = name;
            // Each level button gets a Price label and a Name label; the Name label starts hidden
            // and is localized with the level name as its English text.
            button.priceElement = Label(button.gameObject, "Price", price.ToString()).gameObject;
            Text title = Label(button.gameObject, "Name", name);
            Localize(title, rus, name);
            button.levelNameText = title.gameObject;
            title.gameObject.SetActive(false);
            levelButtons.Add(button);
        }
        // The array holds Energy, Accuracy and Racing in that order, priced 25, 50 and 75.
        levelManager.buttons = levelButtons.ToArray();
        MenuButton("Settings", () => manager.OpenSettings(true), "Настройки", "Settings");
        MenuButton("Learn", () => manager.OpenLearnWin(true), "Обучение", "Learn");
        MenuButton("Ads", levels.ShowRewardedAds, "Монеты за рекламу", "Coins for an ad");
        MenuButton("Rate", manager.RateGame, "Оценить", "Rate");
        MenuButton("Exit", manager.ExitGame, "Выход", "Exit");

        GameObject settings = manager.SettingsWin = Obj("SettingsWin", canvas);
        // The Tilt and Touches labels are children of the one Control button, which calls
        // ChangeInput.
        GameObject control = Button(settings, "Control", manager.ChangeInput);
        manager.tiltButton = Label(control, "Tilt", "Tilt").gameObject;
        manager.touchesButton = Label(control, "Touches", "Touches").gameObject;
        Localize(manager.tiltButton.GetComponent<Text>(), "Наклон", "Tilt");
        Localize(manager.touchesButton.GetComponent<Text>(), "Касания", "Touches");
        // Registered in Sliders, so "slide Sensitivity n" sets the value and then calls
        // ChangeSensitivity.
        manager.sensitivity = SliderAt(settings, "Sensitivity", manager.ChangeSensitivity);
        GameObject sound = Button(settings, "Sound", manager.ChangeSounds);
        manager.soundL = Add<Image>(sound, "SoundL");
        manager.soundR = Add<Image>(sound, "SoundR");
        foreach (string language in new[] { "Русский", "English" })
        {
            // Each language button passes the same string to both LocalizationManager and
            // MenuManager.
            Action choose = () =>
            {
                localization.SetLanguage(language);
                manager.SetLanguageParametr(language);
            };
            // The tap key is "English" or "Russian", while the label shows the language string
            // itself.
            Text label = Button(settings, language == "English" ? "English" : "Russian", choose, language).GetComponent<Text>();
            if (language == "English") manager.en = label; else manager.rus = label;
        }
        Button(settings, "CloseSettings", () => manager.OpenSettings(false), "X");
        // While inactive, Find skips the window and tap's activeInHierarchy guard rejects its
        // buttons.
        settings.SetActive(false);

        GameObject learn = manager.LearnWin = Obj("LearnWin", canvas);
        Localize(Label(learn, "LearnText", ""), "Наклоняйте телефон или касайтесь экрана, чтобы облетать препятствия.", "Tilt the phone or touch the screen to fly around the obstacles.");
        Button(learn, "CloseLearn", () => manager.OpenLearnWin(false), "X");
        learn.SetActive(false);

        GameObject success = levels.successfullyAds = Obj("AdsSuccess", canvas);
        Localize(Label(success, "SuccessText", ""), "Вы получили 25 монет!", "You got 25 coins!");
        Button(success, "AdsOk", levels.CloseSuccessfullyWin, "OK");
        success.SetActive(false);

        NotEnoughMoney popup = Add<NotEnoughMoney>(canvas, "NotEnoughMoney");
        Localize(Label(popup.gameObject, "NotEnoughText", ""), "Недостаточно монет", "Not enough coins");
        popup.leftCount = Label(popup.gameObject, "LeftCount", "");
        popup.rightCount = Label(popup.gameObject, "RightCount", "");
        popup.anim = popup.gameObject.AddComponent<Animator>();
        // By the Animator in Components.cs, the entry state plays whenever the popup becomes
        // active; the CloseNotEnoughMoney state calls Disable on the popup's scripts 0.5 s after
        // it starts, if it is still playing and the object is active.
        popup.anim.entry = "OpenNotEnoughMoney";
        popup.anim.events["CloseNotEnoughMoney"] = ("Disable", 0.5f);
        levels.notEnoughMoneyWin = popup.gameObject;
        popup.gameObject.SetActive(false);

        localization.allTextInScene = texts.ToArray();
        colorSheme.menuButtons = menuButtons.ToArray();
        // Colors takes four values in order: border at start, border pressed, inner at start,
        // inner pressed.
        colorSheme.schemes = new[]
        {
            Colors(0x00BFFF, 0xFFFFFF, 0x08203A, 0x0070B0),
            Colors(0xFF4F9A, 0xFFE0F0, 0x3A0820, 0xB0004F),
            Colors(0x7CFF4F, 0xF0FFE0, 0x123A08, 0x3FA000)
        };
    }

    static void BuildLevel(Level level)
    {
        // racing gates the acceleration preload and the race objects.
        Clear();
        bool racing = level == Level.Racing;

        // The track: the pool with its prefabs, the spawner on its path, and the deactivator.
        GameObject prefabs = Obj("Prefabs", null);
        // The prefab root is inactive, so the templates under it stay out of Find, touch and show.
        prefabs.SetActive(false);
        PoolObjects pool = Add<PoolObjects>(null, "Pool");
        string[] names = { "Obstacle", "Rotor", "Obstacle", "Obstacle", "Star", "Cosmo-Filling", "Cosmo-War", "Crystal", "Acceleration", "Bullet", "Money" };
        // A prefab's pool id is its index in names, so Obstacle sits at 0, 2 and 3, Rotor at 1,
        // Star at 4 and Money at 10; each entry, including a repeated name, gets its own prefab.
        pool.data = new PoolData { objects = names.Select((name, id) => new PoolObject { name = name, id = id, prefab = Prefab(prefabs, name) }).ToArray() };
        GameObject track = Obj("Track", null);

        GameObject spawnerPath = Obj("SpawnerPath", null);
        Animator spawnerMove = spawnerPath.AddComponent<Animator>();
        spawnerMove.state = "SpawnerMove";
        SpawnObjects spawner = Add<SpawnObjects>(spawnerPath, "Spawner");
        spawner.transform.localPosition = new Vector3(0, 0, 30);
        spawner.collectablePosition = Obj("CollectablePosition", spawner.gameObject).transform;
        spawner.collectablePosition.localPosition = new Vector3(0, -2, 0);
        spawner.currentLevel = level;
        spawner.pool = pool;
        spawner.objectsParent = track.transform;
        spawner.spawnerMove = spawnerMove;
        // Aligned with the pool ids, eleven entries for eleven names; id 8, Acceleration, is
        // preloaded only in Racing.
        spawner.preloadCountByIDs = new[] { 6, 6, 6, 6, 8, 3, 3, 4, racing ? 4 : 0, 5, 8 };
        spawner.variantesList = new SpawnVariantesList
        {
            variantes = level == Level.Classic ? new[] { Pattern(0, 4, 4, 5), Pattern(1, 7, 10), Pattern(2, 6, 4) }
                : racing ? new[] { Pattern(0, 8, 10), Pattern(1, 7, 8) }
                : new[] { Pattern(0, 10, 7), Pattern(1, 6, 10), Pattern(3, 7) }
        };

        ObstacleDeactivate deactivator = Add<ObstacleDeactivate>(null, "Deactivator");
        deactivator.pool = pool;
        // The Collider lets a "touch" command pair the deactivator with another object.
        deactivator.gameObject.AddComponent<Collider>();

        // The player: its path, the mover that follows it, and the player on the tube's wall.
        GameObject playerPath = Obj("PlayerPath", null);
        Animator playerMove = playerPath.AddComponent<Animator>();
        playerMove.state = "PlayerMove";
        PlayerMover mover = Add<PlayerMover>(null, "Mover");
        mover.followPathObject = playerPath.transform;
        GameObject playerObj = Obj("Player", mover.gameObject, "Player");
        // The player sits 2 below its mover, the same offset as the spawner's collectable
        // position.
        playerObj.transform.localPosition = new Vector3(0, -2, 0);
        playerObj.AddComponent<Collider>();
        PlayerController player = playerObj.AddComponent<PlayerController>();
        player.audioSource = playerObj.AddComponent<AudioSource>();
        player.coinsPickUpClip = new AudioClip { name = "CoinsPickUp" };
        player.accelerationClip = new AudioClip { name = "Acceleration" };
        player.collisionClip = new AudioClip { name = "Collision" };
        player.shootingClip = new AudioClip { name = "Shooting" };
        player.cosmoFillingClip = new AudioClip { name = "CosmoFilling" };
        player.bulletStartPos = Obj("BulletStart", playerObj).transform;
        player.currentLevel = level;
        player.playerMove = playerMove;
        player.spawner = spawner;
        player.fuelConsuption = 50;

        // The canvases.
        UI_Controller ui = Add<UI_Controller>(null, "UI");
        ui.currentLevel = level;
        ui.controller = player;
        // Player and UI hold references to each other.
        player.ui_controller = ui;

        GameObject play = ui.playCanvas = Obj("PlayCanvas", ui.gameObject);
        player.scoreTextFw = Label(play, "ScoreFw", "0");
        player.scoreTextBk = Label(play, "ScoreBk", "0");
        player.starCountText = Label(play, "Stars", "0");
        player.starAnim = player.starCountText.gameObject.AddComponent<Animator>();
        player.starCountText.gameObject.SetActive(false);
        player.fuelSlider = SliderAt(play, "Fuel", null);
        // The fuel slider is shown only in Classic, and it has no OnValueChanged entry, so "slide
        // Fuel" reaches default.
        player.fuelSlider.gameObject.SetActive(level == Level.Classic);
        player.shotButton = Button(play, "Shot", player.Shot, "Shot");
        player.shotButton.SetActive(false);
        Button(play, "Pause", ui.OpenMenuCanvas, "||");
        ui.touchesButtons = Obj("TouchButtons", play);
        Obj("Left", ui.touchesButtons);
        Obj("Right", ui.touchesButtons);
        // Left and Right carry no pointer handlers, so down and up reach the player only through
        // these triggers.
        Triggers["Left"] = player.LeftClick;
        Triggers["Right"] = player.RightClick;
        play.SetActive(false);

        GameObject menu = ui.menuCanvas = Obj("MenuCanvas", ui.gameObject);
        player.maxScoreTextFw = Label(menu, "BestFw", "0");
        player.maxScoreTextBk = Label(menu, "BestBk", "0");
        ui.moneyCount = Label(menu, "Coins", "0");
        Button(menu, "Play", ui.StartGame, "Play");
        Button(menu, "Settings", () => ui.OpenSettings(true), "Settings");
        Button(menu, "Menu", ui.BackToMenu, "Menu");
        ui.deadAnimator = Add<DisableAnimatedObject>(menu, "Death").gameObject;
        Animator death = ui.deadAnimator.AddComponent<Animator>();
        death.entry = "Dead";
        // One second after Dead starts, Disable is sent to the object's scripts, which include
        // DisableAnimatedObject.
        death.events["Dead"] = ("Disable", 1);
        ui.deadAnimator.SetActive(false);

        GameObject settings = ui.settingsCanvas = Obj("SettingsCanvas", ui.gameObject);
        GameObject control = Button(settings, "Control", ui.ChangeInput);
        ui.tilt = Label(control, "Tilt", "Tilt").gameObject;
        ui.touches = Label(control, "Touches", "Touches").gameObject;
        // One slider serves both UI and player; sliding it calls the player's ChangeSensitivity.
        ui.sensitivity = player.sensitivitySlider = SliderAt(settings, "Sensitivity", player.ChangeSensitivity);
        Button(settings, "CloseSettings", () => ui.OpenSettings(false), "X");
        settings.SetActive(false);

        AdvertisingScript ads = Add<AdvertisingScript>(null, "Advertising");
        ads.spawner = spawner;
        ads.controller = player;
        ads.showAdsOrNo = ui.showAdsOrNo = Obj("ShowAdsOrNo", ui.gameObject);
        Button(ui.showAdsOrNo, "WatchAd", ads.ShowRewardedAds, "Watch an ad: +500 fuel");
        Button(ui.showAdsOrNo, "NoThanks", ui.NoShowAds, "No, thanks");
        ui.showAdsOrNo.SetActive(false);

        ColorizeGame tunnel = Add<ColorizeGame>(null, "Tunnel");
        // The tunnel starts with this material colour; colors holds three others.
        tunnel.material = new Material { name = "Tunnel", color = new Color(0.1f, 0.1f, 0.3f) };
        tunnel.colors = new[] { new Color(0.2f, 0.4f, 1), new Color(1, 0.3f, 0.6f), new Color(0.3f, 1, 0.5f) };

        if (racing)
        {
            BuildRace(ui, player, spawner, mover, playerMove);
        }
    }

    static void BuildRace(UI_Controller ui, PlayerController player, SpawnObjects spawner, PlayerMover mover, Animator playerMove)
    {
        RaceManager race = ui.race = Add<RaceManager>(null, "Race");
        race.spawner = spawner.transform;
        race.player = player;
        race.controller = ui;
        // The seconds are padded to two digits by the "00" format.
        race.timerText = Label(ui.playCanvas, "Timer", race.raceTime / 60 + ":" + (race.raceTime % 60).ToString("00"));
        race.playerRewards = new[] { 100, 60, 30, 10 };
        race.rewardWin = Obj("RewardWin", ui.gameObject);
        race.playerPosText = Label(race.rewardWin, "Place", "");
        race.moneyRewardText = Label(race.rewardWin, "Reward", "");
        Button(race.rewardWin, "RewardOk", race.CloseRewardWin, "OK");
        race.rewardWin.SetActive(false);

        // The player's Racer sits on the mover and uses the player path's animator.
        Racer you = mover.gameObject.AddComponent<Racer>();
        you.manager = race;
        you.racerName = "Player";
        you.anim = playerMove;
        var racers = new List<Racer> { you };
        var motos = new List<Moto>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject bot = Obj("Bot" + i, null);
            // A racer covers its speed, 0.5, in a second, so the bots start close behind.
            bot.transform.localPosition = new Vector3(0, -2, -0.1f * i);
            bot.AddComponent<Collider>();
            Racer racer = bot.AddComponent<Racer>();
            racer.isBot = true;
            racer.manager = race;
            racer.racerName = "Bot" + i;
            racer.anim = bot.AddComponent<Animator>();
            racer.anim.state = "BotMove";
            Moto moto = bot.AddComponent<Moto>();
            moto.pivot = Obj("Pivot", bot).transform;
            // Each bot gets a Booster child whose MotoAcceleration points back at that bot's
            // Racer.
            Add<MotoAcceleration>(bot, "Booster").motoRacer = racer;
            racers.Add(racer);
            motos.Add(moto);
        }
        // The player comes first, then Bot1 to Bot3.
        race.racers = racers.ToArray();
        // One label per racer, Place1 to Place4.
        race.positions = racers.Select((r, i) => Label(ui.playCanvas, "Place" + (i + 1), "")).ToArray();
        ui.motos = motos.ToArray();
    }

    static GameObject Prefab(GameObject prefabs, string name)
    {
        // Rotor is tagged Obstacle, Crystal and Bullet are Untagged, and every other prefab is
        // tagged with its own name.
        GameObject prefab = Obj(name, prefabs, name == "Rotor" ? "Obstacle" : name == "Crystal" || name == "Bullet" ? "Untagged" : name);
        (name == "Crystal" ? Obj("Cosmo_Crystal", prefab, "Cosmo_Crystal") : prefab).AddComponent<Collider>();
        if (name == "Rotor")
        {
            prefab.AddComponent<ObstacleRotate>().rotateSpeed = 90;
        }
        if (name == "Bullet")
        {
            prefab.AddComponent<Bullet>().rb = prefab.AddComponent<Rigidbody>();
        }
        return prefab;
    }

    /// <summary>
    /// A spawn pattern of these pool IDs, one every quarter of its two seconds; the IDs past 3 are
    /// collectables.
    /// </summary>
    static SpawnVariantes Pattern(params int[] ids) => new SpawnVariantes
    {
        variantName = string.Join(" ", ids),
        variantes = ids.Select(id => new SpawnVariante { obstacleId = id, isCollectable = id > 3, spawnTimeBetween = 0.25f }).ToArray(),
        angleDelta = 45,
        spawnTime = 2,
        nextVariantTime = 6,
        useRandomSignature = true
    };

    static Scheme Colors(params uint[] rgb)
    {
        // Each value is split into red, green and blue by shifts and byte casts, with full alpha:
        // 0x123456 gives (0x12, 0x34, 0x56, 255). At least four values are needed, and any past
        // the fourth are ignored.
        Color32[] c = rgb.Select(v => new Color32((byte)(v >> 16), (byte)(v >> 8), (byte)v, 255)).ToArray();
        return new Scheme { borderColorStart = c[0], borderColorPress = c[1], inImageColorStart = c[2], inImageColorPress = c[3] };
    }

    static void Clear()
    {
        Buttons.Clear();
        Triggers.Clear();
        Sliders.Clear();
    }

    static GameObject Obj(string name, GameObject parent, string tag = "Untagged")
    {
        // Objects are Untagged unless a tag is given; a null parent makes a root object.
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        return obj;
    }

    static T Add<T>(GameObject parent, string name) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static Text Label(GameObject parent, string name, string text)
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    static GameObject Button(GameObject parent, string name, Action click, string label = null)
    {
        GameObject button = Obj(name, parent);
        if (label != null)
        {
            button.AddComponent<Text>().text = label;
        }
        // A later button with the same name replaces the earlier entry, so tap reaches only the
        // last one built.
        Buttons[name] = (button, click);
        return button;
    }

    /// <summary>
    /// A slider from 0 to 100 (the fuel's maximum is set by its script) and its OnValueChanged call.
    /// </summary>
    static Slider SliderAt(GameObject parent, string name, Action changed)
    {
        Slider slider = Add<Slider>(parent, name);
        // maxValue is set to 100, and only a slider given a callback is registered for slide.
        slider.maxValue = 100;
        if (changed != null)
        {
            Sliders[name] = changed;
        }
        return slider;
    }
}
