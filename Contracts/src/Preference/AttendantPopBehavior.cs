/*
 * Two choices: pop on an offering call, or never pop.
 */
namespace Contracts.Preference
{
    public enum AttendantPopBehavior
    {
        PopOnOffering,
        NoPop
    }
}
