/// <summary>
/// Told by the CaptureCharacter on the same object. OnOtherInteractableCaptured returns true when
/// it takes a dropped item that is not a character.
/// </summary>
public interface ICaptureCharacterEvents
{
    void OnDragCharacterOver(Interactable interactable);
    void OnDragCharacterExit(Interactable interactable);
    void OnDragWithoutCapturedCharacter(Interactable interactable);
    void OnCharacterCaptured(Interactable interactable);
    void OnCharacterReleased(Interactable interactable);
    bool OnOtherInteractableCaptured(Interactable interactable);
    void OnTouchDetectorTap(Interactable interactable);
}
