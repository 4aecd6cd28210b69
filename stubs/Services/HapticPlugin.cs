// Stand-in for the device haptics plug-in (vibration feedback).
// It is a stand-in: nothing vibrates. It stays quiet (it fires on every pin) and only records.
public static class HapticPlugin
{
    public enum Type
    {
        Light,
        Selection,
        SelectionChange,
        Warning
    }

    /// <summary>Last feedback played (test side).</summary>
    public static Type? lastPlayed;

    public static bool IsHapticAvailable()
    {
        return true;
    }

    public static void Play(Type type)
    {
        lastPlayed = type;
    }
}
