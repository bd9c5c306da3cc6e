using UnityEngine;

/// <summary>
/// Moves the broom to the mouse every frame and fades the broom sound in and out with how fast the
/// mouse moves.
/// </summary>
public class BroomController : MonoBehaviour
{
    public AudioSource broomAudio; // Tady si v editoru do políčka přiřadíš zvuk koštěte

    public float swipeThreshold = 0.5f; // Jak rychle musí myš hýbat, abys slyšel škrábání
    public float soundSmoothSpeed = 5f; // Jak rychle se zvuk utlumuje (aby necvakal)

    private Vector3 lastMousePosition;

    void Start()
    {
        // Pokud jsi zapomněl zvuk propojit v editoru, skript zkusí najít zvuk sám na tomto objektu
        if (broomAudio == null)
        {
            broomAudio = GetComponent<AudioSource>();
        }

        // Zvuk spustíme hned na začátku, ale hlasitost nastavíme na nulu
        broomAudio.volume = 0f;
        // Playback starts silent here so Update only ever changes the volume and never has to
        // start or stop the clip.
        broomAudio.Play();
        lastMousePosition = Input.mousePosition;
    }

    void Update()
    {
        // --- 1. POHYB KOŠTĚTE ---
        Vector3 mousePosition = Input.mousePosition;
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(mousePosition);
        // The broom is kept on the z = 0 plane of the 2D scene.
        worldPosition.z = 0f;
        transform.position = worldPosition;

        // --- 2. DETEKCE RYCHLOSTI TAHU ---
        Vector3 currentMousePosition = Input.mousePosition;
        // Spočítáme, o jak velkou vzdálenost se myš posunula od poslední kontroly
        float mouseSpeed = (currentMousePosition - lastMousePosition).magnitude;
        // Speed is measured in screen pixels per frame, so the same hand motion gives larger
        // values at lower frame rates.
        lastMousePosition = currentMousePosition;

        // --- 3. SPUŠTĚNÍ ZVUKU ---
        // Pokud je rychlost myši větší než náš práh, cílová hlasitost je podle rychlosti (max 1)
        float targetVolume = 0f;

        if (mouseSpeed > swipeThreshold)
        {
            // A move of 10 pixels gives volume 0.5, and 20 pixels or more gives full volume.
            targetVolume = Mathf.Min(mouseSpeed * 0.05f, 1f);
        }

        // Plynulá změna hlasitosti
        broomAudio.volume = Mathf.Lerp(broomAudio.volume, targetVolume, Time.deltaTime * soundSmoothSpeed);
    }
}
