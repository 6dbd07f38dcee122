/*
 * Detector kinds 1–12; none is 0, so default(DetectorTypes) matches no named member.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum DetectorTypes
    {
        Volumetric = 1,
        Seismic = 2,
        GlassBreak = 3,
        MagneticContact = 4,
        PanicButton = 5,
        Fire = 6,
        Gas = 7,
        Generic = 8,
        Liquid = 9,
        P2P = 10,
        Technical = 11,
        Temperature = 12
    };
}
