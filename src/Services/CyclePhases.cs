/*
 * Enum naming two cycle phases, MANDATORY and FLEXIABLE.
 */
namespace Ralsarex.ZalviDex.Services
{
    public enum CyclePhases
    {
        MANDATORY, FLEXIABLE
    }
}
