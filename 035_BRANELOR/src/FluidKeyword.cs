using System;
using System.Collections.Generic;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;

/// <summary>
/// The internal fluid keyword.
/// </summary>
internal sealed class FluidKeyword : Keyword
{
    /// <summary>
    /// Hold the list of internal fluid data
    /// </summary>
    private Dictionary<string, InternalFluidInfo> internalFluidData;

    /// <summary>
    /// Initialisation.
    /// </summary>
    public FluidKeyword()
        : base(DecodeCache.DecodeString(-1542693122))
    {
        this.internalFluidData = new Dictionary<string, InternalFluidInfo>();
    }

    /// <summary>
    /// Called when this keyword has been attached to a storage element.
    /// </summary>
    /// <param name="keywordStorageModel">
    /// The keyword storage model.
    /// </param>
    internal override void AttachStorage(KeywordStorage keywordStorageModel)
    {
        // The base call binds the storage before the fluid sets are read from it.
        base.AttachStorage(keywordStorageModel);

        if (keywordStorageModel != null)
        {
            this.UpdateIntFluidSets();
        }
    }

    /// <summary>
    /// Method to read IntFluid Sets
    /// </summary>
    private void UpdateIntFluidSets()
    {
        if (this.BoundStorage == null)
        {
            return;
        }

        foreach (Tuple<string, InternalFluidInfo> result in FEMeshDef.GenerateInternalFluidSets(this.BoundStorage))
        {
            this.AddFluidInfo(result.Item1, result.Item2);
        }
    }

    /// <summary>
    /// Method to update IntFluid Sets
    /// </summary>
    /// <param name="key">Internal fluid name</param>
    /// <param name="data">Internal fluid data</param>
    protected void AddFluidInfo(string key, InternalFluidInfo data)
    {
        // Names are cleaned before use as keys so lookups match however the name was written; a
        // later set with the same cleaned name replaces the earlier one.
        this.internalFluidData[SetBase.CleanSetName(key)] = data;
    }

    /// <summary>
    /// Method to get IntFluid Sets
    /// </summary>
    /// <param name="fluidSetName">input fluid set name</param>
    /// <returns>matched return the data, otherwise return null</returns>
    public InternalFluidInfo GetFluidInfo(string fluidSetName)
    {
        // The query name is cleaned the same way as stored names so the two compare alike.
        string fluidSetKey = SetBase.CleanSetName(fluidSetName);
        if (this.internalFluidData.ContainsKey(fluidSetKey))
        {
            return this.internalFluidData[fluidSetKey];
        }

        return null;
    }
}
