/*
 * Records its parent in Awake so the part can be put back under it later.
 */
using UnityEngine;

public class OutfitPart : MonoBehaviour
{
    public Transform outfitParent;

    private void Awake ()
    {
        outfitParent = transform.parent;
    }
}
