/*
 * Moves a figure along behind the curling stone and knocks it down when a crumb touches it. Once
 * the stone has started, LateUpdate waits until the stone comes within wakeUpDistance on the X
 * axis, pauses for delay seconds, then eases the figure toward a point sweepDistance ahead of the
 * stone. A crumb trigger swaps in the fallen sprite, reports a hit to the stone and stops the
 * following until fallDuration has passed. After the figure gets up, it has to be woken and
 * delayed again before it follows.
 */
using UnityEngine;

public class CharacterFollower : MonoBehaviour
{
    [Header("Propojení")]
    public CurlingStone stone;
    public SpriteRenderer spriteRenderer;
    public AudioSource audioSource;

    [Header("Sprites")]
    public Sprite standingSprite;
    public Sprite fallenSprite;

    [Header("Efekt nad hlavou")]
    public GameObject effectObject;

    [Header("Nastavení (Kdy začne)")]
    public float wakeUpDistance = 3f;
    public float sweepDistance = 1.2f;
    public float delay = 0.3f;
    public float catchUpSpeed = 5f;
    public float shakeIntensity = 0.1f;

    [Header("Nastavení Pádu")]
    public float fallDuration = 3f; // Jak dlouho bude postava ležet

    private bool hasTriggered = false;
    private float timer = 0f;

    private bool isFallen = false;
    private float fallTimer = 0f;

    /// <summary>
    /// Start stores this so that the shake is always an offset from the resting spot and never
    /// drifts, and so that the reset can put the effect back exactly.
    /// </summary>
    private Vector3 effectOriginalPos;

    void Start()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (standingSprite != null)
        {
            spriteRenderer.sprite = standingSprite;
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (effectObject != null)
        {
            effectOriginalPos = effectObject.transform.localPosition;
        }
    }

    void LateUpdate()
    {
        if (isFallen)
        {
            // Odpočítávání času spadnutí
            fallTimer += Time.deltaTime;

            // Chvění efektu
            if (effectObject != null)
            {
                // Vygenerujeme drobný náhodný posun X a Y
                float shakeX = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
                float shakeY = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
                // Each frame picks a new offset in the range from minus to plus shakeIntensity on
                // both axes and adds it to the stored position, so the offsets never accumulate.
                effectObject.transform.localPosition = effectOriginalPos + new Vector3(shakeX, shakeY, 0);
            }

            // Pokud uplynul čas, postava se zase zvedne!
            if (fallTimer >= fallDuration)
            {
                isFallen = false;
                fallTimer = 0f;

                // Zvednutí postavy (vrácení stojícího sprite)
                spriteRenderer.sprite = standingSprite;

                // Skrytí a reset efektu
                if (effectObject != null)
                {
                    effectObject.SetActive(false);
                    effectObject.transform.localPosition = effectOriginalPos; // Vrátíme to na místo
                }

                Debug.Log("Člověk se zvedá.");
            }

            return; // Dokud spadnutý leží, dál neřešíme pronásledování kamene
        }

        // --- STANDARDNÍ PRONÁSLEDOVÁNÍ ---
        if (stone != null && stone.hasStarted)
        {
            if (!hasTriggered)
            {
                // Spočítáme vzdálenost bezpečně lokálně, aby ji skript nepletl s kamerou
                float currentDistance = transform.position.x - stone.transform.position.x;

                // The difference is positive while the stone is still behind the figure. It turns
                // negative once the stone passes, which also satisfies this check, so the figure
                // still wakes after the stone has reached or overtaken it.
                if (currentDistance <= wakeUpDistance)
                {
                    hasTriggered = true;
                }
            }
            else
            {
                timer += Time.deltaTime;
                if (timer >= delay)
                {
                    Vector3 targetPosition = transform.position;
                    targetPosition.x = stone.transform.position.x + sweepDistance;
                    // Each frame Lerp covers catchUpSpeed times deltaTime of the remaining gap,
                    // about 8% at a speed of 5 and 60 fps. The figure therefore slows as it nears
                    // the target point, and only X changes.
                    transform.position = Vector3.Lerp(transform.position, targetPosition, catchUpSpeed * Time.deltaTime);
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The isFallen check keeps a figure that is already lying down from counting more hits on
        // the stone.
        if (other.gameObject.CompareTag("Crumb") && !isFallen)
        {
            isFallen = true; // Člověk upadl

            // Změna vzhledu na ležícího
            if (fallenSprite != null)
            {
                spriteRenderer.sprite = fallenSprite;
            }

            // Pustíme jeden zvuk pádu
            if (audioSource != null && audioSource.clip != null)
            {
                audioSource.PlayOneShot(audioSource.clip);
            }

            // ZAZNAMENÁNÍ SABOTÁŽE: Jelikož se drobek dotkl člověka, zaznamenáme zásah přes kámen!
            if (stone != null)
            {
                stone.RecordHit();
            }

            // ZOBRAZIT PLUS!
            if (effectObject != null)
            {
                effectObject.SetActive(true);
            }

            // Clearing both values leaves the figure idle after it gets up: it waits for the stone
            // to come within wakeUpDistance again, then waits out the delay before following.
            hasTriggered = false;
            timer = 0f;
        }
    }
}
