/*
 * Pickup that widens the player's collect radius by rangeBoost for duration seconds and shows a
 * "Magnet" countdown in the power-up UI when one exists.
 */
using UnityEngine;

public class MagnetCollectible : Collectible
{
    public float rangeBoost = 30f;
    public float duration = 5f;

    public override void ApplyEffect(PlayerController player)
    {
        player.TemporaryRangeBoost(rangeBoost, duration);

        PowerUpUIManager ui = FindAnyObjectByType<PowerUpUIManager>();
        if (ui != null)
        {
            ui.ActivatePowerUp("Magnet", duration);
        }
    }
}
