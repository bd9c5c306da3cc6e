using UnityEngine;

/// <summary>
/// Plays the crumb's own clip when something hits it hard enough.
/// </summary>
public class CrumbCollision : MonoBehaviour
{
    public AudioSource audioSource; // Tady v inspectoru napoj svůj zvuk drobku
    public float minVelocityForSound = 0.5f; // Zvuk se přehraje jen pokud se nárazem hýbe rychleji než 0.5

    void Start()
    {
        // Pokud jsi do pole nepřetáhl AudioSource v editoru, zkusí ho najít přímo na tomto objektu
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Pokud by se střetl s jakýmkoliv tvrdším objektem/zdí, a síla nárazu je dost velká
        if (collision.relativeVelocity.magnitude > minVelocityForSound && audioSource != null)
        {
            if (audioSource.clip != null)
            {
                audioSource.PlayOneShot(audioSource.clip);
            }
        }
    }
}
