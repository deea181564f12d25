/*
 * Applies a character's initial setup once at Start. It joins a room, passes the pacifier and head
 * wearable to the body and head receivers as drops, dresses the top and bottom clothes and sets
 * style indices. Last, it lets a captor take the character. Each setting is optional: a null
 * reference or a style value of -1 leaves that part untouched.
 */
using UnityEngine;

public class CharacterStartingConditions : MonoBehaviour
{
    [Space (12)]
    public CaptureCharacter startingCaptor;
    public RoomController startingRoom;
    public Interactable startingHeadWearable;
    public Interactable startingBabyPacifier;
    public InteractableClothes startingTopClothes;
    public InteractableClothes startingBottomClothes;

    [Space (12)] [Header ("Style")]
    [Range (-1, 3)] public int numBeard = -1;
    [Range (-1, 5)] public int numHairColor = -1;
    [Range (-1, 6)] public int numHairCut = -1;
    [Range (-1, 2)] public int numEyeColor = -1;
    [Range (-1, 2)] public int numSkinColor = -1;

    private Interactable interactable;
    private CharacterLook characterLook;
    private CharacterReceiver headReceiver;
    private CharacterReceiver bodyReceiver;

    void Start ()
    {
        interactable = GetComponent<Interactable>();
        characterLook = GetComponent<CharacterLook>();
        // These lookups run before the CharacterLook check, so a Character with a HeadReceiver and
        // a BodyReceiver is required even when nothing gets applied.
        headReceiver = GetComponent<Character>().HeadReceiver.GetComponent<CharacterReceiver>();
        bodyReceiver = GetComponent<Character>().BodyReceiver.GetComponent<CharacterReceiver>();

        // Without a CharacterLook nothing below runs, including the room join and the captor.
        if (characterLook == null)
            return;

        if (startingRoom != null)
            startingRoom.OnCharacterJoined (interactable.character);

        if (startingBabyPacifier != null)
            bodyReceiver.OnDragEndedOverThis (startingBabyPacifier);

        if (startingTopClothes != null)
            characterLook.ChangeOutfit (startingTopClothes);

        if (startingBottomClothes != null)
            characterLook.ChangeOutfit (startingBottomClothes);

        if (startingHeadWearable != null)
            headReceiver.OnDragEndedOverThis (startingHeadWearable);

        if (numHairColor != -1)
            characterLook.SetHairColor (numHairColor);

        if (numBeard != -1)
            characterLook.SetBeard (numBeard);

        if (numHairCut != -1)
            characterLook.SetHaircut (numHairCut);
        
        if (numEyeColor != -1)
            characterLook.SetEyeColor (numEyeColor);

        if (numSkinColor != -1)
            characterLook.SetSkinColor (numSkinColor);

        // The captor is handled last, after the room, the items and the look have all been set.
        if (startingCaptor != null)
            startingCaptor.OnDragEndedOverThis (interactable);
    }
}
