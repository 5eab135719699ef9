/*
 * Drives the hover and press feedback of one map button in map selection. Start picks a play or
 * clock icon from the map's game mode and makes it transparent. Enter and exit tween the icon's
 * alpha and the map name's height, and show or hide an extra object. Press scales the selection
 * object down and release restores it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    [SerializeField] private MapSelectionManager mapSelectionManager;
    [SerializeField] private GameObject objectToToggle;
    [SerializeField] public RectTransform mapName;
    [SerializeField] public Image gameModeImage;
    [SerializeField] private Sprite clockSprite;
    [SerializeField] private Sprite playSprite;
    private AudioSource audioSource;

    private void Start()
    {
        DoodleMaps currentMap = GameManager.instance.kookyData.doodleMapData[mapSelectionManager.mapIndex];

        // Compares the enum's name as text: FreeMode maps get the play icon, every other mode the
        // clock icon.
        if(currentMap.gameMode.ToString() == "FreeMode")
        {
            gameModeImage.sprite = playSprite;
        }
        else
        {
            gameModeImage.sprite = clockSprite;
        }
        gameModeImage.color = new Color(1, 1, 1, 0);
        audioSource = GetComponent<AudioSource>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Tweens carry the map name text as their id. Killing that id first stops an unfinished
        // enter or exit tween from fighting the new one.
        DOTween.Kill(mapName.GetComponent<TextMeshProUGUI>().text);

        gameModeImage.DOColor(new Color(1, 1, 1, 1), 0.25f).SetId(mapName.GetComponent<TextMeshProUGUI>().text);
        mapName.DOLocalMoveY(50f, 0.2f).SetId(mapName.GetComponent<TextMeshProUGUI>().text);
        objectToToggle.SetActive(true);
        audioSource.Play();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        DOTween.Kill(mapName.GetComponent<TextMeshProUGUI>().text);

        gameModeImage.DOColor(new Color(1, 1, 1, 0), 0.25f).SetId(mapName.GetComponent<TextMeshProUGUI>().text);
        mapName.DOLocalMoveY(0f, 0.2f).SetId(mapName.GetComponent<TextMeshProUGUI>().text);
        objectToToggle.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Divides the current scale by 1.1, so a scale of 1 becomes about 0.909.
        mapSelectionManager.gameObject.transform.DOScale(mapSelectionManager.gameObject.transform.localScale / 1.1f, 0.2f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mapSelectionManager.gameObject.transform.DOScale(Vector3.one, 0.2f);
    }

}
