using UnityEngine;

public class GameInitialization : MonoBehaviour
{
    //Prefab of GameManager that has persistant game data
    [SerializeField]
    private GameObject gameManager;


    private void Awake()
    {
        // Creates the persistent GameManager only if none exists yet.
        if (!GameManager.instance)
        {
            Instantiate(gameManager);
        }
    }
}
