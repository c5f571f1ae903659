namespace SandWars
{
    /// <summary>
    /// Available power ups that can be added to the player when collected.
    /// </summary>
    public enum PowerUps
    {
        /// <summary>
        /// Last is 0 here, so Health is 1, MoneyPiece 2 and SmallHealthBoost 3. Last is also the
        /// default value.
        /// </summary>
        Last = 0,
        Health,
        MoneyPiece,
        SmallHealthBoost
    }
}
