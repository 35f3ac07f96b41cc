// The example host: does the Unity engine's part for the game's scripts in src/. It builds the
// game's scene, runs frames at a fixed step and plays taps typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Example
{
    /// <summary>
    /// Each Step advances the engine by this many seconds, so Run(1) plays 20 frames.
    /// </summary>
    public const float Frame = 0.05f;
    /// <summary>
    /// Targets go on layer 8, and the player's focusLayer is set to the matching bit, 1 &lt;&lt; 8
    /// = 256. A Physics.Raycast with that mask therefore skips the walls and the bullet, which stay
    /// on layer 0.
    /// </summary>
    public const int TargetLayer = 8;

    /// <summary>
    /// The static constructor hooks BuildScene before any member of Example runs. Each
    /// SceneManager.LoadScene call, whoever makes it, then gets these objects.
    /// </summary>
    static Example() => SceneManager.sceneLoaded += BuildScene;

    // Loads the game's scene and runs its first frame.
    public static void Load()
    {
        SceneManager.LoadScene("Main");
        // This frame runs Start on every new script before anything is shown or tapped.
        Step();
    }

    public static void Step() => Engine.Step(Frame);

    public static void Tap(Vector3 pixel, TouchPhase phase = TouchPhase.Began)
    {
        // The touch lasts one frame, because Engine.Step empties Input.touches at its end, so a
        // single Update pass sees the tap.
        Input.touches = new[] { new Touch { position = pixel, phase = phase } };
        Step();
    }

    public static void Run(float seconds)
    {
        // Rounds to whole frames: 2.9 s gives 58 frames and 0.2 s gives 4. Half a frame or less
        // gives none.
        for (int frames = (int)MathF.Round(seconds / Frame); frames > 0; frames--) Step();
    }

    static GameObject Place(string name, float x, float y, float z = 0) =>
        new GameObject(name) { transform = { position = new Vector3(x, y, z) } };

    public static void BuildScene(Scene scene)
    {
        // The camera sits at x = 0, y = 0, z = -10 and carries the tag Camera.main looks for. That
        // puts the world origin at pixel 500, 500.
        Place("Main Camera", 0, 0, -10).AddComponent<Camera>().tag = "MainCamera";
        var manager = Place("GameManager", 0, 0).AddComponent<GameManager>();
        manager.ScoreCanvas = Place("ScoreCanvas", 0, 0).AddComponent<Canvas>();
        // The score text sits on the score canvas's own object, and Show prints it only while that
        // canvas is active.
        manager.scoreText = manager.ScoreCanvas.gameObject.AddComponent<TextMeshProUGUI>();
        manager.GameOverCanvas = Place("GameOverCanvas", 0, 0).AddComponent<Canvas>();
        manager.GameClearCanvas = Place("GameClearCanvas", 0, 0).AddComponent<Canvas>();

        var player = Place("Player", 0, -4).AddComponent<Shooting>();
        player.playerTransform = player.transform;
        player.gunTransform = Place("Gun", 0, -3.5f).transform;
        // As a prefab it stays out of Engine.objects, so it neither runs nor collides. Only the
        // copies made by Instantiate enter the scene, and the tests pick out the bullet by its
        // tag, Tiro.
        var bullet = player.projectilePrefab = new GameObject("Bullet", prefab: true) { tag = "Tiro" };
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<SphereCollider>().radius = 0.1f;
        bullet.AddComponent<BulletCollision>();
        player.focusLayer = 1 << TargetLayer;

        for (int i = 0; i < 3; i++)
        {
            // The targets stand at x = -3, 0 and 3, which are pixels 200, 500 and 800; y = 2 is
            // pixel 700.
            var target = Place("Target" + i, 3 * i - 3, 2);
            target.layer = TargetLayer;
            target.AddComponent<MeshRenderer>();
            target.AddComponent<SphereCollider>();
            target.AddComponent<TargetStateChanger>();
            target.AddComponent<TargetCollision>();
            // Only the middle target, Target1, gets TargetDispersal.
            if (i == 1) target.AddComponent<TargetDispersal>();
        }

        // Spheres so large that their edges run flat along the screen's four sides.
        foreach (var (x, y) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
        {
            // A centre 1005 out with a radius of 1000 puts each flat edge 5 units from the origin,
            // which is pixel 0 or 1000 on the screen.
            var wall = Place("Parede", x * 1005, y * 1005).AddComponent<SphereCollider>();
            wall.radius = 1000;
            wall.tag = "Parede";
        }
    }

    /// <summary>
    /// Picks targets by their TargetCollision component, in scene order.
    /// </summary>
    public static GameObject[] Targets() => Engine.objects.Where(g => g.GetComponent<TargetCollision>() != null).ToArray();
    public static GameManager Manager() => GameObject.Find("GameManager").GetComponent<GameManager>();

    static void Main()
    {
        // The invariant culture makes float.TryParse read "1.5" with a dot, and Show print numbers
        // the same way, on any locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        // The loop ends once Application.quitting is raised, as GameManager.Quit does for the quit
        // command.
        Application.quitting += () => quit = true;
        Load();
        Show();
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A line has to match one of these forms exactly; extra words or unparsable numbers
            // fall through to the usage line.
            if (word is ["tap", var x, var y] && float.TryParse(x, out var pixelX) && float.TryParse(y, out var pixelY))
                Tap(new Vector3(pixelX, pixelY, 0));
            else if (word is ["wait", var text] && float.TryParse(text, out var seconds))
                Run(seconds);
            else if (word is ["restart"])
            {
                Manager().Restart();
                // One frame after Restart, so that Show prints the state Restart leads to, as the
                // tests also do.
                Step();
            }
            else if (word is ["quit"])
                Manager().Quit();
            else
            {
                Console.WriteLine("tap X Y | wait S | restart | quit");
                // A bad line prints only the usage and skips Show.
                continue;
            }
            if (!quit) Show();
        }
    }

    // What the screen shows, and each target's pixel so that the next tap can aim.
    static void Show()
    {
        var manager = Manager();
        if (manager.ScoreCanvas.gameObject.activeSelf) Console.WriteLine(manager.scoreText.text);
        if (manager.GameOverCanvas.gameObject.activeSelf) Console.WriteLine("GAME OVER");
        if (manager.GameClearCanvas.gameObject.activeSelf) Console.WriteLine("GAME CLEAR");
        foreach (var target in Targets())
        {
            // These are pixel coordinates, which a tap command can use as they are.
            var pixel = Camera.main.WorldToScreenPoint(target.transform.position);
            var shown = target.GetComponent<Renderer>().enabled ? "shown" : "hidden";
            Console.WriteLine($"  {target.name} {target.tag} {shown} at {pixel.x:0} {pixel.y:0}");
        }
    }
}
