/// <summary>
/// Classic, Multiplayer and SoloDeathmatch are other names of Normal, so they read as the same
/// mode wherever the code checks them.
/// </summary>
public enum GameModes
{
    Normal,
    Classic = Normal,
    Multiplayer = Normal,
    SoloDeathmatch = Normal,
    UnlimitedTime,
    SoloCaptureFlag,
    TeamDomination,
    CaptureFlag,
    BattleRoyal
}
