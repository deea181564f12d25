/*
 * Runs a cash register that takes money dropped on it and lets the player tap its drawer open and
 * shut. The drawer slides along local Z between an open and a closed position, and isDrawerOpen
 * tracks which one it is at. While a character is held at the register, the drawer's tap detector
 * is off, so taps work only when no one is there. Accepted money is flown into the drawer, shrunk
 * away, disabled and reset, and the drawer closes when that finishes.
 */
using UnityEngine;
using DG.Tweening;

public class CashRegister : MonoBehaviour, ICaptureCharacterEvents {

    public Transform cashRegisterDrawer;
    public CashRegisterDrawer cashRegisterDrawerTouchDetector;

    Character characterInCashRegister;
    bool isDrawerOpen;

    /// <summary>
    /// These are the drawer's local Z positions: -0.5 when open and -0.05 when closed.
    /// </summary>
    float drawerPositionOpenInZ = -0.5f;
    float drawerPositionClosedInZ = -0.05f;

    #region ICaptureCharacterEvents
    void ICaptureCharacterEvents.OnDragCharacterOver(Interactable interactable) { }
    void ICaptureCharacterEvents.OnDragCharacterExit(Interactable interactable) { }
    void ICaptureCharacterEvents.OnDragWithoutCapturedCharacter(Interactable interactable) { }

    void ICaptureCharacterEvents.OnCharacterCaptured(Interactable interactable) {
        characterInCashRegister = interactable.character;
        cashRegisterDrawerTouchDetector.DisableTouchDetector();
    }

    void ICaptureCharacterEvents.OnCharacterReleased(Interactable interactable) {
        characterInCashRegister = null;
        cashRegisterDrawerTouchDetector.EnableTouchDetector();
    }
    #endregion

    public void OnTouchDetectorTap(Interactable interactable) {
        if (isDrawerOpen) {
            CloseDrawer();
        }
        else {
            OpenDrawer();
        }

        CalviLioKit.Singleton<EffectsController>.instance.ShowTapParticles(Camera.main.WorldToScreenPoint(cashRegisterDrawer.position));
    }

    /// <summary>
    /// Only money-type interactables that carry ATM_Money are accepted. Returning true tells the
    /// caller the item was taken, and returning false leaves it alone.
    /// </summary>
    bool ICaptureCharacterEvents.OnOtherInteractableCaptured(Interactable interactable) {
        if (interactable.InteractableType == InteractableType.CashRegisterMoney && interactable.GetComponent<ATM_Money>() != null) {
            CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess);

            OpenDrawer();
            interactable.SetBusy(true);
            // The money is made kinematic with no gravity so physics does not fight the jump and
            // scale tweens.
            interactable.rigidbody.useGravity = false;
            interactable.rigidbody.isKinematic = true;

            interactable.transform.DOJump(cashRegisterDrawer.transform.position, 1, 1, 0.4f);
            // This runs alongside the 0.4 s jump. When it finishes, the scale goes back to one and
            // ATM_Money is reset so the object can be shown again later.
            interactable.transform.DOScale(Vector3.zero, 0.4f).OnComplete(() => {
                interactable.gameObject.SetActive(false);
                interactable.transform.localScale = Vector3.one;
                interactable.GetComponent<ATM_Money>().Reset();

                CloseDrawer();
            });

            if (characterInCashRegister != null) {
                characterInCashRegister.characterAnimation.ShowThankYou();
            }

            CalviLioKit.Singleton<EffectsController>.instance.ShowTapParticles(Camera.main.WorldToScreenPoint(cashRegisterDrawer.position));

            return true;
        }

        return false;
    }

    void OpenDrawer() {
        isDrawerOpen = true;
        cashRegisterDrawer.DOLocalMoveZ(drawerPositionOpenInZ, 0.3f, false).SetEase(Ease.OutBack);
        CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(SceneSound.instance.openCashRegister);
    }

    void CloseDrawer(bool isStart = false) {
        isDrawerOpen = false;
        cashRegisterDrawer.DOLocalMoveZ(drawerPositionClosedInZ, 0.3f, false);

        if(!isStart)
            CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(SceneSound.instance.closeCashRegister);
    }

    void Start() {
        // Passing true skips the close sound at scene start.
        CloseDrawer(true);
    }
}
