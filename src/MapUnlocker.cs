/*
 * Sums the found-item counts of every MapSelectionManager under the content object, shows that
 * total, and then starts each tile's UnlockMap coroutine so each tile can compare its requirement
 * against the total.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using DG.Tweening;

public class MapUnlocker : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] TextMeshProUGUI totalKookyCollectedTmpro;
    List<MapSelectionManager> mapSelectionManager = new List<MapSelectionManager>();
    [SerializeField] public int totalKookyCollected;
    public static MapUnlocker instance;

    private void Awake()
    {
        // Only the first instance becomes the shared one; later copies do not replace it.
        if (instance == null)
            instance = this;

        for (int i = 0; i < content.transform.childCount; i++)
            mapSelectionManager.Add(content.transform.GetChild(i).GetComponent<MapSelectionManager>());
    }
    private void OnEnable()
    {
        // Delayed by one second so the tiles, which reload numItemFound in their own OnEnable,
        // have fresh counts before they are summed.
        Invoke("UpdateTotalKookyCollected", 1.0f);
    }

    void UpdateTotalKookyCollected()
    {
        totalKookyCollected = 0;

        for (int i = 0; i < mapSelectionManager.Count; i++)
        {
            totalKookyCollected += mapSelectionManager[i].numItemFound;
            totalKookyCollectedTmpro.text = totalKookyCollected.ToString();
        }

        // Unlocking starts only after the sum is final, because UnlockMap reads
        // totalKookyCollected.
        for (int i = 0; i < mapSelectionManager.Count; i++)
            mapSelectionManager[i].StartCoroutine("UnlockMap");
    }
}
