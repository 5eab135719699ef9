/*
 * Stores the number of spendable hints in PlayerPrefs under HintCount and forwards hover events to
 * the hint panel. Spending a hint lowers the saved count, raises hintsActivated for the panel, and
 * asks the panel to reveal a random hint.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HintManager : MonoBehaviour
{
    [SerializeField] private Image heart;
    [SerializeField] private CanvasGroup hintInfo;
    [SerializeField] public HintContainerController hintContainer;

    public int hintsAvailable;
    public int hintsActivated;

    [SerializeField] private TextMeshProUGUI HintAvailableCountText;

    // Start is called before the first frame update
    void Start()
    {
        hintInfo.alpha = 0f;
        HintAvailableCountText.text = "0" + hintsAvailable.ToString();
        // Without a saved count, two hints are granted and stored.
        if (PlayerPrefs.HasKey("HintCount"))
        {
            hintsAvailable = PlayerPrefs.GetInt("HintCount");
        }
        else
        {
            PlayerPrefs.SetInt("HintCount", 2);
            hintsAvailable = 2;
        }
    }

    public void CursorEnter()
    {
        hintInfo.alpha = 1f;
        hintContainer.ShowContainer();
        HintAvailableCountText.text = "0" + hintsAvailable.ToString();
    }

    public void CursorExit()
    {
        hintInfo.alpha = 0f;
        hintContainer.isCursorHovering = false;
    }

    public void ActivateHint()
    {
        // A hint is spent only when one is available and an unrevealed hint remains.
        if(hintsAvailable > 0 && hintContainer.allHints.Count > 0)
        {
            hintsAvailable--;
            hintsActivated++;
            PlayerPrefs.SetInt("HintCount", hintsAvailable);
            // Zero-prefixed, so 2 shows as 02.
            HintAvailableCountText.text = "0" + hintsAvailable.ToString();
            hintContainer.NewHintActivated();
        }
    }
}
