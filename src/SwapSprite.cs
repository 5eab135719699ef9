/*
 * Flips an Image between a dark and a light sprite every swapSpeed seconds, without end. Each
 * cycle starts the next one by name, and the scaled WaitForSeconds holds while timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class SwapSprite : MonoBehaviour
{
    [SerializeField] private Sprite spriteDark, spriteLight;
    [SerializeField] private float swapSpeed = 0.5f;

    void Start()
    {
        StartCoroutine("SpriteSwap");
    }

    IEnumerator SpriteSwap()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = spriteDark;
        yield return new WaitForSeconds(swapSpeed);
        GetComponent<UnityEngine.UI.Image>().sprite = spriteLight;
        yield return new WaitForSeconds(swapSpeed);

        ResetSprite();
    }

    public void ResetSprite()
    {
        StartCoroutine("SpriteSwap");
    }

}
