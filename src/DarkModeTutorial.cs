/*
 * One-time dark-mode prompt: if its PlayerPrefs key exists, the object deactivates itself in
 * Awake. Otherwise InvertPressed stores the key, inverts the colours through GameManager's invert
 * button and toggles that button's look. It then fades the text out and, after 2 s, back in with a
 * settings hint.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class DarkModeTutorial : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI darkModeTextInfo;

    [SerializeField]
    private CanvasGroup cg;

    private void Awake()
    {
        if(PlayerPrefs.HasKey("DarkModeTutorial"))
        {
            this.gameObject.SetActive(false);
            return;
        }

        darkModeTextInfo.text = "Try dark mode 🤔?";
    }

    public void InvertPressed()
    {
        PlayerPrefs.SetInt("DarkModeTutorial", 1);
        GameManager.instance.invertButton.GetComponent<InvertGameColors>().InvertColours();
        GameManager.instance.invertButton.GetComponent<BasicButtonAnimator>().ToggleButton();
        // Started by name, so the coroutine must keep the name HideButton.
        StartCoroutine("HideButton");
    }

    private IEnumerator HideButton()
    {
        darkModeTextInfo.DOFade(0f, 0.2f);

        yield return new WaitForSeconds(2f);

        darkModeTextInfo.text = "Access anytime in the settings";
        darkModeTextInfo.DOFade(1f, 0.2f);
    }
}
