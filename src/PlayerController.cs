/*
 * Flies the player forward at a set speed on a gravity-free Rigidbody. Update reads the horizontal
 * axis only during a round, and FixedUpdate turns it into accumulated yaw, an eased bank and a
 * velocity along the facing. A sphere collider sized by collectRange is added at start, and
 * pickups raise speed or range above the base values for a while. ResetPlayer returns pose, motion
 * and boosts to their Start state between rounds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    [Header("Volume")]
    public AudioSource audioSource;
    public AudioClip collectSound;

    [Header("Trail")]
    public TrailRenderer leftTrail;
    public TrailRenderer rightTrail;

    [Header("Settings")]
    public float forwardSpeed = 30f;
    public float turnSpeed = 50f;
    public float rollAngle = 45f;
    public float rollSpeed = 8f;

    [Header("Collect System")]
    public float collectRange = 14f;

    private SphereCollider collectCollider;
    private Rigidbody rb;
    private float currentRoll;
    private float yawAngle;
    private float hInput;

    private Vector3 startPosition;
    private Quaternion startRotation;
    private float baseForwardSpeed;
    private float baseCollectRange;
    private Coroutine speedBoostCoroutine;
    private Coroutine rangeBoostCoroutine;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        rb.useGravity = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;

        yawAngle = transform.eulerAngles.y;
        startPosition = transform.position;
        startRotation = transform.rotation;

        // The collider exists only from here on, so any range change must also set
        // collectCollider.radius, as the boost coroutine and ResetPlayer do.
        collectCollider = gameObject.AddComponent<SphereCollider>();
        collectCollider.isTrigger = false;
        collectCollider.radius = collectRange;
        

        baseForwardSpeed = forwardSpeed;
        baseCollectRange = collectRange;
    }

    void Update()
    {
        if (!GameManager.instance.IsPlaying) return;
        hInput = Input.GetAxis("Horizontal");
    }

    void OnTriggerEnter(Collider other)
    {
        Sequence seq = DOTween.Sequence();
        seq.Join(other.transform.DOMove(transform.position, 0.2f).SetEase(Ease.InQuad));
        seq.Join(other.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack));
        seq.OnComplete(() =>
        {
            if (audioSource != null && collectSound != null)
            {
                audioSource.PlayOneShot(collectSound);
            }
            other.gameObject.SetActive(false);
        });        
    }

    void FixedUpdate()
    {
        // With full input and a turnSpeed of 50, each 0.02 s step adds 1 degree, which is 50
        // degrees per second.
        yawAngle += hInput * turnSpeed * Time.fixedDeltaTime;
        float targetRoll = -hInput * rollAngle;
        // Full right input banks toward -45 degrees; releasing the input eases back to level
        // instead of snapping.
        currentRoll = Mathf.Lerp(currentRoll, targetRoll, rollSpeed * Time.fixedDeltaTime);

        Quaternion yawRotation = Quaternion.Euler(0, yawAngle, 0);
        Quaternion rollRotation = Quaternion.Euler(0, 0, currentRoll);
        Quaternion finalRotation = yawRotation * rollRotation;

        rb.MoveRotation(finalRotation);
        // The roll is about the local z axis, so it leaves the forward vector unchanged and motion
        // stays level at exactly forwardSpeed.
        rb.linearVelocity = finalRotation * Vector3.forward * forwardSpeed;
    }

    public void ResetPlayer()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;

        // Without resetting yawAngle, the next FixedUpdate would turn the player back to the old
        // heading.
        yawAngle = startRotation.eulerAngles.y;
        currentRoll = 0f;

        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        forwardSpeed = baseForwardSpeed;
        collectRange = baseCollectRange;
        collectCollider.radius = collectRange;
    }

    public void TemporarySpeedBoost(float amount, float duration)
    {
        // Stopping the older coroutine lets a new pickup restart the timer. Boosts add to the base
        // value, so two pickups give 30 + 20 = 50, not 70.
        if (speedBoostCoroutine != null) StopCoroutine(speedBoostCoroutine);
        speedBoostCoroutine = StartCoroutine(SpeedBoostCoroutine(amount, duration));
    }

    IEnumerator SpeedBoostCoroutine(float amount, float duration)
    {
        forwardSpeed = baseForwardSpeed + amount;
        yield return new WaitForSeconds(duration);
        forwardSpeed = baseForwardSpeed;
    }

    public void TemporaryRangeBoost(float amount, float duration)
    {
        if (rangeBoostCoroutine != null) StopCoroutine(rangeBoostCoroutine);
        rangeBoostCoroutine = StartCoroutine(RangeBoostCoroutine(amount, duration));
    }

    IEnumerator RangeBoostCoroutine(float amount, float duration)
    {
        collectRange = baseCollectRange + amount;
        collectCollider.radius = collectRange;
        yield return new WaitForSeconds(duration);
        collectRange = baseCollectRange;
        collectCollider.radius = collectRange;
    }
}
