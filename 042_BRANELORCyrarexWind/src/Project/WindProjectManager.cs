using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.DataModels.FileModels;
using BRANELOR.Cyrarex.Licensing;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.Wind.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Project
{
	public class WindProjectManager : DataModelBase
	{
		#region Constants
		const int						FSW_MAX_BUFFER_SIZE					= 64 * 1024;		// File System Watcher's buffer is limited to 64K if you specify IncludeSubdirectories=true.
		const string					CYRAREX_PROJECT_DIR_NAME			= "Cyrarex";		// Name of the directory containing the subordinated Cyrarex project.
		public const string				WIND_PROJECT_FILE_EXT				= ".fwtproj";		// Cyrarex Wind project extension
		// Some sub-directory names
		public const string				DIR_AEROFIOLS						= "Aerofoils";		// Aerofoils directory
		public const string				DIR_PROFILES						= "Profiles";		// Profiles directory
		public const string				DIR_DATA							= "Data";			// Data directory
		// Other file extensions
		public const string				KWD_FILE_EXT						= ".keyxm";			// MASTERMOD keyword file type
		public const string				FAST_INPUT_FILE_EXT					= ".dat";			// FAST input file type
		public const string				FAST_DRIVER_FILE_EXT				= ".dvr";			// FAST Driver file type
		// Internal XML node names
		const string					XML_NODE_ROOT						= "CyrarexWindProject";
		// Internal file suffixes
		const string					KWD_FILE_SUFFIX_MODEL				= "model";
		const string					KWD_FILE_SUFFIX_QSTATIC				= "quasi_static";
		const string					KWD_FILE_SUFFIX_STATIC				= "static";
		const string					KWD_FILE_SUFFIX_DYNAMIC				= "dynamic";
		#endregion

		#region Member Variables
		FileSystemWatcher				_watcher;
		static WindProjectManager		_instanse;
		
		// Project data
		ObservableCollection<SimulationData> _simulations;
		UnManagedFileDM					_projectFileItem;
		EnvironmentData					_environment;
		StructureData					_structure;
		#endregion

		#region Properties
		public static WindProjectManager	Instance					{ get { return _instanse == null ? _instanse = new WindProjectManager() : _instanse; } }
		public string						ProjectName					{
			get {
				return IsInitialized && ProjectFileItem != null && ProjectFileItem.Name != null ? System.IO.Path.GetFileNameWithoutExtension(ProjectFileItem.Name) : null;
			}
		}
		public UnManagedFileDM				ProjectFileItem				{
			get { return _projectFileItem; }
			private set {
				if (value != _projectFileItem) {
					var eventArgs = new ValueChangedEventArgs<UnManagedFileDM>(_projectFileItem, value);
					_projectFileItem = value;
					try {
						ProjectFileItemChanged?.Invoke(null, eventArgs);
					}
					catch (Exception ex) { throw ex; }
				}
			}
		}
		public string						RootFolder					{ get { return IsInitialized ? ProjectFileItem.Folder : null; } }
		public EnvironmentData				GlobalEnvironment			{
			get { return _environment; }
			private set {
				if (value != _environment) {
					_environment = value;
				}
			}
		}
		public StructureData				Structure					{
			get { return _structure; }
			private set {
				if (value != _structure) {
					_structure = value;
				}
			}
		}
		public ReadOnlyObservableCollection<SimulationData>	Simulations		{ get; }
		public bool							IsInitialized				{ get; private set; }
		public KeywordFileDM				StructureKeywordDM			{ get; private set; }
		#endregion

		#region Events
		public static event EventHandler												Initialized;
		public static event EventHandler												UnInitializing;
		public static event EventHandler												UnInitialized;
		public event EventHandler<ValueChangedEventArgs<UnManagedFileDM>>				ProjectFileItemChanged;
		public event NotifyCollectionChangedEventHandler								SimulationsCollectionChanged;
		public event EventHandler														StructureDMUpdated;
		public event EventHandler<ValueChangedEventArgs<string>>						SimulationResultsUpdate;
		#endregion

		#region Constructors
		WindProjectManager() {
			IsInitialized = false;

			State = ModelStates.READY;

			_simulations = new ObservableCollection<SimulationData>();
			_simulations.CollectionChanged += OnSimulationsCollectionChanged;
			Simulations = new ReadOnlyObservableCollection<SimulationData>(_simulations);
			InitializeFileWatcher();

			Initialized += OnThisInitialized;
			UnInitializing += OnThisUnInitializing;
		}
		#endregion

		#region Private Event Handlers
		void OnThisInitialized(object sender, EventArgs e) {
			GenerateStructureKeywordFile();
			_watcher.EnableRaisingEvents = false;
			_watcher.Path = GetCyrarexProjectDirectory();
			_watcher.EnableRaisingEvents = true;
		}

		void OnThisUnInitializing(object sender, EventArgs e) {
			_watcher.EnableRaisingEvents = false;
		}

		void OnSimulationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
			if (IsInitialized) {
				try {
					SimulationsCollectionChanged?.Invoke(null, args);
				}
				catch (Exception ex) { throw ex; }
			}
		}

		void OnWatcherDeletedOrCreated(object sender, FileSystemEventArgs args) {
			ThreadingUtil.DelayRun(
				App.UIDispatcher,
				() => {
					var folder = CommonOperations.GetRelativePath(args.FullPath, CyrarexProjectFolder, false)
						.Split(new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar })
						.FirstOrDefault();
					if (folder != null)
						SimulationResultsUpdate?.Invoke(null, new ValueChangedEventArgs<string>(folder));
				}
			);
		}

		void OnWatcherRenamed(object sender, RenamedEventArgs args) {
			ThreadingUtil.DelayRun(
				App.UIDispatcher,
				() => {
					// NOTE: Deleting subfolders hangs up the application if the folders are being watched.
					// We need to reset the folder that we are watching.
					_watcher.Path = GetCyrarexProjectDirectory();
				}
			);
		}

		void OnWatcherDisposed(object sender, EventArgs e) {
			_watcher.Changed -= OnWatcherDeletedOrCreated;
			_watcher.Created -= OnWatcherDeletedOrCreated;
			_watcher.Deleted -= OnWatcherDeletedOrCreated;
			_watcher.Renamed -= OnWatcherRenamed;
			_watcher.Disposed -= OnWatcherDisposed;
			_watcher.EnableRaisingEvents = false;
		}
		#endregion

		#region Overrides
		protected override void OnTouch() {
			if (IsInitialized)
				GenerateStructureKeywordFile();
		}

		protected override void OnClearDirtyFlag() {
			if (IsInitialized) {
				GlobalEnvironment.IsDirty = false;
				Structure.IsDirty = false;
				foreach (var simulation in Simulations) {
					simulation.IsDirty = false;
				}
			}
		}

		protected override void OnDispose() {
			_watcher.Dispose();
		}
		#endregion

		#region Interface Methods
		
		public bool CloseProject() {
			if (IsInitialized) {
				if (IsDirty) {
					var result = MessageBox.Show(
						Application.Current.MainWindow,
						$"Current project '{ProjectName}' has unsaved changes. \n" +
						"Do you want to save it before proceeding?",
						"Unsaved Changes",
						MessageBoxButton.YesNoCancel,
						MessageBoxImage.Question,
						MessageBoxResult.Yes);

					if (MessageBoxResult.Cancel == result)
						return false;
					else if (MessageBoxResult.Yes == result)
						SaveProject();
				}
				if (!App.MainView.StopAllSimulations(false))
					return false;

				SendEvent(UnInitializing);

				ProjectFileItem = null;
				GlobalEnvironment = null;
				Structure = null;
				while (_simulations.Count > 0) { _simulations.RemoveAt(0); }

				IsInitialized = false;
				IsDirty = false;
				State = ModelStates.READY;
				SendEvent(UnInitialized);
			}
			return true;
		}

		public void NewProject(string fullFileName, bool prePopulate = true) {
			if (!CloseProject())
				return;

			if (!File.Exists(fullFileName))
				UnManagedFileDM.CreateFile(fullFileName);

			PrepareProjectForInitialization(fullFileName);

			IsInitialized = true;
			State = ModelStates.INITIALIZED;
			IsDirty = true;

			if (prePopulate) {
				// Create some default structure components
				Structure.AddComponent(ComponentFactory.CreateComponentData(ComponentTypes.Blade));
				Structure.AddComponent(ComponentFactory.CreateComponentData(ComponentTypes.Turbine));
				Structure.AddComponent(ComponentFactory.CreateComponentData(ComponentTypes.Tower));
				Structure.AddComponent(ComponentFactory.CreateComponentData(ComponentTypes.Floater));
				Structure.AddComponent(ComponentFactory.CreateComponentData(ComponentTypes.Mooring));

				// Create one simulation for this new project
				CreateSimulation();
			}

			SaveProject();

			SendEvent(Initialized);
		}

		public void OpenProject(string fullFileName) {
			if (!File.Exists(fullFileName)) {
				MessageBox.Show(
					Application.Current.MainWindow,
					"Project file does not exist.",
					"File Not Found",
					MessageBoxButton.OK,
					MessageBoxImage.Warning);
					return;
			}
			if (IsInitialized && fullFileName.Equals(ProjectFileItem.FullName, StringComparison.OrdinalIgnoreCase))
				return;

			if (!CloseProject())
				return;

			PrepareProjectForInitialization(fullFileName);

			XElement existingData = null;
			try {
				var doc = XDocument.Load(fullFileName);
				if (doc != null)
				{
					existingData = doc.Element(XML_NODE_ROOT);
					// A file without the project root is no project file; the catch below reports it.
					if (existingData == null)
						throw new InvalidDataException("The file is not a valid Cyrarex Wind project file.");

					var environmentData = existingData.Element("Environment");
					if (environmentData != null) {
						GlobalEnvironment.Load(environmentData.Element("Component"));
					}

					var structureData = existingData.Element("Structure");
					if (structureData != null)
						Structure.Load(structureData);

					foreach (var simulationData in existingData.Elements("Simulation")) {
						var simulation = new SimulationData(simulationData);
						simulation.Name = GetNextAvailableName(_simulations.Select(s => s.Name), simulation.Name, false);
						_simulations.Add(simulation);
						simulation.AssignParent(this);
					}
				}
			}
			catch (Exception ex) {
				ProjectFileItem = null;
				GlobalEnvironment = null;
				Structure = null;
				while (_simulations.Count > 0) { _simulations.RemoveAt(0); }

				MessageBox.Show(
					Application.Current.MainWindow,
					$"Failed to open project file.\n{ex.Message}",
					"Open Project",
					MessageBoxButton.OK,
					MessageBoxImage.Error);
				return;
			}

			State = ModelStates.INITIALIZED;
			IsDirty = HasDirtyComponents();
			IsInitialized = true;

			SendEvent(Initialized);
		}

		public void SaveProject() {
			var projectData = new XElement(XML_NODE_ROOT);

			projectData.Add(new XElement("Environment", GlobalEnvironment.Save()));
			projectData.Add(Structure.Save());
			foreach (var simulation in Simulations)
				projectData.Add(simulation.Save());

			var doc = new XDocument(
				new XComment("Cyrarex Wind Project File. Do Not Edit!"),
				projectData);
			doc.Save(ProjectFileItem.FullName);

			IsDirty = false;
		}

		public void SaveProjectAs(string fullFileName) {
			if (!ProjectFileItem.FullName.Equals(fullFileName, StringComparison.OrdinalIgnoreCase))
				ProjectFileItem = UnManagedFileDM.CreateFile(fullFileName);
			SaveProject();
		}

		public SimulationData CreateSimulation() {
			SimulationData simulation = null;
			if (IsInitialized) {
				simulation = new SimulationData(GetNextAvailableName(_simulations.Select(s => s.Name), "New Simulation", false));
				_simulations.Add(simulation);
			}
			return simulation;
		}

		public void AddSimulation(SimulationData simulation) {
			if (IsInitialized && simulation != null && !_simulations.Contains(simulation)) {
				simulation.Name = GetNextAvailableName(_simulations.Select(s => s.Name), simulation.Name, false);
				_simulations.Add(simulation);
				simulation.AssignParent(this);
			}
		}

		public SimulationData FindSimulation(string name) {
			return _simulations.FirstOrDefault(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		public void DeleteSimulation(SimulationData simulation) {
			if (IsInitialized && simulation != null && _simulations.Contains(simulation)) {
				_simulations.Remove(simulation);
			}
		}

		public string GenerateCyrarexProject(SimulationData simulation = null/*If a simulation is given only the related Cyrarex project will be generated.*/) {
			if (!IsInitialized)
				return null;

			if (!Licensing.Licensing.IsBRANELORNordaraOnly && !LicenceFile.IsWind) {
				MessageBox.Show(
					Application.Current.MainWindow,
					$"Cyrarex Wind license is required to perform this operation, please contact Software Support at {"sw.support@vendor.example"} for more information.",
					"Cyrarex Wind",
					MessageBoxButton.OK,
					MessageBoxImage.Error);
				return null;
			}

			EnsureCyrarexProjectDirectory();

			var content = GenerateStructureKeywordFile(true);
			if (simulation == null) {
				foreach (var sim in Simulations)
					GenerateSimulationFiles(sim, content);
			}
			else {
				GenerateSimulationFiles(simulation, content);
			}

			var cyrarexProject = Path.Combine(CyrarexProjectFolder, CyrarexProjectFileName);
			if (!File.Exists(cyrarexProject)) {
				ProjectManager.Reset();
				ProjectManager.CreateProject(cyrarexProject, true);
			}

			return cyrarexProject;
		}

		public string GetCyrarexProjectDirectory() {
			EnsureCyrarexProjectDirectory();
			return CyrarexProjectFolder;
		}
		#endregion
		#region Private Methods

		#region FileWatcher
		void InitializeFileWatcher() {
			_watcher = new FileSystemWatcher();
			_watcher.InternalBufferSize = FSW_MAX_BUFFER_SIZE;		// Default is 8K.
			_watcher.IncludeSubdirectories = true;
			_watcher.Changed += OnWatcherDeletedOrCreated;
			_watcher.Created += OnWatcherDeletedOrCreated;
			_watcher.Deleted += OnWatcherDeletedOrCreated;
			_watcher.Renamed += OnWatcherRenamed;
			_watcher.Disposed += OnWatcherDisposed;
			_watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
		}
		#endregion

		#region Initialize Methods

		void PrepareProjectForInitialization(string fullFileName) {
			ProjectFileItem = new UnManagedFileDM(fullFileName);
			GlobalEnvironment = new EnvironmentData();
			GlobalEnvironment.SetParent(this);
			Structure = new StructureData();
		}
		#endregion

		#region Content Generators

		List<ContentBlockDescriptor> CreateInitializedContent() {
			var content = new List<ContentBlockDescriptor>();
			ContentBlockDescriptor kwd;

			kwd = new ContentBlockDescriptor("PREPROCESSOR", "PARAMETERS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "DESCRIPTION", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "GENERAL", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "ENVIRONMENT", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "BEM THEORY", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "BEDDOES-LEISHMAN", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "AEROFOIL INFO", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "BLADE PROPERTIES", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "ROTOR PROPERTIES", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "TOWER INFLUENCE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("AERODYN", "OUTPUTS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "NODE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "LABEL", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "ELEMENT", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "HINGE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "EQUIVALENT", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "LINES", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "LINE LOCATIONS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "ELEMENT SETS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "SET COLOURS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "GEOMETRIC SETS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "HYDRODYNAMIC SETS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "OCEAN", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "SEABED PROPERTIES", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "MASS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "FLOATING BODY", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "ADDED MASS", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "RADIATION DAMPING", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("MODEL", "BODY,INTEGRATED", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "ANALYSIS TYPE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);			
			kwd = new ContentBlockDescriptor("LOAD CASE", "RESTART", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "TIME", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "TOLERANCE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			
			kwd = new ContentBlockDescriptor("LOAD CASE", "LOAD", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "BOUNDARY", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "DAMPING", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "FORCE RAO", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "QTF", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "AERODYN DRIVER", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "WAVE-REGULAR", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "WAVE-JONSWAP", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("DATABASE POSTPROCESSING", "TIMETRACE", AnalysisTypes.All, ComponentTypes.Undefined);
			content.Add(kwd);
			return content;
		}
		
		void GenerateDefaultModelContent(List<ContentBlockDescriptor> content) {
			ContentBlockDescriptor kwd;
			
			//	$PREPROCESSOR PARAMETERS
			kwd = new ContentBlockDescriptor("PREPROCESSOR", "PARAMETERS", AnalysisTypes.InitialStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				"C ======================================================================",
				"C General Model Properties",
				" rigid, 1.0e12",
				"C ======================================================================"
			);
			content.Add(kwd);

			//	$LOAD CASE ANALYSIS TYPE
			kwd = new ContentBlockDescriptor("LOAD CASE", "ANALYSIS TYPE", AnalysisTypes.InitialStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				" TYPE=STATIC"
			);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "ANALYSIS TYPE", AnalysisTypes.QuasiStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				" TYPE=QUASI-STATIC"
			);
			content.Add(kwd);

			//	$LOAD CASE TIME
			kwd = new ContentBlockDescriptor("LOAD CASE", "TIME", AnalysisTypes.InitialStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				"C **********************************************************************",
				"C If you change the end time for the static analysis do not forget",
				"C to update the start time of the quasi-static accordingly",
				"C **********************************************************************",
				" STEP=FIXED",
				" 0, 1"
			);
			content.Add(kwd);
			kwd = new ContentBlockDescriptor("LOAD CASE", "TIME", AnalysisTypes.QuasiStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				"C **********************************************************************",
				"C The start time of the quasi-static analysis is the end time of the",
				"C static, if you change the start time do not forget to update the end",
				"C time of the static analysis.",
				"C If you change the end time for the quasi-static analysis do not",
				"C forget to update the start time of the dynamic accordingly.",
				"C **********************************************************************",
				" STEP=VARIABLE",
				" 1, 1000, 10",
				" 0.1, 0.01, 50"
			);
			content.Add(kwd);

			//	$LOAD CASE DATABASE
			kwd = new ContentBlockDescriptor("LOAD CASE", "DATABASE", AnalysisTypes.QuasiStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				" TIME=ALL"
			);
			content.Add(kwd);

			//	$LOAD CASE DAMPING
			kwd = new ContentBlockDescriptor("LOAD CASE", "DAMPING", AnalysisTypes.QuasiStatic, ComponentTypes.Undefined);
			kwd.AddContent(
				" TYPE=STANDARD",
				" SET=All",
				" 0, 1"
			);
			content.Add(kwd);

			//	$LOAD CASE TOLERANCE
			kwd = new ContentBlockDescriptor("LOAD CASE", "TOLERANCE", AnalysisTypes.All, ComponentTypes.Undefined);
			kwd.AddContent(
				" ANALYSIS=STATIC/TIME",
				" , 100"
			);
			content.Add(kwd);
		}

		List<ContentBlockDescriptor> GenerateStructureKeywordFile(bool generateQuasiStatic = false) {
			List<ContentBlockDescriptor> content = null;

			if (!IsInitialized)
				return content;

			var fileName = Path.Combine(CyrarexProjectFolder, ModelKWDFileName);

			if (!CommonOperations.IsValidPath(fileName, false))
				return content;

			content = CreateInitializedContent();
			GenerateDefaultModelContent(content);
			GenerateGlobalEnvironmentContent(content);
			GenerateComponentContent(content, Structure.Children);
			CreateKeywordAndOtherFiles(fileName, content.Where(c => c.IsAnalysisType(AnalysisTypes.InitialStatic)));

			UpdateStructureDM(fileName);

			if (generateQuasiStatic) {
				// Create the quasi-static file
				var restartKwd = new ContentBlockDescriptor("LOAD CASE", "RESTART", AnalysisTypes.QuasiStatic, ComponentTypes.Undefined);
				restartKwd.AddContent(
					string.Format(" LAST=\"{0}\"", ModelKWDFileName)
				);
				content.Add(restartKwd);

				var quasiStaticFileName = Path.Combine(CyrarexProjectFolder, QuasiStaticKWDFileName);
				if (!CommonOperations.IsValidPath(quasiStaticFileName, false))
					return content;

				CreateKeywordAndOtherFiles(quasiStaticFileName, content.Where(c => c.IsAnalysisType(AnalysisTypes.QuasiStatic)));
			}

			return content;
		}

		void GenerateSimulationFiles(SimulationData simulation, IEnumerable<ContentBlockDescriptor> structureContent) {
			if (!IsInitialized)
				return;
			if (simulation == null)
				return;

			var SimulationFolder = GetSimulationFolder(simulation);
			Directory.CreateDirectory(SimulationFolder);

			var content = structureContent.ToList();
			var description = new ContentBlockDescriptor("AERODYN", "DESCRIPTION", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			description.AddContent(
				string.Format(" {0} ({1}) aerodynamic input properties.", ProjectName, simulation.Name)
				);
			content.Add(description);

			GenerateDefaultSimulationContent(content);
			GenerateComponentContent(content, simulation.Children);
			GenerateProjectFileReferencesContent(content, simulation);

			var dynamicFileName = Path.Combine(SimulationFolder, GetDynamicKWDFileName(simulation));
			CreateKeywordAndOtherFiles(dynamicFileName, content.Where(c => c.IsAnalysisType(AnalysisTypes.Dynamic)));
		}

		void GenerateDefaultSimulationContent(List<ContentBlockDescriptor> content) {
			ContentBlockDescriptor kwd;

			//	$LOAD CASE ANALYSIS TYPE
			kwd = new ContentBlockDescriptor("LOAD CASE", "ANALYSIS TYPE", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				" TYPE=DYNAMIC"
			);
			content.Add(kwd);

			//	$AERODYN GENERAL
			kwd = new ContentBlockDescriptor("AERODYN", "GENERAL", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				" ECHO=1",
				" DTAERO=DEFAULT",
				" WAKEMOD=1",
				" AFAEROMOD=2",
				" TWRPOTENT=1",
				" TWRSHADOW=0",
				" TWRAERO=1"
			);
			content.Add(kwd);

			//	$AERODYN BEM THEORY
			kwd = new ContentBlockDescriptor("AERODYN", "BEM THEORY", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				" SKEWMOD=1",
				" TIPLOSS=1, HUBLOSS=1",
				" TANIND=1",
				" AIDRAG=0, TIDRAG=0",
				" INDTOLER=DEFAULT",
				" MAXITER=100"
			);
			content.Add(kwd);

			//	AERODYN BEDDOES-LEISHMAN
			kwd = new ContentBlockDescriptor("AERODYN", "BEDDOES-LEISHMAN", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				" UAMOD=3",
				" FLOOKUP=1"
			);
			content.Add(kwd);

			kwd = new ContentBlockDescriptor("AERODYN", "OUTPUTS", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				"C **********************************************************************",
				"C The following output requests are required for the",
				"C $DATABASE POSTPROCESSING *TIMETRACE - TYPE=AERODYN output plots.",
				"C To post-process the AeroDyn output via the Cyrarex Wind module, the",
				"C outputs must be present in the AeroDyn output by requesting them",
				"C here first.",
				"C **********************************************************************",
				" SUMPRINT=0",
				" NBLOUTS=8, BLOUTND=1, 2, 3, 4, 5, 6, 7, 8",
				" NTWOUTS=9, TWOUTND=3, 4, 5, 6, 7, 8, 9, 10, 11",
				" COMMENT=\"Rotor aerodynamic power\"",
				" OUTLIST=RtAeroPwr",
				" COMMENT=\"Rotor speed\"",
				" OUTLIST=RtSpeed",
				" COMMENT=\"Undisturbed wind velocity at top of tower\"",
				" OUTLIST=TwN9VUndx",
				" COMMENT=\"Rotor aerodynamic force Fx (wind direction)\"",
				" OUTLIST=RtAeroFxh",
				" COMMENT=\"Rotor aerodynamic force Fy (lateral direction)\"",
				" OUTLIST=RtAeroFyh",
				" COMMENT=\"Rotor aerodynamic force Fz (vertical direction)\"",
				" OUTLIST=RtAeroFzh",
				" COMMENT=\"Rotor aerodynamic moment Mx (roll direction)\"",
				" OUTLIST=RtAeroMxh",
				" COMMENT=\"Rotor aerodynamic moment My (pitch direction)\"",
				" OUTLIST=RtAeroMyh",
				" COMMENT=\"Rotor aerodynamic moment Mz (yaw direction)\"",
				" OUTLIST=RtAeroMzh"
			);
			content.Add(kwd);
		}

		void GenerateGlobalEnvironmentContent(List<ContentBlockDescriptor> content) {
			var engine = ComponentFactory.CreateComponentEngine(GlobalEnvironment);

			engine.GenerateKeywordContent(content);
		}
		
		void GenerateProjectFileReferencesContent(List<ContentBlockDescriptor> content, SimulationData simulation) {
			// The Model file and quasi static file always use the same names.
			ContentBlockDescriptor kwd;
			kwd = new ContentBlockDescriptor("LOAD CASE", "RESTART", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				string.Format(" LAST=\"..\\{0}\"", QuasiStaticKWDFileName)
			);
			content.Add(kwd);

			kwd = new ContentBlockDescriptor("LOAD CASE", "AERODYN DRIVER", AnalysisTypes.Dynamic, ComponentTypes.Undefined);
			kwd.AddContent(
				string.Format(" INPUT FILE=\"{0}\"", Path.ChangeExtension(GetDynamicKWDFileName(simulation), FAST_INPUT_FILE_EXT)),
				string.Format(" DRIVER FILE=\"{0}\"", Path.ChangeExtension(GetDynamicKWDFileName(simulation), FAST_DRIVER_FILE_EXT))
			);
			content.Add(kwd);
		}

		bool GenerateComponentContent(List<ContentBlockDescriptor> content, IEnumerable<BaseComponentData> components) {
			var componentEngines = GetComponentEngines(components);
			while (true) {
				var engines = componentEngines
					.Where(e => e.CanGenerate)
					.OrderBy(e => e.ComponentData.ComponentType)
					.ToList();
				if (engines.Count == 0)
					break;
				foreach (var e in engines) {
					e.GenerateKeywordContent(content);
				}
			}

			if (componentEngines.FirstOrDefault(e => e.GenerationState == GenerationStates.Error) != null)
				return false;
			return true;
		}

		void CreateKeywordAndOtherFiles(string keywordFileName, IEnumerable<ContentBlockDescriptor> content) {
			try {
				SaveKeywordContent(keywordFileName, content);

				foreach (var container in GetFilesReferencesFromContent(keywordFileName, content)) {
					foreach (var file in container.Value)
						App.SaveResourceToFile("BRANELOR.Cyrarex.Wind", container.Key, file);
				}
			}
			catch (Exception) { }
		}

		void SaveKeywordContent(string keywordFileName, IEnumerable<ContentBlockDescriptor> content) {
			EnsureCyrarexProjectDirectory();

			using (var writer = File.CreateText(keywordFileName)) {
				// Output all content into the file
				foreach (var sectionGroup in content.GroupBy(c => c.SectionName)) {
					if (sectionGroup.FirstOrDefault(b => !b.IsEmpty) != null)
					{
						writer.WriteLine(string.Format("${0}", sectionGroup.Key));
						foreach (var keywordGroup in sectionGroup.GroupBy(s => s.KeywordName)) {
							if (keywordGroup.FirstOrDefault(b => !b.IsEmpty) != null)
							{
								writer.WriteLine(string.Format("*{0}", keywordGroup.Key));
								foreach (var k in keywordGroup) {
									if (!k.IsEmpty)
									{
										if (k.ComponentType != ComponentTypes.Undefined)
											writer.WriteLine(string.Format("C <{0} START>", k.ComponentType).ToUpper());
										foreach (string s in k.Content)
											writer.WriteLine(s);
										if (k.ComponentType != ComponentTypes.Undefined)
											writer.WriteLine(string.Format("C <{0} END>", k.ComponentType).ToUpper());
										writer.WriteLine();
									}
								}
							}
						}
					}
				}
			}
		}

		Dictionary<string, HashSet<string>> GetFilesReferencesFromContent(string keywordFileName, IEnumerable<ContentBlockDescriptor> content) {
			var result = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

			foreach (var c in content) {
				foreach (var referencedFiles in c.ReferencedFiles) {
					if (!result.ContainsKey(referencedFiles.Key))
						result[referencedFiles.Key] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (var f in referencedFiles.Value) {
						var p = CommonOperations.NormalizePath(
							Path.Combine(Path.GetDirectoryName(keywordFileName), f)
						);
						result[referencedFiles.Key].Add(p);
					}
				}
			}
			return result;
		}

		#endregion

		#region Structure ONLY Handling
		public void UpdateStructureDM(string keywordFileName) {
			if (StructureKeywordDM == null || StructureKeywordDM.FileName != keywordFileName) {
				if (StructureKeywordDM != null)
					StructureKeywordDM.Dispose();
				StructureKeywordDM = new KeywordFileDM(keywordFileName);
				StructureKeywordDM.PauseSynchronization();
			}
			else {
				StructureKeywordDM.Load();
				StructureKeywordDM.Touch();
			}

			SendEvent(StructureDMUpdated);
		}
		#endregion

		public bool IsProjectFileOrFolder(string path) {
			try {
				if (IsInitialized) {
					if (!Path.IsPathRooted(path)) {
						path = Path.Combine(RootFolder, path);
					}
					return CommonOperations.IsValidPath(path, false) && 
						   path.StartsWith(RootFolder, StringComparison.OrdinalIgnoreCase) && !
						   path.StartsWith(Path.Combine(RootFolder, ".GUI"), StringComparison.OrdinalIgnoreCase);
				}
			}
			catch (Exception) { }
			return false;
		}

		void EnsureCyrarexProjectDirectory() {
			if (!Directory.Exists(CyrarexProjectFolder))
				Directory.CreateDirectory(CyrarexProjectFolder);
		}
		
		// Checks if there are any dirty components in the project file.
		bool HasDirtyComponents() {

			if (GlobalEnvironment.IsDirty)
				return true;
			if (Structure.IsDirty)
				return true;
			foreach (var simulation in _simulations) {
				if (simulation.IsDirty)
					return true;
				foreach (var component in simulation.Children) {
					if (component.IsDirty)
						return true;
				}
			}
			return false;
		}

		IEnumerable<BaseComponentEngine> GetComponentEngines(IEnumerable<BaseComponentData> components) {
			var engines = new List<BaseComponentEngine>();

			foreach (var component in components) {
				if (component.ComponentType != ComponentTypes.Mooring)		// Mooring is handled within the floater engine (semi-sub, & buoy)
				{
					engines.Add(ComponentFactory.CreateComponentEngine(component));

					if (component.ComponentType == ComponentTypes.Floater) {
						var mooringData = components.FirstOrDefault(c => c.ComponentType == ComponentTypes.Mooring) as MooringData;
						if (mooringData != null) {
							var n = 0;
							foreach (var anchorPoint in (component as SemiSubFloaterData).MooringAnchorPoints) {
								n++;
								//if there's a connected anchor point
								if (anchorPoint.IsConnected) {
									engines.Add(new MooringEngine(mooringData, n));
								}
							}
						}
					}
				}
			}
			return engines;
		}

		static string GetNextAvailableName(IEnumerable<string> usedNames, string name, bool isCaseSencitive = true) {
			var compararer = isCaseSencitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;

			if (!usedNames.Contains(name, compararer))
				return name;

			var i = 1;
			var result = name;
			while (usedNames.Contains(result, compararer))
				result = string.Format("{0} ({1})", name, i++);

			return result;
		}
		#endregion

		#region File Utility Functions
		string BaseKWDFileName						{ get { return System.IO.Path.GetFileNameWithoutExtension(ProjectFileItem.Name); } }
		internal string CyrarexProjectFolder		{ get { return Path.Combine(ProjectFileItem.Folder, CYRAREX_PROJECT_DIR_NAME); } }

		internal string GetSimulationFolder(SimulationData simulation) {
			return Path.Combine(CyrarexProjectFolder, simulation.Name);
		}
		internal string GetSimulationFile(SimulationData simulation) {
			return Path.Combine(GetSimulationFolder(simulation), GetDynamicKWDFileName(simulation));
		}

		string CyrarexProjectFileName				{ get { return string.Format("{0}{1}", BaseKWDFileName, ".fcproj"); } }
		internal string GetModelFileName()			{ return Path.Combine(CyrarexProjectFolder, ModelKWDFileName); }
		string ModelKWDFileName						{ get { return string.Format("{0}_{1}{2}", BaseKWDFileName, KWD_FILE_SUFFIX_MODEL, KWD_FILE_EXT); } }
		string QuasiStaticKWDFileName				{ get { return string.Format("{0}_{1}{2}", BaseKWDFileName, KWD_FILE_SUFFIX_QSTATIC, KWD_FILE_EXT); } }
		string GetDynamicKWDFileName(SimulationData simulation)	{ return string.Format("{0}_{1}_{2}{3}", BaseKWDFileName, simulation.Name, KWD_FILE_SUFFIX_DYNAMIC, KWD_FILE_EXT); }
		#endregion
	}
}
