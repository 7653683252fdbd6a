namespace A
{
    // Internal enums that the tree uses (as A.X.Member) and declares nowhere, written for this build from their
    // uses: one member per name used, in letter order.
    internal enum ZK
    {
        A,
        C,
        F,
        H,
        I,
        J,
        K,
        FullLicense,
    }

    internal enum LB
    {
        A,
        C,
    }

    internal enum MB
    {
        A,
        C,
        F,
    }

    internal enum FC
    {
        A,
        C,
    }

    internal enum JB
    {
        A,
        C,
    }

    [System.Flags]
    internal enum QB
    {
        A = 0,
        C = 1,
        F = 2,
    }

    internal enum RB
    {
        A,
        C,
        F,
    }

    /// <summary>
    /// The walls' first grid strip setting (the YZ, XY and XZ walls' setting for both dimensions), as constants of
    /// WallGridStrips.
    /// </summary>
    internal static class IB
    {
        internal const global::Arction.WinForms.Charting.WallGridStrips C = global::Arction.WinForms.Charting.WallGridStrips.True;
        internal const global::Arction.WinForms.Charting.WallGridStrips F = global::Arction.WinForms.Charting.WallGridStrips.True;
        internal const global::Arction.WinForms.Charting.WallGridStrips H = global::Arction.WinForms.Charting.WallGridStrips.True;
    }

    internal enum HB
    {
        C,
        F,
    }

    /// <summary>Modifier keys held (ExtensionsClass.ToModifierKeys): A none, C Alt, F Control, H Shift, I Windows.</summary>
    [System.Flags]
    internal enum NB
    {
        A = 0,
        C = 1,
        F = 2,
        H = 4,
        I = 8,
    }

    internal enum JF
    {
        A,
        C,
    }

    /// <summary>How a point with fractions becomes whole pixels (ExtensionsClass.ToPointInt): A truncated, H rounded.</summary>
    internal enum PB
    {
        A,
        H,
    }

}
