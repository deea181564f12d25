/*
 * Places dropped storable interactables onto fixed destination transforms grouped into four pools:
 * books, small, medium and big. Extra-large items also use the big pool. Each pool has a matching
 * availability array built in Start. GetFreePosition picks the lowest free slot, the drop handler
 * marks it taken, and OnReleasedStorable frees it again. The receiver holds only one size class at
 * a time: storedInteractableSize records the size of the first item stored and returns to NULL
 * once numInteractablesStored falls to zero. Items listed for start go through the same drop
 * handler, so the same rules apply to them.
 */
using UnityEngine;

public class ReceiverStorable : MonoBehaviour, IDragAndDropEvents
{
    [Header("Storage Destinations")]
    public Transform[] destinationsBooks;
    public Transform[] destinationsSmall;
    public Transform[] destinationsMedium;
    public Transform[] destinationsBig;

    [Space(12)]
    [Header("Storage Properties")]
    public float releasePositionInZ;
    public bool isCovered;
    public bool allowExtraLarge;
    public bool useDestinationRotation;

    [Space(12)]
    [Header("Interactables Stored On Start")]
    public InteractableStorable[] interactablesStoredOnStart;

    [Space(12)]
    [Header("Owner Door")]
    public Door ownerDoor;

    [Space(12)]
    [Header("Restrictions")]
    public bool useRestrictions;
    public InteractableType allowedType;

    /// <summary>
    /// NULL while the receiver is empty. Otherwise it is the only size allowed in, and EXTRA_LARGE
    /// lets nothing more in.
    /// </summary>
    private StorableSize storedInteractableSize;
    private IReceiverStorableEvents eventsReceiver;
    bool[] availableSpacesBooks;
    bool[] availableSpacesSmall;
    bool[] availableSpacesMedium;
    bool[] availableSpacesBig;
    
    /// <summary>
    /// A single count across all pools, which the size checks compare against each pool's length.
    /// </summary>
    private int numInteractablesStored;

    public void OnDraggingOver(Interactable interactable)
    {

    }

