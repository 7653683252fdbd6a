using System;
using System.Collections.Generic;
using System.Linq;
using ObneRen.Installer.Setup;

namespace BRANELOR.Cyrarex.Setup
{
    /// <summary>
    /// The prerequisites the setup dialog checks: every known prerequisite type except those the
    /// setup program ignores.
    /// </summary>
    internal class SetupPrerequisites
    {
        private readonly List<PrerequisiteTypes> _ignored = new List<PrerequisiteTypes>();

        public void IgnorePrerequisite(PrerequisiteTypes type)
        {
            if (!_ignored.Contains(type))
            {
                _ignored.Add(type);
            }
        }

        public IEnumerable<PrerequisiteTypes> Checked
        {
            get
            {
                return Enum.GetValues(typeof(PrerequisiteTypes)).Cast<PrerequisiteTypes>().Where(type => !_ignored.Contains(type));
            }
        }
    }
}
