using UnityEngine;

/// <summary>
/// Swings the arrow on one axis around its starting local position. A non-zero AmplitudeY always
/// wins over AmplitudeX.
/// </summary>
public class Arrow : MonoBehaviour
{
    public float AmplitudeX;
    public float AmplitudeY;

    private float m_initPosX;
    private float m_initPosY;


	// Use this for initialization
	void Start ()
    {
        // The centre is captured once, so moving the arrow after Start does not move the swing.
        m_initPosX = transform.localPosition.x;
        m_initPosY = transform.localPosition.y;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // If we're using AmplitudeX, don't use AmplitudeY
        if (AmplitudeY == 0)
        {
            // Sinusoidal movement over X
            float newX = m_initPosX + AmplitudeX * Mathf.Sin(6 * Time.time);
            transform.localPosition = new Vector3(newX, transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            // Sinusoidal movement over Y
            float newY = m_initPosY + AmplitudeY * Mathf.Sin(6 * Time.time);
            transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
        }


	}

}
