/*
 * Drives one player's visit from start to finish. The login panel takes a name and phone, a fading
 * cut panel and a 3-2-1 countdown follow, a timed round runs, and then the results panel shows the
 * leaderboard. Time.timeScale stays 0 outside play and becomes 1 when the cut screen begins, so
 * the transitions run on unscaled time. Pickups report points through AddScore, and each result is
 * appended, sorted and saved as JSON on the desktop; the file is loaded once at start.
 * OnNextPlayer resets the player, camera and pickups and returns to login.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    [Header("Panels")]
    public GameObject loginPanel;
    public GameObject gamePanel;
    public GameObject leaderboardPanel;
    public GameObject cutPanel;
    public GameObject countPanel;

    [Header("UI Panels")]
    public CanvasGroup cutPanelCanvasGroup;

    [Header("Login UI")]
    public TMP_InputField nameInput;
    public TMP_InputField phoneInput;
    public Button startButton;

    [Header("Settings")]
    public float roundTime = 60f;

    [Header("Game UI")]
    public TMP_Text timerText;
    public TMP_Text scoreText;
    public TMP_Text countdownText;

    [Header("Leaderboard UI")]
    public GameObject gameOverPanel;
    public TMP_Text titleText;
    public TMP_Text congratsText;
    public TMP_Text scoreText2;
    public Transform leaderboardContent;
    public GameObject leaderboardEntryPrefab;
    public Button nextPlayerButton;

    /// <summary>
    /// Awake keeps the first GameManager across scene loads and destroys later copies;
    /// PlayerController reads IsPlaying through this field.
    /// </summary>
    public static GameManager instance;

    private float timer;
    private int score;
    private List<PlayerData> leaderboard = new List<PlayerData>();
    private string currentName;
    private string currentPhone;
    private string saveFilePath;
    /// <summary>
    /// True only from the end of the countdown until the round ends or is reset; it gates the
    /// timer, the player's steering input and the start keys.
    /// </summary>
    private bool isPlaying;
    public bool IsPlaying => isPlaying;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        loginPanel.SetActive(true);
        gamePanel.SetActive(false);
        leaderboardPanel.SetActive(false);
        cutPanel.SetActive(false);
        countPanel.SetActive(false);

        // Freezing time on the login screen stops the player's physics steps until
        // ShowCutThenCountdown sets the scale back to 1.
        Time.timeScale = 0;

        string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        saveFilePath = Path.Combine(desktopPath, "leaderboard.json");

        LoadLeaderboard();

        startButton.onClick.AddListener(OnStartGame);
        nextPlayerButton.onClick.AddListener(OnNextPlayer);
    }

    void Update()
    {
        HandleTimer();
        HandleJoystickInput();
        HandleMusic();
    }

    void HandleMusic()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            if(MusicManager.instance.isPlay == false)
            {
                MusicManager.instance.PlayMusic();
            } else
            {
                MusicManager.instance.StopMusic();
            }
        }
    }

    /// <summary>
    /// Logs each press of joystick buttons 0 to 19 by name.
    /// </summary>
    void HandleJoystickInput()
    {
        for (int i = 0; i < 20; i++) // Joystick butonları genelde 0-19 arasında
        {
            if (Input.GetKeyDown("joystick button " + i))
            {
                Debug.Log("Button " + i + " basıldı!");
                if (i == 30)
                {
                    OnStartGame();
                }
            }
        }

        // Button 1 doubles as next player on the results screen and as start on the login screen.
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && !isPlaying)
        {
            if (leaderboardPanel.activeSelf)
            {
                OnNextPlayer();
            }
            else
            {
                OnStartGame();
            }
        }

        // OnStartGame returns early unless the login panel is showing, so a press on any other
        // screen does nothing.
        if (Input.GetKeyDown(KeyCode.Space) && !isPlaying)
        {          
            OnStartGame();            
        }
    }

    void HandleTimer()
    {
        if (isPlaying)
        {
            timer -= Time.deltaTime;
            // EndRound clears isPlaying, so the round ends once. The UpdateUI below still runs
            // that frame, and at a timer of -0.01 CeilToInt shows 0.
            if (timer <= 0)
            {
                EndRound();
            }

            UpdateUI();
        }
    }

    void OnStartGame()
    {
        // Starts only from the login screen, not again during the cut screen, countdown or results.
        if (!loginPanel.activeSelf) return;

        // isPlaying stays false until CountdownAndStart finishes, so the timer and steering stay
        // idle through the cut screen and the countdown.
        isPlaying = false;
        currentName = nameInput.text;
        currentPhone = phoneInput.text;

        PlayerMotorSound playerMotorSound = FindAnyObjectByType<PlayerMotorSound>();

        // An empty name or phone leaves the login panel up and the round state untouched.
        if (string.IsNullOrEmpty(currentName) || string.IsNullOrEmpty(currentPhone))
        {
            Debug.LogWarning("İsim ve telefon boş olamaz!");
            return;
        }

        loginPanel.SetActive(false);
        timer = roundTime;
        score = 0;
        MusicManager.instance.PlayMusic();

        if (playerMotorSound != null)
        {
            playerMotorSound.PlayMotorSound();
    
        }

        StartCoroutine(ShowCutThenCountdown());
    }

    /// <summary>
    /// The fades use SetUpdate(true) and WaitForSecondsRealtime, so they run on unscaled time: 0.8
    /// s fade in, 0.6 s hold, 0.5 s fade out. Time is unfrozen first, so the player's physics
    /// already moves it forward while new steering input is still ignored.
    /// </summary>
    IEnumerator ShowCutThenCountdown()
    {
        Time.timeScale = 1;

        cutPanel.SetActive(true);
        cutPanelCanvasGroup.alpha = 0;

        yield return cutPanelCanvasGroup.DOFade(1f, 0.8f).SetUpdate(true).WaitForCompletion();

        yield return new WaitForSecondsRealtime(0.6f);

        yield return cutPanelCanvasGroup.DOFade(0f, 0.5f).SetUpdate(true).WaitForCompletion();

        cutPanel.SetActive(false);

        countPanel.SetActive(true);
        StartCoroutine(CountdownAndStart());
    }

    void EndRound()
    {
        isPlaying = false;

        gamePanel.SetActive(false);
        leaderboardPanel.SetActive(true);

        PlayerMotorSound playerMotorSound = FindAnyObjectByType<PlayerMotorSound>();
        if (playerMotorSound != null)
        {
            playerMotorSound.StopMotorSound();
     
        }

        Time.timeScale = 0;
        MusicManager.instance.StopMusic();

        leaderboard.Add(new PlayerData(currentName, currentPhone, score));
        // Comparing b to a sorts highest first, e.g. 40, 90, 60 becomes 90, 60, 40. List.Sort is
        // unstable, so equal scores can swap order.
        leaderboard.Sort((a, b) => b.score.CompareTo(a.score));

        SaveLeaderboard();

        foreach (Transform child in leaderboardContent)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < leaderboard.Count; i++)
        {
            GameObject entry = Instantiate(leaderboardEntryPrefab, leaderboardContent);
            // The entry prefab needs a TMP_Text on its root. Ranks are 1-based, so index 0 shows
            // as "1. name - score".
            entry.GetComponent<TMP_Text>().text = (i + 1) + ". " + leaderboard[i].name + " - " + leaderboard[i].score;
        }

        if (Input.GetKeyDown(KeyCode.Joystick1Button1))
        {
            OnNextPlayer();
        }

        titleText.text = "Oyuncu: " + currentName;
        congratsText.text = "Tebrikler, " + currentName + "!";
        scoreText2.text = "Skor: " + score;
    }

    /// <summary>
    /// Returns to the pre-login state. The player and camera go back to their Start poses, and
    /// every registered collectible is re-enabled, which makes Collectible.OnEnable restore its
    /// spawn position and scale. The panels and input fields are reset as well.
    /// </summary>
    void OnNextPlayer()
    {
        isPlaying = false;
        Time.timeScale = 0;

        PlayerController player = FindAnyObjectByType<PlayerController>();
        if (player != null)
        {
            player.ResetPlayer();
        }

        CameraFollow camFollow = FindAnyObjectByType<CameraFollow>();
        if (camFollow != null)
        {
            camFollow.ResetCamera();
        }

        foreach (Collectible c in Collectible.allCollectibles)
        {
            c.gameObject.SetActive(true);
        }

        gamePanel.SetActive(false);
        leaderboardPanel.SetActive(false);
        cutPanel.SetActive(false);
        countPanel.SetActive(false);
        loginPanel.SetActive(true);

        timer = roundTime;
        score = 0;

        nameInput.text = "";
        phoneInput.text = "";
    }

    void UpdateUI()
    {
        if (timerText != null)
        {
            // CeilToInt rounds up, so 59.2 s left shows 60, and the display reads 1 until time
            // reaches zero.
            timerText.text = "Süre: " + Mathf.CeilToInt(timer);
        }
        if (scoreText != null)
        {
            scoreText.text = "Skor: " + score;
        }
    }

    /// <summary>
    /// Collectibles call this with their points value; score is zeroed only in OnStartGame and
    /// OnNextPlayer.
    /// </summary>
    public void AddScore(int amount)
    {
        score += amount;
        UpdateUI();
    }

    /// <summary>
    /// Each of 3, 2 and 1 pops in from double scale and zero alpha over 0.5 s and holds for 0.5 s,
    /// then "Başla!" pops in the same way, all on unscaled time. Only after that are the game panel
    /// and isPlaying turned on.
    /// </summary>
    IEnumerator CountdownAndStart()
    {
        for (int count = 3; count > 0; count--)
        {
            countdownText.text = count.ToString();
            countdownText.transform.localScale = Vector3.one * 2f;
            countdownText.alpha = 0;

            countdownText.DOFade(1f, 0.5f).SetEase(Ease.OutSine).SetUpdate(true);
            yield return countdownText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutSine).SetUpdate(true).WaitForCompletion();

            yield return new WaitForSecondsRealtime(0.5f);
        }

        countdownText.text = "Başla!";
        countdownText.transform.localScale = Vector3.one * 2f;
        countdownText.alpha = 0;
        countdownText.DOFade(1f, 0.5f).SetEase(Ease.OutSine).SetUpdate(true);
        yield return countdownText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutSine).SetUpdate(true).WaitForCompletion();

        countPanel.SetActive(false);
        gamePanel.SetActive(true);
        isPlaying = true;
        UpdateUI();
    }

    /// <summary>
    /// JsonUtility serializes objects, not bare lists, so the list is wrapped in LeaderboardData;
    /// the file is rewritten whole each round.
    /// </summary>
    void SaveLeaderboard()
    {
        LeaderboardData data = new LeaderboardData();
        data.players = leaderboard;

        string json = JsonUtility.ToJson(data, true);
        File.WriteAllText(saveFilePath, json);
        Debug.Log("Leaderboard saved to: " + saveFilePath);
    }

    /// <summary>
    /// A missing file leaves the leaderboard empty.
    /// </summary>
    void LoadLeaderboard()
    {
        List<PlayerData> loadedLeaderboard = new List<PlayerData>();

        if (File.Exists(saveFilePath))
        {
            string json = File.ReadAllText(saveFilePath);
            LeaderboardData data = JsonUtility.FromJson<LeaderboardData>(json);
            loadedLeaderboard = data.players;
            Debug.Log("Leaderboard loaded from: " + saveFilePath);
        }
        else
        {
            Debug.Log("No existing leaderboard file found at: " + saveFilePath);
        }

        leaderboard = loadedLeaderboard;
    }
}
