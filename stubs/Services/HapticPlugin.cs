// Stand-in for the device haptics plug-in (vibration feedback).
// It is a stand-in: nothing vibrates. It stays quiet (it fires on every pin) and only records.
public static class HapticPlugin
{
    public enum Type
    {
        Light,
        Medium,
        Heavy,
        Selection,
        SelectionChange,
        Success,
        Warning,
        Failure
    }

    /// <summary>Last feedback played and how many were played (test side).</summary>
    public static Type? lastPlayed;
    public static int playCount;

    public static bool IsHapticAvailable()
    {
        return true;
    }

    public static void Play(Type type)
    {
        lastPlayed = type;
        playCount++;
    }
}
