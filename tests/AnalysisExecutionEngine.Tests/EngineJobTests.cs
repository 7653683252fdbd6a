using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using BRANELOR.Cyrarex.AnalysisExecutionEngine;
using BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase;
using Xunit;

namespace AnalysisExecutionEngine.Tests
{
    /// <summary>
    /// The engine's jobs through its WCF contract, as a user interface calls them.
    /// </summary>
    [Collection("Engine")]
    public sealed class EngineJobTests
    {
        const string User = "tester";
        const string Domain = "TESTS";

        readonly EngineFixture _fixture;
        readonly IExecutionEngineService _engine;

        public EngineJobTests(EngineFixture fixture)
        {
            _fixture = fixture;
            _engine = fixture.Engine;
        }

        static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N") + ".dat");
        }

        Guid NewJob(string name, params string[] files)
        {
            Guid jobId;
            string error;
            Assert.True(_engine.GetJob(name, "/projects/" + name + ".xml", JobTypes.Selection, "/projects", out jobId, out error), error);
            Assert.True(_engine.AddFilesToJob(jobId, files));
            return jobId;
        }

        JobStates StateOf(Guid jobId)
        {
            string name, projectFile, root, status, ownerDomain, ownerName;
            JobTypes type;
            Priorities priority;
            JobStates state;
            AnalysisModes mode;
            Assert.True(_engine.GetJobDetails(jobId, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName));
            return state;
        }

        [Fact]
        public void CreateJobAndAddFiles()
        {
            string a = NewFile(), b = NewFile();
            Guid jobId;
            string error;
            Assert.True(_engine.GetJob("Create", "/projects/create.xml", JobTypes.Selection, "/projects", out jobId, out error));
            Assert.NotEqual(Guid.Empty, jobId);
            Assert.Contains(jobId, _engine.GetAllJobs());

            // A file the job already holds is not added twice; the list pages in the order added.
            Assert.True(_engine.AddFilesToJob(jobId, new[] { a, b, a }));
            Assert.Equal(new[] { a, b }, _engine.GetJobElements(jobId, 0, 10));
            Assert.Equal(new[] { b }, _engine.GetJobElements(jobId, 1, 10));

            string name, projectFile, root, status, ownerDomain, ownerName;
            JobTypes type;
            Priorities priority;
            JobStates state;
            AnalysisModes mode;
            Assert.True(_engine.GetJobDetails(jobId, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName));
            Assert.Equal("Create", name);
            Assert.Equal("/projects/create.xml", projectFile);
            Assert.Equal(JobTypes.Selection, type);
            Assert.Equal("/projects", root);
            Assert.Equal(Priorities.Normal, priority);
            Assert.Equal(JobStates.Ready, state);

            Assert.True(_engine.RemoveAllFilesFromJob(jobId));
            Assert.Empty(_engine.GetJobElements(jobId, 0, 10));
        }

        [Fact]
        public void CallsOnAMissingJobOrFileAreRefused()
        {
            Guid jobId;
            string error;
            Assert.False(_engine.GetJob(" ", "/projects/p.xml", JobTypes.Selection, "/projects", out jobId, out error));
            Assert.NotEmpty(error);
            Assert.False(_engine.GetJob("Job", null, JobTypes.Selection, "/projects", out jobId, out error));

            Guid unknown = Guid.NewGuid();
            string name, projectFile, root, status, ownerDomain, ownerName;
            JobTypes type;
            Priorities priority;
            JobStates state;
            AnalysisModes mode;
            Assert.False(_engine.GetJobDetails(unknown, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName));
            Assert.False(_engine.AddFilesToJob(unknown, new[] { NewFile() }));
            Assert.False(_engine.RemoveAllFilesFromJob(unknown));
            Assert.Empty(_engine.GetJobElements(unknown, 0, 10));
            Assert.False(_engine.SetJobPriority(unknown, Priorities.High));
            Assert.False(_engine.StartJob(unknown, false, false, User, Domain));
            Assert.False(_engine.StartFiles(unknown, new[] { NewFile() }, false, false, User, Domain));
            Assert.False(_engine.PauseJob(unknown, User, Domain));
            Assert.False(_engine.ResumeJob(unknown, User, Domain));
            Assert.False(_engine.StopJob(unknown, User, Domain));
            Assert.False(_engine.SkipFiles(unknown, new[] { NewFile() }, User, Domain));
        }