    public void OnDragExit(Interactable interactable)
    {

    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        // An item still sitting in a cluster cannot be stored.
        if (interactable.cluster != null)
        {
            if (interactable.cluster.IsInCluster)
            {
                return false;
            }
        }

        // With restrictions on, only items of allowedType get past this check.
        if (useRestrictions && interactable.InteractableType != allowedType)
        {
            return false;
        }

        if (interactable.storable != null)
        {
            // An item that already has a receiver owner is refused, so the same item is never
            // stored twice.
            if (interactable.storable.receiverOwner == null)
            {
                Vector3 storePosition = Vector3.zero;
                Vector3 storeRotation = Vector3.zero;
                // A result of -1 means the pool for this size has no free slot, or the item is
                // extra-large and allowExtraLarge is off.
                int orderToSet = GetFreePosition(interactable.storable.Size);
                if (orderToSet<0)
                {
                    return false;
                }
                // The slot index is kept on the item so OnReleasedStorable can later free the
                // right slot.
                interactable.storable.OrderInReceiver = orderToSet;
                switch (interactable.storable.Size)
                {
                    case StorableSize.BOOK:
                        // A book goes only into an empty receiver or one already holding books.
                        // For example, with three book slots and two books stored, the count of 2
                        // is below 3 and slot 2 is used.
                        if (!(storedInteractableSize == StorableSize.BOOK || storedInteractableSize == StorableSize.NULL) || numInteractablesStored >= destinationsBooks.Length)
                        {
                            return false;
                        }
                        storePosition = destinationsBooks[orderToSet].position;
                        storeRotation = destinationsBooks[orderToSet].rotation.eulerAngles;
                        availableSpacesBooks[orderToSet] = false;
                        break;
                    case StorableSize.SMALL:
                        if (!(storedInteractableSize == StorableSize.SMALL || storedInteractableSize == StorableSize.NULL) || numInteractablesStored >= destinationsSmall.Length)
                        {
                            return false;
                        }
                        storePosition = destinationsSmall[orderToSet].position;
                        storeRotation = destinationsSmall[orderToSet].rotation.eulerAngles;
                        availableSpacesSmall[orderToSet] = false;
                        break;
                    case StorableSize.MEDIUM:
                        if (!(storedInteractableSize == StorableSize.MEDIUM || storedInteractableSize == StorableSize.NULL) || numInteractablesStored >= destinationsMedium.Length)
                        {
                            return false;
                        }
                        storePosition = destinationsMedium[orderToSet].position;
                        storeRotation = destinationsMedium[orderToSet].rotation.eulerAngles;
                        availableSpacesMedium[orderToSet] = false;
                        break;
                    case StorableSize.BIG:
                        if (!(storedInteractableSize == StorableSize.BIG || storedInteractableSize == StorableSize.NULL) || numInteractablesStored >= destinationsBig.Length)
                        {
                            return false;
                        }
                        if(!CanStoreBigSize())
                        {
                            return false;
                        }
                        storePosition = destinationsBig[orderToSet].position;
                        storeRotation = destinationsBig[orderToSet].rotation.eulerAngles;
                        availableSpacesBig[orderToSet] = false;
                        break;
                    case StorableSize.EXTRA_LARGE:
                        // An extra-large item needs allowExtraLarge and an empty receiver, and
                        // then takes a big slot.
                        if (!allowExtraLarge)
                        {
                            return false;
                        }
                        if (storedInteractableSize != StorableSize.NULL || numInteractablesStored >= destinationsBig.Length)
                        {
                            return false;
                        }
                        if (!CanStoreBigSize())
                        {
                            return false;
                        }
                        storePosition = destinationsBig[orderToSet].position;
                        storeRotation = destinationsBig[orderToSet].rotation.eulerAngles;
                        availableSpacesBig[orderToSet] = false;
                        break;
                }

                // Recording the size here locks the receiver to that size until it is empty again.
                storedInteractableSize = interactable.storable.Size;
                interactable.storable.SetOwners(this, ownerDoor);
                // Without useDestinationRotation the item keeps its own rotation and only moves.
                if (useDestinationRotation)
                {
                    interactable.storable.StoreInPositionAndRotation(storePosition, storeRotation);
                }
                else
                {
                    interactable.storable.StoreInPosition(storePosition);
                }
                numInteractablesStored++;
                // Start runs after Awake, so a receiver found in Awake also hears about the items
                // stored at start.
                if (eventsReceiver != null)
                {
                    eventsReceiver.OnStoredInteractable(interactable);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the receiver is empty or when the total count is below the size of the big pool.
    /// With two big slots it is true for counts 0 and 1 and false at 2.
    /// </summary>
    public bool CanStoreBigSize()
    {
        if (numInteractablesStored <= 0)
        {
            return true;
        }
        else
        {
            if (numInteractablesStored < destinationsBig.Length)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Replaces the receiver found on this object in Awake. Passing null stops the events.
    /// </summary>
    public void SetEventsReceiver(IReceiverStorableEvents newEventsReceiver)
    {
        eventsReceiver = newEventsReceiver;
    }

    public void OnReleasedStorable(Interactable interactable)
    {
        // Frees the item's slot and resets OrderInReceiver to -1. When the count reaches zero, any
        // size may enter again.
        numInteractablesStored--;
        SetAvailableSpace(interactable.storable, true);
        interactable.storable.OrderInReceiver = -1;
        if (numInteractablesStored <= 0)
        {
            storedInteractableSize = StorableSize.NULL;
        }
        if (eventsReceiver != null)
        {
            eventsReceiver.OnReleasedInteractable(interactable);
        }
    }
    /// <summary>
    /// Returns the lowest free index in the pool for this size. With big slots [taken, free, free]
    /// it returns 1. Sizes not handled below return -1.
    /// </summary>
    int GetFreePosition(StorableSize size)
    {
        switch (size)
        {
            case StorableSize.BOOK:
                for (int i = 0; i < destinationsBooks.Length; i++)
                {
                    if (availableSpacesBooks[i])
                    {
                        return i;
                    }
                }
                break;
            case StorableSize.SMALL:
                for (int i = 0; i < destinationsSmall.Length; i++)
                {
                    if (availableSpacesSmall[i])
                    {
                        return i;
                    }
                }
                break;
            case StorableSize.MEDIUM:
                for (int i = 0; i < destinationsMedium.Length; i++)
                {
                    if (availableSpacesMedium[i])
                    {
                        return i;
                    }
                }
                break;
            case StorableSize.BIG:
                for (int i = 0; i < destinationsBig.Length; i++)
                {
                    if (availableSpacesBig[i])
                    {
                        return i;
                    }
                }
                break;
            case StorableSize.EXTRA_LARGE:
                if (!allowExtraLarge)
                {
                    return -1;
                }
                for (int i = 0; i <destinationsBig.Length; i++)
                {
                    if (availableSpacesBig[i])
                    {
                        return i;
                    }
                }
                break;
            default:
                break;
        }
        return -1;
    }
    /// <summary>
    /// Uses the item's stored slot index and writes only when that index is below the pool's
    /// length. Extra-large items share the big pool.
    /// </summary>
    void SetAvailableSpace(InteractableStorable interactableStorable, bool isAvailable)
    {
        switch (interactableStorable.Size)
        {
            case StorableSize.BOOK:
                if (availableSpacesBooks.Length > interactableStorable.OrderInReceiver)
                {
                    availableSpacesBooks[interactableStorable.OrderInReceiver] = isAvailable;
                }
                break;
            case StorableSize.SMALL:
                if (availableSpacesSmall.Length > interactableStorable.OrderInReceiver)
                {
                    availableSpacesSmall[interactableStorable.OrderInReceiver] = isAvailable;
                }
                break;
            case StorableSize.MEDIUM:
                if (availableSpacesMedium.Length > interactableStorable.OrderInReceiver)
                {
                    availableSpacesMedium[interactableStorable.OrderInReceiver] = isAvailable;
                }
                break;
            case StorableSize.BIG:
                if (availableSpacesBig.Length > interactableStorable.OrderInReceiver)
                {
                    availableSpacesBig[interactableStorable.OrderInReceiver] = isAvailable;
                }
                break;
            case StorableSize.EXTRA_LARGE:
                if (availableSpacesBig.Length > interactableStorable.OrderInReceiver)
                {
                    availableSpacesBig[interactableStorable.OrderInReceiver] = isAvailable;
                }
                break;
            default:
                break;
        }
    }
    void Awake()
    {
        eventsReceiver = GetComponent<IReceiverStorableEvents>();
    }

    void Start()
    {
        // Every availability entry is set to true, so all slots start free.
        availableSpacesBooks = new bool[destinationsBooks.Length];
        availableSpacesSmall = new bool[destinationsSmall.Length];
        availableSpacesMedium = new bool[destinationsMedium.Length];
        availableSpacesBig = new bool[destinationsBig.Length];
        for (int i = 0; i < availableSpacesBooks.Length; i++)
        {
            availableSpacesBooks[i] = true;
        }
        for (int i = 0; i < availableSpacesSmall.Length; i++)
        {
            availableSpacesSmall[i] = true;
        }
        for (int i = 0; i < availableSpacesMedium.Length; i++)
        {
            availableSpacesMedium[i] = true;
        }
        for (int i = 0; i < availableSpacesBig.Length; i++)
        {
            availableSpacesBig[i] = true;
        }

        // Reuses the drop handler and ignores its result, so an item that breaks a rule is simply
        // left where it is.
        for (int i = 0; i < interactablesStoredOnStart.Length; i++)
        {
            OnDragEndedOverThis(interactablesStoredOnStart[i].interactable);
        }
    }
}
