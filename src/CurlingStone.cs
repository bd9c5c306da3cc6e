/*
 * Runs the stone: a broom touch starts it at pushSpeed, friction slows it each frame, and the game
 * is scored once when it stops. Sweeping just ahead of the stone lowers the friction, while
 * touching the stone after the first half second is a foul. Other scripts wait for hasStarted, and
 * RecordHit counts crumb hits on figures. To win, the stone needs at least one such hit and must
 * stop inside the win zone.
 */
using UnityEngine;
using UnityEngine.UI; // Nutné pro práci s Image!

public class CurlingStone : MonoBehaviour
{
    [Header("Propojení")]
    public Transform broom;

    [Header("Odšťuchnutí")]
    public float pushSpeed = 10f;
    public float hitDistance = 1f;

    [Header("Zametání ledu (Tření)")]
    public float normalFriction = 3f;
    public float sweepFriction = 0.5f;
    public float sweepZoneStart = 1f;
    public float sweepZoneEnd = 5f;

    [Header("Audio konce hry")]
    public AudioSource audioSource;    // Přehrávač
    public AudioClip winSound;         // Zvuk v případě výhry
    public AudioClip loseSound;        // Zvuk v případě prohry

    public float winZoneStart = 30f;
    public float winZoneEnd = 35f;

    [Header("Konec Hry a UI")]
    public GameObject gameOverPanel;
    public Image resultImageComponent; // Komponenta Image v panelu

    [Header("Výsledné Obrázky (PNG)")]
    public Sprite winSprite;  // Tady vložíš sprite/obrázek strom.png
    public Sprite loseSprite; // Tady vložíš sprite/obrázek skala.png

    private float currentSpeed = 0f;
    private float safeTimer = 0f;
    private bool gameEnded = false;

    public bool hasStarted = false;

    [Header("Detekce Sabotáže")]
    private int hitCount = 0; // Počet zásahů

    public void RecordHit()
    {
        hitCount++;
        Debug.Log("Zásah zaznamenán! Celkem: " + hitCount);
    }

    void Update()
    {
        float dirX = broom.position.x - transform.position.x;
        float distY = Mathf.Abs(broom.position.y - transform.position.y);

        if (currentSpeed == 0f)
        {
            if (!gameEnded && Mathf.Abs(dirX) < hitDistance && distY < hitDistance)
            {
                currentSpeed = pushSpeed;
                hasStarted = true;
                // This half-second grace keeps the same broom contact that started the push from
                // counting at once as a foul.
                safeTimer = 0.5f;
                Debug.Log("Odšťuchnutí! Kámen vyrazil.");
            }
        }
        else if (currentSpeed > 0f)
        {
            if (safeTimer > 0f) safeTimer -= Time.deltaTime;

            transform.Translate(Vector3.right * currentSpeed * Time.deltaTime);

            // dirX is positive when the broom is ahead of the stone. With no sweeping, a speed of
            // 10 and a friction of 3 stop the stone after about 3.3 seconds and roughly 16.7
            // units. With sweepFriction 0.5 the whole way, it would slide for 20 seconds.
            float usedFriction = (dirX > sweepZoneStart && dirX < sweepZoneEnd && distY < 2f)
                                 ? sweepFriction : normalFriction;

            currentSpeed -= usedFriction * Time.deltaTime;

            if (safeTimer <= 0f && Mathf.Abs(dirX) < hitDistance && distY < hitDistance)
            {
                // The check runs every frame while the broom touches the stone, so a lingering
                // touch keeps taking 5 off the speed and pushing the stone back 0.5 units.
                currentSpeed -= 5f;
                Debug.Log("Faul! Dotkl ses kamene.");
                transform.Translate(Vector3.left * 0.5f);
            }

            if (currentSpeed <= 0f && !gameEnded)
            {
                currentSpeed = 0f;
                // gameEnded blocks the start check above, so a stopped stone cannot be pushed
                // again and EvaluateGame runs only once.
                gameEnded = true;
                EvaluateGame();
            }
        }
    }

    void EvaluateGame()
    {
        gameOverPanel.SetActive(true);

        // 1. KONTROLA: Je kámen v cíli a došlo alespoň k jednomu zásahu?
        bool isInZone = (transform.position.x >= winZoneStart && transform.position.x <= winZoneEnd);
        // Both zone bounds are inclusive, and a stone that stops inside the zone with no recorded
        // hits still loses.
        bool hasHits = (hitCount > 0);

        if (isInZone && hasHits)
        {
            resultImageComponent.sprite = winSprite; // Vezme obrázek strom.png
            if (audioSource != null && winSound != null) audioSource.PlayOneShot(winSound); // Pustí výherní zvuk
        }
        else
        {
            resultImageComponent.sprite = loseSprite; // Vezme obrázek skala.png
            if (audioSource != null && loseSound != null) audioSource.PlayOneShot(loseSound); // Pustí zvuk prohry
        }

        // 2. Automaticky nastavíme prostor obrázku podle rozměrů PNG souboru
        resultImageComponent.SetNativeSize();

        // Vypneme hudbu na pozadí, aby nerušila zvuk výsledku
        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
    }

    public void RestartLevel()
    {
        // Reloading the active scene recreates its objects, which resets hitCount, gameEnded and
        // the timers.
        UnityEngine.SceneManagement.SceneManager.LoadScene(
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
        );
    }
}
