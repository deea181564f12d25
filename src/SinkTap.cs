/*
 * Each tap toggles the water: it shows or hides the water object, turns the tap handle half a
 * turn, and starts or stops a looping running-water sound that is registered with the room
 * controller.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SinkTap : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public GameObject water;

	public GameObject tapView;
    
    public RoomController roomController;

    public GameObject touchDetector;

    AudioSource runningWaterSource;

    public bool isRunningWater { get; private set; }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		this.isRunningWater = !this.isRunningWater;
		this.water.SetActive(this.isRunningWater);
		float turnAngle = 0f;
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnFaucetTap, SoundKitChannel.SFX_CHANNEL);
		if (this.isRunningWater)
		{
			// LocalAxisAdd adds to the current rotation, so opening turns -180° and closing turns
			// +180°, which brings the handle back to where it started.
			turnAngle = -180f;
            runningWaterSource = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.RunningWater, SoundKitChannel.SFX_CHANNEL);
            // The source stays registered with the room controller while the water runs and is
            // removed when the tap is turned off.
            roomController.AddAudioSource(runningWaterSource);
            runningWaterSource.loop = true;
        }
		else
		{
			turnAngle = 180f;
			if(runningWaterSource != null)
			{
                roomController.RemoveAudioSource(runningWaterSource);
                runningWaterSource.loop = false;
                runningWaterSource.Stop();
            }
        }
		this.tapView.transform.DOLocalRotate(new Vector3(0f, 0f, turnAngle), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);
    }

	private void Start()
	{
		this.water.SetActive(this.isRunningWater);
	}
}
