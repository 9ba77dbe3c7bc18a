using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for pickups; each one registers itself so a new round can re-enable every pickup,
/// including the ones already taken.
/// </summary>
public abstract class Collectible : MonoBehaviour
{
    public static List<Collectible> allCollectibles = new List<Collectible>();
    public int points = 10;

    public abstract void ApplyEffect(PlayerController player);

    void OnEnable()
    {
        // The guard is needed because OnEnable runs again each time a pickup is re-enabled after
        // collection.
        if (!allCollectibles.Contains(this))
        {
            allCollectibles.Add(this);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerController player = other.GetComponent<PlayerController>();

            GameManager gameManager = FindAnyObjectByType<GameManager>();

            // Without a GameManager neither the effect nor the score is applied, but the pickup
            // still flies to the player and hides.
            if (gameManager != null)
            {
                ApplyEffect(player);
                gameManager.AddScore(points);
            }

            Sequence seq = DOTween.Sequence();
            seq.Join(transform.DOMove(other.transform.position, 0.2f).SetEase(Ease.InQuad));
            seq.Join(transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack));
            // Hiding rather than destroying keeps the instance in allCollectibles for the next
            // round's reset.
            seq.OnComplete(() => gameObject.SetActive(false));
        }
    }
}
