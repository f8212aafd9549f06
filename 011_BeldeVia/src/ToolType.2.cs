/*
 * Tool kinds numbered 0 to 7; Unknown is 0, so unset values read as Unknown.
 */
namespace BeldeVia
{
    public enum ToolType
    {
        Unknown = 0,
        Blue = 1,
        BlueRead = 2,
        RedLegacy = 3,
        GreenLegacy = 4,
        GreenStandard = 5,
        RedStandard = 6,
        AnomalyDetection = 7,
    }
}
