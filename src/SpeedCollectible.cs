/*
 * Pickup that adds speedBoost to the player's forward speed for duration seconds and shows a
 * "SpeedBoost" countdown in the power-up UI when one exists.
 */
using UnityEngine;

public class SpeedCollectible : Collectible
{
    public float speedBoost = 20f;
    public float duration = 5f;

    public override void ApplyEffect(PlayerController player)
    {
        player.TemporarySpeedBoost(speedBoost, duration);

        PowerUpUIManager ui = FindAnyObjectByType<PowerUpUIManager>();
        if (ui != null)        
            ui.ActivatePowerUp("SpeedBoost", duration);        
    }
}
