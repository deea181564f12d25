/*
 * In Awake, stores each child's Outfit so it can be looked up by outfit type; in Start, hides all
 * the children.
 */
using UnityEngine;

public class ClothesPool : MonoBehaviour
{
    public Outfit[] outfits { get; private set; }

    /// <summary>
    /// Linear search that returns the first child whose type matches, or null when none does.
    /// </summary>
    public Outfit GetOutfit (OutfitType type)
    {
        for (int a = 0; a < outfits.Length; a++)
        {
            if (outfits[a].outfitType == type)
                return outfits[a];
        }
        
        return null;
    }

    private void Awake ()
    {
        outfits = new Outfit [transform.childCount];
        for (int a = 0; a < transform.childCount; a++)
        {
            // Array slots follow child order, so index a holds child a's Outfit.
            outfits [a] = transform.GetChild (a).GetComponent<Outfit>();
        }
    }

    private void Start ()
    {
        for (int a = 0; a < transform.childCount; a++)
        {
            transform.GetChild (a).gameObject.SetActive (false);
        }
    }
}
