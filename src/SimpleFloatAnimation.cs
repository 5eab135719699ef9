/*
 * Drifts an object endlessly between its starting local position and a random nearby point, with
 * each leg taking 5 to 8 seconds and easing in and out.
 */
using DG.Tweening;
using UnityEngine;

public class SimpleFloatAnimation : MonoBehaviour
{
    Vector2 startPos;
    [SerializeField] private float maxOffset;
    private float startOffset;
    void Start()
    {
        startOffset = maxOffset;
        startPos = transform.localPosition;
        DoSimpleFloat();
    }

    void DoSimpleFloat()
    {
        
        // The value is restored because the next line overwrites maxOffset. For example, with 10
        // the line below might give -4, which puts both axes between start-4 and start.
        maxOffset = startOffset;
        maxOffset = Random.Range(-maxOffset, maxOffset);

        Vector2 endPos = new Vector2(Random.Range(startPos.x, startPos.x + maxOffset), Random.Range(startPos.y, startPos.y + maxOffset));
        transform.DOLocalMove(endPos, Random.Range(5f, 8f), false).OnComplete(GoToStartingPos).SetEase(Ease.InOutQuad);
    }

    void GoToStartingPos()
    {
        transform.DOLocalMove(startPos, Random.Range(5f, 8f), false).OnComplete(RestartFloat).SetEase(Ease.InOutQuad);
    }

    void RestartFloat()
    {
        DoSimpleFloat();
    }
}
