/// <summary>
/// Current difficulty, held statically. Nothing changes it, so it stays at Easy (0).
/// </summary>
public class DifficultyLevel
{
    public enum Levels
    {
        Easy,
        Medium,
        Hard
    }
    public static Levels curLevel;
}
