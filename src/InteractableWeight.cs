/*
 * Holds one weight value for an item, set in the inspector.
 */
using UnityEngine;

public class InteractableWeight : MonoBehaviour
{
    public float weight;
}
