/*
 * Creates a particle effect as a child of this object once, then plays it each time the mouse
 * enters or leaves the object's collider.
 */
using UnityEngine;

public class OnMouseEnvEfx : MonoBehaviour
{
    [SerializeField] GameObject efxPrefab;
    GameObject efxParticles;

    // Start is called before the first frame update
    void Start()
    {
        if(efxPrefab)
        {
            // Parented and zeroed so the effect sits at this object's origin and follows it.
            efxParticles = Instantiate(efxPrefab, transform);
            efxParticles.transform.localPosition = Vector3.zero;
        }     
    }

    private void OnMouseEnter()
    {
        efxParticles.GetComponent<ParticleSystem>().Play();
    }

    private void OnMouseExit()
    {
        efxParticles.GetComponent<ParticleSystem>().Play();
    }
}
