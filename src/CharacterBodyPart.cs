/// <summary>
/// Wearable slots (LeftArm, RightArm, Head, WholeBody, None) and clothing layers (BodyTop,
/// BodyBottom, WholeBody) share these values.
/// </summary>
public enum CharacterBodyPart
{
    None,
    LeftArm,
    RightArm,
    Head,
    WholeBody,
    BodyTop,
    BodyBottom
}
