/*
 * Stores analysis jobs, elements, their dependency links, owners and messages in one SQLite file
 * under the service's database directory, and writes its own diagnostics to a shared debug log. A
 * single lazily created instance holds the connection string, one transaction helper that opens
 * connections through a factory, and one mutex-based lock. Each job, element and message method
 * takes that lock, begins a transaction on the helper and runs formatted commands. Names go in
 * twice, as case-insensitive hashes in the text and as full-text parameters. Complete is called
 * only after every command succeeded, and any exception is reported instead of thrown. Start
 * creates missing tables, so it runs before the first query; Stop2 and Dispose drain and then
 * release the helper and lock.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Wintellect.Threading.ResourceLocks;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase;

/// <summary>
/// Lifecycle: Start checks or creates the schema, Stop2 waits for pending helper work, and Dispose
/// calls Stop2 before releasing the helper and the lock.
/// </summary>
sealed class AnalysisDatabase : IDebugReporter, IRunnable, IDisposable
{
	#region Singleton Instance
	/// <summary>
	/// The shared instance; GetInstance creates it on first use, and Rebuild chooses its branch by
	/// whether it exists yet.
	/// </summary>
	private static AnalysisDatabase m_Instance = null;
	/// <summary>
	/// Built once in the constructor from the database file path; OpenConnection opens a fresh
	/// connection with it on every call.
	/// </summary>
	private string m_szSQLiteConnection;
	/// <summary>
	/// The helper every data method begins its transactions on, created with OpenConnection as its
	/// connection factory. It stays null if connection setup in the constructor failed, which is
	/// why Stop2 and Dispose test it before use.
	/// </summary>
	private SQLiteTransactionEx m_EventLogDoubleBufHelper;
	/// <summary>
	/// Exclusive lock that serializes the data methods. It is assigned first in the constructor,
	/// and a failure there is rethrown, so every constructed instance has one.
	/// </summary>
	private ResourceLock m_Locker;

	/// <summary>
	/// Builds the instance in a fixed order: lock, root directory, connection string and helper.
	/// Failures in directory creation or connection setup are only reported, so the object is still
	/// built with a null helper. Any other failure is reported and rethrown, so GetInstance
	/// receives no instance.
	/// </summary>
	private AnalysisDatabase()
	{
		try
		{ 
			//the locker
			m_Locker = new MutexResourceLock();
			//database root path
			string g_szSQLiteDBRootPath = GetExecutionServiceDatabaseRootPath();
			try
			{	//check and generate folder for database
				// Creates the database directory on first run, because SQLite will create the file
				// but not missing folders.
				if (!Directory.Exists(g_szSQLiteDBRootPath))
				{
					Directory.CreateDirectory(g_szSQLiteDBRootPath);
				}
			}
			catch (Exception ex) { ExceptionReport(StringResolver.ResolveString(-1018590986), ex); }
			try
			{	//generate sqlite connection string
				// Rebuild deletes the file under this same resolved name, so both refer to one
				// database.
				string szLogDatabasePath = Path.Combine(g_szSQLiteDBRootPath, StringResolver.ResolveString(-1018591075));
				// The full file path is placed into the resolved connection-string template by
				// string.Format.
				m_szSQLiteConnection = string.Format(StringResolver.ResolveString(-1018591045), szLogDatabasePath);
				//initialize double buffer helper
				m_EventLogDoubleBufHelper = new SQLiteTransactionEx(new Func<SQLiteConnection>(OpenConnection), null);
			}
			catch (Exception ex) { ExceptionReport(StringResolver.ResolveString(-1018591151), ex); }
			DebugReport(StringResolver.ResolveString(-1018591116));
		}
		catch (Exception ex) { ExceptionReport(StringResolver.ResolveString(-1018591231), ex); throw ex; }
	}

	/// <summary>
	/// Constructs on the first call and returns the same object afterwards. If the constructor
	/// throws, m_Instance stays null and the next call tries again.
	/// </summary>
	public static AnalysisDatabase GetInstance()
	{
		if (m_Instance == null) m_Instance = new AnalysisDatabase();
		return m_Instance;
	}
	#endregion Singleton Instance

	static string GetExecutionServiceDatabaseRootPath()
	{
		// The config object is built from the service and application names, read for its database
		// root directory and then disposed before the path is returned.
		CyrarexGlobalConfig g_MonitoringGlobalConfig = new CyrarexGlobalConfig(ServiceLauncher.GetServiceName(), ServiceLauncher.GetAppName());
		var r = g_MonitoringGlobalConfig.ServiceDatabaseRootDir;
		g_MonitoringGlobalConfig.Dispose();
		return r;
	}
	#region 运行调试相关

	/// <summary>
	/// Named mutex guarding the debug log file. It and m_ReportName are static, so the instance
	/// methods and the static Rebuild path write to one log.
	/// </summary>
	private static Mutex m_ReportMutex = null;
	private static string m_ReportName = null;

	/// <summary>
	/// 初始化日志库
	/// </summary>
	private static void PrepareDebugReportLog()
	{
		try
		{
			// && binds tighter than ||, so this returns when reporting is off, or when both the
			// mutex and the name are already set. A half-finished earlier setup, such as a name
			// without a mutex, is redone.
			if (DebugReporting.IsEnabled == false || m_ReportMutex != null && m_ReportName != null) return;

			// Generates the log name, opens the named mutex for it, then prepares the file under
			// that mutex. Any exception is swallowed below, so reporting never fails the caller
			// and the next report retries setup.
			m_ReportName = DebugReporting.GenerateLogName(StringResolver.ResolveString(-1018581071), null);
			m_ReportMutex = MutexHelper.SafeCreateMutex(false, m_ReportName, false);
			DebugReporting.PrepareLogFile(m_ReportMutex, m_ReportName);
		}
		catch { }
	}

	/// <summary>
	/// 输出报告
	/// </summary>
	public void DebugReport(string content, params object[] args)
	{
		// Setup is checked on every report, so whichever method reports first prepares the file.
		PrepareDebugReportLog();
		DebugReporting.AppendToReport(m_ReportMutex, m_ReportName, content, args);
	}

	/// <summary>
	/// 异常输出
	/// </summary>
	public void ExceptionReport(string description, Exception ex)
	{
		// Forwards to the static version so instance and static callers share one path.
		ReportException(description, ex);
	}
	/// <summary>
	/// 异常输出
	/// </summary>
	public static void ReportException(string description, Exception ex)
	{
		// Static so Rebuild can report failures even when no instance exists; it prepares the log
		// the same way DebugReport does.
		PrepareDebugReportLog();
		DebugReporting.AppendExceptionToReport(m_ReportMutex, m_ReportName, description, ex, true);
	}
	#endregion 运行调试相关

	#region Deconstructor
	public void Start()
	{
		DebugReport(StringResolver.ResolveString(-1018591188));
		// The table check and any creation happen under the write lock inside EnsureSchema.
		EnsureSchema();
	}
	public void Stop2()
	{
		DebugReport(StringResolver.ResolveString(-1018590219));
		// The drain runs only when the helper exists and currently has a connection; otherwise
		// Stop2 only writes its first report.
		if (m_EventLogDoubleBufHelper != null && m_EventLogDoubleBufHelper.GetConnection() != null)
		{
			DebugReport(StringResolver.ResolveString(-1018590310));
			// Waits up to 15 seconds for the helper to go idle. Only when that times out is EndAll
			// called, and its failure is reported rather than thrown so Dispose can still finish.
			if (!m_EventLogDoubleBufHelper.WaitForIdle(TimeSpan.FromSeconds(15)))
			{
				DebugReport(StringResolver.ResolveString(-1018590381));
				try
				{
					m_EventLogDoubleBufHelper.EndAll();
				}
				catch (Exception ex) { ExceptionReport(StringResolver.ResolveString(-1018590359), ex); }
			}
		}
	}
	public void Dispose()
	{
		// Stop2 runs first so pending helper work can finish before the helper is disposed. The
		// helper may be null after a failed constructor, but the lock cannot be, so only the
		// helper is tested.
		Stop2();
		if (m_EventLogDoubleBufHelper != null)
			m_EventLogDoubleBufHelper.Dispose();
		m_Locker.Dispose();
	}
	#endregion Deconstructor

	#region Static Methods
	/// <summary>
	/// With an instance, recreates the tables in place. Without one, deletes the database file at
	/// the path the constructor would use.
	/// </summary>
	internal static void Rebuild()
	{
		if (m_Instance != null)
		{
			try
			{
				// Runs all eight create methods without checking the schema first, unlike
				// EnsureSchema. They share one transaction, so Complete is reached only if every
				// one succeeds.
				using (m_Instance.m_Locker.WaitToWrite())
				{
					using (SQLiteTransactionEx transaction = m_Instance.OpenTransaction(false))
					{
						m_Instance.DebugReport(StringResolver.ResolveString(-1018590405));
						m_Instance.CreateAnalysisJobCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisRunningCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisRunningReferenceCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisMonitorCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisMonitorReferenceCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisMessageCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisJobAllowedEventProcessorCommand(transaction.GetConnection());
						m_Instance.CreateAnalysisFilesCommand(transaction.GetConnection());
						transaction.Complete();
					}
				}
			}
			catch (Exception)
			{
			}
		}
		else
		{
			string g_szSQLiteDBRootPath = GetExecutionServiceDatabaseRootPath();
			try
			{
				// The delete is tried only when the directory exists. File.Delete does not throw
				// for a missing file, but other failures, such as a file still in use, are
				// reported.
				if (Directory.Exists(g_szSQLiteDBRootPath))
				{
					File.Delete(Path.Combine(g_szSQLiteDBRootPath, StringResolver.ResolveString(-1018591075)));
				}
			}
			catch (Exception ex)
			{
				ReportException(StringResolver.ResolveString(-1018590497), ex);
			}
		}
	}
	#endregion Static Methods

	/// <summary>
	/// Gives code outside this class a transaction on the shared helper, with the flag passed
	/// straight to Begin. Inside this class, queries pass true and most updates pass false.
	/// </summary>
	internal SQLiteTransactionEx OpenTransaction(bool handleTransaction)
	{
		return m_EventLogDoubleBufHelper.Begin(handleTransaction);
	}

	/// <summary>
	/// Returns the lock as an IDisposable so callers can wrap their own work in using; disposing it
	/// releases the lock.
	/// </summary>
	internal IDisposable AcquireWriteLock()
	{
		return m_Locker.WaitToWrite();
	}

	/// <summary>
	/// Checks the tables under the write lock and creates them only when IsSchemaValid rejects the
	/// current layout. The early return leaves the transaction uncompleted; the check only ran
	/// queries.
	/// </summary>
	internal void EnsureSchema()
	{
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					if (IsSchemaValid(transaction.GetConnection()))
					{
						return;
					}
					DebugReport(StringResolver.ResolveString(-1018590476));
					// Same creation order as Rebuild. A throw from any create method skips
					// Complete and is reported by the catch below.
					CreateAnalysisJobCommand(transaction.GetConnection());
					CreateAnalysisRunningCommand(transaction.GetConnection());
					CreateAnalysisRunningReferenceCommand(transaction.GetConnection());
					CreateAnalysisMonitorCommand(transaction.GetConnection());
					CreateAnalysisMonitorReferenceCommand(transaction.GetConnection());
					CreateAnalysisMessageCommand(transaction.GetConnection());
					CreateAnalysisJobAllowedEventProcessorCommand(transaction.GetConnection());
					CreateAnalysisFilesCommand(transaction.GetConnection());
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018590569), ex);
		}
	}

	#region Jobs
	/// <summary>
	/// Writes one job row. The submitter and runner owner ids are resolved first, under the same
	/// lock and transaction, because both ids are formatted into the statement; an empty host or
	/// user yields Guid.Empty for that owner. Name, project file and root are written both as
	/// hashes in the text, for the Find lookups, and as parameters holding the full strings.
	/// </summary>
	internal void SaveJob(ExecutionJob job)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					Guid submitterId = GetOrCreateOwnerId(job.GetSubmitterHost(), job.GetSubmitterUser());
					Guid runnerId = GetOrCreateOwnerId(job.OwnerDomain, job.OwnerName);
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018590577), new object[]
						{
							job.JobID,
							HashName(job.Name),
							HashName(job.ProjectFile),
							(int)job.JobType,
							HashName(job.JobRoot),
							(int)job.Priority,
							(int)job.Mode,
							(int)job.GetOptions(),
							(int)job.State,
							submitterId,
							runnerId
						});
						// A null project file or root becomes an empty string here, so those two
						// parameters carry text.
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018579540), job.Name));
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018579619), job.ProjectFile ?? string.Empty));
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018579634), job.JobRoot ?? string.Empty));
						command.ExecuteNonQuery();
					}
					// Reached only after the owner lookups and the insert all returned without
					// throwing.
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018579613), ex);
		}
	}

	/// <summary>
	/// Collects every job id. Ids that fail to parse are skipped and the HashSet merges duplicates.
	/// If reading fails midway, the failure is reported and the ids gathered so far are returned.
	/// </summary>
	internal IEnumerable<Guid> ListJobIds()
	{
		HashSet<Guid> jobIds = new HashSet<Guid>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(StringResolver.ResolveString(-1018579688), transaction.GetConnection()))
					{
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								Guid jobId;
								// The direct string cast throws on a non-text value, which ends
								// the loop in the catch; TryParse only filters malformed text.
								if (Guid.TryParse((string)reader[StringResolver.ResolveString(-1018579660)], out jobId))
								{
									jobIds.Add(jobId);
								}
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018579679), ex);
		}
		return jobIds;
	}

	/// <summary>
	/// Loads one job by id. When no row matches, the defaults below (Single, Normal, Full, None and
	/// null strings) pass through unchanged, so a job object is still returned. Null comes back
	/// only after a reported exception.
	/// </summary>
	internal ExecutionJob LoadJob(Guid jobId)
	{
		try
		{
			string fileName = null;
			string arguments = null;
			string groupName = null;
			string submitterHost = null;
			string submitterUser = null;
			string runnerHost = null;
			string runnerUser = null;
			JobTypes jobType = JobTypes.Single;
			Priorities priority = Priorities.Normal;
			AnalysisModes analysisMode = AnalysisModes.Full;
			AnalysisOptions options = default(AnalysisOptions);
			JobStates state = JobStates.None;
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						// The id is formatted into the resolved query text, and only the first row
						// is read.
						command.CommandText = string.Format(StringResolver.ResolveString(-1018579752), jobId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								fileName = reader[StringResolver.ResolveString(-1018579053)] as string;
								arguments = reader[StringResolver.ResolveString(-1018579041)] as string;
								// These enum columns hold the int values SaveJob writes and are
								// cast straight back to their enum types.
								jobType = (JobTypes)reader[StringResolver.ResolveString(-1018579060)];
								groupName = reader[StringResolver.ResolveString(-1018579016)] as string;
								submitterHost = reader[StringResolver.ResolveString(-1018579036)] as string;
								submitterUser = reader[StringResolver.ResolveString(-1018579111)] as string;
								priority = (Priorities)reader[StringResolver.ResolveString(-1018579124)];
								analysisMode = (AnalysisModes)reader[StringResolver.ResolveString(-1018579076)];
								options = (AnalysisOptions)reader[StringResolver.ResolveString(-1018579096)];
								state = (JobStates)reader[StringResolver.ResolveString(-1018579171)];
								runnerHost = reader[StringResolver.ResolveString(-1018579192)] as string;
								runnerUser = reader[StringResolver.ResolveString(-1018579141)] as string;
								reader.Close();
							}
						}
					}
				}
			}
			// The runner host and user read above go to the constructor as the last two arguments,
			// after state.
			return new ExecutionJob(jobId, fileName, arguments, jobType, groupName, submitterHost, submitterUser, priority, analysisMode, options, state, runnerHost, runnerUser);
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018579156), ex);
		}
		return null;
	}

	/// <summary>
	/// Looks up a job by the hashes of file name, arguments and group name plus the job type, so
	/// matching ignores case: "A.proj" and "a.PROJ" hash alike. Only the first matching row counts.
	/// Guid.Empty comes back when nothing matches or the lookup throws.
	/// </summary>
	internal Guid FindJobId(string fileName, string arguments, JobTypes jobType, string groupName)
	{
		Guid jobId = Guid.Empty;
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018579259), new object[] { HashName(fileName), HashName(arguments), (int)jobType, HashName(groupName) });
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								// Guid.Parse throws on a malformed id, which the catch turns into
								// a report and a Guid.Empty result.
								jobId = Guid.Parse(reader[StringResolver.ResolveString(-1018579660)] as string);
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018579364), ex);
		}
		return jobId;
	}

	/// <summary>
	/// Removes a job with three statements in one transaction; Complete is called only if all three
	/// succeed. The second statement is the one ClearJobLinks runs on its own.
	/// </summary>
	internal void DeleteJob(Guid jobId)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018579340), jobId);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018579455), jobId);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580525), jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580503), ex);
		}
	}

	/// <summary>
	/// Resolves or creates the owner row for host and user, then writes its id against the given id
	/// using the same statement as ClearElementOwner. With an empty host or user, ownerId is
	/// Guid.Empty and that value is written.
	/// </summary>
	internal void SetElementOwner(Guid id, string host, string user)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					Guid ownerId = GetOrCreateOwnerId(host, user);
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580608), ownerId, id);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580645), ex);
		}
	}

	/// <summary>
	/// Same update as SetElementOwner, with Guid.Empty as the owner value.
	/// </summary>
	internal void ClearElementOwner(Guid id)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580608), Guid.Empty, id);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580620), ex);
		}
	}

	/// <summary>
	/// Returns (linked id, priority) pairs for a job. Rows whose linked id is null, malformed or
	/// Guid.Empty are skipped. The List keeps duplicates and read order.
	/// </summary>
	internal IEnumerable<Tuple<Guid, Priorities>> ListDependencies(Guid jobId)
	{
		List<Tuple<Guid, Priorities>> dependencies = new List<Tuple<Guid, Priorities>>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580717), jobId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							// Reused across rows. TryParse overwrites it each time and sets it to
							// Guid.Empty when parsing fails.
							Guid linkedId = Guid.Empty;
							while (reader.Read())
							{
								if (Guid.TryParse(reader[StringResolver.ResolveString(-1018580697)] as string, out linkedId) && linkedId != Guid.Empty)
								{
									// The priority column is cast back from the int that
									// AddDependency and UpdateDependencyPriority store.
									dependencies.Add(new Tuple<Guid, Priorities>(linkedId, (Priorities)reader[StringResolver.ResolveString(-1018580777)]));
								}
							}
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580796), ex);
		}
		return dependencies;
	}

	/// <summary>
	/// Inserts one link row; the priority stored here is what ListDependencies returns for it.
	/// </summary>
	internal void AddDependency(Guid jobId, Guid linkedId, Priorities priority)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580766), jobId, linkedId, (int)priority);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580923), ex);
		}
	}

	/// <summary>
	/// Deletes the link row that matches both ids.
	/// </summary>
	internal void RemoveDependency(Guid jobId, Guid linkedId)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580894), jobId, linkedId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580947), ex);
		}
	}

	/// <summary>
	/// Runs the statement DeleteJob runs second, without the other two deletes.
	/// </summary>
	internal void ClearJobLinks(Guid jobId)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018579455), jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018579983), ex);
		}
	}

	/// <summary>
	/// Format order is priority, job id, linked id. The placeholders in the resolved text decide
	/// where each value lands, so keep this order together with that text.
	/// </summary>
	internal void UpdateDependencyPriority(Guid jobId, Guid linkedId, Priorities priority)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580071), (int)priority, jobId, linkedId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580146), ex);
		}
	}

	/// <summary>
	/// This setter and the three after it share one shape: a single formatted update with the enum
	/// cast to int and the job id, under the lock in its own transaction.
	/// </summary>
	internal void SetJobState(Guid jobId, JobStates state)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580203), (int)state, jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580182), ex);
		}
	}

	internal void SetPriority(Guid jobId, Priorities priority)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580281), (int)priority, jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580351), ex);
		}
	}

	internal void SetAnalysisMode(Guid jobId, AnalysisModes analysisMode)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580289), (int)analysisMode, jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580363), ex);
		}
	}

	/// <summary>
	/// Stores the AnalysisOptions value as an int; LoadJob reads it back into options.
	/// </summary>
	internal void SetJobRank(Guid jobId, AnalysisOptions options)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018580369), (int)options, jobId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018580438), ex);
		}
	}
	#endregion Jobs

	#region Elements
	/// <summary>
	/// Writes the element row and then its links inside one outer transaction. The last-hashed time
	/// is stored as an OLE Automation date, with days as the whole part and the time of day as the
	/// fraction, so 18:00 ends in .75. The file name and monitor status also go in as parameters,
	/// with a null status written as empty.
	/// </summary>
	internal void SaveElement(ExecutionElement element)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577459), new object[]
						{
							element.GetId(),
							HashName(element.GetFileName()),
							element.GetFileHash(),
							element.GetLastHashed().ToOADate(),
							(int)element.GetState(),
							(int)element.GetMonitor().State
						});
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018577611), element.GetFileName()));
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018577627), element.GetMonitor().Status ?? string.Empty));
						command.ExecuteNonQuery();
					}
					// SetElementLinks takes the lock and begins a transaction again while this
					// method still holds both. It catches and reports its own errors, so this
					// method reaches Complete even when the link rewrite failed.
					SetElementLinks(element.GetId(), element.GetDependentIds(), element.GetPrerequisiteIds());
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018577709), ex);
		}
	}

	/// <summary>
	/// Loads an element by id. Returns null when no row matches or the name column is null. Unlike
	/// FindElement, it does not load links.
	/// </summary>
	internal ExecutionElement LoadElement(Guid elementId)
	{
		try
		{
			string fileName = null;
			string status = null;
			MonitorStates monitorState = MonitorStates.Unknown;
			ExecutionState state = default(ExecutionState);
			int fileHash = 0;
			DateTime lastHashed = DateTime.Now;
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577716), elementId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								fileName = reader[StringResolver.ResolveString(-1018577761)] as string;
								state = (ExecutionState)reader[StringResolver.ResolveString(-1018577784)];
								monitorState = (MonitorStates)reader[StringResolver.ResolveString(-1018577729)];
								status = reader[StringResolver.ResolveString(-1018577840)] as string;
								fileHash = (int)reader[StringResolver.ResolveString(-1018577852)];
								// FromOADate reverses the ToOADate value written by SaveElement
								// and SetLastUpdate; the cast needs the column to come back as a
								// double.
								lastHashed = DateTime.FromOADate((double)reader[StringResolver.ResolveString(-1018577802)]);
							}
							reader.Close();
						}
					}
				}
			}
			if (fileName != null)
			{
				return new ExecutionElement(elementId, fileName, state, monitorState, status, fileHash, lastHashed);
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018577818), ex);
		}
		return null;
	}

	/// <summary>
	/// Finds an element by the case-insensitive hash of its name, then fills in its linked elements
	/// and jobs.
	/// </summary>
	internal ExecutionElement FindElement(string name)
	{
		try
		{
			Guid elementId = Guid.Empty;
			string fileName = null;
			string status = null;
			MonitorStates monitorState = MonitorStates.Unknown;
			ExecutionState state = default(ExecutionState);
			int fileHash = 0;
			DateTime lastHashed = DateTime.Now;
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577913), HashName(name));
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								elementId = Guid.Parse(reader[StringResolver.ResolveString(-1018579660)] as string);
								fileName = reader[StringResolver.ResolveString(-1018577761)] as string;
								state = (ExecutionState)reader[StringResolver.ResolveString(-1018577784)];
								monitorState = (MonitorStates)reader[StringResolver.ResolveString(-1018577729)];
								status = reader[StringResolver.ResolveString(-1018577840)] as string;
								fileHash = (int)reader[StringResolver.ResolveString(-1018576934)];
								lastHashed = DateTime.FromOADate((double)reader[StringResolver.ResolveString(-1018577802)]);
							}
							reader.Close();
						}
					}
				}
			}
			if (fileName != null)
			{
				ExecutionElement element = new ExecutionElement(elementId, fileName, state, monitorState, status, fileHash, lastHashed);
				// The two link lookups run after the lock and transaction above are released. Each
				// takes the lock again itself, so they read in separate lock scopes from the row.
				element.SetDependencies(ListLinkedElements(element.GetId()), ListLinkedJobs(element.GetId()));
				return element;
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018576953), ex);
		}
		return null;
	}

	/// <summary>
	/// Replaces an element's links. The first statement deletes its existing rows, then one insert
	/// runs per prerequisite and one per dependent. Empty sequences leave the element with no
	/// links. Two prerequisites and one dependent make four statements in total.
	/// </summary>
	internal void SetElementLinks(Guid elementId, IEnumerable<Guid> dependentIds, IEnumerable<Guid> prerequisiteIds)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018576924), elementId);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577069), elementId);
						// One parameter object is reused, and only its Value changes per insert,
						// so the command text stays fixed through the loop.
						SQLiteParameter prerequisiteParameter = new SQLiteParameter(StringResolver.ResolveString(-1018577139));
						command.Parameters.Add(prerequisiteParameter);
						foreach (Guid prerequisiteId in prerequisiteIds)
						{
							prerequisiteParameter.Value = prerequisiteId.ToString();
							command.ExecuteNonQuery();
						}
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577091), elementId);
						// Clearing removes the prerequisite parameter before the dependent one is
						// added, so only the parameter used by the second statement is bound.
						command.Parameters.Clear();
						SQLiteParameter dependentParameter = new SQLiteParameter(StringResolver.ResolveString(-1018577260));
						command.Parameters.Add(dependentParameter);
						foreach (Guid dependentId in dependentIds)
						{
							dependentParameter.Value = dependentId.ToString();
							command.ExecuteNonQuery();
						}
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018577275), ex);
		}
	}

	/// <summary>
	/// Format order is element id, execution state, then monitor state, which differs from the
	/// parameter order.
	/// </summary>
	internal void SetElementStatus(Guid elementId, MonitorStates monitorState, ExecutionState state)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577242), elementId, (int)state, (int)monitorState);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018577396), ex);
		}
	}

	internal void SetStatusText(Guid elementId, string status)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577363), elementId);
						// Uses the same parameter name as SaveElement's status, with null sent as
						// empty.
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018577627), status ?? string.Empty));
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578532), ex);
		}
	}

	internal void SetLastUpdate(Guid elementId, DateTime lastHashed, int fileHash)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						// Stores the time as an OLE Automation date, like SaveElement, together
						// with the new file hash.
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578500), elementId, lastHashed.ToOADate(), fileHash);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578660), ex);
		}
	}

	/// <summary>
	/// Works like ListJobIds: malformed ids are skipped, duplicates are merged, and a failure
	/// during reading returns what was gathered so far.
	/// </summary>
	internal IEnumerable<Guid> ListElementIds()
	{
		HashSet<Guid> elementIds = new HashSet<Guid>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(StringResolver.ResolveString(-1018578652), transaction.GetConnection()))
					{
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								Guid elementId;
								if (Guid.TryParse((string)reader[StringResolver.ResolveString(-1018579660)], out elementId))
								{
									elementIds.Add(elementId);
								}
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578748), ex);
		}
		return elementIds;
	}

	/// <summary>
	/// Returns the id of the first row matching the name's hash, or Guid.Empty when none matches or
	/// the lookup throws.
	/// </summary>
	internal Guid FindElementId(string name)
	{
		Guid elementId = Guid.Empty;
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578717), HashName(name));
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								elementId = Guid.Parse(reader[StringResolver.ResolveString(-1018579660)] as string);
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578757), ex);
		}
		return elementId;
	}

	/// <summary>
	/// Reads ids from the first column of the two-column link layout that IsSchemaValid checks. A
	/// HashSet drops repeats and malformed ids are skipped.
	/// </summary>
	internal IEnumerable<Guid> ListLinkedElements(Guid elementId)
	{
		HashSet<Guid> linkedIds = new HashSet<Guid>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578857), elementId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								Guid linkedId;
								if (Guid.TryParse((string)reader[StringResolver.ResolveString(-1018578922)], out linkedId))
								{
									linkedIds.Add(linkedId);
								}
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578937), ex);
		}
		return linkedIds;
	}

	/// <summary>
	/// Same shape as ListLinkedElements with a different statement, reading the second column of
	/// that link layout.
	/// </summary>
	internal IEnumerable<Guid> ListLinkedJobs(Guid elementId)
	{
		HashSet<Guid> linkedIds = new HashSet<Guid>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578906), elementId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								Guid linkedId;
								if (Guid.TryParse((string)reader[StringResolver.ResolveString(-1018577943)], out linkedId))
								{
									linkedIds.Add(linkedId);
								}
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578025), ex);
		}
		return linkedIds;
	}
	#endregion Elements

	#region Messages
	/// <summary>
	/// Builds messages keyed by their stored index column, so a later row with an index already
	/// seen replaces the earlier message.
	/// </summary>
	internal IEnumerable<AnalysisMessage> ListMessages(Guid ownerId)
	{
		Dictionary<int, AnalysisMessage> messages = new Dictionary<int, AnalysisMessage>();
		try
		{
			using (AcquireWriteLock())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018577991), ownerId);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								messages[(int)reader[StringResolver.ResolveString(-1018578059)]] = new AnalysisMessage(
									(AnalysisMessageTypes)reader[StringResolver.ResolveString(-1018578075)],
									(int)reader[StringResolver.ResolveString(-1018578157)],
									reader[StringResolver.ResolveString(-1018578175)] as string,
									reader[StringResolver.ResolveString(-1018578127)] as string);
							}
							reader.Close();
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578113), ex);
		}
		// The values are copied into a new list, so the caller gets a snapshot. On failure it
		// holds whatever rows were read before the exception.
		return messages.Values.ToList();
	}

	/// <summary>
	/// The caller supplies the index. ListMessages keys on it, so reusing an index for one owner
	/// leaves only one of those messages when they are read back.
	/// </summary>
	internal void AddMessage(Guid ownerId, int index, AnalysisMessage message)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						// Owner, index, type as int and line number go into the text; message and
						// location go in as parameters, with null written as empty.
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578239), new object[] { ownerId, index, (int)message.Type, message.LineNumber });
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018578334), message.Message ?? string.Empty));
						command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018578413), message.Location ?? string.Empty));
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018578429), ex);
		}
	}

	internal void DeleteMessages(Guid ownerId)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						// One statement removes every message stored under this owner id.
						command.CommandText = string.Format(StringResolver.ResolveString(-1018578398), ownerId);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(StringResolver.ResolveString(-1018583556), ex);
		}
	}
	#endregion Messages

	/// <summary>
	/// Removes rows tied to the id with four statements in one transaction. The failure report
	/// includes the id.
	/// </summary>
	internal void DeleteEntity(Guid id)
	{
		try
		{
			using (m_Locker.WaitToWrite())
			{
				using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(false))
				{
					using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
					{
						command.CommandText = string.Format(StringResolver.ResolveString(-1018583680), id);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018583727), id);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018583704), id);
						command.ExecuteNonQuery();
						command.CommandText = string.Format(StringResolver.ResolveString(-1018583776), id);
						command.ExecuteNonQuery();
					}
					transaction.Complete();
				}
			}
		}
		catch (Exception ex)
		{
			ExceptionReport(string.Format(StringResolver.ResolveString(-1018583811), id), ex);
		}
	}

	#region Owners
	/// <summary>
	/// Returns the owner id for a host and user, inserting a row with a fresh Guid when FindOwnerId
	/// finds none. A null or empty host or user returns Guid.Empty without any query, and so does
	/// an insert that affected no rows. It takes no lock itself; its callers, SaveJob and
	/// SetElementOwner, already hold the write lock.
	/// </summary>
	private Guid GetOrCreateOwnerId(string host, string user)
	{
		if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(user))
		{
			return Guid.Empty;
		}
		Guid ownerId = FindOwnerId(host, user);
		if (Guid.Empty == ownerId)
		{
			using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
			{
				using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
				{
					ownerId = Guid.NewGuid();
					// The hashes are formatted into the text for FindOwnerId to match on, while
					// the full host and user go in as parameters.
					command.CommandText = string.Format(StringResolver.ResolveString(-1018583907), ownerId, HashName(host), HashName(user));
					command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018584042), host));
					command.Parameters.Add(new SQLiteParameter(StringResolver.ResolveString(-1018584062), user));
					// Zero affected rows means no row was written, so no id is returned for it.
					if (command.ExecuteNonQuery() == 0)
					{
						ownerId = Guid.Empty;
					}
				}
				transaction.Complete();
			}
		}
		return ownerId;
	}

	/// <summary>
	/// Matches on the hashes of host and user, so case differences are ignored. The first row wins.
	/// Guid.Parse throws on a malformed id, and that exception reaches the caller's catch.
	/// </summary>
	private Guid FindOwnerId(string host, string user)
	{
		Guid ownerId = Guid.Empty;
		using (SQLiteTransactionEx transaction = m_EventLogDoubleBufHelper.Begin(true))
		{
			using (SQLiteCommand command = new SQLiteCommand(transaction.GetConnection()))
			{
				command.CommandText = string.Format(StringResolver.ResolveString(-1018584016), HashName(host), HashName(user));
				using (SQLiteDataReader reader = command.ExecuteReader())
				{
					if (reader.Read())
					{
						ownerId = Guid.Parse(reader[StringResolver.ResolveString(-1018579660)] as string);
					}
					reader.Close();
				}
			}
		}
		return ownerId;
	}
	#endregion Owners

	/// <summary>
	/// Hash under ordinal case-insensitive comparison, so "Job.xml" and "JOB.XML" give one value.
	/// The lookups here match rows on this int, so every write must store the same hash that the
	/// Find methods search for.
	/// </summary>
	private int HashName(string name)
	{
		return StringComparer.OrdinalIgnoreCase.GetHashCode(name);
	}

	#region Schema
	/// <summary>
	/// Runs the query and checks its result columns exactly: the same count, then each name and
	/// .NET field type at the same index. Order matters, so columns {a, b} against expected {b, a}
	/// fail. types must be at least as long as names. The reader is disposed on every return path.
	/// </summary>
	private static bool HasColumns(SQLiteCommand command, string query, string[] names, Type[] types)
	{
		command.CommandText = query;
		using (SQLiteDataReader reader = command.ExecuteReader())
		{
			if (reader.FieldCount != names.Length)
			{
				return false;
			}
			for (int i = 0; i < names.Length; i++)
			{
				if (reader.GetName(i) != names[i] || reader.GetFieldType(i) != types[i])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Checks seven table layouts in turn and returns false at the first mismatch. Any exception
	/// from a query also yields false, which makes EnsureSchema create the tables.
	/// </summary>
	private bool IsSchemaValid(SQLiteConnection connection)
	{
		try
		{
			using (SQLiteCommand command = new SQLiteCommand(connection))
			{
				if (!HasColumns(command, StringResolver.ResolveString(-1018583041),
					new[]
					{
						StringResolver.ResolveString(-1018579660),
						StringResolver.ResolveString(-1018583167),
						StringResolver.ResolveString(-1018583158),
						StringResolver.ResolveString(-1018583109),
						StringResolver.ResolveString(-1018583130)
					},
					new[] { typeof(string), typeof(string), typeof(int), typeof(string), typeof(int) }))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583207),
					new[]
					{
						StringResolver.ResolveString(-1018579660),
						StringResolver.ResolveString(-1018583167),
						StringResolver.ResolveString(-1018583158),
						StringResolver.ResolveString(-1018583176),
						StringResolver.ResolveString(-1018583190),
						StringResolver.ResolveString(-1018583296),
						StringResolver.ResolveString(-1018583283),
						StringResolver.ResolveString(-1018583242),
						StringResolver.ResolveString(-1018583257),
						StringResolver.ResolveString(-1018583344),
						StringResolver.ResolveString(-1018580777),
						StringResolver.ResolveString(-1018583358),
						StringResolver.ResolveString(-1018583346),
						StringResolver.ResolveString(-1018583298)
					},
					new[]
					{
						typeof(string), typeof(string), typeof(int), typeof(string), typeof(int), typeof(int), typeof(string),
						typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(string), typeof(string)
					}))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583316),
					new[]
					{
						StringResolver.ResolveString(-1018579660),
						StringResolver.ResolveString(-1018577761),
						StringResolver.ResolveString(-1018583373),
						StringResolver.ResolveString(-1018577852),
						StringResolver.ResolveString(-1018577802),
						StringResolver.ResolveString(-1018577784),
						StringResolver.ResolveString(-1018577729),
						StringResolver.ResolveString(-1018577840)
					},
					new[] { typeof(string), typeof(string), typeof(int), typeof(int), typeof(double), typeof(int), typeof(int), typeof(string) }))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583392),
					new[]
					{
						StringResolver.ResolveString(-1018578922),
						StringResolver.ResolveString(-1018577943)
					},
					new[] { typeof(string), typeof(string) }))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583475),
					new[]
					{
						StringResolver.ResolveString(-1018583534),
						StringResolver.ResolveString(-1018580697),
						StringResolver.ResolveString(-1018580777)
					},
					new[] { typeof(string), typeof(string), typeof(int) }))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583522),
					new[]
					{
						StringResolver.ResolveString(-1018580697),
						StringResolver.ResolveString(-1018578059),
						StringResolver.ResolveString(-1018578075),
						StringResolver.ResolveString(-1018578127),
						StringResolver.ResolveString(-1018578175),
						StringResolver.ResolveString(-1018578157)
					},
					new[] { typeof(string), typeof(int), typeof(int), typeof(string), typeof(string), typeof(int) }))
				{
					return false;
				}
				if (!HasColumns(command, StringResolver.ResolveString(-1018583510),
					new[]
					{
						StringResolver.ResolveString(-1018583534),
						StringResolver.ResolveString(-1018580697)
					},
					new[] { typeof(string), typeof(string) }))
				{
					return false;
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	private void CreateAnalysisJobCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			// Runs seven resolved statements in sequence on the caller's connection. The first one
			// that throws stops the rest, and the exception reaches EnsureSchema or Rebuild, whose
			// transaction then does not complete.
			command.CommandText = StringResolver.ResolveString(-1018584585);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584682);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584650);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584742);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584732);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584822);
			command.ExecuteNonQuery();
			command.CommandText = StringResolver.ResolveString(-1018584873);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisRunningCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018584863);
			command.ExecuteNonQuery();
			// After its table statement, inserts one row built from Guid.Empty, the empty string
			// and that string's hash, so the table starts with this entry.
			command.CommandText = string.Format(StringResolver.ResolveString(-1018585032), Guid.Empty, string.Empty, HashName(string.Empty));
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// This and the following create methods each run one resolved statement, and errors reach the
	/// caller's transaction unhandled.
	/// </summary>
	private void CreateAnalysisRunningReferenceCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018584141);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisMonitorCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018584395);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisMonitorReferenceCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018581533);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisMessageCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018581633);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisJobAllowedEventProcessorCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018581782);
			command.ExecuteNonQuery();
		}
	}

	private void CreateAnalysisFilesCommand(SQLiteConnection connection)
	{
		using (SQLiteCommand command = new SQLiteCommand(connection))
		{
			command.CommandText = StringResolver.ResolveString(-1018581961);
			command.ExecuteNonQuery();
		}
	}
	#endregion Schema

	private SQLiteConnection OpenConnection()
	{
		// Opens a new connection on each call with the stored string; OpenAndReturn opens the
		// connection and returns it. This method keeps no reference, so the helper that calls it
		// owns the connection.
		return new SQLiteConnection(m_szSQLiteConnection).OpenAndReturn();
	}
}