        [Fact]
        public void JobAndFilePriorities()
        {
            string a = NewFile();
            Guid jobId = NewJob("Priorities", a);

            Assert.True(_engine.SetJobPriority(jobId, Priorities.High));
            string name, projectFile, root, status, ownerDomain, ownerName;
            JobTypes type;
            Priorities priority;
            JobStates state;
            AnalysisModes mode;
            Assert.True(_engine.GetJobDetails(jobId, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName));
            Assert.Equal(Priorities.High, priority);

            Assert.True(_engine.SetJobElementPriority(jobId, a, Priorities.Critical));
            Assert.False(_engine.SetJobElementPriority(jobId, NewFile(), Priorities.Critical));
            Assert.False(_engine.SetJobElementPriority(Guid.NewGuid(), a, Priorities.Critical));
        }

        [Fact]
        public void StartPauseResumeSkipAndStopAJob()
        {
            _engine.SetMaxProcesses(0, 0, 0);
            string a = NewFile(), b = NewFile();
            Guid jobId = NewJob("Control", a, b);

            // A job without files has nothing to start.
            Assert.False(_engine.StartJob(NewJob("Empty"), false, false, User, Domain));

            Assert.True(_engine.StartJob(jobId, false, false, User, Domain));
            Assert.Equal(JobStates.Active, StateOf(jobId));
            // A running job is not started a second time.
            Assert.False(_engine.StartJob(jobId, false, false, User, Domain));

            Assert.True(_engine.PauseJob(jobId, User, Domain));
            Assert.Equal(JobStates.Paused, StateOf(jobId));
            Assert.True(_engine.ResumeJob(jobId, User, Domain));
            Assert.Equal(JobStates.Active, StateOf(jobId));
            Assert.False(_engine.ResumeJob(jobId, User, Domain));

            Assert.True(_engine.SkipFiles(jobId, new[] { a }, User, Domain));
            Assert.False(_engine.SkipFiles(jobId, new[] { NewFile() }, User, Domain));

            Assert.True(_engine.StopJob(jobId, User, Domain));
            Assert.Equal(JobStates.Stopped, StateOf(jobId));
            // Skipping needs a running job.
            Assert.False(_engine.SkipFiles(jobId, new[] { b }, User, Domain));
        }

        [Fact]
        public void ADirectoryQueryFromTheStartShowsNewElementsAndPagingLeavesRemovedOnesOut()
        {
            ExecutionManager manager = ExecutionManager.GetInstance();
            string dir = Path.Combine(Path.GetTempPath(), "engine-dir-" + Guid.NewGuid().ToString("N"));
            ExecutionElement a = new ExecutionElement(Path.Combine(dir, "a.dat")), b = new ExecutionElement(Path.Combine(dir, "b.dat"));
            manager.UpdateElementFlag(a, false);
            Assert.Equal(new[] { a }, manager.GetElements(dir, 0, 10, true));

            // A new query sees the element added since the last one.
            manager.UpdateElementFlag(b, false);
            Assert.Equal(2, manager.GetElements(dir, 0, 10, true).Length);

            // The folder paged under another case: a removed element leaves the later pages.
            Assert.Equal(2, manager.GetElements(dir.ToUpperInvariant(), 0, 10, true).Length);
            manager.ClearJobElements(a.GetId());
            Assert.Empty(manager.GetElements(dir.ToUpperInvariant(), 1, 10, true));
        }

