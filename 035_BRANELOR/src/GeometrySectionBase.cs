using System.Collections.Generic;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;

/// <summary>
/// A keyword that holds geometric sets by set name. When storage is attached the keyword reads
/// its geometry and taper sets from it.
/// </summary>
internal abstract class GeometrySectionBase : Keyword
{
    private readonly Dictionary<string, GeometricInfo> geometricSets = new Dictionary<string, GeometricInfo>();

    protected GeometrySectionBase(string name)
        : base(name)
    {
    }

    internal override void AttachStorage(KeywordStorage storage)
    {
        base.AttachStorage(storage);
        if (storage != null)
        {
            this.AddGeometrySets();
            this.LoadTaperSets();
        }
    }

    public virtual void AddGeometrySets()
    {
    }

    public virtual void LoadTaperSets()
    {
    }

    /// <summary>
    /// Records the geometry of a set; a later set with the same cleaned name replaces it.
    /// </summary>
    protected void UpdateGeomSetKeywords(string setName, GeometricInfo info)
    {
        this.geometricSets[SetBase.CleanSetName(setName)] = info;
    }

    /// <summary>
    /// The geometry of the named set, or null.
    /// </summary>
    public GeometricInfo GetGeometricSet(string setName)
    {
        GeometricInfo info;
        return this.geometricSets.TryGetValue(SetBase.CleanSetName(setName), out info) ? info : null;
    }
}
