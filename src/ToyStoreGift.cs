using UnityEngine;

/// <summary>
/// A gift box of the toy store. Spilling a bag inside it takes it off its counter.
/// </summary>
public class ToyStoreGift : MonoBehaviour
{
    public GiftCounterReceiver giftCounterReceiver;
}
