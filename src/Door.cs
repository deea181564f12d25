/*
 * Toggles a hinged door or sliding drawer on tap. OnTap flips isDoorOpen and plays the matching
 * clip, using the door's own clip or else the scene default. It then updates the detectors and the
 * tap target's own transform, notifies an optional IDoorEvents on the same object, and tweens
 * DoorTransform. ForceCloseDoor runs the same steps toward the closed pose without the toggle.
 * State and side effects change at once, while the motion follows over 0.3 to 0.5 seconds, so
 * anyone reading isDoorOpen sees the new state before the tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class Door : MonoBehaviour
{
    [Header("Door Root Transform")]
    public Transform DoorTransform;

    [Header("Shelves Detectors")]
    [Tooltip("To be activated/deactivated when door is open or closed")]
    public GameObject[] DetectorsActivatedWhenOpened;

    [Header("Angle When Open and Closed")]
    public Vector3 DoorOpenedAngle = new Vector3(0, 90, 0);
    public Vector3 DoorClosedAngle = new Vector3(0, 0, 0);

    [Header("Collider Positions")]
    public Vector3 ColliderScaleOpen;
    public Vector3 ColliderScaleClosed;
    public Vector3 ColliderPositionOpen;
    public Vector3 ColliderPositionClosed;

    /// <summary>
    /// Defaults to false, so every door starts closed, and Start applies that closed state to the
    /// detectors and the collider transform.
    /// </summary>
    public bool isDoorOpen { get; private set; }

    /// <summary>
    /// When set, DoorTransform is also moved between the two drawer positions. The rotation tween
    /// toward DoorOpenedAngle or DoorClosedAngle still runs alongside the move.
    /// </summary>
    public bool IsDrawer;
    public Vector3 DrawerPositionOpened = new Vector3(0, 0, 0);
    public Vector3 DrawerPositionClosed = new Vector3(0, 0, 0);

    public bool OutBack = true;

    [Header("Door Sounds")]
    public AudioClip OnDoorOpenClip;
    public AudioClip OnDoorClosedClip;

    private BoxCollider2D openCloseDoorCollider;

    private Tweener doorTweener;
    private Tweener drawerTweener;

    private IDoorEvents doorEvents;

    public void OnTap()
    {
        // Killing any running tweens first keeps a quick second tap from leaving two tweens
        // fighting over the same transform.
        if (doorTweener != null)
        {
            doorTweener.Kill();
        }
        if (drawerTweener != null)
        {
            drawerTweener.Kill();
        }

        // These start from the current pose, but one of the branches below always overwrites them.
        Vector3 rotationToApply = DoorTransform.localRotation.eulerAngles;
        Vector3 positionToApply = DoorTransform.localPosition;

        if (isDoorOpen)
        {
            isDoorOpen = false;
            rotationToApply = DoorClosedAngle;
            positionToApply = DrawerPositionClosed;
            if (OnDoorClosedClip != null)
            {
                GameManager.instance.soundKit.PlayClip(OnDoorClosedClip, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseDoor, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
        }
        else
        {
            isDoorOpen = true;
            rotationToApply = DoorOpenedAngle;
            positionToApply = DrawerPositionOpened;
            if (OnDoorOpenClip != null)
            {
                GameManager.instance.soundKit.PlayClip(OnDoorOpenClip, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OpenDoor, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
            }
        }

        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();

        // Listeners are told before the tween starts, and they get the already flipped state.
        if (doorEvents != null)
        {
            doorEvents.OnDoorChanged(isDoorOpen);
        }

        if (isDoorOpen)
        {
            // Opening uses a 0.5 s overshooting ease when OutBack is set and a 0.4 s OutQuint
            // otherwise. Closing is always 0.3 s InOutQuad.
            if (OutBack)
            {
                doorTweener = DoorTransform.DOLocalRotate(rotationToApply, .5f).SetEase(Ease.OutBack);
            }
            else
            {
                doorTweener = DoorTransform.DOLocalRotate(rotationToApply, .4f).SetEase(Ease.OutQuint);
            }
        }
        else
        {
            doorTweener = DoorTransform.DOLocalRotate(rotationToApply, .3f).SetEase(Ease.InOutQuad);
        }
        if (IsDrawer)
        {
            drawerTweener = DoorTransform.DOLocalMove(positionToApply, .3f, false).SetEase(Ease.OutQuint);
        }
    }

    public void ForceCloseDoor()
    {
        if (doorTweener != null)
        {
            doorTweener.Kill();
        }
        if (drawerTweener != null)
        {
            drawerTweener.Kill();
        }
        // Plays the close clip even when the door is already closed. Unlike OnTap, it does not
        // call doorEvents.
        if (OnDoorClosedClip != null)
        {
            GameManager.instance.soundKit.PlayClip(OnDoorClosedClip, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
        }
        else
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseDoor, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
        }

        isDoorOpen = false;

        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();

        doorTweener = DoorTransform.DOLocalRotate(DoorClosedAngle, .3f).SetEase(Ease.InOutQuad);
        if (IsDrawer)
        {
            drawerTweener = DoorTransform.DOLocalMove(DrawerPositionClosed, .3f, false).SetEase(Ease.OutQuint);
        }
    }

    /// <summary>
    /// Virtual, so a subclass can report the open state differently. ReceiverCluster asks each of
    /// its owner doors through this method.
    /// </summary>
    public virtual bool GetIfDoorOpen()
    {
        return isDoorOpen;
    }

    /// <summary>
    /// Moves and scales this component's own transform, not DoorTransform, so the object on which
    /// the script sits follows each pose.
    /// </summary>
    private void SetTouchColliderTransform()
    {
        if (isDoorOpen)
        {
            transform.localPosition = ColliderPositionOpen;
            transform.localScale = ColliderScaleOpen;
        }
        else
        {
            transform.localPosition = ColliderPositionClosed;
            transform.localScale = ColliderScaleClosed;
        }
    }

    private void SetCollidersActivatedWhenOpened()
    {
        // Each detector is active exactly while the door is open.
        for (int i = 0; i < DetectorsActivatedWhenOpened.Length; i++)
        {
            DetectorsActivatedWhenOpened[i].SetActive(isDoorOpen);
        }
    }

    private void Start()
    {
        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();
        // May be null, which is why OnTap checks it before calling.
        doorEvents = GetComponent<IDoorEvents>();
    }
}