        [Fact]
        public void StartFilesOfAJob()
        {
            _engine.SetMaxProcesses(0, 0, 0);
            string a = NewFile(), b = NewFile();
            Guid jobId = NewJob("Files", a, b);

            Assert.False(_engine.StartFiles(jobId, new[] { NewFile() }, false, false, User, Domain));
            Assert.True(_engine.StartFiles(jobId, new[] { b }, true, false, User, Domain));

            string name, projectFile, root, status, ownerDomain, ownerName;
            JobTypes type;
            Priorities priority;
            JobStates state;
            AnalysisModes mode;
            Assert.True(_engine.GetJobDetails(jobId, out name, out projectFile, out type, out root, out priority, out state, out mode, out status, out ownerDomain, out ownerName));
            Assert.Equal(JobStates.Active, state);
            Assert.Equal(AnalysisModes.PostProcessing, mode);
            Assert.Equal(User, ownerName);
            Assert.Equal(Domain, ownerDomain);

            Assert.True(_engine.StopJob(jobId, User, Domain));
        }

        [Fact]
        public void AnalysesStartByPriorityWithinTheProcessLimit()
        {
            _engine.SetMaxProcesses(0, 0, 0);
            string a = NewFile(), b = NewFile(), c = NewFile();
            Guid jobId = NewJob("Dispatch", a, b, c);
            Assert.True(_engine.SetJobPriority(jobId, Priorities.Critical));
            Assert.True(_engine.SetJobElementPriority(jobId, c, Priorities.High));
            Assert.True(_engine.StartJob(jobId, true, true, User, Domain));

            Func<string[]> runs = () => _fixture.Launcher.Runs.Where(r => r.Contains(a) || r.Contains(b) || r.Contains(c)).ToArray();

            // The user's limit of 2 (of 4 cores) starts two analyses, the file of higher priority first.
            _engine.SetMaxProcesses(2, 4, 0);
            Assert.True(EngineFixture.WaitFor(() => runs().Length == 2));
            Thread.Sleep(1500);
            Assert.Equal(new[] { "\"" + c + "\" -post -d", "\"" + a + "\" -post -d" }, runs());

            // Three licensed cores let the third one start.
            _engine.SetMaxProcesses(0, 4, 3);
            Assert.True(EngineFixture.WaitFor(() => runs().Length == 3));
            Assert.Equal("\"" + b + "\" -post -d", runs()[2]);

            _engine.SetMaxProcesses(0, 0, 0);
        }

        [Fact]
        public void ADispatchedFilesMonitorIsAnnounced()
        {
            _engine.SetMaxProcesses(0, 0, 0);
            string a = NewFile();
            Guid jobId = NewJob("Monitor", a);
            Assert.True(_engine.StartJob(jobId, false, false, User, Domain));
            _engine.SetMaxProcesses(1, 4, 0);

            // The monitor opens its host beside the launcher's and registers it with its file as scope.
            string services = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "Services");
            Assert.True(EngineFixture.WaitFor(() => Directory.GetFiles(services, "*.service").Any(f => (string)XElement.Load(f).Attribute("Scope") == a)));

