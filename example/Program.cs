/*
 * Builds MainMenu and SampleScene with builder methods registered with the Player loop, starts at
 * MainMenu, and then plays from command lines read from standard input. Each line goes through
 * Command. A command can set the mouse position, queue a key, run frames and print the active
 * objects, or call a button's method on a script found by object name. The builders create
 * objects, add components and wire the references between them. Only the objects a builder returns
 * go into Player.Objects; the crumb template is left out of that array.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: builds MainMenu and SampleScene as the editor wired them, starts
/// at MainMenu and plays from lines typed on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // The loop ends when a script sets Player.HasQuit through Application.Quit, or when
        // ReadLine returns null at the end of input.
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start()
    {
        // With the invariant culture, float.TryParse accepts "684.5" with a dot, and the F2 volume
        // in Print is written with a dot, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Both builders must be registered before Start, because loading looks the scene name up
        // in a dictionary, and an unknown name throws KeyNotFoundException.
        Player.Register("MainMenu", MainMenu);
        Player.Register("SampleScene", SampleScene);
        Player.Start("MainMenu");
    }

    /// <summary>mouse X Y, key NAME, click METHOD or frames N; any other line is said and skipped.</summary>
    public static void Command(string line)
    {
        // RemoveEmptyEntries tolerates repeated spaces; an empty line gives no words and ends up
        // reported as unknown.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && words[0] == "mouse" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }
        else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], out KeyCode key))
        {
            // Press only queues the key; GetKeyDown sees it during the next frame, so a "frames"
            // command must follow.
            Player.Press(key);
        }
        else if (words.Length == 2 && words[0] == "frames" && int.TryParse(words[1], out int count))
        {
            // Frames may stop early once HasQuit is set; Print then lists the state once, after
            // the last frame run.
            Player.Frames(count);
            Print();
        }
        else if (!(words.Length == 2 && words[0] == "click" && Click(words[1])))
        {
            // Also reached for a known click whose target object is not active in the current
            // scene, such as "click RestartLevel" while MainMenu is loaded.
            Console.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>The buttons' OnClick, as wired in the editor.</summary>
    static bool Click(string method)
    {
        // All three lookups run on every click, and Find matches only active objects, so scripts
        // from the scene that is not loaded come back null.
        MenuController menu = Script<MenuController>("Menu");
        CurlingStone stone = Script<CurlingStone>("Stone");
        GameManager manager = Script<GameManager>("GameManager");
        if (method == "PlayGame" && menu != null) menu.PlayGame();
        else if (method == "QuitGame" && menu != null) menu.QuitGame();
        else if (method == "RestartLevel" && stone != null) stone.RestartLevel();
        else if (method == "ReturnToMenu" && manager != null) manager.ReturnToMenu();
        else return false;
        return true;
    }

    static T Script<T>(string name)
    {
        GameObject found = GameObject.Find(name);
        // For component types, default is null, so an object that lacks T also gives null.
        return found != null ? found.GetComponent<T>() : default;
    }

    static void Print()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Inactive objects, such as the hidden GameOverPanel or Plus, are skipped; a line reads
        // like "  Stone (0.00, 0.00, 0.00)".
        foreach (GameObject shown in Player.Objects.Where(o => o.activeInHierarchy))
        {
            string line = "  " + shown.name + " " + shown.transform.position;
            SpriteRenderer renderer = shown.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null) line += " sprite " + renderer.sprite.name;
            Image image = shown.GetComponent<Image>();
            if (image != null && image.sprite != null) line += $" image {image.sprite.name} {image.width}x{image.height}";
            AudioSource source = shown.GetComponent<AudioSource>();
            if (source != null && source.isPlaying) line += $" sound {source.clip.name} {source.volume:F2}";
            Console.WriteLine(line);
        }
    }

    static GameObject[] MainMenu()
    {
        GameObject music = new GameObject("BackgroundMusic");
        // With playOnAwake set, Player.Awake starts the music as soon as the scene is built.
        Sound(music, "music").playOnAwake = true;
        music.AddComponent<MusicKeeper>();
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<MenuController>();
        return new[] { MainCamera(0), music, menu };
    }

    static GameObject[] SampleScene()
    {
        // The camera stands at x 5, so the stone at x 0 shows at pixel 960 + (0 - 5) * 108 = 420,
        // which is why the tests push with "mouse 420 540".
        GameObject camera = MainCamera(5);
        GameObject stone = Make("Stone", 0, 0);
        CurlingStone curling = stone.AddComponent<CurlingStone>();
        // Stone (0.5) and broom (0.3) are both solid, so when they come within 0.8 units the stub
        // Physics sends OnCollisionEnter2D rather than a trigger message.
        Collider(stone, 0.5f);

        GameObject broom = Make("Broom", -3, -3);
        broom.AddComponent<BroomController>();
        Sound(broom, "broom");
        Collider(broom, 0.3f);

        GameObject character = Make("Character", 10, 1);
        CharacterFollower follower = character.AddComponent<CharacterFollower>();
        // As a trigger, the character gets OnTriggerEnter2D from any overlap, including with
        // crumbs and the broom.
        Collider(character, 0.5f, true);
        GameObject plus = new GameObject("Plus");
        // Plus is placed one unit above the character and starts inactive; as a child, it is also
        // hidden whenever the character is.
        plus.transform.parent = character.transform;
        plus.transform.localPosition = new Vector3(0, 1, 0);
        plus.AddComponent<SpriteRenderer>().sprite = new Sprite("plus", 32, 32);
        plus.SetActive(false);
        follower.stone = curling;
        follower.spriteRenderer = character.AddComponent<SpriteRenderer>();
        follower.audioSource = Sound(character, "fall");
        follower.standingSprite = new Sprite("standing", 64, 128);
        follower.fallenSprite = new Sprite("fallen", 128, 64);
        follower.effectObject = plus;

        // The crumb prefab stays out of the scene.
        GameObject crumb = new GameObject("Crumb") { tag = "Crumb" };
        // The crumb is not returned below, so it is not in the scene; Instantiate copies its tag,
        // collider, sound and script onto clones, which do join it.
        Collider(crumb, 0.25f);
        Sound(crumb, "crumb");
        crumb.AddComponent<CrumbCollision>();
        GameObject spawner = new GameObject("CrumbSpawner");
        CrumbSpawner crumbSpawner = spawner.AddComponent<CrumbSpawner>();
        crumbSpawner.stone = curling;
        crumbSpawner.crumbPrefab = crumb;

        GameObject panel = new GameObject("GameOverPanel");
        // An inactive panel is invisible to GameObject.Find until it is activated; its Image
        // starts at the stub's 100x100 size.
        panel.SetActive(false);
        curling.broom = broom.transform;
        curling.audioSource = stone.AddComponent<AudioSource>();
        curling.winSound = new AudioClip("win");
        curling.loseSound = new AudioClip("lose");
        curling.gameOverPanel = panel;
        curling.resultImageComponent = panel.AddComponent<Image>();
        curling.winSprite = new Sprite("strom", 600, 800);
        curling.loseSprite = new Sprite("skala", 800, 600);

        camera.AddComponent<CameraMovement>().stone = curling;
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        // The crumb template is deliberately missing from this list.
        return new[] { camera, stone, broom, character, plus, spawner, panel, manager };
    }

    static GameObject MainCamera(float x)
    {
        // The z of -10 keeps the camera behind the sprites; Camera.main finds it by the tag set
        // below.
        GameObject camera = Make("Main Camera", x, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    static GameObject Make(string name, float x, float y, float z = 0)
    {
        GameObject made = new GameObject(name);
        made.transform.position = new Vector3(x, y, z);
        return made;
    }

    static AudioSource Sound(GameObject on, string clip)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    static void Collider(GameObject on, float radius, bool trigger = false)
    {
        Collider2D collider = on.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
    }
}
