/*
 * A tappable clock cycles through three hand poses. Each tap moves to the next pose with a squash
 * effect, particles and a sound, and it blocks further taps until the 2-second hand turn ends.
 * Between taps, the minute hand ticks back 6 degrees each second in a loop that restarts itself.
 * RestoreTouchDetector restarts that loop and enables the collider again.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class RestaurantClock : MonoBehaviour, IPointerClickHandler
{
    public Transform clock;
    public Transform hourHand;
    public Transform minuteHand;

    /// <summary>
    /// Each pair is one pose, used by MoveClockHands when clockTime is 0, 1 or 2. FastBeyond360
    /// lets the minute targets past 360 degrees turn the hand through extra full turns.
    /// </summary>
    private Vector3 hourHandRotation0 = new Vector3(0, 0, -290);
    private Vector3 minuteHandRotation0 = new Vector3(0, 0, -1510);
    private Vector3 hourHandRotation1 = new Vector3(0, 0, -90);
    private Vector3 minuteHandRotation1 = new Vector3(0, 0, -1105);
    private Vector3 hourHandRotation2 = new Vector3(0, 0, 30);
    private Vector3 minuteHandRotation2 = new Vector3(0, 0, -1870);

    private BoxCollider2D touchDetector;

    private int clockTime;

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // Taps stay off until RestoreTouchDetector runs at the end of the minute-hand tween.
        touchDetector.enabled = false;

        clockTime = clockTime + 1;

        // Wraps the counter 0, 1, 2, 0, and so on.
        if (clockTime > 2)
        {
            clockTime = 0;
        }
        EffectsController.instance.ShowTapParticles(Camera.main.WorldToScreenPoint(transform.position));

        clock.localScale = new Vector3(1.2f, 0.8f, 1.2f);
        clock.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        MoveClockHands();

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.clock);
    }

    private void MoveClockHands()
    {
        // Stops the ticking loop, so its OnComplete cannot restart it during the pose change.
        minuteHand.DOKill();

        Vector3 hourHandRotation = hourHandRotation0;
        Vector3 minuteHandRotation = minuteHandRotation0;

        if (clockTime == 1)
        {
            hourHandRotation = hourHandRotation1;
            minuteHandRotation = minuteHandRotation1;
        }
        else
        if (clockTime == 2)
        {
            hourHandRotation = hourHandRotation2;
            minuteHandRotation = minuteHandRotation2;
        }

        hourHand.DOLocalRotate(hourHandRotation, 2, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        minuteHand.DOLocalRotate(minuteHandRotation, 2, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).OnComplete(RestoreTouchDetector);
    }

    private void MoveClockMinutes()
    {
        minuteHand.DOKill();
        // Each step subtracts 6 degrees from the current angle, and OnComplete calls this method
        // again, so ticking never ends until DOKill is called.
        Vector3 newMinuteHandRotation = minuteHand.localRotation.eulerAngles - new Vector3(0, 0, 6);
        minuteHand.DOLocalRotate(newMinuteHandRotation, 1, RotateMode.FastBeyond360).SetEase(Ease.OutElastic).OnComplete(MoveClockMinutes);
    }

    private void RestoreTouchDetector()
    {
        MoveClockMinutes();
        touchDetector.enabled = true;
    }

    private void Start()
    {
        clockTime = 0;
        hourHand.localRotation = Quaternion.Euler(hourHandRotation0);
        minuteHand.localRotation = Quaternion.Euler(minuteHandRotation0);
        touchDetector = GetComponentInChildren<BoxCollider2D>();

        MoveClockMinutes();
    }
}
