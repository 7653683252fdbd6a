using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using dbl.Models;
using NLog;

namespace dbl
{
    /// <summary>
    /// Writes recording jobs and their values to a SQL Server database. Init decides whether the
    /// database is usable (Data.IsInstalled); every other call works on the current Job.
    /// </summary>
    public class DB
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Size limit of a SQL Server Express database, in MB; the free-space states are shares of
        /// it.
        /// </summary>
        private const double DATABASE_SIZE_LIMIT_MB = 10240;
        private const double FREE_SPACE_WARNING_RATIO = 0.8;
        private const double FREE_SPACE_ERROR_RATIO = 0.95;

        private const string CREATE_TABLES =
            "IF OBJECT_ID('dbo.Jobs') IS NULL CREATE TABLE dbo.Jobs (Identifier nvarchar(64) NOT NULL PRIMARY KEY, Name nvarchar(256), JobType int, ConnectedUnits int, StartTime datetime2 NULL, LastRecordTime datetime2 NULL, StopTime datetime2 NULL);" +
            "IF OBJECT_ID('dbo.Units') IS NULL CREATE TABLE dbo.Units (JobIdentifier nvarchar(64) NOT NULL, UnitID int NOT NULL, Name nvarchar(256), Type nvarchar(256), Description nvarchar(256), NameUser nvarchar(256), SerialNumber nvarchar(256), UID nvarchar(256));" +
            "IF OBJECT_ID('dbo.Channels') IS NULL CREATE TABLE dbo.Channels (JobIdentifier nvarchar(64) NOT NULL, UnitID int NOT NULL, ChannelID nvarchar(128) NOT NULL, Name nvarchar(256), Unit nvarchar(64), NameUser nvarchar(512), Description nvarchar(256), DecimalPlaces int, Filter int);" +
            "IF OBJECT_ID('dbo.Data') IS NULL CREATE TABLE dbo.Data (JobIdentifier nvarchar(64) NOT NULL, UnitID int NOT NULL, ChannelID nvarchar(128) NOT NULL, Time datetime2 NOT NULL, Value real);";

        private readonly string connectionString;
        private System.Timers.Timer freeSpaceTimer;

        public DBData Data { get; } = new DBData();

        /// <summary>
        /// The job being recorded; null when none is.
        /// </summary>
        public JobModel Job { get; private set; }

        public DB(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Opens the database and creates the tables it lacks. A server that cannot be reached
        /// leaves IsInstalled false. With watchFreeSpace the size of the database is checked now
        /// and every minute.
        /// </summary>
        public void Init(bool watchFreeSpace)
        {
            try
            {
                using (var connection = Open())
                using (var command = new SqlCommand(CREATE_TABLES, connection))
                {
                    command.ExecuteNonQuery();
                }
                Data.IsInstalled = true;

                if (watchFreeSpace)
                {
                    CheckFreeSpace();
                    freeSpaceTimer = new System.Timers.Timer(60000);
                    freeSpaceTimer.Elapsed += (s, e) => CheckFreeSpace();
                    freeSpaceTimer.Start();
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "DB init error. ");
                Data.IsInstalled = false;
            }
        }

        public DateTime DateTimeNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Stores the job with its units and channels and makes it the current job.
        /// </summary>
        public bool NewJob(JobModel job)
        {
            try
            {
                using (var connection = Open())
                using (var transaction = connection.BeginTransaction())
                {
                    Execute(connection, transaction, "INSERT INTO dbo.Jobs (Identifier, Name, JobType, ConnectedUnits) VALUES (@id, @name, @type, @connected)",
                        ("@id", job.Identifier), ("@name", job.Name), ("@type", (int)job.JobType), ("@connected", job.ConnectedUnits));
                    foreach (var unit in job.Units)
                    {
                        Execute(connection, transaction, "INSERT INTO dbo.Units (JobIdentifier, UnitID, Name, Type, Description, NameUser, SerialNumber, UID) VALUES (@job, @unit, @name, @type, @description, @nameUser, @serial, @uid)",
                            ("@job", job.Identifier), ("@unit", unit.ID), ("@name", unit.Name), ("@type", unit.Type), ("@description", unit.Description),
                            ("@nameUser", unit.NameUser), ("@serial", unit.SerialNumber), ("@uid", unit.UID));
                        foreach (var channel in unit.Channels)
                        {
                            Execute(connection, transaction, "INSERT INTO dbo.Channels (JobIdentifier, UnitID, ChannelID, Name, Unit, NameUser, Description, DecimalPlaces, Filter) VALUES (@job, @unit, @channel, @name, @unitName, @nameUser, @description, @decimals, @filter)",
                                ("@job", job.Identifier), ("@unit", unit.ID), ("@channel", channel.ID), ("@name", channel.Name), ("@unitName", channel.Unit),
                                ("@nameUser", channel.NameUser), ("@description", channel.Description), ("@decimals", channel.DecimalPlaces), ("@filter", (int)channel.Filter));
                        }
                    }
                    transaction.Commit();
                }
                Job = job;
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, $"DB new job error. Job: '{job.Name}'");
                return false;
            }
        }

