/*
 * A tap toggles the music preference with a sound and particles. The preference-changed event
 * starts or stops the speaker's particles and a looping squash dance. OnEnable syncs the speaker
 * with the current preference.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class Speaker : MonoBehaviour, IPointerClickHandler
{
	public Transform speakerView;
	public ParticleSystem particles;

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound);
		GameManager.instance.soundKit.ToggleMusicPreference();
		EffectsController.instance.ShowTapParticles(Camera.main.WorldToScreenPoint(speakerView.position));
	}

    /// <summary>
    /// The second scale tween starts 0.3 seconds in and overlaps the first. Its completion after
    /// 0.8 seconds restarts the dance, until DOKill is called.
    /// </summary>
    private void Dance()
    {
        speakerView.DOKill();
        speakerView.DOScale(new Vector3(0.95f, 1.05f, 0.95f), 0.5f).SetEase(Ease.InOutQuad);

		speakerView.DOScale(new Vector3(1.05f, 0.95f, 1.05f), 0.5f).SetEase(Ease.InOutQuad).SetDelay(0.3f).OnComplete(Dance);
	}

	private void OnMusicPreferenceChanged(bool isMusicActive)
    {
		if (isMusicActive)
        {
			particles.Play();
			Dance();
		}
		else
		{
			particles.Stop();
			speakerView.DOKill();
			speakerView.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
		}
	}

    private void OnEnable()
    {
		OnMusicPreferenceChanged(GameManager.instance.soundKit.GetMusicPreference());
	}

    private void Start()
    {
        // The handler is added in Start and removed in OnDestroy, so it is added once per object.
        GameManager.instance.soundKit.onMusicPreferenceChanged += OnMusicPreferenceChanged;
    }

    private void OnDestroy()
    {
        GameManager.instance.soundKit.onMusicPreferenceChanged -= OnMusicPreferenceChanged;
    }
}
