/*
 * Turns the listed box colliders on only while the room this component is attached to is the
 * scene's current room. Start subscribes to the location-changed message, and every message
 * re-runs the check. It also runs the check once, 0.1 s later, so the colliders get a state even
 * if no message arrives. OnDestroy removes the subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalviLioKit;

public class DeactivateCollidersOnLocationChange : MonoBehaviour
{
    public BoxCollider[] locationColliders;

    private RoomController roomController;

    private void ToggleCollidersOnLocationChange()
    {
        RoomController actualRoom = SceneController.instance.GetActualRoom();

        for (int i = 0; i < locationColliders.Length; i++)
        {
            // The comparison is against this object's own RoomController, found in Start. Every
            // collider in the array gets the same result.
            locationColliders[i].enabled = actualRoom == roomController;
        }
    }

    IEnumerator Start()
    {
        roomController = GetComponent<RoomController>();

        MessageKit.AddObserver(GameDelegate.kMessageLocationChanged, ToggleCollidersOnLocationChange);

        yield return new WaitForSeconds(0.1f);

        ToggleCollidersOnLocationChange();

        yield return new WaitForSeconds(2f);
    }

    private void OnDestroy()
    {
        MessageKit.RemoveObserver(GameDelegate.kMessageLocationChanged, ToggleCollidersOnLocationChange);
    }
}
