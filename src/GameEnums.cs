/*
 * Enumerations for the item kinds that ride the conveyor belt, the sources of damage, the
 * power-ups and the two weapons the character can switch between.
 */
namespace NordeTix
{
    public enum ConveyorBeltItemType
    {
        Dummy,
        BasicToy,
        HeavyToy,
        HidingToy,
        LaneChangerToy,
        ShootingToy,
        SplitterBigToy,
        SplitterSmallToy,
        RainbowBomb,
        RainbowWeapon
    }

    public enum DamageSourceType
    {
        Paintball,
        RainbowBombPowerUp
    }

    public enum PowerUpType
    {
        RainbowBomb,
        RainbowWeapon,
        Slowdown
    }

    public enum WeaponType
    {
        Paintball,
        Rainbow
    }
}
