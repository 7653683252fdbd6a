using System;
using System.Collections.Generic;
using System.Linq;
using ObneRen.Installer.Setup;

namespace BRANELOR.Cyrarex.Setup
{
    /// <summary>
    /// The prerequisites the setup dialog checks: the descriptors of this setup except those whose
    /// type the setup program ignores.
    /// </summary>
    internal class SetupPrerequisites
    {
        private readonly List<PrerequisiteTypes> _ignored = new List<PrerequisiteTypes>();
        private readonly IPrerequisiteDescriptor[] _descriptors = { new PrerequisiteIMKL32(), new PrerequisiteIMKL64() };

        public void IgnorePrerequisite(PrerequisiteTypes type)
        {
            if (!_ignored.Contains(type))
            {
                _ignored.Add(type);
            }
        }

        public IEnumerable<IPrerequisiteDescriptor> Checked
        {
            get
            {
                return _descriptors.Where(descriptor => !_ignored.Contains(descriptor.Type));
            }
        }
    }
}
