// The host's part of the scene: builds in code, on the engine stand-in in stubs/, the objects and
// field values that the engine's scene would hold. Field values stay the scripts' defaults unless
// the scene needs another.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public readonly GameManager game;
    public readonly MusicManager music;
    public readonly PlayerController player;
    public readonly PlayerMotorSound motor;
    public readonly CameraFollow cameraFollow;
    public readonly PowerUpUIManager powerUps;
    public readonly ItemSpawner spawner;

    /// <summary>A new scene; its first frame has not run yet.</summary>
    public Scene()
    {
        Engine.NewScene();
        // The canvas carries no script; it only groups the panels and power-up displays under one
        // tree.
        GameObject canvas = new GameObject("Canvas");
        game = new GameObject("GameManager").AddComponent<GameManager>();
        game.loginPanel = Child(canvas, "LoginPanel");
        game.nameInput = Child(game.loginPanel, "NameInput").AddComponent<TMP_InputField>();
        game.phoneInput = Child(game.loginPanel, "PhoneInput").AddComponent<TMP_InputField>();
        game.startButton = Child(game.loginPanel, "StartButton").AddComponent<Button>();
        game.cutPanel = Child(canvas, "CutPanel");
        game.cutPanelCanvasGroup = game.cutPanel.AddComponent<CanvasGroup>();
        game.countPanel = Child(canvas, "CountPanel");
        game.countdownText = Child(game.countPanel, "CountdownText").AddComponent<TMP_Text>();
        game.gamePanel = Child(canvas, "GamePanel");
        game.timerText = Child(game.gamePanel, "TimerText").AddComponent<TMP_Text>();
        game.scoreText = Child(game.gamePanel, "ScoreText").AddComponent<TMP_Text>();
        game.leaderboardPanel = Child(canvas, "LeaderboardPanel");
        game.titleText = Child(game.leaderboardPanel, "TitleText").AddComponent<TMP_Text>();
        game.congratsText = Child(game.leaderboardPanel, "CongratsText").AddComponent<TMP_Text>();
        // This ScoreText shares its name with the one under GamePanel; Show tells them apart only
        // by the panel it walks from.
        game.scoreText2 = Child(game.leaderboardPanel, "ScoreText").AddComponent<TMP_Text>();
        game.leaderboardContent = Child(game.leaderboardPanel, "Content").transform;
        // A prefab stays out of the scene list, so it is never woken, updated or found; only
        // copies made with Instantiate are, and each copy carries its own TMP_Text.
        game.leaderboardEntryPrefab = Engine.Prefab("Entry");
        game.leaderboardEntryPrefab.AddComponent<TMP_Text>();
        game.nextPlayerButton = Child(game.leaderboardPanel, "NextPlayerButton").AddComponent<Button>();

        music = new GameObject("MusicManager").AddComponent<MusicManager>();
        music.gameObject.AddComponent<AudioSource>();

        // The Player tag is what FindWithTag and CompareTag match on.
        GameObject craft = new GameObject("Player") { tag = "Player" };
        player = craft.AddComponent<PlayerController>();
        motor = craft.AddComponent<PlayerMotorSound>();
        player.audioSource = craft.AddComponent<AudioSource>();
        player.collectSound = new AudioClip();

        cameraFollow = new GameObject("Main Camera").AddComponent<CameraFollow>();
        cameraFollow.player = craft.transform;
        // The craft starts at the origin, so the camera starts at its offset and looks at the
        // point 1.5 above the origin: the look direction is that point minus the camera position.
        cameraFollow.transform.position = cameraFollow.offset;
        cameraFollow.transform.rotation = Quaternion.LookRotation(Vector3.up * 1.5f - cameraFollow.offset, Vector3.up);

        powerUps = new GameObject("PowerUpUI").AddComponent<PowerUpUIManager>();
        // The order here is the order in which Show prints the power-up lines.
        powerUps.powerUps = new[] { Display(canvas, "SpeedBoost"), Display(canvas, "Magnet") };

        // The countdown leaves the craft about 160 units ahead of its start; the pickups lie ahead of that.
        spawner = new GameObject("ItemSpawner").AddComponent<ItemSpawner>();
        spawner.transform.position = new Vector3(0f, 0f, 300f);
        spawner.spawnAreaSize = new Vector3(200f, 1f, 200f);
        // This object only groups spawned pickups; parenting does not move them.
        spawner.parentObject = new GameObject("Collectibles").transform;
        spawner.collectibleTypes = new List<ItemSpawner.CollectibleSpawnData>
        {
            Pickup<ScoreCollectible>(), Pickup<SpeedCollectible>(), Pickup<MagnetCollectible>(),
        };
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Icon and text go straight under the canvas, outside every panel, so Show's panel walk never
    /// prints them; they appear only in the power-up lines.
    /// </summary>
    static PowerUpUIManager.PowerUpDisplay Display(GameObject canvas, string name) => new PowerUpUIManager.PowerUpDisplay
    {
        name = name,
        icon = Child(canvas, name + "Icon").AddComponent<Image>(),
        durationText = Child(canvas, name + "Text").AddComponent<TMP_Text>(),
    };

    static ItemSpawner.CollectibleSpawnData Pickup<T>() where T : Collectible, new()
    {
        GameObject prefab = Engine.Prefab(typeof(T).Name);
        prefab.AddComponent<T>();
        prefab.AddComponent<SphereCollider>().isTrigger = true;
        return new ItemSpawner.CollectibleSpawnData { collectiblePrefab = prefab };
    }
}
