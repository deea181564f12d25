/*
 * Swings the object about y by sin(time) times speed. With speed 10 that is between -10 and 10
 * degrees.
 */
using UnityEngine;

public class RotateBalloon : MonoBehaviour
{
    private float timing;
    public float speed = 10;

    private void Update()
    {
        timing += Time.deltaTime;
        float newSine = Mathf.Sin(timing);
        transform.localRotation = Quaternion.Euler(new Vector3(0, newSine * speed, 0));
    }
}
