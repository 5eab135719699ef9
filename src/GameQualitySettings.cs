/*
 * Switches between quality levels 1 ("High") and 0 ("Low") on each call to ChangeQualityLevels and
 * labels the button to match. Start calls it once, so play begins on level 1.
 */
using UnityEngine;
using TMPro;

public class GameQualitySettings : MonoBehaviour
{

    [SerializeField]
    int currentQualityLevel;
    [SerializeField]
    TextMeshProUGUI buttonName;

    bool toggleHighQuality;
    // Start is called before the first frame update
    void Start()
    {
        currentQualityLevel = QualitySettings.GetQualityLevel();
        ChangeQualityLevels();
    }


    public void ChangeQualityLevels()
    {
        // The flag starts false, so the first call selects High.
        toggleHighQuality = !toggleHighQuality;

        if (toggleHighQuality)
        {
            QualitySettings.SetQualityLevel(1);
            currentQualityLevel = QualitySettings.GetQualityLevel();
            buttonName.text = "Quality: High";

        }
        else
        {
            QualitySettings.SetQualityLevel(0);
            currentQualityLevel = QualitySettings.GetQualityLevel();
            buttonName.text = "Quality: Low";
        }
    }

}
