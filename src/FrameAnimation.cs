/*
 * Alternates between two child frames, f1 and f2, each shown for a random 0.2–0.5 s, while
 * GameManager.instance.frameAnimation is true. When the flag is false, the coroutine only waits
 * and checks again. Each cycle ends by starting a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject f1;
    [SerializeField]
    private GameObject f2;

    private void Awake()
    {
        //get children
        for (int i = 0; i < transform.childCount; i++)
        {
            // Children found by name replace the inspector values; a missing child leaves that
            // field as it was set.
            if (transform.GetChild(i).name == "f1")
            {
                f1 = transform.GetChild(i).gameObject;
            }
            if (transform.GetChild(i).name == "f2")
            {
                f2 = transform.GetChild(i).gameObject;
            }
        }
    }

    private void Start()
    {
        StartFrameAnimation();
    }

    private void StartFrameAnimation()
    {
        StartCoroutine("DoFrameAnimation");
    }

    private IEnumerator DoFrameAnimation()
    {
        if (GameManager.instance.frameAnimation)
        {
            f1.SetActive(true);
            f2.SetActive(false);

            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));

            f1.SetActive(false);
            f2.SetActive(true);
        }

        yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));

        StartFrameAnimation();
    }
}
