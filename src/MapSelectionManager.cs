/*
 * Drives one map tile on the map-selection screen: it finds its map's entry in the shared item
 * data by name, shows how many items the player has found there, and decides whether the tile is
 * shown locked, unlocked or demo-blocked. The found count is read from PlayerPrefs under the map
 * name each time the tile is enabled, and after a delay both the fill bar and a counter are
 * tweened, with Update copying the counter into the label. MapUnlocker starts UnlockMap once it
 * has summed every tile's count. An unlock is remembered in PlayerPrefs under a key built from the
 * tile's position among its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using DG.Tweening;

public class MapSelectionManager : MonoBehaviour
{
    [SerializeField] string mapName;
    [SerializeField] public Image mapSprite;
    [SerializeField] public Image loadingBar;

    [SerializeField] TextMeshProUGUI percentCompleteTmPro;
    public int numItemFound;
    [SerializeField] MapKookyItemData mapKookyItemData;
    /// <summary>
    /// Set only while the counter tween runs, so Update touches the label and checks for completion
    /// only during that time.
    /// </summary>
    bool isLoadingBarTween;
    /// <summary>
    /// Counter shown in the label: tweened from its current value up or down to numItemFound, not a
    /// stored best score.
    /// </summary>
    int bestScore;

    public int mapIndex;

    [SerializeField] TextMeshProUGUI mapNameTMpro;

    private AudioSource audioSource;


    [Header("UNLOCK MAP")]
    public CanvasGroup unlockPanel;
    public Image lockIcon;
    [SerializeField] GameObject gameModeImage;
    [SerializeField] Sprite lockOff;
    [SerializeField] TextMeshProUGUI unlockMapReqCountTmPro;

    [Header("DEMO VERSION")]
    [SerializeField] CanvasGroup demoCanvasGroup;

    private void Awake()
    {
        // If several entries share the name, the last match wins. If none match, mapIndex keeps
        // its serialized value and the sprite is left as it was.
        for (int i = 0; i < mapKookyItemData.doodleMapData.Count; i++)
        {
            if(mapKookyItemData.doodleMapData[i].mapName == mapName)
            {
                mapIndex = i;
                mapSprite.sprite =  mapKookyItemData.doodleMapData[i].mapSprite;
            }
        }

        loadingBar.fillAmount = 0.0f;
        percentCompleteTmPro.text =  "0" + " " + " Items Found";

        mapNameTMpro.text = mapName;

        audioSource = GetComponent<AudioSource>();

        // The tile starts hidden behind the lock panel; UnlockMap later decides what to reveal and
        // how fast.
        loadingBar.GetComponent<CanvasGroup>().alpha = 0.0f;

        mapNameTMpro.DOFade(0.0f, 0.0f);

        gameModeImage.GetComponent<Image>().DOFade(0.0f, 0.0f);

        unlockPanel.alpha = 1.0f;
        unlockPanel.blocksRaycasts = true;

        mapSprite.DOFade(0.0f, 0.0f);

        demoCanvasGroup.alpha = 0.0f;
        demoCanvasGroup.blocksRaycasts = false;
        demoCanvasGroup.interactable = false;
    }

    private void OnEnable()
    {
        UpdateMapData();
    }

    public void UpdateMapData()
    {
        // A map with no saved key counts as zero items found.
        if (PlayerPrefs.HasKey(mapName))
            numItemFound = PlayerPrefs.GetInt(mapName);
        else
            numItemFound = 0;
        
        StartCoroutine("TweenLoadingBar");

        // The unlock requirement is looked up by the tile's position among its siblings, while the
        // rest of the class uses mapIndex.
        unlockMapReqCountTmPro.text = mapKookyItemData.doodleMapData[transform.GetSiblingIndex()].mapUnlockKookyCount.ToString();
    }

    private void Update()
    {
        if (isLoadingBarTween)
        {
            percentCompleteTmPro.text = bestScore.ToString() + "/" + mapKookyItemData.doodleMapData[mapIndex].totalKookyItems + " COMPLETED";      
            
            // Completion is noticed when the tweened counter reaches numItemFound. If that equals
            // the map's total, for example 12 of 12, the achievement named after the map is
            // unlocked.
            if(bestScore == numItemFound)
            {
                if(numItemFound == mapKookyItemData.doodleMapData[mapIndex].totalKookyItems)
                {
                    SteamAchievements.instance.UnlockAchievement(mapName);
                }          

                isLoadingBarTween = false;
            }
        }
    }

    IEnumerator TweenLoadingBar()
    {
        // Cast to float before dividing so that 3 found of 10 gives a fill of 0.3 rather than
        // integer 0.
        float numItemFoundPercent = (float)numItemFound / mapKookyItemData.doodleMapData[mapIndex].totalKookyItems;

        yield return new WaitForSeconds(1.5f);

        loadingBar.DOFillAmount(numItemFoundPercent, 1.0f);
        isLoadingBarTween = true;
        // The int getter and setter make DOTween step bestScore through whole numbers over one
        // second, and Update shows each value.
        DOTween.To(() => bestScore, x => bestScore = x, numItemFound, 1.0f).SetEase(Ease.Linear);
    }

    public void LoadMap()
    {
        audioSource.Play();

        GameManager.instance.gameMode = mapKookyItemData.doodleMapData[mapIndex].gameMode.ToString();

        Debug.Log(GameManager.instance.gameMode);

        DoodleSceneManager.instance.LoadSceneByName(mapName);
    }

    public IEnumerator UnlockMap()
    {
        if (mapKookyItemData.isDemoVersion)
        {
            // In demo builds, tiles at or beyond totalDemoLevels show the demo overlay and stop
            // here. With 3 demo levels, only the tiles at sibling indices 0 to 2 go on to the
            // unlock checks.
            if(mapKookyItemData.totalDemoLevels <= transform.GetSiblingIndex())
            {
                unlockPanel.alpha = 0.0f;

                demoCanvasGroup.alpha = 1.0f;
                demoCanvasGroup.blocksRaycasts = true;
                demoCanvasGroup.interactable = true;
                yield break;
            }
            else
            {
                demoCanvasGroup.alpha = 0.0f;
                demoCanvasGroup.blocksRaycasts = false;
                demoCanvasGroup.interactable = false;
            }
        }

        // A saved key means the map was unlocked in an earlier visit, so the tile is revealed
        // instantly with zero-length fades and no lock animation.
        if (PlayerPrefs.HasKey("UnlockedMapIndex" + transform.GetSiblingIndex().ToString()))
        {
            unlockPanel.alpha = 0.0f;
            unlockPanel.blocksRaycasts = false;

            loadingBar.GetComponent<CanvasGroup>().alpha = 1.0f;      
            mapNameTMpro.DOFade(1.0f, 0.0f);
            mapSprite.DOFade(0.3f, 0.0f);

            yield break;
        }


        // Compares against the total that MapUnlocker summed before starting this coroutine. The
        // waits let the lock animation play before the unlock is saved and the tile fades in over
        // one second.
        if (mapKookyItemData.doodleMapData[transform.GetSiblingIndex()].mapUnlockKookyCount <= MapUnlocker.instance.totalKookyCollected)
        {
            yield return new WaitForSeconds(3.0f);
            lockIcon.GetComponent<Animator>().enabled = true;

            yield return new WaitForSeconds(2.5f);           

            PlayerPrefs.SetString("UnlockedMapIndex" + transform.GetSiblingIndex().ToString(), mapKookyItemData.doodleMapData[mapIndex].mapName);

            unlockPanel.DOFade(0.0f, 1.0f);
            unlockPanel.blocksRaycasts = false;
            loadingBar.GetComponent<CanvasGroup>().DOFade(1.0f, 1.0f);
            mapNameTMpro.DOFade(1.0f, 1.0f);
            mapSprite.DOFade(0.3f, 1.0f);

        }     
    }
}
