/// <summary>
/// Each value's position indexes SoundManager.soundSources, so order picks the clip.
/// </summary>
public enum Sound
{
    ButtonClick,
    CoinCollect,
    PowerAttack,
    RoundComplete,
    Teleport
}
