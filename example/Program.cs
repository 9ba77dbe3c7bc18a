// The host's part: builds the scene, runs its first frame, then takes one host event a line from
// standard input (see README.md) and runs the frames of the engine stand-in in stubs/.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Building the scene only adds objects; this first frame wakes them (Awake, OnEnable),
        // calls Start and advances time by one 1/60 s frame before any input is read.
        Scene scene = new Scene();
        Engine.Frame();
        string line;
        // ReadLine gives null at the end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Handle(scene, line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                // Bad numbers (FormatException), key names not in KeyCode (ArgumentException) and
                // unknown commands print the line back after "? " and reading goes on; any other
                // exception ends the program.
                Console.WriteLine("? " + line);
            }
        }
    }

    public static void Handle(Scene scene, string line)
    {
        // Only the first space splits, so "name A B" keeps "A B" whole; a blank line trims to ""
        // and matches the empty case.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "name": scene.game.nameInput.text = argument; break;
            case "phone": scene.game.phoneInput.text = argument; break;
            // Any argument other than "next", an empty one included, clicks the start button.
            case "click": (argument == "next" ? scene.game.nextPlayerButton : scene.game.startButton).onClick.Invoke(); break;
            case "key": Engine.Press(Enum.Parse<KeyCode>(argument)); break;
            case "steer": Engine.Hold("Horizontal", float.Parse(argument, CultureInfo.InvariantCulture)); break;
            // Run rounds to whole 60 Hz frames: "wait 1" runs 60 frames, "wait 0.005" runs none.
            case "wait": Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
            case "show": Show(scene); break;
            case "": break;
            default: throw new FormatException();
        }
    }

    static void Show(Scene scene)
    {
        GameManager game = scene.game;
        foreach (GameObject panel in new[] { game.loginPanel, game.cutPanel, game.countPanel, game.gamePanel, game.leaderboardPanel })
        {
            // Only panels switched on by their own flag are printed, each with its whole child
            // tree.
            if (panel.activeSelf) Texts(panel.transform, "");
        }
        foreach (PowerUpUIManager.PowerUpDisplay p in scene.powerUps.powerUps)
        {
            Console.WriteLine(p.name + ": " + (p.icon.enabled ? p.durationText.text : "-"));
        }
        Console.WriteLine("Music: " + On(scene.music.GetComponent<AudioSource>()) + ", motor: " + On(scene.motor.GetComponent<AudioSource>()));
        Transform craft = scene.player.transform;
        Console.WriteLine($"Player: {craft.position}, heading {craft.eulerAngles.y:F0}, speed {scene.player.forwardSpeed}");
        Console.WriteLine("Camera: " + scene.cameraFollow.transform.position);
        Console.WriteLine("Pickups active: " + Collectible.allCollectibles.Count(c => c.gameObject.activeSelf));
    }

    static string On(AudioSource source) => source.isPlaying ? "on" : "off";

    static void Texts(Transform item, string indent)
    {
        // A TMP_Text wins over a TMP_InputField; an object with neither prints its name alone.
        string text = item.GetComponent<TMP_Text>()?.text ?? item.GetComponent<TMP_InputField>()?.text;
        Console.WriteLine(indent + item.gameObject.name + (text == null ? "" : ": " + text));
        foreach (Transform child in item) Texts(child, indent + "  ");
    }
}
