using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Owns the parental gate and blurs the camera while the gate is shown.
/// </summary>
public class UIController : CalviLioKit.Singleton<UIController>
{
    public ParentalGate parentalGate;

    List<BlurOptimized> cameraBlurs = new List<BlurOptimized>();

    public void AddCameraBlur(BlurOptimized blur)
    {
        cameraBlurs.Add(blur);
        UpdateCameraBlur();
    }

    /// <summary>
    /// Turns every registered blur on while the gate is shown and off otherwise. The gate calls it
    /// whenever it shows or hides.
    /// </summary>
    public void UpdateCameraBlur()
    {
        bool isGateShown = parentalGate != null && parentalGate.gameObject.activeSelf;
        foreach (BlurOptimized blur in cameraBlurs)
        {
            if (blur != null)
            {
                blur.enabled = isGateShown;
            }
        }
    }
}
