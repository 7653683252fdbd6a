/*
 * Keyword that computes three ocean values through FEMeshDef.GenerateOcean as soon as non-null
 * storage is attached, and caches them. TryGetOcean hands out the cached values together with a
 * flag telling whether they were loaded.
 */
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Core;

/// <summary>
/// Keyword that describes the geometric properties of the ocean region.
/// </summary>
internal sealed class OceanMeshKeyword : BRANELOR.Cyrarex.PreKey.Keyword
{
    /// <summary>
    /// True only after LoadOcean has run with bound storage; attaching null later leaves both the
    /// flag and the cached values unchanged.
    /// </summary>
    private bool oceanLoaded;
    private double oceanFirst, oceanSecond, oceanThird;

    public OceanMeshKeyword()
        : base(DecodeCache.DecodeString(-1542695011))
    {
        oceanLoaded = false;
        oceanFirst = oceanSecond = oceanThird = 0;
    }

    /// <param name="StorageToLink">The KeywordStorage to associate with this keyword.</param>
    internal override void AttachStorage(BRANELOR.Cyrarex.Core.KeywordStorage StorageToLink)
    {
        base.AttachStorage(StorageToLink);
        if (StorageToLink != null)
        {
            LoadOcean();//Prefetch the ocean values.
        }
    }

    private void LoadOcean()
    {
        if (BoundStorage == null)
        {
            return;
        }

        BRANELOR.Cyrarex.RKSolver.FEMeshDef.GenerateOcean(BoundStorage, out oceanFirst, out oceanSecond, out oceanThird);
        oceanLoaded = true;
    }

    /// <summary>
    /// Always returns the cached values, which are zero before loading; the return value tells
    /// whether they came from GenerateOcean.
    /// </summary>
    internal bool TryGetOcean(out double first, out double second, out double third)
    {
        first = oceanFirst;
        second = oceanSecond;
        third = oceanThird;
        return oceanLoaded;
    }
}
