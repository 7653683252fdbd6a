using System;
using System.Collections.Generic;

namespace dbl.Models
{
    /// <summary>
    /// A recording job: its units and the times of its records (UTC).
    /// </summary>
    public class JobModel
    {
        /// <summary>
        /// The numbers are stored in the database.
        /// </summary>
        public enum JobTypes
        {
            Combined = 5,
            DirectoryOil = 9
        }

        public string Identifier { get; set; } = Guid.NewGuid().ToString();
        public string Name { get; set; }
        public JobTypes JobType { get; set; }
        public List<UnitModel> Units { get; set; }
        public int ConnectedUnits { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime LastRecordTime { get; set; }
        public DateTime PreviousRecordTime { get; set; }

        public JobModel(string name, JobTypes jobType, List<UnitModel> units)
        {
            Name = name;
            JobType = jobType;
            Units = units;
        }
    }
}
