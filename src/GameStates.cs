/// <summary>
/// Pattern state of the spawner, held statically; ObjectSpawner writes it.
/// </summary>
public class GameStates
{
    /// <summary>
    /// Rainbow is kept last, so the states before it can be picked by index.
    /// </summary>
    public enum States
    {
        Pins,
        Obstacles,
        Ramps,
        Rainbow
    }
    public static States curState;
}
