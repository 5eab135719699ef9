/*
 * Serializable per-map settings edited in the Inspector: sprite, item total, unlock threshold,
 * timer length for timed play, music and play mode.
 */
using UnityEngine;


[System.Serializable]
public struct DoodleMaps
{
    public string mapName ;
    public GameMode gameMode;

    public Sprite mapSprite;
    public int totalKookyItems;
    
    [Header("MAP UNLOCK")]
    public int mapUnlockKookyCount;

    [Header("Time Mode")] 
    public float timerMaxDuration;

    [Header("MUSIC")] 
    public AudioClip mapAudioClip;




}

public enum GameMode
{
    FreeMode,
    TimeMode,
    
    
}
