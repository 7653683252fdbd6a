/*
 * Lists seven drawing phases, numbered zero through six by default.
 */
namespace A
{
    internal enum DrawPhase
    {
        Phase0,Phase1,Phase2,Phase3,Phase4,Phase5,Phase6,
    }
}
