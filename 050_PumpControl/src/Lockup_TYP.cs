namespace PumpControl
{
    /// <summary>
    /// Lock-up state of the transmission together with its inhibit, as the interface shows it
    /// (PumpControl_UI.DataConverters.LockupToStateConverter).
    /// </summary>
    public enum Lockup_TYP
    {
        Not_Active,
        Not_Active_Not_Active_Inhibit,
        Active,
        Active_Active_Inhibit,
        Not_Active_Inhibit,
        Not_Active_Inhibit_Conflict
    }
}
