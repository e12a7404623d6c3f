/*
 * Drives the game from text. Start registers three scene builders with Engine and loads Menu, and
 * Main then passes each console line to Command until input ends or the game quits. Command turns
 * click, esc and wait into Input state plus a count of 0.02 s frames, and tries any other word as
 * a public method on one of the game's scripts. After each batch of frames, Frames prints the
 * scene name, the time scale and a line for each text, menu, manager, built tower, laser, enemy
 * and spawner. Engine.Frame clears input after one frame, so every command that sets input runs
 * its own frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: builds the scenes (art and sound are blank placeholders), runs frames of 1/50 s from
// typed commands and prints the screen. Screen point (x, y) is above field point (x, 0, y).
public static class Game
{
    static void Main()
    {
        Start();
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null; )
        {
            Command(line);
        }
    }

    public static void Start()
    {
        // Numbers are parsed and printed with '.', so "wait 1.5" parses as 1.5 and the screen
        // shows 0.88 on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Start may be called again after a Quit (each test calls it), so the flag is reset or no
        // frame would run.
        Application.quitting = false;
        Engine.scenes["Menu"] = () =>
        {
            Menu menu = Make("menu").AddComponent<Menu>();
            menu.ani = menu.gameObject.AddComponent<Animation>();
            menu.mixer = new AudioMixer();
        };
        Engine.scenes["Level"] = Level;
        Engine.scenes["Demo"] = () =>
        {
            MainCamera();
            // The second "demo" object becomes a prefab and leaves the scene, so only the first
            // one, holding the Demo script, stays; the script gets the 1.5-radius sphere as its
            // tower.
            Make("demo").AddComponent<Demo>().curTower = Engine.MakePrefab(Sphere(Make("demo"), 1.5f, false).gameObject);
            Spot(5, 5);
            Spot(10, 5);
            Spot(15, 5);
        };
        // LoadScene only marks the scene; the Frames(1) below builds Menu and prints the first
        // screen.
        SceneManager.LoadScene("Menu");
        Frames(1);
    }

    public static void Command(string line)
    {
        // Three empty words are appended so words[1] and words[2] exist even for "esc", which
        // becomes esc, "", "", "".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Concat(new[] { "", "", "" }).ToArray();
        bool number = float.TryParse(words[1], out float x);
        if (words[0] == "click" && number && float.TryParse(words[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            Frames(1);
        }
        else if (words[0] == "esc")
        {
            Input.keyDown = KeyCode.Escape;
            Frames(1);
        }
        else if (words[0] == "wait" && number)
        {
            // Seconds become frames of 0.02 s: "wait 1.1" runs 55 frames, and "wait 0.01" rounds
            // 0.5 to even, runs none and only reprints the screen.
            Frames((int)MathF.Round(x * 50));
        }
        else if (!UIEvent(words[0], words[1]))
        {
            Console.WriteLine("unknown command: " + line);
        }
    }

    // As a Button, Toggle or Slider: a click on the UI calling a script's public method.
    static bool UIEvent(string name, string arg)
    {
        // Only scripts from this assembly on active objects are searched, and DeclaredOnly skips
        // inherited members such as StartCoroutine.
        foreach (MonoBehaviour script in Find<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(Game).Assembly))
        {
            MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // No argument matches only a method without parameters, and one argument matches only
            // a method with exactly one parameter.
            if (method != null && method.GetParameters().Length == (arg == "" ? 0 : 1))
            {
                try
                {
                    // The argument string is converted to the parameter's type, so "-20" becomes a
                    // float and "true" a bool; a badly formatted argument makes the line an
                    // unknown command.
                    method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType)).ToArray());
                }
                catch (FormatException)
                {
                    return false;
                }
                // Like a click on a UI control: the mouse goes down where it already is, but over
                // UI, for one frame.
                Input.mouseDown = Input.overUI = true;
                Frames(1);
                // Only the first script found with a matching method is called.
                return true;
            }
        }
        return false;
    }

    static void Frames(int count)
    {
        // The loop stops early once a script has called Application.Quit.
        for (int i = 0; i < count && !Application.quitting; i++)
        {
            Engine.Frame(0.02f);
        }
        // The first line of every screen, such as "Menu, time scale 1, quit".
        var screen = new List<string> { Engine.sceneName + ", time scale " + Time.timeScale + (Application.quitting ? ", quit" : "") };
        screen.AddRange(Find<Text>().Select(t => t.name + " " + t.text));
        foreach (Menu menu in Find<Menu>())
        {
            // Before any SetFloat, the stub mixer gives 0 here.
            menu.mixer.GetFloat("Vol", out float vol);
            screen.Add("Vol " + vol + " dB, animation " + (menu.ani.isPlaying ? "played" : "not played"));
        }
        // Lists only the active panels, so the line is just "panels:" during play.
        screen.AddRange(Find<GameManager>().Select(g => "panels:" + string.Concat(new[] { g.failEnding, g.winEnding, g.pauseEnding }.Where(p => p.activeSelf).Select(p => " " + p.name))));
        // A tower is counted when it is parented to an object tagged base, as in "laser tower on
        // spot 15,7".
        screen.AddRange(Find<Transform>().Where(t => t.parent?.tag == "base").Select(t => t.name + " tower on " + t.parent.name));
        screen.AddRange(Find<Laser>().Select(l => "laser beam " + (l.line.enabled ? "on" : "off") + ", sound " + (l.player.isPlaying ? "on" : "off")));
        // Field x and z, which are also screen x and y, with one decimal.
        screen.AddRange(Find<Mon>().Select(m => $"enemy at ({m.transform.position.x:0.0}, {m.transform.position.z:0.0}), HP bar {m.hpBar.fillAmount:0.00}, speed {m.GetComponent<NavMeshAgent>().speed}"));
        // Counts bullets and objects named explosion across the whole scene.
        screen.AddRange(Find<Spawn>().Select(s => "bullets " + Find<Bullet>().Length + ", explosions " + Find<Transform>().Count(t => t.name == "explosion")));
        Console.WriteLine(string.Join("\n", screen));
    }

    /// <summary>
    /// Prefabs are out of the scene and inactive objects are skipped, so neither is listed.
    /// </summary>
    static T[] Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    // A straight path from (0, 10) to (30, 10), with build spots 3 beside it.
    static void Level()
    {
        MainCamera();
        Make("end", 30, 0, 10).tag = "endPos";
        foreach (int x in new[] { 8, 15, 22 })
        {
            // Spots at z 7 and 13 flank the path at z 10, at x 8, 15 and 22, and both of each pair
            // go on layer "base".
            Spot(x, 7).layer = Spot(x, 13).layer = LayerMask.NameToLayer("base");
        }
        GameObject enemy = Make("enemy");
        enemy.tag = "mon";
        Mon mon = enemy.AddComponent<Mon>();
        (mon.Hp, mon.hpBar, mon.explosion) = (200, Make("hpBar", 0, 1, 0, enemy).AddComponent<Image>(), Engine.MakePrefab(Make("explosion")));
        enemy.AddComponent<NavMeshAgent>().speed = 2;
        // The Rigidbody is needed because the stub physics reports only pairs in which one side
        // has a Rigidbody.
        Sphere(enemy, 0.5f, false).gameObject.AddComponent<Rigidbody>();
        Spawn spawn = Make("spawn", 0, 0, 10).AddComponent<Spawn>();
        (spawn.numTxt, spawn.waveInter) = (Make("alive").AddComponent<Text>(), 3);
        // MakePrefab takes enemy out of the scene, so both waves instantiate the same prefab: 3
        // enemies and then 2, 1 s apart, with waves 3 s apart.
        spawn.mons = new[]
        {
            new Data { monPrefab = Engine.MakePrefab(enemy), monNum = 3, monInter = 1 },
            new Data { monPrefab = enemy, monNum = 2, monInter = 1 }
        };
        GameManager manager = Make("manager").AddComponent<GameManager>();
        manager.lifeTxt = Make("lives").AddComponent<Text>();
        (manager.failEnding, manager.winEnding, manager.pauseEnding) = (Make("fail"), Make("win"), Make("pause"));
        Buid buid = Make("build").AddComponent<Buid>();
        // Standard towers deal 25 damage with bullets of speed 10 every 0.5 s, missiles deal 60 at
        // speed 6 every 1 s, and lasers have no projectile.
        buid.standardPre = Tower("standard", Projectile("bullet", 25, 10), 0.5f);
        buid.missilePre = Tower("missile", Projectile("missile", 60, 6), 1);
        buid.laserPre = Tower("laser", null, 0);
    }

    static GameObject Projectile(string name, float dam, float speed)
    {
        GameObject projectile = Make(name);
        Bullet bullet = projectile.AddComponent<Bullet>();
        (bullet.dam, bullet.speed, bullet.rb) = (dam, speed, projectile.AddComponent<Rigidbody>());
        Sphere(projectile, 0.2f, false);
        return Engine.MakePrefab(projectile);
    }

    // A Standard fires bulletPre, else it is a Laser. The trigger sets the range.
    static GameObject Tower(string name, GameObject bulletPre, float fireInter)
    {
        GameObject tower = Make(name);
        Transform head = Make("head", 0, 1, 0, tower).transform;
        // The fire point is 1 up and 0.5 forward of the tower's origin.
        Transform firePos = Make("firePos", 0, 1, 0.5f, head.gameObject).transform;
        AudioSource player = tower.AddComponent<AudioSource>();
        // With the stub AudioSource, each shot keeps the sound on for 0.5 s.
        var clip = new AudioClip { length = 0.5f };
        Sphere(tower, 5, true);
        if (bulletPre == null)
        {
            Laser laser = tower.AddComponent<Laser>();
            (laser.headRot, laser.firePos, laser.player, laser.clip) = (head, firePos, player, clip);
            laser.line = tower.AddComponent<LineRenderer>();
            // The beam starts off, so the screen shows "laser beam off" until the laser first
            // fires.
            laser.line.enabled = false;
        }
        else
        {
            Standard standard = tower.AddComponent<Standard>();
            (standard.head, standard.firePos, standard.player, standard.clip) = (head, firePos, player, clip);
            (standard.bulletPre, standard.fireInter) = (bulletPre, fireInter);
        }
        // The tower and its head and fire point all leave the scene as one prefab.
        return Engine.MakePrefab(tower);
    }

    /// <summary>
    /// The camera hangs 20 above the middle of the path, and the camera ray starts at that height.
    /// </summary>
    static void MainCamera() => Make("camera", 15, 20, 10).AddComponent<Camera>().gameObject.tag = "MainCamera";

    static GameObject Spot(int x, int z)
    {
        GameObject spot = Make("spot " + x + "," + z, x, 0, z);
        spot.tag = "base";
        // The solid radius of 1 means a click hits the spot only when it is within 1 of its
        // centre, so "click 11.5 7" hits nothing.
        return Sphere(spot, 1, false).gameObject;
    }

    static Collider Sphere(GameObject obj, float radius, bool isTrigger)
    {
        Collider collider = obj.AddComponent<Collider>();
        (collider.radius, collider.isTrigger) = (radius, isTrigger);
        return collider;
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, z);
        // The stub parent setter keeps world position, so coordinates are world ones: an hpBar
        // made at (0, 1, 0) under an enemy at the origin sits 1 above it.
        obj.transform.parent = parent?.transform;
        return obj;
    }
}
