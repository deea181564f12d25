/// <summary>
/// Lists seven character animation states; IDLE is first, so it is the default value.
/// </summary>
public enum CharacterAnimation
{
    IDLE,
    WALK,
    EATING,
    SIT_DOWN,
    ROCKER,
    THANKYOU,
    DRESS
}
