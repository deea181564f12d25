/*
 * Toggles a fountain's particles on tap and drives a looping water sound on an audio source
 * borrowed from room 6 at depth 0. The sound starts at volume zero. Each time the location-changed
 * message arrives, it fades to a level set for that room, so it is audible only in rooms 5 to 7.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Fountain_ToggleParticles : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public GameObject TouchDetector;

	public GameObject FountainParticles;

    public RoomController roomController;
	
	/// <summary>
	/// The fountain starts out running, so Start begins the water loop.
	/// </summary>
	private bool isActive = true;

    //Sound
    private AudioSource audioSource;
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		isActive = !isActive;
		FountainParticles.SetActive(isActive);
		Singleton<EffectsController>.instance.ShowTapParticles(eventData.position);
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);
        SetSound();
	}

    /// <summary>
    /// isStart keeps the first playback silent until OnSceneChange fades it in; stopping also
    /// clears loop so the source ends.
    /// </summary>
    private void SetSound(bool isStart = false)
    {
        if(isActive)
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.FountainWater, audioSource);
            audioSource.loop = true;
            if(isStart)
            {
                audioSource.volume = 0;
            }
            else
            {
                audioSource.volume = 1;
            }
        }
        else
        {
            audioSource.loop = false;
            audioSource.Stop();
        }
    }

    private void OnSceneChange()
    {
        // At depth 0, room 6 plays at full volume and rooms 5 and 7 at half. Any other room or
        // depth fades to silence over 0.5 seconds.
        if(Singleton<SceneController>.instance.actualDepth == 0)
        {
            if(Singleton<SceneController>.instance.actualRoom == 5)
            {
                audioSource.DOFade(0.5f, 0.5f);
            }
            else if(Singleton<SceneController>.instance.actualRoom == 6)
            {
                audioSource.DOFade(1f, 0.5f);
            }
            else if(Singleton<SceneController>.instance.actualRoom == 7)
            {
                audioSource.DOFade(0.5f, 0.5f);
            }
            else
            {
                audioSource.DOFade(0f, 0.5f);
            }
        }
        else
        {
            audioSource.DOFade(0f, 0.5f);
        }
    }

    private void Start()
    {
        audioSource = Singleton<SceneController>.instance.GetRoom(6, 0).RoomAudioSources[0];
        SetSound(true);
        MessageKit.AddObserver(GameDelegate.kMessageLocationChanged, OnSceneChange);
	}

    private void OnDestroy()
    {
        // Removes the observer added in Start, so the handler is detached when this object is
        // destroyed.
        MessageKit.RemoveObserver(GameDelegate.kMessageLocationChanged, OnSceneChange);
    }
}
