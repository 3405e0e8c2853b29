/// <summary>
/// The products; the names are the product ids in the content JSON (chapter_tier1.json, chapter_tier2.json).
/// </summary>
public enum EProductType
{
    Module = 0,
    BatteryMain = 1,
    EnergyManager = 2,
    Additional = 3,
    Vision36MGlass = 4,
    Carport = 5,
    Heat = 6,
    Company = 7
}
