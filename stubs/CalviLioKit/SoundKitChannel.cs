// Small working replacement of the maker's kit, which is not served: the sound channels.
namespace CalviLioKit
{
    public enum SoundKitChannel
    {
        SFX_CHANNEL,
        VOICE_CHANNEL,
        MUSIC_CHANNEL
    }
}
