namespace BRANELOR.Cyrarex.RKSolver
{
    using BRANELOR.Cyrarex.Core;

    public enum ProfileGenOption
    {
        Normal,
    }

    /// <summary>
    /// Cross-section profiles of the model ($MODEL *PROFILES, one line per element set): each one
    /// becomes the geometric set of its element set.
    /// </summary>
    public class ProfilesDef
    {
        private readonly KeywordStorage _profiles;

        public ProfilesDef(KeywordFileStorage storage, ModelCountTracker tracker, string fileName)
        {
            _profiles = storage.FindFirstKeywordStorage("PROFILES", "MODEL");
        }

        public void Generate(IModelDescription model, ProfileGenOption option)
        {
            if (_profiles == null) { return; }
            foreach (var set in FEMeshDef.GenerateGeomSets(_profiles))
            {
                model.AddGeometricSet(set.Item1, set.Item2);
            }
        }
    }
}
