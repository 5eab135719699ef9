/*
 * Escape opens an exit confirmation: it pauses time and makes this object's Image nearly opaque
 * and raycast-blocking. QuitGame(true) quits the application, and QuitGame(false) undoes the pause
 * and the panel. isEscPressed stops a held Escape from reopening the panel until QuitGame(false)
 * clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGame : MonoBehaviour
{
    [SerializeField]
    private GameObject exitUIRoot;
    private bool isEscPressed;
    private Image exitPanel;

    private void Awake()
    {
        exitUIRoot.SetActive(false);
        exitPanel = GetComponent<Image>();
        exitPanel.color = new Color(1f, 1f, 1f, 0f);
        exitPanel.raycastTarget = false;
    }

    private void Update()
    {
        if (Input.GetKey("escape") && isEscPressed == false)
        {
            isEscPressed = true;
            exitUIRoot.SetActive(true);
            exitPanel.color = new Color(1f, 1f, 1f, 0.99f);
            exitPanel.raycastTarget = true;
            Time.timeScale = 0f;
        }
    }

    public void QuitGame(bool isQuitting)
    {
        if(isQuitting)
        {
            Application.Quit();
        }
        else
        {
            exitUIRoot.SetActive(false);
            isEscPressed = false;
            exitPanel.color = new Color(1f, 1f, 1f, 0f);
            exitPanel.raycastTarget = false;
            Time.timeScale = 1f;
        }
    }
}
