using UnityEngine;

/// <summary>
/// The toy store counter that a gift sits on.
/// </summary>
public class GiftCounterReceiver : MonoBehaviour
{
    public bool isGiftOnCounter;
}
