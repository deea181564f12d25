using UnityEngine;

/// <summary>
/// Plays feedback particles at a screen position, placed a fixed distance in front of the camera.
/// </summary>
public class EffectsController : CalviLioKit.Singleton<EffectsController>
{
    const float distanceFromCamera = 5f;

    public ParticleSystem tapParticles;
    public ParticleSystem smokeParticles;
    public ParticleSystem successParticles;

    public void ShowTapParticles(Vector3 screenPosition)
    {
        Show(tapParticles, screenPosition);
    }

    public void ShowSmokeParticles(Vector3 screenPosition)
    {
        Show(smokeParticles, screenPosition);
    }

    public void ShowSuccessParticles(Vector3 screenPosition)
    {
        Show(successParticles, screenPosition);
    }

    /// <summary>
    /// The z of screenPosition is ignored: callers pass WorldToScreenPoint results or touch points.
    /// </summary>
    void Show(ParticleSystem particles, Vector3 screenPosition)
    {
        screenPosition.z = distanceFromCamera;
        particles.transform.position = Camera.main.ScreenToWorldPoint(screenPosition);
        particles.Play();
    }
}
