/// <summary>
/// Speed along z shared by the floor and every moving object. Negative, so things come toward
/// the ball at -z.
/// </summary>
public class ObjectSpeed
{
    public static float objSpeed = -30f;
}