            // The analysis program's end frees the process for the other tests.
            _engine.SetMaxProcesses(0, 0, 0);
            AnalysisMonitorService monitor = AnalysisManager.GetInstance().GetMonitorService(a);
            Assert.True(EngineFixture.WaitFor(() => monitor.IsActive));
            monitor.AnalysisFinished();
        }

        [Fact]
        public void TheUserInterfaceIsToldOfJobChanges()
        {
            _engine.SetMaxProcesses(0, 0, 0);
            string a = NewFile();
            Guid jobId = NewJob("Callbacks", a);
            UiCallback ui = _fixture.Ui;

            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobAdded", jobId, "Callbacks", "/projects/Callbacks.xml", "Selection", "/projects"))));
            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobElementsAdded", jobId, a))));

            Assert.True(_engine.SetJobPriority(jobId, Priorities.Low));
            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobPriorityChanged", jobId, "Low"))));

            Assert.True(_engine.StartJob(jobId, false, false, User, Domain));
            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobStateChanged", jobId, "Active"))));
            Assert.True(EngineFixture.WaitFor(() => ui.Events.Any(e => e.StartsWith(string.Join(" ", "JobQueueSizeChanged", jobId, 1)))));

            Assert.True(_engine.StopJob(jobId, User, Domain));
            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobStatusChanged", jobId, "Stopped by " + Domain + "\\" + User))));
            Assert.True(EngineFixture.WaitFor(() => ui.Received(string.Join(" ", "JobStateChanged", jobId, "Stopped"))));
        }

        [Fact]
        public void AnInnerScopeLeftUncompletedRollsTheStoreBack()
        {
            string file = NewFile();
            // Not enlisted in the ambient transaction that the engine fixture leaves on this thread under Mono.
            Func<SQLiteConnection> open = () => new SQLiteConnection("Data Source=" + file + ";Enlist=False").OpenAndReturn();
            SQLiteTransactionEx transaction = new SQLiteTransactionEx(open);
            using (transaction.Begin(false))
            {
                using (SQLiteCommand create = new SQLiteCommand("CREATE TABLE t (x INTEGER)", transaction.GetConnection()))
                    create.ExecuteNonQuery();
                // One inner scope ends without Complete; a later one at the same depth allows the commit.
                using (transaction.Begin(false)) { }
                using (transaction.Begin(true)) { }
                transaction.Complete();
            }
            using (SQLiteConnection check = open())
            using (SQLiteCommand count = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE name = 't'", check))
                Assert.Equal(0L, count.ExecuteScalar());
        }

        [Fact]
        public void AnInnerScopeEndedBeforeItsDisposeLeavesTheOuterOpen()
        {
            string file = NewFile();
            Func<SQLiteConnection> open = () => new SQLiteConnection("Data Source=" + file + ";Enlist=False").OpenAndReturn();
            SQLiteTransactionEx transaction = new SQLiteTransactionEx(open);
            using (transaction.Begin(true))
            {
                using (transaction.Begin(true))
                    transaction.EndScope();
                // The outer scope still holds the SQL transaction.
                Assert.False(transaction.WaitForIdle(TimeSpan.Zero));
            }
            Assert.True(transaction.WaitForIdle(TimeSpan.Zero));
        }

        [Fact]
        public void WaitingForMonitorCallbacksEndsWhenNoneIsPendingOrTheMonitorLeaves()
        {
            AnalysisMonitorCallbackManager callbacks = new AnalysisMonitorCallbackManager(null);
            // Nothing communicates, so there is nothing to wait for.
            Assert.True(callbacks.WaitForCompletion(1000));

            // A monitor whose host takes the connection but never answers stays communicating.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string uri = "net.tcp://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/AnalysisMonitorCallback";
            callbacks.RegisterClient(uri);
            callbacks.ClearMessages(null);
            ThreadPool.QueueUserWorkItem(state => { Thread.Sleep(500); callbacks.UnregisterClient(uri); });
            Assert.True(callbacks.WaitForCompletion(10000));
            silent.Stop();
        }

        [Fact]
        public void AStopDuringTheStartupWaitEndsTheWorker()
        {
            // A manager of its own, without jobs, as Start leaves it: its worker is queued and waits
            // before the worker thread is made. Stop2 comes within that wait.
            ExecutionManager manager = (ExecutionManager)Activator.CreateInstance(typeof(ExecutionManager), true);
            MethodInfo run = typeof(ExecutionManager).GetMethod("_run", BindingFlags.NonPublic | BindingFlags.Instance);
            Thread starting = new Thread(() => run.Invoke(manager, null));
            starting.Start();
            manager.Stop2();
            manager.SignalWorker();
            Assert.True(starting.Join(10000));
            try
            {
                Assert.True(EngineFixture.WaitFor(() => !manager.IsWorkerRunning()), "the worker went on after Stop2");
            }
            finally
            {
                manager.Stop2();
            }
        }
    }
}
