/*
 * Links a dispensed bill back to its ATM. The first drag after dispensing moves the bill into the
 * current room, frees the ATM and refreshes its empty view. Reset puts the bill back under the
 * parent recorded in Start, hidden at the origin.
 */
using UnityEngine;
using CalviLioKit;

public class ATM_Money : MonoBehaviour, IWhileDragAndDropEvents
{
    public ATM atm;
    [HideInInspector] public bool isOnAtm;
    Transform startingGroup;
    Interactable interactable;
    void Awake()
    {
        interactable = GetComponent<Interactable>();
    }

    private void Start()
    {
        startingGroup = transform.parent;
    }

    public void Reset()
    {
        this.transform.SetParent(startingGroup);
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
        this.interactable.rigidbody.isKinematic = false;
        atm.UpdateView();
    }

    public void OnDrag()
    {
        // isOnAtm is set by ATM.OnPointerClick, so this runs once per dispense.
        if (isOnAtm)
        {
            transform.SetParent(SceneController.instance.GetActualRoom().interactablesGroup);
            atm.OnBillRemoved();
            isOnAtm = false;
            atm.UpdateView();
        }
    }

    public void OnDrop(bool isCaptured)
    {
    }

}
