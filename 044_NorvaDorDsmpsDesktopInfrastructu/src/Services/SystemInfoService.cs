/*
 * Exposes product metadata read from an injected IAssemblyInfoReader. Each getter returns one
 * reader property or, if reading it throws anything, the placeholder "n/a", so callers get no
 * exception from these lookups. A null from the reader is passed through unchanged.
 */
using NorvaDor.Dsmps.Common.Assembly;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Services
{
    /// <inheritdoc/>
    public class SystemInfoService : ISystemInfoService
    {
        private readonly IAssemblyInfoReader _assemblyInfoReader;

        /// <summary>
        /// Initialize an instance of SystemInfoService class.
        /// </summary>
        /// <param name="assemblyInfoReader">Assembly information reader.</param>
        public SystemInfoService(IAssemblyInfoReader assemblyInfoReader)
        {
            _assemblyInfoReader = assemblyInfoReader;
        }

        /// <inheritdoc/>
        public string GetProductVersion()
        {
            // Every exception type is caught here and in the getters below, so a failing field
            // does not affect the others.
            try
            {
                return _assemblyInfoReader.VersionFull;
            }
            catch
            {
                // Every getter uses this same fallback text, so the value alone does not show
                // which field failed.
                return "n/a";
            }
        }

        /// <inheritdoc/>
        public string GetProductCopyright()
        {
            try
            {
                return _assemblyInfoReader.Copyright;
            }
            catch
            {
                return "n/a";
            }
        }

        /// <inheritdoc/>
        public string GetProductName()
        {
            try
            {
                return _assemblyInfoReader.Product;
            }
            catch
            {
                return "n/a";
            }
        }

        /// <inheritdoc/>
        public string GetProductDescription()
        {
            try
            {
                return _assemblyInfoReader.Description;
            }
            catch
            {
                return "n/a";
            }
        }

        /// <inheritdoc/>
        public string GetProductCompany()
        {
            try
            {
                return _assemblyInfoReader.Company;
            }
            catch
            {
                return "n/a";
            }
        }
    }
}
