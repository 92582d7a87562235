/*
 * Lunch activity stages; none is the default zero value.
 */
namespace MelrorixEnums
{
    public enum LunchStage
    {
        none,
        make,
        eat
    }
}
