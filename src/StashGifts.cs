/// <summary>
/// Gift kinds set on StashGiftSpell pickups and effects, plus None.
/// </summary>
public enum StashGifts
{
    None,
    FireBall,
    SphereArmor
}
