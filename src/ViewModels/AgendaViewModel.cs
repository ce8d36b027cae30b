using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex.ViewModels
{
    /// <summary>
    /// Takes a snapshot of the current cycle phase when it is built; the value does not follow
    /// later phase changes.
    /// </summary>
    public class AgendaViewModel
    {
        CycleService cycleService;
        public CyclePhases Phase { get; private set; }
        public AgendaViewModel()
        {
            cycleService = CycleService.Instance;
            Phase = cycleService.Phase;
        }
    }
}
