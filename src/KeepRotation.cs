/*
 * Resets the world rotation every frame, keeping the object upright whatever its parent does.
 */
using UnityEngine;

public class KeepRotation : MonoBehaviour {
    void Update() {
        transform.rotation = Quaternion.identity;
    }
}
