/*
 * Deactivates its own game object when the dispose event arrives.
 */
using UnityEngine;

public class HideOnDispose : MonoBehaviour, IDisposeEvents
{
    public void OnDispose ()
    {
        gameObject.SetActive (false);
    }
}
