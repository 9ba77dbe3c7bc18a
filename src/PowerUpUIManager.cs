/*
 * Shows timed power-up indicators. Awake hides each configured icon and indexes the displays by
 * name. ActivatePowerUp enables the matching icon and runs a countdown that writes the remaining
 * whole seconds, then hides the icon again. Displays with an empty name are warned about and left
 * out of the index; for a repeated name, the first display is kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PowerUpUIManager : MonoBehaviour
{
    [System.Serializable]
    public class PowerUpDisplay
    {
        public string name;            // PowerUp adı
        public Image icon;            // Üstteki ikon
        public TMP_Text durationText; // Süreyi gösteren text
        /// <summary>
        /// Not serialized, so it exists only at runtime; it lets a repeat activation find and stop
        /// the countdown already running for this display.
        /// </summary>
        [System.NonSerialized] public Coroutine runningCoroutine;
    }

    public PowerUpDisplay[] powerUps;

    private Dictionary<string, PowerUpDisplay> lookup;

    void Awake()
    {
        lookup = new Dictionary<string, PowerUpDisplay>();

        foreach (var p in powerUps)
        {
            if (p == null) continue;

            // Başlangıçta inaktif halde tut
            if (p.icon != null) p.icon.enabled = false;
            if (p.durationText != null) p.durationText.text = "";

            // Boş isim kontrolü
            if (string.IsNullOrEmpty(p.name))
                Debug.LogWarning($"PowerUpDisplay öğesinde isim boş: {p}", this);

            if (!string.IsNullOrEmpty(p.name))
            {
                if (!lookup.ContainsKey(p.name))
                    lookup.Add(p.name, p);
                else
                    Debug.LogWarning($"Aynı isim ile birden çok PowerUpDisplay var: {p.name}", this);
            }
        }
    }

    public void ActivatePowerUp(string powerUpName, float duration)
    {
        if (string.IsNullOrEmpty(powerUpName))
        {
            Debug.LogWarning("ActivatePowerUp çağrıldı ama powerUpName boş.");
            return;
        }

        // Unknown names log a warning and change nothing; names must match the strings the pickups
        // pass, such as "Magnet" and "SpeedBoost".
        if (!lookup.TryGetValue(powerUpName, out PowerUpDisplay p) || p == null)
        {
            Debug.LogWarning($"Power-up bulunamadı: {powerUpName}");
            return;
        }

        // Önce eğer zaten çalışmakta olan bir coroutine varsa durdur (reset etmek için)
        if (p.runningCoroutine != null)
        {
            StopCoroutine(p.runningCoroutine);
            p.runningCoroutine = null;
        }

        if (p.icon != null) p.icon.enabled = true;

        p.runningCoroutine = StartCoroutine(PowerUpCountdown(p, duration));
        Debug.Log("Power-up activated: " + powerUpName);
    }

    IEnumerator PowerUpCountdown(PowerUpDisplay p, float duration)
    {
        float timer = duration;

        while (timer > 0f)
        {
            // Ceil rounds up, so 4.3 s left shows "5s", and the text reads "1s" until time runs
            // out.
            if (p.durationText != null)
                p.durationText.text = Mathf.Ceil(timer).ToString() + "s";

            // Uses scaled deltaTime, so the countdown pauses while Time.timeScale is 0.
            timer -= Time.deltaTime;
            yield return null;
        }

        // Coroutine biterken UI'ları düzelt
        if (p.icon != null) p.icon.enabled = false;
        if (p.durationText != null) p.durationText.text = "";

        p.runningCoroutine = null;
    }
}
