// The Unity player's part: builds the game's scene in code (blank placeholder art), runs frames and reads the
// player's input, a line each, from standard input until its end or Application.Quit.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives the scene from text commands: Build wires every object before any script wakes, then wait
/// runs several frames, print runs none and every other command runs one.
/// </summary>
public static class Host
{
    /// <summary>
    /// Build runs once, then each input line goes to Do; quit is checked before each read, so a
    /// command that quits ends the loop at once, as the end of input also does.
    /// </summary>
    public static void Main()
    {
        Build();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// wait SECONDS | tap | key NAME | click NAME | send NAME MESSAGE [OTHER] | print NAME; each but wait and print
    /// is followed by one frame.
    public static void Do(string line)
    {
        // Empty entries are dropped, so runs of spaces act as one separator; a blank or all-space
        // line does nothing and runs no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Any command with a second word looks its target up through GameObject.Find, which sees
        // only objects active in the hierarchy; names repeat across screens (buttonRate,
        // scoreLabel, advert, locked), so a path such as GameOver/buttonRate picks one, else the
        // earliest created match wins.
        var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words[0] == "wait")
        {
            // The invariant culture makes a dot the decimal separator whatever the machine's
            // locale.
            float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
            // Each pass counts 1/targetFrameRate seconds, or 1/60 while no rate is set (Reset
            // leaves it at -1), and the rate is read again each pass; the 1e-4 slack stops float
            // rounding from adding a frame, so wait 0.5 at 60 runs 30 steps, not 31.
            for (float elapsed = 0f; elapsed < seconds - 1e-4f && !Engine.quit; elapsed += 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60))
                Engine.Step();
            return;
        }
        if (words[0] == "print")
        {
            // print only reads state: it runs no frame and, through Engine.Find, reports inactive
            // objects too.
            Print(words[1]);
            return;
        }
        // tap and key need no target and only queue input; the Step at the end of Do is the frame
        // that shows it. Key names must match KeyCode exactly, since this Enum.Parse is
        // case-sensitive.
        if (words[0] == "tap") Engine.Tap();
        else if (words[0] == "key") Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
        else if (target == null) Debug.Log("No active object " + (words.Length > 1 ? words[1] : "named"));
        else if (words[0] == "click" && (target.GetComponent<UIButton>() == null || target.GetComponent<UIButton>().isEnabled)) target.SendMessage("OnClick");
        else if (words[0] == "send") target.SendMessage(words[2], Argument(words[2], words.Length > 3 ? words[3] : null));
        // Every command that got this far is followed by exactly one frame, whether or not it did
        // anything.
        Engine.Step();
    }

    /// What physics, the renderer or a plugin hands with the message.
    static object Argument(string message, string other)
    {
        // OnHideUnity takes the fourth word as a bool; bool.Parse accepts true or false in any
        // letter case.
        if (message == "OnHideUnity") return bool.Parse(other);
        // For physics messages the fourth word names the other object, found even when inactive,
        // whose Collider2D is handed over; the engine finds no contacts itself, so this is how
        // trigger and collision callbacks are driven.
        var collider = other == null ? null : Engine.Find(other).GetComponent<Collider2D>();
        // OnTrigger messages get the Collider2D itself, OnCollision ones get it wrapped in a
        // Collision2D, and any other message gets null, which Engine.Call passes only to a method
        // that takes a parameter.
        if (message.StartsWith("OnTrigger")) return collider;
        if (message.StartsWith("OnCollision")) return new Collision2D { collider = collider };
        return null;
    }

    /// <summary>
    /// Writes the object's activeInHierarchy, then one line per component with its public instance
    /// fields and properties and their values; a name that matches nothing prints none.
    /// </summary>
    static void Print(string name)
    {
        var go = Engine.Find(name);
        if (go == null)
        {
            Console.WriteLine(name + ": none");
            return;
        }
        Console.WriteLine(name + ": active " + go.activeInHierarchy);
        foreach (var c in go.GetComponents<Component>())
        {
            // Members declared on Component or Object themselves (transform, gameObject, tag,
            // name, renderer) are dropped as they repeat on every component, while those of
            // subclasses, such as Behaviour.enabled, stay; indexers are skipped because GetValue
            // without index arguments would throw.
            var members = c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.DeclaringType.Assembly != typeof(Component).Assembly || m.DeclaringType.IsSubclassOf(typeof(Component)))
                .Where(m => m is FieldInfo || m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0);
            // Property values come from running their getters.
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", members.Select(m =>
                m.Name + " " + Show(m is FieldInfo ? ((FieldInfo)m).GetValue(c) : ((PropertyInfo)m).GetValue(c)))));
        }
    }

    /// <summary>
    /// Unity objects print through ToString, which gives their name; strings stay whole though
    /// enumerable; other collections recurse, so a List&lt;string&gt; holding a and b prints [a,
    /// b].
    /// </summary>
    static string Show(object value)
    {
        if (value == null) return "null";
        if (value is UnityEngine.Object || value is string || !(value is IEnumerable)) return value.ToString();
        return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Show)) + "]";
    }

    /// <summary>
    /// The parent goes first because its setter keeps the world position; x and y set afterwards
    /// are relative to the parent, as with Player at x -1 under Driver.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Every texture is blank and 64 by 64, so only the sprite's name tells the pieces apart.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name, texture = new Texture2D(64, 64) };
    }

    static SpriteRenderer Look(GameObject go, string art)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Art(art);
        return sr;
    }

    /// <summary>
    /// The component gets its own new child object under that name, so it can be found by it.
    /// </summary>
    static T Widget<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Names come from the prefix: clown gives object clownSuit with sprites clownBody, clownTail,
    /// clownEyesClosed and clownEyesDead.
    /// </summary>
    static Suit Suit(string name, GameObject parent)
    {
        var suit = Widget<Suit>(name + "Suit", parent);
        suit.body = Art(name + "Body");
        suit.tail = Art(name + "Tail");
        suit.eyesClosed = Art(name + "EyesClosed");
        suit.eyesDead = Art(name + "EyesDead");
        return suit;
    }

    /// A button whose click calls each method in turn; a method that returns IEnumerator starts as a coroutine.
    static GameObject Button(string name, GameObject parent, params Tuple<MonoBehaviour, string>[] calls)
    {
        // With no calls the button holds only a UIButton and a click does nothing, as with
        // buttonInvite.
        var button = Make(name, parent);
        button.AddComponent<UIButton>();
        foreach (var call in calls)
        {
            // One caller per call; since OnClick reaches them in the order added, the start button
            // runs ResetGame before ToInGame.
            var caller = button.AddComponent<MethodCallerOnClick>();
            caller.scriptWithMetod = call.Item1;
            caller.mehodToInvoke = call.Item2;
            // Decided from the public method of that name on the script's type: one returning
            // IEnumerator is marked to start as a coroutine.
            caller.startingCourotine = call.Item1.GetType().GetMethod(call.Item2).ReturnType == typeof(IEnumerator);
        }
        return button;
    }

    static Tuple<MonoBehaviour, string> On(MonoBehaviour script, string method)
    {
        return Tuple.Create(script, method);
    }

    /// Loads the scene: a new launch, everything wired under an inactive root that is then activated.
    public static void Build()
    {
        // Clears the last scene, time, input and plugin session state, so Build can run again as a
        // fresh launch.
        Engine.Reset();
        var root = new GameObject("Scene");
        // While the root is inactive, AddComponent wakes no script, so every reference below is
        // set before any Awake or OnEnable; all of them fire at the final SetActive(true).
        root.SetActive(false);
        var prefabs = Make("Prefabs", null);
        // Prefabs is never activated, so templates under it never run; Instantiate makes
        // parentless clones that keep their own active flag and so come alive.
        prefabs.SetActive(false);

        var managers = Make("GameManager", root);
        // FindWithTag can find this object by the tag once the scene is active.
        managers.tag = "GameManager";
        var game = managers.AddComponent<GameManager>();
        var user = game.userManager = managers.AddComponent<UserManager>();
        managers.AddComponent<AudioFXPop>().pop = managers.AddComponent<AudioSource>();
        var achievements = managers.AddComponent<AchievementsManager>();
        var collectables = managers.AddComponent<CollectablesManager>();
        // Twelve spawn places, each paired by index with a sprite named after
        // Const.iOSAchievements[i], so that array needs at least twelve entries; the same count
        // sets the chest's cells below.
        int[] spawnPlaces = { 2, 5, 10, 15, 20, 25, 30, 40, 50, 60, 80, 100 };
        for (int i = 0; i < spawnPlaces.Length; i++)
        {
            collectables.collectables.Add(Art(Const.iOSAchievements[i]));
            collectables.spawnPlaces.Add(spawnPlaces[i]);
        }
        var parse = managers.AddComponent<Parse.ParseInitializeBehaviour>();
        parse.applicationID = "PARSE_APPLICATION_ID";
        parse.dotnetKey = "PARSE_DOTNET_KEY";
        managers.AddComponent<RRT.RRTManager>();

        // Camera, player and destroyer are children of the driver, so they keep their offsets as
        // it moves, a child's position being its parent's plus its local one.
        var driverObject = Make("Driver", root);
        var driver = game.driver = driverObject.AddComponent<Driver>();
        driver.gameManager = game;
        var mainCamera = Make("Main Camera", driverObject);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>().orthographicSize = 2.4f;
        var playerObject = Make("Player", driverObject, -1f, 0f);
        playerObject.tag = "Player";
        var player = game.player = playerObject.AddComponent<Player>();
        player.gameManager = game;
        playerObject.AddComponent<Collider2D>();
        playerObject.AddComponent<AudioSource>();
        player.bubbles = playerObject.AddComponent<ParticleSystem>();
        player.soundPunch = Widget<AudioSource>("Punch", playerObject);
        var fishObject = Make("Fish", playerObject);
        var fish = fishObject.AddComponent<Fish>();
        fish.rb = playerObject.GetComponent<Rigidbody2D>();
        fish.angleMultiplier = 5f;
        player.animator = fishObject.AddComponent<Animator>();
        var fishUI = fishObject.AddComponent<FishUI>();
        fishUI.body = Look(Make("body", fishObject), "standardBody");
        fishUI.tail = Look(Make("tail", fishObject), "standardTail");
        fishUI.eyesDead = Look(Make("eyesDead", fishObject), "standardEyesDead");
        fishUI.eyesClosed = Look(Make("eyesClosed", fishObject), "standardEyesClosed");
        fishUI.shades = Make("shades", fishObject);
        fishUI.crown = Make("crown", fishObject);
        fishUI.standardSuit = Suit("standard", fishObject);
        fishUI.clownSuit = Suit("clown", fishObject);
        fishUI.ironSuit = Suit("iron", fishObject);
        fishUI.batSuit = Suit("bat", fishObject);
        var destroyer = Make("Destroyer", driverObject, -4f, 0f);
        destroyer.tag = "Destroyer";
        destroyer.AddComponent<Destroyer>();
        destroyer.AddComponent<Collider2D>().isTrigger = true;
        // Zero gravity keeps the engine's per-frame fall from moving the destroyer; the bomb below
        // is set the same way.
        destroyer.AddComponent<Rigidbody2D>().gravityScale = 0f;

        var level = game.level = Widget<Level>("Level", root);
        level.gameManager = game;
        level.collectablesManager = collectables;
        level.driver = driver;
        level.backgroundRoot = Make("Background", root).transform;
        // A ground clone starts at the template's world position, here y -2.2, since Prefabs sits
        // at the origin.
        var ground = Make("ground", prefabs, 0f, -2.2f);
        ground.AddComponent<Clonable>();
        Look(ground, "ground");
        ground.AddComponent<Collider2D>();
        level.groundPrefab = ground;
        var background = Make("background", prefabs);
        var paralax = background.AddComponent<BackgroundParalax>();
        paralax.speed = 0.3f;
        paralax.spriteRenderer = Look(background, "background");
        level.backgroundPrefab = background;
        var pipe = Make("pipe", prefabs);
        var mine = pipe.AddComponent<Mine>();
        Look(pipe, "mine");
        pipe.AddComponent<Collider2D>().isTrigger = true;
        // The collectable is an inactive child of the mine; Instantiate remaps references inside
        // the copied tree, so a cloned mine's collectable is its own child, not the template's.
        var loot = Make("Collectable", pipe);
        loot.SetActive(false);
        mine.collectable = loot.AddComponent<Collectable>();
        loot.AddComponent<SpriteRenderer>();
        loot.AddComponent<Collider2D>().isTrigger = true;
        loot.AddComponent<AudioSource>();
        mine.collectable.particles = loot.AddComponent<ParticleSystem>();
        level.pipePrefab = pipe;

        var bombObject = Make("Bomb", root, 3f, 0f);
        var bomb = bombObject.AddComponent<Bomb>();
        bombObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bombObject.AddComponent<Collider2D>();
        bomb.bombSprite = Look(bombObject, "bomb");
        var explosion = Make("explosion", prefabs).AddComponent<Explosion>();
        var particles = Make("particles", explosion.gameObject);
        explosion.explosionParticles = particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Renderer>();
        bomb.explosionPrefab = explosion.gameObject;
        Make("WebView", root).AddComponent<WebViewTest>();

        var views = Widget<ViewController>("ViewController", root);
        views.guiCamera = Widget<Camera>("GUI Camera", root);
        var splashObject = Make("Splash", root, 1000f, 0f);
        var splash = views.viewSplash = splashObject.AddComponent<ViewSplash>();
        splash.buttonStart = Button("buttonStart", splashObject, On(game, "ResetGame"), On(views, "ToInGame"));
        splash.buttonHiScore = Button("buttonHiScore", splashObject, On(user, "ShowLeaderboard"));
        splash.buttonRate = Button("buttonRate", splashObject, On(user, "Rate"));
        splash.buttonInvite = Button("buttonInvite", splashObject);
        splash.buttonLeaderboard = Button("buttonLeaderboard", splashObject, On(user, "ShowLeaderboard")).GetComponent<UIButton>();
        splash.buttonAchievements = Button("buttonAchievements", splashObject, On(user, "ShowAchievements")).GetComponent<UIButton>();
        // Both start disabled, so click commands on them are ignored until isEnabled is set.
        splash.buttonLeaderboard.isEnabled = splash.buttonAchievements.isEnabled = false;
        Button("buttonChest", splashObject, On(views, "ToChest"));
        splash.advert = Widget<UISprite>("advert", splashObject);
        splash.advert.gameObject.AddComponent<OpenUrlOnClick>().url = "http://download.example/flyingbird";

        var inGameObject = Make("InGame", root, 2000f, 0f);
        var inGame = views.viewInGame = inGameObject.AddComponent<ViewInGame>();
        inGame.tapToStart = Make("tapToStart", inGameObject);
        inGame.scoreLabel = Widget<UILabel>("scoreLabel", inGameObject);
        inGame.buttonPause = Button("buttonPause", inGameObject, On(game, "Pause"));
        inGame.pauseMenu = Make("pauseMenu", inGameObject);
        Button("buttonResume", inGame.pauseMenu, On(game, "Resume"));
        // buttonResume and buttonHome are children of pauseMenu, so GameObject.Find cannot reach
        // them while that menu is inactive.
        Button("buttonHome", inGame.pauseMenu, On(game, "BackToMenu"), On(views, "ToSplash"));
        inGame.strobe = Widget<UISprite>("strobe", inGameObject);
        inGame.sushi = Widget<UISprite>("sushi", inGameObject);
        inGame.sushiTrail = Widget<UISprite>("sushiTrail", inGameObject);

        var gameOverObject = Make("GameOver", root, 3000f, 0f);
        var gameOver = views.viewGameOver = gameOverObject.AddComponent<ViewGameOver>();
        gameOver.userManager = user;
        gameOver.chest = gameOverObject.AddComponent<Chest>();
        gameOver.achievementsManager = achievements;
        gameOver.scoreLabel = Widget<UILabel>("scoreLabel", gameOverObject);
        gameOver.highscoreLabel = Widget<UILabel>("highscoreLabel", gameOverObject);
        gameOver.newHighscore = Widget<UISprite>("newHighscore", gameOverObject);
        gameOver.loot = Widget<UISprite>("loot", gameOverObject);
        gameOver.noLootSpriteName = "noLoot";
        gameOver.particles = gameOverObject.AddComponent<ParticleSystem>();
        gameOverObject.AddComponent<AudioSource>();
        gameOver.lootSpriteNames.AddRange(Const.iOSAchievements);
        gameOver.topPanel = Make("topPanel", gameOverObject);
        gameOver.buttonRestart = Button("buttonRestart", gameOverObject, On(game, "ResetGame"), On(views, "ToInGame"));
        gameOver.buttonRate = Button("buttonRate", gameOverObject, On(user, "Rate"));
        gameOver.buttonInvite = Button("buttonInvite", gameOverObject);
        gameOver.buttonMenu = Button("buttonMenu", gameOverObject, On(game, "BackToMenu"), On(views, "ToSplash"));
        gameOver.buttonShare = Button("buttonShare", gameOverObject, On(user, "ShareScore"));
        gameOver.buttonShareTwitter = Button("buttonShareTwitter", gameOverObject, On(user, "ShareOnTwitter"));
        gameOver.buttonShareFacebook = Button("buttonShareFacebook", gameOverObject, On(user, "ShareScoreOnFacebook"));
        gameOver.advert = Widget<UISprite>("advert", gameOverObject);

        var chestObject = Make("Chest", root, 4000f, 0f);
        var chest = views.viewChest = chestObject.AddComponent<ViewChest>();
        for (int i = 0; i < spawnPlaces.Length; i++)
        {
            var cell = Widget<ChestCell>("cell" + i, chestObject);
            cell.particles = cell.gameObject.AddComponent<ParticleSystem>();
            cell.gameObject.AddComponent<AudioSource>();
            cell.sprite = cell.gameObject.AddComponent<UISprite>();
            cell.lockedState = Make("locked", cell.gameObject);
            // SetLocked runs while the root is still inactive, before the cell's Awake.
            cell.SetLocked();
            chest.cells.Add(cell);
        }
        Button("buttonBack", chestObject, On(views, "ToSplash"));

        // Refresh walks the tree parent first, calling Awake then OnEnable for each script in
        // component order; Start waits for the first Step.
        root.SetActive(true);
    }
}
