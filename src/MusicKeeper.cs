using UnityEngine;

/// <summary>
/// Keeps the first music object alive across scene loads.
/// </summary>
public class MusicKeeper : MonoBehaviour
{
    private static MusicKeeper instance;

    void Awake()
    {
        // Pokud už hudba existuje a běží, smažeme tuhle duplicitní kopii, která se právě objevila
        if (instance != null)
        {
            // When a scene holding this object loads again, the new copy is removed so music never
            // plays twice.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject); // Zajistí, že Objekt hudba zůstane na místě i při načítání nové scény (SampleScene)
    }
}
