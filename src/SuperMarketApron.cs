/*
 * Moves a separate apron part onto the wearer's look view when this item is worn, and back under
 * its recorded parent on release, zeroing local position and rotation each time.
 */
using UnityEngine;

public class SuperMarketApron : MonoBehaviour, IWearableEvents
{
    public OutfitPart apron;

    private Interactable interactable;

    void IWearableEvents.OnWearing ()
    {
        // Only a wearer whose type shares a flag with Any_Adult gets the apron; with no wearer, or
        // with any other type, the apron stays where it is.
        if (interactable.wearable.characterWhoWearsThis != null && (interactable.wearable.characterWhoWearsThis.CharacterType & CharacterType.Any_Adult) > 0)
        {
            apron.transform.SetParent (interactable.wearable.characterWhoWearsThis.characterLook.view);
            apron.transform.localPosition = Vector3.zero;
            apron.transform.localRotation = Quaternion.identity;
        }
    }

    void IWearableEvents.OnReleaseFromWearing ()
    {
        // Runs on every release, even if the apron was never moved.
        apron.transform.SetParent (apron.outfitParent);
        apron.transform.localPosition = Vector3.zero;
        apron.transform.localRotation = Quaternion.identity;
    }

    void Awake ()
    {
        interactable = GetComponent<Interactable> ();
    }
}