        public bool StartJob()
        {
            if (Job == null) return false;
            try
            {
                Job.StartDateTime = DateTimeNow();
                ExecuteOnce("UPDATE dbo.Jobs SET StartTime = @time WHERE Identifier = @id", ("@time", Job.StartDateTime), ("@id", Job.Identifier));
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, $"DB start job error. Job: '{Job.Name}'");
                return false;
            }
        }

        /// <summary>
        /// Closes the current job; without one nothing happens.
        /// </summary>
        public bool StopJob()
        {
            var job = Job;
            if (job == null) return false;
            Job = null;
            try
            {
                ExecuteOnce("UPDATE dbo.Jobs SET StopTime = @time WHERE Identifier = @id", ("@time", DateTimeNow()), ("@id", job.Identifier));
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, $"DB stop job error. Job: '{job.Name}'");
                return false;
            }
        }

        public bool UpdateJob()
        {
            if (Job == null) return false;
            try
            {
                ExecuteOnce("UPDATE dbo.Jobs SET Name = @name, ConnectedUnits = @connected WHERE Identifier = @id",
                    ("@name", Job.Name), ("@connected", Job.ConnectedUnits), ("@id", Job.Identifier));
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, $"DB update job error. Job: '{Job.Name}'");
                return false;
            }
        }

        /// <summary>
        /// Jobs of the given types that were never stopped (the program ended while recording) get
        /// their last record time, or their start time, as stop time.
        /// </summary>
        public void UpdateStopTimes(int[] jobTypes)
        {
            try
            {
                var names = jobTypes.Select((t, i) => "@t" + i).ToArray();
                var parameters = jobTypes.Select((t, i) => ("@t" + i, (object)t)).ToArray();
                ExecuteOnce($"UPDATE dbo.Jobs SET StopTime = COALESCE(LastRecordTime, StartTime) WHERE StopTime IS NULL AND JobType IN ({string.Join(", ", names)})", parameters);
            }
            catch (Exception e)
            {
                logger.Error(e, "DB update stop times error. ");
            }
        }

        /// <summary>
        /// Writes one record: the current value of every channel of the job, at one time.
        /// </summary>
        public bool InsertData()
        {
            var job = Job;
            if (job == null) return false;
            try
            {
                var time = DateTimeNow();
                using (var connection = Open())
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var unit in job.Units)
                    {
                        foreach (var channel in unit.Channels)
                        {
                            Execute(connection, transaction, "INSERT INTO dbo.Data (JobIdentifier, UnitID, ChannelID, Time, Value) VALUES (@job, @unit, @channel, @time, @value)",
                                ("@job", job.Identifier), ("@unit", unit.ID), ("@channel", channel.ID), ("@time", time), ("@value", channel.Value));
                        }
                    }
                    Execute(connection, transaction, "UPDATE dbo.Jobs SET LastRecordTime = @time WHERE Identifier = @id", ("@time", time), ("@id", job.Identifier));
                    transaction.Commit();
                }
                job.PreviousRecordTime = job.LastRecordTime;
                job.LastRecordTime = time;
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, $"DB insert data error. Job: '{job.Name}'");
                return false;
            }
        }

        private void CheckFreeSpace()
        {
            try
            {
                using (var connection = Open())
                using (var command = new SqlCommand("SELECT SUM(CAST(size AS bigint)) * 8 / 1024 FROM sys.database_files WHERE type = 0", connection))
                {
                    var sizeMb = Convert.ToDouble(command.ExecuteScalar());
                    Data.FreeSpaceError = sizeMb >= DATABASE_SIZE_LIMIT_MB * FREE_SPACE_ERROR_RATIO;
                    Data.FreeSpaceWarning = sizeMb >= DATABASE_SIZE_LIMIT_MB * FREE_SPACE_WARNING_RATIO;
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "DB free space check error. ");
            }
        }

        private SqlConnection Open()
        {
            var connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        private void ExecuteOnce(string sql, params (string, object)[] parameters)
        {
            using (var connection = Open())
                Execute(connection, null, sql, parameters);
        }

        private static void Execute(SqlConnection connection, SqlTransaction transaction, string sql, params (string, object)[] parameters)
        {
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                foreach (var (name, value) in parameters)
                    command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                command.ExecuteNonQuery();
            }
        }
    }
}
