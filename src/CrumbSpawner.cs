using UnityEngine;

/// <summary>
/// Once the stone starts, spawns up to maxCrumbs crumbs one at a time, ahead of the stone's path.
/// </summary>
public class CrumbSpawner : MonoBehaviour
{
    [Header("Propojení")]
    public GameObject crumbPrefab; // Tady přetáhneš prefab "Crumb" z Projektu
    public CurlingStone stone;     // Odkaz na kámen ze scény

    [Header("Nastavení objevování")]
    public int maxCrumbs = 5;           // Kolik drobků se celkem objeví
    public float timeBetweenSpawns = 2f; // Každé 2 vteřiny se objeví další

    /// <summary>
    /// The stone travels along X, so Y is the width across the ice.
    /// </summary>
    [Header("Šířka ledové plochy (Osa Y)")]
    public float minY = -3.0f; // Nejvíce vlevo na ledě
    public float maxY = 3.0f;  // Nejvíce vpravo na ledě
    public float spawnDistanceAhead = 12f; // Objeví se tak daleko před kamenem

    private int spawnedCount = 0;
    private float timer = 0f;

    void Update()
    {
        // Aktivace teprve v momentě, kdy se kámen rozjede (odšťuchne)
        if (stone != null && stone.hasStarted && spawnedCount < maxCrumbs)
        {
            timer += Time.deltaTime;
            if (timer >= timeBetweenSpawns)
            {
                // The first crumb appears only after one full interval. With the defaults, 5
                // crumbs appear at 2, 4, 6, 8 and 10 seconds.
                SpawnCrumb();
                timer = 0f;
                spawnedCount++;
            }
        }
    }

    void SpawnCrumb()
    {
        // Náhodné místo ve 2D ploše (vodorovná osa Y)
        float randomY = Random.Range(minY, maxY);

        // Objeví se před kamenem ve směru letu
        Vector3 spawnPos = new Vector3(stone.transform.position.x + spawnDistanceAhead, randomY, 0f);

        // Vygenerujeme kopii prefabu do scény
        Instantiate(crumbPrefab, spawnPos, Quaternion.identity);
        // spawnedCount is raised after this call, hence the −1. With maxCrumbs 5 the first spawn
        // logs 4.
        Debug.Log("Objevil se nový drobek! Zbývá: " + (maxCrumbs - spawnedCount - 1));
    }
}
