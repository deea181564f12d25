/*
 * Keeps at most one piece of litter out in a room. Each time the location changes, if this room is
 * current and no litter is out, there is a one-in-four chance that a random garbage object appears
 * at a random spawn point. Garbage calls OnGarbageReleased on disposal to clear the slot.
 */
using UnityEngine;

public class LocationGarbageDispatcher : MonoBehaviour {
    public RoomController location;

    public Interactable[] garbageObjects;
    public Transform[] spawnPoints;

    Interactable garbageInLocation;

    public void OnGarbageReleased() {
        garbageInLocation = null;
    }

    /// <summary>
    /// Runs on message GameDelegate.kMessageLocationChanged after every room or depth change. It
    /// acts only when this location is the current room at the current depth and no litter is out.
    /// </summary>
    void OnLocationChanged() {
        if (CalviLioKit.Singleton<SceneController>.instance.GetActualRoom() == location && garbageInLocation == null) {
            // Integer Random.Range excludes the upper bound, so chance is 1 to 4 and a roll of 1
            // comes up 25% of the time.
            int chance = Random.Range(1, 5);
            if (chance == 1) {
                int gIndex = Random.Range(0, garbageObjects.Length);
                garbageInLocation = garbageObjects[gIndex];
                garbageInLocation.gameObject.SetActive(true);
                garbageInLocation.rigidbody.isKinematic = false;
                // Gravity is taken from the object's own start setting rather than being forced
                // on.
                garbageInLocation.rigidbody.useGravity = garbageInLocation.useGravityOnStart;
                garbageInLocation.surfaceCollider.isTrigger = false;

                int spawnIndex = Random.Range(0, spawnPoints.Length);
                garbageInLocation.transform.position = spawnPoints[spawnIndex].transform.position;

                garbageInLocation.SetBusy(false);
            }
        }
    }

    void Start() {
        CalviLioKit.MessageKit.AddObserver(GameDelegate.kMessageLocationChanged, OnLocationChanged);

        for (int i = 0; i < garbageObjects.Length; i++) {
            garbageObjects[i].gameObject.SetActive(false);
        }
    }

    void OnDestroy() {
        CalviLioKit.MessageKit.RemoveObserver(GameDelegate.kMessageLocationChanged, OnLocationChanged);
    }
}
