// The start: does the Unity player's part. It lays out the start scene, then runs the player loop
// on the commands read from stdin (see README) until the input ends, `quit` or the game quits.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// Lays out the scene before any input is read. The loop checks Player.quit before calling
    /// ReadLine, so once the game quits, no further line is consumed. It also stops at the end of
    /// stdin or at a first word of "quit".
    /// </summary>
    static void Main()
    {
        LayOutScene();
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, so "key  Space" gives two words, and a blank
            // or all-space line gives none and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            Run(words);
        }
    }

    public static void LayOutScene()
    {
        // The start scene: the main camera, which also carries the scene's audio sources, and the
        // game manager, whose Awake starts the game.
        GameObject camera = new GameObject("Main Camera");
        camera.tag = Tags.mainCamera;
        camera.AddComponent<Camera>();
        camera.AddComponent<TCBmgAudioSource>();
        camera.AddComponent<TCPlayerAudioSource>();
        camera.AddComponent<TCPlayerBuffAudioSource>();
        camera.AddComponent<TCPlayerItemAudioSource>();
        GameObject manager = new GameObject("GameManager");
        manager.tag = Tags.gameManager;
        manager.AddComponent<Game.GameManager>();
    }

    public static void Run(string[] words)
    {
        // wait, key and show are handled here and return. The pointer commands break out to have
        // their target resolved below, and anything else is reported on stderr.
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same whatever the machine's locale
                // is.
                Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "key":
                // The case-insensitive parse lets "space" and "Space" both name KeyCode.Space.
                Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                return;
            case "show":
                Console.Write(Player.Show(GameObject.Find("UIRoot")));
                return;
            case "click": case "rclick": case "enter": case "exit": case "down": case "up": case "drag": case "slide":
                break;
            default:
                Console.Error.WriteLine("unknown command: " + string.Join(" ", words));
                return;
        }
        // The second word names the target, found through the command itself. A third word is
        // looked up as a drag destination for every command, though only drag uses it.
        GameObject target = words.Length > 1 ? Player.Target(words[0], words[1]) : null;
        GameObject to = words.Length > 2 ? Player.Find(words[2]) : null;
        float value = 0;
        // A command is refused with no target, with a drag that has no destination, or with a
        // slide whose third word is not a number. For "slide Volume 0.75", value becomes 0.75.
        if (target == null || (words[0] == "drag" && to == null)
            || (words[0] == "slide" && !(words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))))
        {
            Console.Error.WriteLine("no active object: " + string.Join(" ", words));
            return;
        }
        switch (words[0])
        {
            case "click": Player.Click(target, PointerEventData.InputButton.Left); break;
            case "rclick": Player.Click(target, PointerEventData.InputButton.Right); break;
            case "enter": Player.Enter(target); break;
            case "exit": Player.Exit(target); break;
            case "down": Player.Down(target); break;
            case "up": Player.Up(target); break;
            case "drag": Player.Drag(target, to); break;
            case "slide": Player.Slide(target, value); break;
        }
    }
}
