/*
 * Trails the player each frame after Update has run. LateUpdate eases the camera toward an offset
 * that turns with the player's facing, then turns the camera to look at a point 1.5 above the
 * player. While no player is set, it searches by the Player tag and retries every frame until one
 * exists. ResetCamera restores the pose captured in Start.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform player;
    public Vector3 offset = new Vector3(0f, 5f, -10f);
    public float followSpeed = 5f;
    public float rotationSpeed = 8f;

    // Dönüşten bağımsız bakış noktamız
    private Vector3 lookPoint;
    private Vector3 startPosition;
    private Quaternion startRotation;

    void Start()
    {
        if (player == null)
        {
            FindPlayer();
        }

        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    void LateUpdate()
    {
        if (player == null)
        {
            FindPlayer();
            if (player == null) return;
        }

        // Player'ın anlık dönüşüyle uyumlu pozisyon
        Vector3 targetPos = player.position + player.TransformDirection(offset);
        // Lerp by followSpeed * deltaTime closes that fraction of the remaining gap each frame,
        // e.g. 5 * 0.02 = 10% at 50 fps, so the camera lags behind turns instead of snapping.
        transform.position = Vector3.Lerp(transform.position, targetPos, followSpeed * Time.deltaTime);

        // Yalnızca yukarı doğru player'a bakış
        lookPoint = player.position + Vector3.up * 1.5f;
        Quaternion targetRot = Quaternion.LookRotation(lookPoint - transform.position, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotationSpeed * Time.deltaTime);
    }

    public void ResetCamera()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    public void FindPlayer()
    {
        GameObject playerObj = GameObject.FindWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }
    }

    public void SetPlayer(Transform newPlayer)
    {
        player = newPlayer;
    }
}
