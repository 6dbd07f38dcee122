/*
 * Item kinds 1–8; 0 is unnamed, so an uninitialized value matches no kind.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum SPCItemTypes
    {
        Panel=1,
        Area=2,
        Zone=3,
        Output=4,
        Door=5,
        Alert=6,
        Keyboard=7,
        Expander=8
    }

}
