// The kinds of tuning part. The saved slots hold the number, so the order stays as it is.
public enum TuningPartType
{
    FumeBoost,
    LaceAccelerator,
    CarbonSpoiler,
    RacingShocks,
    MulticylinderRods,
    LightweightRims,
    RacingSuspension,
    CarburetorMaster,
    RearAdjust,
    FrontalPads,
    BonusJump,
    ChassisInsurance
}
