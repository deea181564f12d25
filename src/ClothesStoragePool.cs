/*
 * Finds a rack for a clothing item by offering it to racks in turn until one accepts. Items
 * flagged storeOnKids try kid racks first and then adult racks; all others try adult racks first
 * and then kid racks. Each attempt goes through the rack's OnDragEndedOverThis, so the same type
 * and capacity checks apply as for a drop by hand. If every rack refuses, the item is left where
 * it is.
 */
using UnityEngine;

public class ClothesStoragePool : MonoBehaviour
{
    public ClothesRack[] adultClothesRacks;
    public ClothesRack[] kidClothesRacks;

    public void StoreInAvailableRack(InteractableClothes clothes)
    {
        if (clothes.storeOnKids)
        {
            for (int i = 0; i < kidClothesRacks.Length; i++)
            {
                if (kidClothesRacks[i].OnDragEndedOverThis(clothes.interactable))
                {
                    // The first rack that returns true has taken the item, so the search stops
                    // here.
                    return;
                }
            }
            for (int i = 0; i < adultClothesRacks.Length; i++)
            {
                if (adultClothesRacks[i].OnDragEndedOverThis(clothes.interactable))
                {
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < adultClothesRacks.Length; i++)
            {
                if (adultClothesRacks[i].OnDragEndedOverThis(clothes.interactable))
                {
                    return;
                }
            }
            for (int i = 0; i < kidClothesRacks.Length; i++)
            {
                if (kidClothesRacks[i].OnDragEndedOverThis(clothes.interactable))
                {
                    return;
                }
            }
        }
    }
}
