/*
 * Tells its dispatcher when this litter is disposed so a new piece can spawn.
 */
using UnityEngine;

public class Garbage : MonoBehaviour, IDisposeEvents {

	public LocationGarbageDispatcher locationGarbageDispatcher;

    void IDisposeEvents.OnDispose() {
		locationGarbageDispatcher.OnGarbageReleased();
    }
}
