// Each test builds the scene with example/'s Scene and drives it with the engine stand-in's frame
// loop and the host's typed input, as a player would. One class: the engine state is static.
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Xunit makes a new instance for each test, so the constructor below runs before every test and
/// each test starts on a fresh scene and a fresh home folder.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Each test gets its own temporary folder, so a leaderboard saved by one test is never read by
    /// another.
    /// </summary>
    readonly string home = Directory.CreateTempSubdirectory().FullName;
    Scene scene;
    GameManager Game => scene.game;

    public GameTests()
    {
        // The leaderboard goes to the Desktop folder of HOME: a temporary one here.
        System.Environment.SetEnvironmentVariable("HOME", home);
        // The leaderboard test reads Desktop/leaderboard.json under this folder after the round
        // has been saved.
        Directory.CreateDirectory(Path.Combine(home, "Desktop"));
        NewScene();
    }

    /// <summary>As a new start of the program: nothing is left of the last scene.</summary>
    void NewScene()
    {
        // The list is static, so it is cleared before the new Scene is built; otherwise pickups
        // from the previous scene would still be in it.
        Collectible.allCollectibles.Clear();
        scene = new Scene();
    }

    void Do(params string[] lines)
    {
        // Lines run in the given order, so a list reads as a player's actions: typing, clicks,
        // keys and steering, with "wait" letting game time pass between them.
        foreach (string line in lines) Program.Handle(scene, line);
    }

    /// <summary>Runs the first frame; with no spawned pickups unless asked, so only placed ones count.</summary>
    GameObject[] Begin(bool spawn = false)
    {
        // The prefabs are taken before the list is cleared, so tests can still place pickups by
        // hand: index 0 scores, 1 is the speed boost and 2 the magnet.
        GameObject[] prefabs = scene.spawner.collectibleTypes.Select(t => t.collectiblePrefab).ToArray();
        if (!spawn) scene.spawner.collectibleTypes.Clear();
        // The first frame runs after the clear, so with spawn false the spawner finds no types and
        // scatters nothing.
        Engine.Frame();
        return prefabs;
    }

    /// <summary>Logs in and starts; the cut screen and countdown take 5.4 s.</summary>
    void Play(string name = "Ayse") => Do("name " + name, "phone 5551234", "click start", "wait 5.7");

    Collectible Place(GameObject prefab, float ahead)
    {
        Transform craft = scene.player.transform;
        // The offset follows the craft's own heading, so ahead = 20 puts the pickup 20 units in
        // front of it whichever way it faces.
        Vector3 position = craft.position + craft.TransformDirection(Vector3.forward * ahead);
        return UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<Collectible>();
    }

    /// <summary>
    /// Each of the three start inputs must be refused while the phone is empty and accepted once it
    /// is typed.
    /// </summary>
    [Theory]
    [InlineData("click start")]
    [InlineData("key Space")]
    [InlineData("key JoystickButton1")]
    public void StartNeedsNameAndPhone(string start)
    {
        Begin();
        Do("name Ayse", start, "wait 0.5");
        Assert.True(Game.loginPanel.activeSelf);
        Assert.False(Game.cutPanel.activeSelf);
        Assert.Equal(0f, scene.player.transform.position.z);

        Do("phone 5551234", start, "wait 0.5");
        Assert.False(Game.loginPanel.activeSelf);
        Assert.True(Game.cutPanel.activeSelf);
        Assert.True(scene.player.transform.position.z > 0f);
    }

    [Fact]
    public void CutScreenFadesThenCountdownThenTheRoundPlays()
    {
        Begin();
        Do("name Ayse", "phone 5551234", "click start", "wait 0.5");
        Assert.InRange(Game.cutPanelCanvasGroup.alpha, 0.1f, 0.9f);
        Do("wait 1.7");
        Assert.False(Game.cutPanel.activeSelf);
        foreach (string count in new[] { "3", "2", "1" })
        {
            Assert.Equal(count, Game.countdownText.text);
            // Space is pressed each second to show that the countdown ignores it and still steps
            // once a second.
            Do("key Space", "wait 1");
        }
        Assert.Equal("Başla!", Game.countdownText.text);
        // "Başla!" is shown before play begins; the round starts only after a further 0.5 s.
        Assert.False(Game.IsPlaying);

        Do("wait 0.5");
        Assert.False(Game.countPanel.activeSelf || Game.cutPanel.activeSelf);
        Assert.True(Game.gamePanel.activeSelf);
        Assert.True(Game.IsPlaying);
    }

    [Fact]
    public void RoundTimeCountsDownAndTheRoundEndsAtZero()
    {
        Begin();
        Play();
        Assert.Equal("Süre: 60", Game.timerText.text);
        Do("wait 10", "key Space", "wait 0.1");
        // The time shows whole seconds rounded up: 10.1 s in, 49.9 s remain and "Süre: 50" is
        // shown; the Space press does not end the round.
        Assert.Equal("Süre: 50", Game.timerText.text);
        Assert.True(Game.IsPlaying);

        Do("wait 49.5");
        // After 59.6 s, 0.4 s remains and rounds up to "Süre: 1"; half a second later the time has
        // run out.
        Assert.Equal("Süre: 1", Game.timerText.text);
        Do("wait 0.5");
        Assert.False(Game.IsPlaying);
        Assert.False(Game.gamePanel.activeSelf);
        Assert.True(Game.leaderboardPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // Space at the leaderboard must not start a new round with its cut screen.
        Do("key Space", "wait 0.5");
        Assert.True(Game.leaderboardPanel.activeSelf);
        Assert.False(Game.cutPanel.activeSelf);
    }

    [Fact]
    public void SteeringTurnsTheCraftOnlyWhilePlayingAtItsForwardSpeed()
    {
        Begin();
        Do("steer 1", "name Ayse", "phone 5551234", "click start", "wait 5.2");
        Transform craft = scene.player.transform;
        Assert.Equal(0f, craft.position.x);
        // Steering is held from the start, yet x stays 0 while the craft moves more than 100 units
        // forward, so steering works only once play has begun.
        Assert.True(craft.position.z > 100f);

        Do("wait 1.5");
        // After 1.5 s of full steering the yaw lies between 50 and 75 degrees, and the speed in
        // the ground plane is still 30 to three decimals: turning changes the direction, not the
        // speed.
        Assert.InRange(craft.eulerAngles.y, 50f, 75f);
        Vector3 velocity = scene.player.GetComponent<Rigidbody>().linearVelocity;
        Assert.Equal(30f, System.MathF.Sqrt(velocity.x * velocity.x + velocity.z * velocity.z), 3);
    }

    [Fact]
    public void ScorePickupAddsItsPointsAndHides()
    {
        GameObject[] prefabs = Begin();
        Play();
        // At a forward speed of 30, the pickup 20 units ahead is reached after about 0.67 s, well
        // inside the 1 s wait.
        Collectible pickup = Place(prefabs[0], 20f);
        Do("wait 1");
        Assert.Equal("Skor: 10", Game.scoreText.text);
        Assert.False(pickup.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(1, "SpeedBoost", 20f)]
    [InlineData(2, "Magnet", 30f)]
    public void BoostLastsItsDurationAndASecondPickupRestartsIt(int kind, string display, float boost)
    {
        GameObject[] prefabs = Begin();
        Play();
        // Gives the gain over the base values, 30 for forward speed and 14 for the magnet radius,
        // so 0 means no boost is active.
        float Boosted() => kind == 1 ? scene.player.forwardSpeed - 30f : scene.player.GetComponent<SphereCollider>().radius - 14f;
        PowerUpUIManager.PowerUpDisplay timer = scene.powerUps.powerUps.Single(p => p.name == display);

        Place(prefabs[kind], 20f);
        Do("wait 3");
        Assert.Equal(boost, Boosted());
        Assert.True(timer.icon.enabled);
        Assert.Equal("3s", timer.durationText.text);

        // The second pickup comes 3 s after the first; the boost is still on 3 s later and off 2.5
        // s after that, with its icon hidden and its text emptied.
        Place(prefabs[kind], 20f);
        Do("wait 3");
        Assert.Equal(boost, Boosted());
        Assert.True(timer.icon.enabled);

        Do("wait 2.5");
        Assert.Equal(0f, Boosted());
        Assert.False(timer.icon.enabled);
        Assert.Equal("", timer.durationText.text);
    }

    /// <summary>
    /// Reads the text of each leaderboard row in child order, so the array matches the displayed
    /// ranking.
    /// </summary>
    string[] Entries() => Game.leaderboardContent.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>().text).ToArray();

    [Fact]
    public void ResultsListTheSortedLeaderboardThatIsSavedAndLoadedAgain()
    {
        GameObject[] prefabs = Begin();
        // A 2 s round lets "wait 2.5" end it.
        Game.roundTime = 2f;
        Play("Ayse");
        Place(prefabs[0], 20f);
        Do("wait 2.5");
        Assert.Equal(new[] { "1. Ayse - 10" }, Entries());

        Do("click next");
        Play("Mehmet");
        Place(prefabs[0], 20f);
        // Two score pickups give Mehmet more than 10, so he ranks above Ayse; his exact score is
        // read back from the results text instead of fixed here.
        Place(prefabs[0], 40f);
        Do("wait 2.5");
        Assert.Equal("Oyuncu: Mehmet", Game.titleText.text);
        Assert.Equal("Tebrikler, Mehmet!", Game.congratsText.text);
        string score = Game.scoreText2.text.Replace("Skor: ", "");
        Assert.True(int.Parse(score) > 10);
        Assert.Equal(new[] { "1. Mehmet - " + score, "2. Ayse - 10" }, Entries());
        string saved = File.ReadAllText(Path.Combine(home, "Desktop", "leaderboard.json"));
        // The saved file keeps the phone number typed at login.
        Assert.Contains("\"phone\": \"5551234\"", saved);

        // The new scene uses the same home folder, so the two saved entries are loaded again and
        // Can, with 0, is ranked third.
        NewScene();
        Begin();
        Game.roundTime = 2f;
        Play("Can");
        Do("wait 2.5");
        Assert.Equal(new[] { "1. Mehmet - " + score, "2. Ayse - 10", "3. Can - 0" }, Entries());
    }

    [Theory]
    [InlineData("click next")]
    [InlineData("key JoystickButton1")]
    public void NextPlayerBringsBackLoginPlayerCameraAndPickups(string next)
    {
        GameObject[] prefabs = Begin();
        Game.roundTime = 2f;
        Play();
        Collectible pickup = Place(prefabs[0], 20f);
        // The position is kept as text so it can be compared after the reset.
        string placed = pickup.transform.position.ToString();
        // Steering during the round moves the craft off its start line, so the checks below show
        // that its position and yaw are really reset.
        Do("steer 1", "wait 2.5");
        Assert.False(pickup.gameObject.activeSelf);

        Do(next, "wait 0.5");
        Assert.True(Game.loginPanel.activeSelf);
        Assert.False(Game.leaderboardPanel.activeSelf);
        Assert.Equal("", Game.nameInput.text + Game.phoneInput.text);
        Assert.Equal("(0.0, 0.0, 0.0)", scene.player.transform.position.ToString());
        Assert.Equal(0f, scene.player.transform.eulerAngles.y);
        // The camera is back 5 units up and 10 behind the craft at the origin.
        Assert.Equal("(0.0, 5.0, -10.0)", scene.cameraFollow.transform.position.ToString());
        Assert.True(pickup.gameObject.activeSelf);
        Assert.Equal(placed, pickup.transform.position.ToString());
        // The hidden pickup comes back active at the same place, with its scale back to one.
        Assert.Equal(Vector3.one.ToString(), pickup.transform.localScale.ToString());
    }

    [Fact]
    public void MusicAndMotorPlayWithTheRoundAndMTogglesTheMusic()
    {
        Begin();
        AudioSource music = scene.music.GetComponent<AudioSource>(), motor = scene.motor.GetComponent<AudioSource>();
        Game.roundTime = 2f;
        Assert.False(music.isPlaying || motor.isPlaying);
        Play();
        Assert.True(music.isPlaying && motor.isPlaying);
        // A short wait follows each M so that frames run before the check; each press flips the
        // music.
        Do("key M", "wait 0.1");
        Assert.False(music.isPlaying);
        Do("key M", "wait 0.1");
        Assert.True(music.isPlaying);

        Do("wait 2.5");
        Assert.False(music.isPlaying || motor.isPlaying);
    }

    [Fact]
    public void CameraFollowsBehindThePlayerAndTurnsWithIt()
    {
        Begin();
        Play();
        // After 1.8 s of steering the craft heads roughly along +x, so the camera, trailing 8 to
        // 25 units on the −x side at about the same z, must have turned with it.
        Do("steer 1", "wait 1.8", "steer 0", "wait 3");
        Transform craft = scene.player.transform, camera = scene.cameraFollow.transform;
        Assert.InRange(craft.eulerAngles.y, 80f, 100f);
        Assert.InRange(craft.position.x - camera.position.x, 8f, 25f);
        Assert.InRange(camera.position.z - craft.position.z, -3f, 3f);
        Assert.InRange(camera.eulerAngles.y, 80f, 100f);
    }

    [Fact]
    public void SpawnerScattersEachPrefabInItsAreaAtItsHeightUnderTheParent()
    {
        // With spawn true the types are kept, so the first frame scatters pickups under the
        // parent.
        Begin(spawn: true);
        ItemSpawner spawner = scene.spawner;
        Transform[] items = spawner.parentObject.Cast<Transform>().ToArray();
        foreach (System.Type kind in new[] { typeof(ScoreCollectible), typeof(SpeedCollectible), typeof(MagnetCollectible) })
        {
            // 100 of each of the three kinds are spawned.
            Assert.Equal(100, items.Count(t => t.GetComponent<Collectible>().GetType() == kind));
        }
        // The area is a box centred on the spawner; x and z stay within half its size, and every
        // item sits exactly at the spawner's height.
        Vector3 centre = spawner.transform.position, half = spawner.spawnAreaSize * 0.5f;
        Assert.All(items, t =>
        {
            Assert.InRange(t.position.x, centre.x - half.x, centre.x + half.x);
            Assert.InRange(t.position.z, centre.z - half.z, centre.z + half.z);
            Assert.Equal(centre.y, t.position.y);
        });
    }

    [Fact]
    public void PowerUpUIShowsNothingForAnUnknownOrEmptyName()
    {
        Begin();
        // An unknown name and an empty one both leave every display with its icon hidden and no
        // text.
        scene.powerUps.ActivatePowerUp("Shield", 5f);
        scene.powerUps.ActivatePowerUp("", 5f);
        Engine.Frame();
        Assert.All(scene.powerUps.powerUps, p => Assert.False(p.icon.enabled || p.durationText.text != ""));
    }

    [Fact]
    public void ScoreManagerAddsToItsOwnScoreAndText()
    {
        // A separate ScoreManager with its own text: 10 plus 5 gives 15 there, while the game's
        // score text stays empty, so the two keep separate scores.
        GameObject holder = new GameObject("ScoreManager");
        ScoreManager manager = holder.AddComponent<ScoreManager>();
        manager.scoreText = holder.AddComponent<TMP_Text>();
        Begin();
        manager.AddScore(10);
        manager.AddScore(5);
        Assert.Equal(15, manager.score);
        Assert.Equal("Skor: 15", manager.scoreText.text);
        Assert.Equal("", Game.scoreText.text);
    }
}
