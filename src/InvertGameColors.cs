/*
 * Applies a saved colour-inversion choice to a set of materials at start and flips it on request.
 * The choice is stored in PlayerPrefs under Invert as 0 or 1. It is written to each material's
 * Invert_Colours property, and the BasicButtonAnimator on the same object is set to match.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InvertGameColors : MonoBehaviour
{
    [SerializeField] private List<Material> doodleMaterials;
    private bool invertColor;

    private void Start()
    {
        if (PlayerPrefs.HasKey("Invert"))
        {
            int savedInvert = PlayerPrefs.GetInt("Invert");

            // A stored value other than 0 or 1 matches neither branch and leaves materials and
            // button untouched.
            if (savedInvert == 0)
            {
                for (int i = 0; i < doodleMaterials.Count; i++)
                {
                    doodleMaterials[i].SetInt("Invert_Colours", 0);


                }

                invertColor = false;
                GetComponent<BasicButtonAnimator>().isbuttonPress = true;
                GetComponent<BasicButtonAnimator>().ToggleButton();
            }
            else if (savedInvert == 1)
            {
                for (int i = 0; i < doodleMaterials.Count; i++)
                {
                    doodleMaterials[i].SetInt("Invert_Colours", 1);


                }

                invertColor = true;
                GetComponent<BasicButtonAnimator>().isbuttonPress = false;
                GetComponent<BasicButtonAnimator>().ToggleButton();
            }
        }
        else
        {
            for (int i = 0; i < doodleMaterials.Count; i++)
            {
                doodleMaterials[i].SetInt("Invert_Colours", 0);


            }

            invertColor = false;
            GetComponent<BasicButtonAnimator>().isbuttonPress = true;
            GetComponent<BasicButtonAnimator>().ToggleButton();
        }
    }

    public void InvertColours()
    {
        invertColor = !invertColor;
        for (int i = 0; i < doodleMaterials.Count; i++)
        {
            // Convert.ToInt32 turns the bool into 1 or 0 for both the material property and the
            // saved preference.
            doodleMaterials[i].SetInt("Invert_Colours", System.Convert.ToInt32(invertColor));
        }
        PlayerPrefs.SetInt("Invert", System.Convert.ToInt32(invertColor));
    }
}
