/// <summary>
/// Two reward kinds, CharacterSelected (0) and DoubleReward (1).
/// </summary>
public enum RewardedAdRewardTypes
{
    CharacterSelected,
    DoubleReward
}
