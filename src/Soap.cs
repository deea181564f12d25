/*
 * A tap squashes the soap, springs it back and replays its bubbles. Further taps are blocked until
 * both the bounce and a two-second cooldown have finished.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class Soap : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public Transform SoapView;

	public GameObject TapDetector;

	public GameObject Bubbles;

    public BoxCollider2D touchDetector;

    private bool isBusy;

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (this.isBusy)
		{
			return;
		}
        // The collider stays off for two seconds, while isBusy clears after the 0.5-second bounce;
        // taps work again only once both are done.
        touchDetector.enabled = false;
        this.isBusy = true;
		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnTapSoap, SoundKitChannel.SFX_CHANNEL);
		this.Bubbles.SetActive(false);
		// The scale starts squashed at 1.2 by 0.8 and springs elastically back to one.
		this.SoapView.localScale = new Vector3(1.2f, 0.8f, 1f);
		this.SoapView.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(delegate
		{
			this.isBusy = false;
        });
		this.Bubbles.SetActive(true);
        DOTween.Sequence().AppendInterval(2f).AppendCallback(delegate
        {
            touchDetector.enabled = true;
        });
    }

	private void OnEnable()
	{
		this.Bubbles.SetActive(false);
	}

	private void Start()
	{
		this.Bubbles.SetActive(false);
	}
}
