using UnityEngine;

public class ScoreCollectible : Collectible
{
    /// <summary>
    /// Adds no effect of its own, since the base class already adds its points.
    /// </summary>
    public override void ApplyEffect(PlayerController player)
    {
        // Skor artışı zaten GameManager'dan geliyor
    }
}
