/*
 * Drives background music on one AudioSource. PlayLevelBasedMusic fades the volume to 0.4 and then
 * runs PickLevelBasedMusic, which chooses a clip for the current scene. PlayRandomBG fades to
 * silence and swaps to a random clip. MuteBgMusic toggles the mixer's Bg level. Each new clip is
 * assigned and its fade to full volume is started before Play is called.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
public class SoundManager : MonoBehaviour
{
    [SerializeField] private List<AudioClip> bgMusic;
    AudioSource audioSource;
    [SerializeField] private AudioClip menuClip;
    bool isBgMusicMute = false;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private BasicButtonAnimator audioButton;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    private void Start()
    {
        isBgMusicMute = false;
        Invoke("InitialMusicButtonState", 2f);
    }
    void InitialMusicButtonState()
    {
        audioButton.ToggleButton();
    }
    public void PlayLevelBasedMusic()
    {
        audioSource.DOFade(0.4f, 1f).OnComplete(() =>
        {
            StartCoroutine("PickLevelBasedMusic");
        });
    }

    public void FadeOutBgMusic(float fadeOutValue)
    {
        audioSource.DOFade(fadeOutValue, 1f);
    }
    
    IEnumerator PickLevelBasedMusic()
    {
        int sceneNumber = SceneManager.GetActiveScene().buildIndex;

        // In level scenes the coroutine waits for the countdown, fades out over 4 seconds and
        // switches after 5 seconds of scaled time. The map data index is the build index minus
        // one, so scene 1 uses element 0. A map without its own clip gets a random one.
        if (sceneNumber > 0)
        {
            yield return new WaitUntil(() => GameManager.instance.isCountdownBegin == true);
            audioSource.DOFade(0f, 4f);
            yield return new WaitForSeconds(5f);
            if (GameManager.instance.kookyData.doodleMapData[sceneNumber -1].mapAudioClip)
            {
                audioSource.clip = GameManager.instance.kookyData.doodleMapData[sceneNumber -1].mapAudioClip;
                audioSource.DOFade(1f, 1f);
            }
            else
            {
                PickRandomBGClip();
            }
        }
        else
        {
            audioSource.clip = menuClip;
            audioSource.DOFade(1f, 1f);
        }
        audioSource.Play();
    }   

    public void PlayRandomBG()
    {
        audioSource.DOFade(0f, 1f).OnComplete(() =>
        {
            PickRandomBGClip();
            audioSource.Play();
        });
       
    }

    void PickRandomBGClip()
    {
        // The integer Random.Range excludes its upper bound, so 3 clips give an index from 0 to 2,
        // and bgMusic must not be empty.
        int r = Random.Range(0, bgMusic.Count);
        audioSource.clip = bgMusic[r];
        audioSource.DOFade(1f, 1f);
    }

    public void MuteBgMusic()
    {
        isBgMusicMute = !isBgMusicMute;

        if (isBgMusicMute)
        {
            // Killing the tagged tween first stops a quick second toggle from fighting the first
            // one. A level of -80 dB is the mixer's floor, so the group is silenced.
            DOTween.Kill("bgMusic");
            audioMixer.DOSetFloat("Bg", -80, 3f).SetUpdate(true).SetId("bgMusic");
        }
        else
        {
            DOTween.Kill("bgMusic");
            audioMixer.DOSetFloat("Bg", -10f, 0.5f).SetUpdate(true).SetId("bgMusic");
        }
    }
}
