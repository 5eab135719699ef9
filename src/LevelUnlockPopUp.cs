/*
 * Shows a popup with a map button and confetti when finds in this level bring the saved total up
 * to the next map's unlock count. ActivateLevelUnlock works out how many finds remain.
 * CheckLevelUnlock, called by ItemManager per find, counts one down and slides the popup in at
 * zero. EnableMapButton and HideUI then animate the button and slide the popup back out, while
 * GameOverHidePopUp snaps it hidden. Nothing runs when isLastLevel is set.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelUnlockPopUp : MonoBehaviour
{
    [SerializeField] private int totalKookiesCollected;
    [SerializeField] private int numToUnlockNextMap;
    private bool isUnlockMapShown;

    [Header("UI Related")]
    [SerializeField] private Animator lockIconAnimator;
    [SerializeField] private GameObject uiRoot;
    [SerializeField] private GameObject mapButton;
    private float startPosY;

    [SerializeField] private List<string> mapNames = new List<string>();

    public bool isLastLevel;
    [Header("Efx")]
    [SerializeField] private GameObject confettiEfx;

    [Header("Audio")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip notifyAudio;

    private void Awake()
    {
        uiRoot.gameObject.SetActive(false);
    }

    void Start()
    {
        // The designed Y is remembered, and its negation serves as the off-screen spot the popup
        // slides from and back to.
        startPosY = uiRoot.GetComponent<RectTransform>().localPosition.y;
        uiRoot.GetComponent<RectTransform>().DOLocalMoveY(startPosY * -1f, 0f);
        mapButton.transform.localScale = Vector3.zero;
        lockIconAnimator.enabled = false;
    }

    public void ActivateLevelUnlock()
    {
        if(isLastLevel == false)
        {
            isUnlockMapShown = false;
            mapNames.Clear();
            totalKookiesCollected = 0;
            numToUnlockNextMap = 0;
            for (int i = 0; i < GameManager.instance.kookyData.doodleMapData.Count; i++)
            {
                mapNames.Add(GameManager.instance.kookyData.doodleMapData[i].mapName);
            }

            // Sums every map's saved count; a map with no key adds nothing.
            for (int i = 0; i < mapNames.Count; i++)
            {
                if (PlayerPrefs.HasKey(mapNames[i]))
                {
                    totalKookiesCollected += PlayerPrefs.GetInt(mapNames[i]);
                }
            }
            // Takes the first unlock count, in list order, still above the total.
            for (int i = 0; i < GameManager.instance.kookyData.doodleMapData.Count; i++)
            {
                if (GameManager.instance.kookyData.doodleMapData[i].mapUnlockKookyCount > totalKookiesCollected)
                {
                    numToUnlockNextMap = GameManager.instance.kookyData.doodleMapData[i].mapUnlockKookyCount;

                    break;
                }
            }
            // With every unlock count already reached there is no next map to show.
            isUnlockMapShown = numToUnlockNextMap == 0;

            // E.g. unlock counts 0, 10, 25 and saved counts 4 here and 8 elsewhere: total 12, next
            // 25, plus 4 is 29, minus 12 leaves 17 finds.
            var sceneName = SceneManager.GetActiveScene().name;
            if (PlayerPrefs.HasKey(sceneName))
            {
                numToUnlockNextMap += PlayerPrefs.GetInt(sceneName);
            }

            numToUnlockNextMap -= totalKookiesCollected;
        }        
    }

    public void CheckLevelUnlock()
    {
        if(isLastLevel == false)
        {
            numToUnlockNextMap--;
            // Fires once: isUnlockMapShown blocks repeats, and being set already when no next map
            // exists blocks it entirely.
            if (numToUnlockNextMap <= 0 && !isUnlockMapShown)
            {
                if (audioSource)
                {
                    audioSource.clip = notifyAudio;
                    audioSource.Play();
                }
                Instantiate(confettiEfx).transform.position = mapButton.transform.position;
                isUnlockMapShown = true;
                uiRoot.gameObject.SetActive(true);
                uiRoot.GetComponent<RectTransform>().DOLocalMoveY(startPosY, 0.5f).OnComplete(EnableMapButton);
                Debug.Log("new map unlocked");
            }
        }
        

    }

    private void EnableMapButton()
    {
        lockIconAnimator.enabled = true;
        // After 0.5 s the button grows to 1.2, returns to 1, and the hide coroutine starts.
        mapButton.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.25f).SetId("LevelUnlockUI").SetDelay(0.5f).OnComplete(()=> {
            mapButton.transform.DOScale(Vector3.one, 0.25f);
            StartCoroutine("HideUI");
        }).SetId("LevelUnlockUI2");
    }

    IEnumerator HideUI()
    {
        DOTween.Kill("LevelUnlockUI");
        DOTween.Kill("LevelUnlockUI2");
        // Scaled-time waits: 3 s on show, then the button pops and shrinks to 0 before the popup
        // slides off and is disabled.
        yield return new WaitForSeconds(3f);
        mapButton.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.25f).OnComplete(() => {
            mapButton.transform.DOScale(Vector3.zero, 0.25f);
        });
        yield return new WaitForSeconds(0.75f);
        uiRoot.GetComponent<RectTransform>().DOLocalMoveY(startPosY * -1f, 0.5f).OnComplete(() => 
        { 
            lockIconAnimator.enabled = false;
            uiRoot.gameObject.SetActive(false); 
        }); 
    }

    public void GameOverHidePopUp()
    {
        // Stops a pending hide and uses zero-length tweens so the popup is gone at once.
        StopCoroutine("HideUI");
        mapButton.transform.DOScale(Vector3.zero, 0f);
        uiRoot.GetComponent<RectTransform>().DOLocalMoveY(startPosY * -1f, 0f);
        lockIconAnimator.enabled = false;
        uiRoot.gameObject.SetActive(false);
    }
}
