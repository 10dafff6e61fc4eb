/*
 * Drives menu and in-game music from game state and difficulty events. Awake subscribes to game
 * state changes and Start subscribes to difficulty increases and starts the menu music, so
 * EventContainer and Difficultymanager instances must exist by then. Entering a game fades the
 * menu music out, plays an intro jingle and schedules every music layer to start together when the
 * jingle ends, with only the first layer audible. Each even difficulty level fades in one more
 * layer, and game over stops the layers and restores menu volume.
 */
using System.Collections;
using System.Collections.Generic;
using DraraLix.Core;
using UnityEngine;

public class MusicManager : MonoBehaviour
{

    public static MusicManager Instance;

    public delegate void IntroJingleCallback ();

    [SerializeField]
    AudioComponent menuMusic;

    [SerializeField]
    AudioComponent introJingle;

    [SerializeField]
    AudioComponent[] musicLayers;

    bool check;
    float wait;

    /// <summary>
    /// DSP clock time at which the layers start, the end of the intro jingle.
    /// </summary>
    double eventTime = 0;

    private void Awake ()
    {
        Instance = this;
        EventContainer.Instance.OnGamestateEnter += OnGameStateEnter;
    }

    private void Start ()
    {
        Difficultymanager.Instance.OnDifficultyIncreased += OnDifficultyIncreased;
        menuMusic.PlayClip ();

    }

    /// <summary>
    /// Only even levels add a layer: levels 2, 4 and 6 fade in layers 1, 2 and 3.
    /// </summary>
    private void OnDifficultyIncreased (int newDifficulty)
    {
        if (newDifficulty % 2 == 0)
        {
            PlayNextLayer ();
        }
    }

    private void OnGameStateEnter (GameState state)
    {
        switch (state)
        {
            case GameState.InGame:
                {
                    menuMusic.SetVolumeTween (0, 0.1f, DG.Tweening.Ease.Linear);
                    introJingle.SetVolume (0);
                    introJingle.SetVolumeTween (1, 0.3f, DG.Tweening.Ease.Linear);
                    introJingle.PlayClip ();
                    PlayLayersDelayed ();
                    break;
                }
            case GameState.GameOver:
                {
                    StopLayers ();
                    break;
                }
        }
    }

    /// <summary>
    /// Scheduling on the DSP clock starts every layer on the same sample once the jingle ends: at
    /// dspTime 100 with a 4-second jingle, all layers begin at 104. Layers after the first start
    /// silent, and the menu clip is restarted at zero volume so StopLayers can simply raise it
    /// again.
    /// </summary>
    private void PlayLayersDelayed ()
    {
        menuMusic.SetVolume (0);
        menuMusic.PlayClip ();
        eventTime = AudioSettings.dspTime + introJingle.GetLength ();
        for (int i = 0; i < musicLayers.Length; i++)
        {
            musicLayers[i].PlayClipScheduled (eventTime);
            if (i > 0)
                musicLayers[i].SetVolume (0);
        }
        // Resets the layer counter for the new game, so the first PlayNextLayer fades in layer 1.
        currentLayer = 0;
    }

    /// <summary>
    /// Starts the layers after a timed wait with PlayClip, so their start is tied to the frame
    /// clock rather than scheduled on the DSP clock.
    /// </summary>
    private IEnumerator PlayLayersDelayed (float delay)
    {
        yield return new WaitForSeconds (delay);
        for (int i = 0; i < musicLayers.Length; i++)
        {
            musicLayers[i].PlayClip ();
            if (i > 0)
                musicLayers[i].SetVolume (0);
        }
    }
    /// <summary>
    /// Reuses the last eventTime, so it only lines up with the jingle if PlayLayersDelayed set that
    /// time.
    /// </summary>
    private void PlayLayers ()
    {
        for (int i = 0; i < musicLayers.Length; i++)
        {
            musicLayers[i].PlayClipScheduled (eventTime);
            if (i > 0)
                musicLayers[i].SetVolume (0);
        }
    }

    private int currentLayer;
    /// <summary>
    /// Fades the next layer to full over 0.3 seconds; once every layer is audible, further calls
    /// only increase the counter.
    /// </summary>
    private void PlayNextLayer ()
    {
        currentLayer++;
        if (currentLayer < musicLayers.Length)
        {
            musicLayers[currentLayer].SetVolumeTween (1f, 0.3f, DG.Tweening.Ease.Linear);
        }
    }

    /// <summary>
    /// Stops all layers and returns the menu clip, left playing silently since the game started, to
    /// full volume.
    /// </summary>
    private void StopLayers ()
    {
        for (int i = 0; i < musicLayers.Length; i++)
        {
            musicLayers[i].StopPlaying ();
        }
        menuMusic.SetVolume (1f);
    }

}
