/// <summary>
/// Price of one ball unlock in the coin balance's units. AddCoin(1) adds 100, so 1000 is ten
/// coins.
/// </summary>
public class RewardMaxValue
{
    public static int maxValue = 1000;
}
