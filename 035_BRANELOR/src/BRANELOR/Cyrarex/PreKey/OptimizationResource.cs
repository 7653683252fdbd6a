namespace BRANELOR.Cyrarex.PreKey
{
    using System.Resources;

    /// <summary>
    /// Names and formats of the soil model and table keywords (OptimizationResource.resx).
    /// </summary>
    internal static class OptimizationResource
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("BRANELOR.Cyrarex.PreKey.OptimizationResource", typeof(OptimizationResource).Assembly);

        public static string GetString(string name)
        {
            return resourceManager.GetString(name);
        }
    }
}
