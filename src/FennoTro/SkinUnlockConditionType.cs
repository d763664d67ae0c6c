namespace FennoTro
{
    // Values of the background table's Type column, numbered as CNBStoreItem and CNBUnlockMapView read them.
    public enum SkinUnlockConditionType
    {
        playGame = 3,
        bestScore,
        fireSpeed,
        blastBall,
        playDay,
        gameLevel,
        CannonNum,
        festival
    }
}
