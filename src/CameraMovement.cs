using UnityEngine;

/// <summary>
/// Moves the camera along X only, keeping its starting distance from the stone, until it reaches
/// stopPositionX.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    [Header("Propojení")]
    public CurlingStone stone; // Odkaz na kámen ze scény

    [Header("Nastavení cíle")]
    public float stopPositionX = 35f; // Na této pozici X se kamera zastaví

    private float offsetX; // Drží naši odstupovou vzdálenost od kamene OD začátku

    void Start()
    {
        if (stone != null)
        {
            // Spočítáme, jak daleko kamera stojí před kamenem na samém začátku
            offsetX = transform.position.x - stone.transform.position.x;
        }
    }

    void Update()
    {
        // The camera holds still until the stone has been pushed.
        if (stone != null && stone.hasStarted)
        {
            // Pozice, kde by kamera stála, kdyby se chtěla s kamenem pohybovat 1:1
            float targetX = stone.transform.position.x + offsetX;

            // Pokud ještě nejsme u cíle, plynule (bez cukání) se posouváme s předsunutým kamenem
            if (targetX < stopPositionX)
            {
                Vector3 newPos = transform.position;
                newPos.x = targetX;
                transform.position = newPos;
            }
            else
            {
                // Jinak kameru zastavíme na definitivním bodě cíle!
                Vector3 lockedPos = transform.position;
                // Past the stop point the camera is clamped there. The default of 35 equals
                // CurlingStone's default winZoneEnd.
                lockedPos.x = stopPositionX;
                transform.position = lockedPos;
            }
        }
    }
}
