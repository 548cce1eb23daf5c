/*
 * Tells the Baikoh scene when a round's end phase starts (with the coins collected and the record)
 * and when it ends; EndRoundResultPanel shows and hides the round's result on these events.
 */
using IxnoTec.Lib;

namespace IxnoTec.Baikoh
{
    public class StateController : MonoSingleton<StateController>
    {
        public Event<int, int> OnEndRoundStart = new Event<int, int>();
        public Event OnEndRoundEnd = new Event();
    }
}
