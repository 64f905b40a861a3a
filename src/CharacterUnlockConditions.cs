/// <summary>
/// Seven ways a character unlocks; CharacterSelection cycles through all seven.
/// </summary>
public enum CharacterUnlockConditions
{
    NONE,
    INAPP,
    KANJI,
    RATE,
    TOTALKILL,
    TOTALKILLINROUND,
    WATCHAD
}
