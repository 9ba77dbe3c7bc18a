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

    private Vector3 startPosition;
    private Vector3 startScale;

    public abstract void ApplyEffect(PlayerController player);

    void Start()
    {
        // Taken once the spawner has placed and parented the pickup.
        startPosition = transform.position;
        startScale = transform.localScale;
    }

    void OnEnable()
    {
        // The guard is needed because OnEnable runs again each time a pickup is re-enabled after
        // collection; then it goes back to where it was and to its size before it was pulled in.
        if (!allCollectibles.Contains(this))
        {
            allCollectibles.Add(this);
        }
        else
        {
            transform.position = startPosition;
            transform.localScale = startScale;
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
