/// <summary>
/// What a challenge counts. PlayerCollision and PlayerStrike add progress for the matching type.
/// </summary>
public enum ChallengeTypes
{
    AnyHit,
    YellowPins,
    BluePins,
    Ramps,
    Shields,
    Strikes
}
