/// <summary>
/// Which view of the house scene ("24h") a <see cref="SceneDataHouse"/> asks for.
/// </summary>
public enum SceneDataHouseType
{
    /// <summary>
    /// Values are numbered 0 to 4 in declaration order, so inserting or reordering members shifts
    /// them.
    /// </summary>
    Main,
    TwentyFourHour,
    Basement,
    TwentyFourHourSub1,
    TwentyFourHourSub2
}
