/*
 * Counts found items in the current level and runs the game-over sequence when the level's target
 * is reached. A static instance gives other scripts access, and the tagged trigger objects are
 * collected for the hint panel to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemManager : MonoBehaviour
{
    public static ItemManager instance;


    [SerializeField] private MapKookyItemData mapKookyItemData;
    [Header("Audio")]
    [SerializeField] private AudioSource audioSource;
    public List<GameObject> kookyTriggers = new List<GameObject>();

    public int itemsToBeFound;
    public int itemsFound;

    string levelName;

    void Awake()
    {
        // Only the first instance is stored in the static field.
        if (instance == null)
        {
            instance = this;
        }

        // Filled in Awake so the list exists before any Start in the scene reads it.
        kookyTriggers.AddRange(GameObject.FindGameObjectsWithTag("KookyTrigger"));
    }

    void Start()
    {
        GameManager.instance.ItemFoundUIUpdate();

        levelName = SceneManager.GetActiveScene().name;
        for (int i = 0; i < mapKookyItemData.doodleMapData.Count; i++)
        {
            // No break, so the last matching entry wins; with no match the serialized value stays.
            if (mapKookyItemData.doodleMapData[i].mapName == levelName)
            {
                itemsToBeFound = mapKookyItemData.doodleMapData[i].totalKookyItems;
            }
        }
    }

    public void ItemFound()
    {
        // Finds made before the mouse tutorial completes are not counted.
        if (GameManager.instance.isMouseInteractionTutorialComplete)
        {
            itemsFound++;
            GameManager.instance.ItemFoundUIUpdate();
            GameManager.instance.levelUnlockPopUp.CheckLevelUnlock();
            // Equality makes the game-over steps run once, on the find that reaches the target.
            if (itemsFound == itemsToBeFound)
            {
                GameManager.instance.FadeGameOverUI(true);
                GameManager.instance.GameOver();
                GameManager.instance.levelUnlockPopUp.GameOverHidePopUp();
                audioSource.Play();
                GameManager.instance.GetComponent<SoundManager>().FadeOutBgMusic(0.1f);
            }
        }
    }
}
