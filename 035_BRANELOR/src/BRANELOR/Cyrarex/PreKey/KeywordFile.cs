/*
 * Reads a keyword input file into typed sections and then either generates a model from it or
 * writes one keyword file per variation. The constructor runs a fixed pipeline: it reads the file
 * with its includes, inserts supplementary definitions and parses the text into a
 * KeywordFileStorage. When the input is not SI it switches to SI and re-processes a duplicate of
 * the storage, then re-serializes it, splits it into typed sections, links each section to its
 * storage and caches the evaluated parameters. Process picks conversion when the group section
 * holds one of two variation keywords; otherwise BuildModel runs the generators in order and
 * WriteToFile writes every section. The Add*, Set* and GetKeyword helpers put records into
 * keywords of the control section and create the section and keyword on first use. The parameter
 * cache is rebuilt lazily after SetKeywordLine marks it stale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Core.Converters;
using BRANELOR.Cyrarex.FastInterface;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Units;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;

namespace BRANELOR.Cyrarex.PreKey
{

    internal sealed class KeywordFile : IModelDescription
    {

        #region FIELDS

        /// <summary>
        /// Path of the input file. It is also the base for relative workbook paths and gives
        /// variation files their default directory, extension and base name. WriteVariationFiles
        /// registers it as a used name so that no variation file overwrites it.
        /// </summary>
        private string filename;

        // The unit system for the keyword file
        private UnitSystem unitSystemFromInput;
        /// <summary>
        /// Starts as the unit system derived from the file name and is replaced by SI in the
        /// constructor when the input is not SI. GetUnitSystem returns it, and ComputeParams parses
        /// with it.
        /// </summary>
        private UnitSystem unitSystem; // System in use for the calculations; maybe different than the input

        // The KeywordFileStorage contains the original keyword file's content
        private KeywordFileStorage keywordFileStorage;

        // The keyword file
        private List<KeywordSectionBase> sections;

        // Computed parameters
        private Dictionary<string, EqValue> computedParameters;

        // Supplementary definitions
        private Dictionary<string, string> supplementaryDefinitions;

        // Computed parameter status
        private bool computedParametersOK;

        // Conversion successful
        private bool filesUpdated;

        #endregion FIELDS

        #region PUBLIC METHODS

        /// <summary>
        /// Keyword file from file.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="supplementaryDefinitions">Supplementary definitions.</param>
        public KeywordFile(string filename, Dictionary<string, string> supplementaryDefinitions = null)
        {
            AnalysisRunner.Analysis.Status = string.Format("Attempting keyword file import... ");
            // IsReady reports false from here until the last step of the constructor, so an early
            // return on a parse failure leaves the object marked not ready.
            FilesUpDatedSet(false);

            this.filename = filename;
            this.supplementaryDefinitions = supplementaryDefinitions;

            //! Determine filename's unit system
            this.unitSystem = Dimensions.UnitSystemFromFileName(this.filename);
            // The file's own unit system is kept before unitSystem may be replaced by SI below, so
            // GetInitialUnitSystem still reports it afterwards.
            this.unitSystemFromInput = this.unitSystem;

            // One tuple per line (text plus a flag). Insert_Supplementary_Keywords edits this list
            // in place before parsing.
            var fileContent = KeywordFileIncludesHelper.GetFullFileContent(this.filename);

            //! Insert supplementary definitions into file content
            Insert_Supplementary_Keywords(fileContent);

            //! Convert file content into a 'KeywordFileStorage' object, effectively interpreting keywords' and their values
            keywordFileStorage = KeywordParser.KeywordFileStorageFromText(fileContent, unitSystem);
            // The section list and the parameter cache get empty containers before the null check,
            // so they are non-null for the other methods even after a failed import.
            sections = new List<KeywordSectionBase>();
            computedParameters = new Dictionary<string, EqValue>(StringComparer.OrdinalIgnoreCase);
            computedParametersOK = false;
            // On a parse failure the analysis is marked failed and construction stops. Sections
            // stay empty, computedParametersOK stays false and IsReady returns false.
            if (keywordFileStorage == null)
            {
                AnalysisRunner.Analysis.Status = string.Format("Keyword file construction FAILED.");
                AnalysisRunner.Analysis.State = AnalysisStates.Failed;
                return;
            }

            // After this branch GetUnitSystem reports SI while GetInitialUnitSystem keeps the
            // file's system. The storage is replaced by a duplicate that is run through
            // PerformPostParsingSteps, and every later step reads that duplicate.
            if (unitSystemFromInput != UnitSystem.SI)
            {
                //! If the unit system of the original input was different from the unit system to be used for Cyrarex simulation (typically the SI unit system), convert units accordingly
                unitSystem = UnitSystem.SI;
                keywordFileStorage = keywordFileStorage.Duplicate(true);
                KeywordParser.PerformPostParsingSteps(keywordFileStorage);
            }

            //! Handle File:// sections
            foreach (var kws in keywordFileStorage.GetLineList().Where(_ => _.Type == SyntaxLineType.Keyword))
                foreach (var kwe in kws.Content.Where(kwe => kwe.IsFileReference))
                    kwe.Value = kwe.Value.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            //! Create keyword/section structure from the serialized and post-parsed 'keywordFileStorage' object
            List<string> fileContents = new List<string>(KeywordToTextConverter.ConvertToText(keywordFileStorage, true).Split(new string[] { Environment.NewLine }, StringSplitOptions.None));
            // The storage is written back to text and split on Environment.NewLine with empty
            // entries kept, so blank lines survive. Before this, file-reference values had
            // AltDirectorySeparatorChar replaced by the platform separator, which changes nothing
            // where both are '/'. LoadSections rebuilds the typed sections from these lines.
            LoadSections(fileContents);

            //! Extract computed parameter values
            computedParameters = keywordFileStorage.EvaluatedParameters;
            // The cache now refers to the storage's own dictionary and is marked valid.
            // GetEvaluatedParameters hands out copies of it until SetKeywordLine marks it stale.
            computedParametersOK = true;

            // Order matters here: sections must exist before they can be paired with their storage
            // sections, and UpdateUnitInfo then passes the file name to every section.
            Associate_KeywordFileStorage();
            UpdateUnitInfo(filename);

            // Reached only when parsing, section loading and linking finished, so IsReady becomes
            // true here.
            FilesUpDatedSet(true);
        }

        /// <summary>
        /// deep copy constructor
        /// </summary>
        /// <param name="source">original keywordfile</param>
        public KeywordFile(KeywordFile source)
        {
            Copy(source);
        }

        /// <summary>
        /// Get computed parameters.
        /// Compute them if necessary.
        /// </summary>
        /// <returns>Computed parameters.</returns>
        public Dictionary<string, EqValue> GetEvaluatedParameters()
        {
            // The cache is recomputed when it was never built or when SetKeywordLine marked it
            // stale. If ComputeParams finds no group section, it leaves the flag false and the old
            // cache in place, so the next call tries again.
            if (this.computedParametersOK == false)
                ComputeParams();

            // A new case-insensitive dictionary is returned on each call, so callers can add or
            // remove entries without changing the cache.
            if (computedParameters != null)
                return new Dictionary<string, EqValue>(this.computedParameters, StringComparer.OrdinalIgnoreCase);

            return null;
        }

        public string GetSourcePath()
        {
            return filename;
        }

        public UnitSystem GetUnitSystem()
        {
            return unitSystem;
        }

        public UnitSystem GetInitialUnitSystem()
        {
            return unitSystemFromInput;
        }

        public bool IsReady()
        {
            return filesUpdated;
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS FOR CONSTRUCTOR

        /// <summary>
        /// Sets the readiness flag that IsReady returns.
        /// </summary>
        private void FilesUpDatedSet(bool ok) { this.filesUpdated = ok; }

        /// <summary>
        /// The parsed storage and the supplementary-definitions dictionary are shared with the
        /// source by reference. The parameter cache and the section list are new containers filled
        /// from the source.
        /// </summary>
        private void Copy(KeywordFile source)
        {
            filename = source.filename;
            unitSystem = source.unitSystem;
            unitSystemFromInput = source.unitSystemFromInput;
            supplementaryDefinitions = source.supplementaryDefinitions;
            keywordFileStorage = source.keywordFileStorage;
            computedParameters = new Dictionary<string, EqValue>(source.computedParameters, StringComparer.OrdinalIgnoreCase);
            computedParametersOK = source.computedParametersOK;
            sections = new List<KeywordSectionBase>();

            // Each section is cloned through the first type test it passes, so the order of the
            // tests decides which Clone runs for a section that matches several of them. A section
            // matching none of the listed types is not carried into the copy.
            foreach (object section in source.sections)
            {
                if (section is ControlSection)
                    sections.Add((section as ControlSection).Clone());
                else if (section is GroupKeywordList)
                    sections.Add((section as GroupKeywordList).Clone());
                else if (section is ShapeKeywordList)
                    sections.Add((section as ShapeKeywordList).Clone());
                else if (section is SecondaryKeywordSet)
                    sections.Add((section as SecondaryKeywordSet).Clone());
                else if (section is KeywordSet)
                    sections.Add((section as KeywordSet).Clone());
                else if (section is LineSection)
                    sections.Add((section as LineSection).Clone());
                else if (section is CloneableKeywordSet)
                    sections.Add((section as CloneableKeywordSet).Clone());
                else if (section is QuaternaryKeywordSet)
                    sections.Add((section as QuaternaryKeywordSet).Clone());
                else if (section is TertiaryKeywordSet)
                    sections.Add((section as TertiaryKeywordSet).Clone());
                else if (section is DefaultSection)
                    sections.Add((section as DefaultSection).Clone());
            }
        }

        /// <summary>
        /// Inserts each supplementary definition as a "key=value" line right after the option line
        /// inside the header section, creating the header and option lines when they are missing,
        /// so the definitions are parsed together with the file's own lines.
        /// </summary>
        private void Insert_Supplementary_Keywords(List<Tuple<string, bool>> fileContent)
        {
            // Interactive runs, and runs with no definitions, leave the file content untouched.
            if (Flags.IsInteractive() || this.supplementaryDefinitions == null || this.supplementaryDefinitions.Count == 0)
                return;

            // idx always points at the next insertion slot and is advanced after every insert.
            int idx = 0;

            //! Find the position where to insert the supplementary definitions
            var idxSoluControl = fileContent.FindIndex(_ => _.Item1.TrimEnd().Equals(DecodeCache.DecodeString(-1542692925)));
            // When the header line is missing, the header and option lines are inserted at the top
            // (indexes 0 and 1) and the definitions start at index 2.
            if (-1 == idxSoluControl)
            {
                fileContent.Insert(idx, new Tuple<string, bool>(DecodeCache.DecodeString(-1542692925), false));
                idx++;

                fileContent.Insert(idx, new Tuple<string, bool>(DecodeCache.DecodeString(-1542692897), false));
                idx++;
            }
            else
            {
                // When the header is found at index k, the option line is searched from k + 1 on.
                // For example, header at 3 and option at 7 puts the first definition at 8; with no
                // option line, the option line is inserted at 4 and the definitions start at 5.
                idx = idxSoluControl + 1;
                int idxOption = fileContent.FindIndex(idx, _ => _.Item1.TrimEnd().Equals(DecodeCache.DecodeString(-1542692897)));
                if (-1 == idxOption)
                {
                    fileContent.Insert(idx, new Tuple<string, bool>(DecodeCache.DecodeString(-1542692897), false));
                    idx++;
                }
                else
                {
                    idx = idxOption + 1;
                }
            }

            // Definitions go in one after another in the dictionary's enumeration order, so they
            // keep that order in the file. Each is marked with a false flag.
            foreach (KeyValuePair<string, string> param in supplementaryDefinitions)
            {
                fileContent.Insert(idx, new Tuple<string, bool>(string.Format("{0}={1}", param.Key, param.Value), false));
                idx++;
            }
        }

        /// <summary>
        /// Interpret read file contents into keyword/section structure
        /// </summary>
        /// <param name="fileContents">File contents.</param>
        public void LoadSections(List<string> fileContents)
        {
            // Each pass treats the current line as a section header and creates the matching
            // section type. That section then consumes its own lines by advancing lineNum through
            // the ref argument. The loop ends when the lines run out or a section returns a state
            // other than ReadingLines; an empty list produces no sections.
            ParseState state = ParseState.ReadingLines;
            int lineNum = 0;
            while (state == ParseState.ReadingLines) //main reading loop
            {
                if (lineNum >= fileContents.Count)
                { // end of file
                    state = ParseState.Finished;
                }
                else
                {
                    // The trimmed header line picks the section type. GetSection(string, bool)
                    // uses the same factory to create sections by name.
                    KeywordSectionBase sect = KeywordSectionBase.CreateSection(fileContents[lineNum].Trim());
                    lineNum++;

                    state = sect.ParseKeywords(fileContents, ref lineNum);
                    sections.Add(sect);
                }
            }
        }

        /// <summary>
        /// Write the keyword file to the given path
        /// </summary>
        public void WriteToFile(string filename)
        {
            // File.CreateText creates or truncates the target, so an existing output file is
            // overwritten.
            AnalysisRunner.Analysis.DebugReport(DecodeCache.DecodeString(-1542693897));
            using (var sw = File.CreateText(filename))
            {
                AnalysisRunner.Analysis.DebugReport("Writing keyword dataset:");
                WriteSections(sw);
                sw.Close();
            }
        }

        /// <summary>
        /// Update unit info in all sections
        /// </summary>
        private void UpdateUnitInfo(string filename)
        {
            // Passes the input file name to every section. The constructor calls this only after
            // the sections are paired with their storage.
            foreach (KeywordSectionBase sect in sections)
                sect.ApplyToKeywords(filename);
        }

        /// <summary>
        /// Write sections one by one to output file
        /// </summary>
        /// <param name="sw"></param>
        public void WriteSections(StreamWriter sw)
        {
            // Sections are written in list order: first the order they were read in, then sections
            // created later by the GetSection methods, which are appended at the end.
            foreach (KeywordSectionBase sect in sections)
                sect.WriteSection(sw);
        }

        /// <summary>
        /// Associate sections in the input file with Section definitions in Cyrarex.
        /// </summary>
        private void Associate_KeywordFileStorage()
        {
            // Each typed section is paired with the first storage section that has the same name.
            if (this.keywordFileStorage == null) return;

            foreach (KeywordSectionBase section in sections)
                section.LoadFromFileSection(this.keywordFileStorage.FindFirstFileSectionStorage(section.GetName()));
        }

        internal void LinkSections()
        {
            // Each section writes itself into this keyword file. BuildModel runs this after the
            // lines, profiles and FAST inputs have been generated.
            AnalysisRunner.Analysis.DebugReport("Profile generation started.");

            foreach (KeywordSectionBase section in sections)
                section.WriteToKeywordFile(this);
        }

        internal void UpdateParameters()
        {
            // GetEvaluatedParameters runs once per section. Each call returns a fresh copy and
            // recomputes first when the cache is stale.
            AnalysisRunner.Analysis.DebugReport("Operations for Label/Setid/Profids Creation");

            foreach (var section in sections)
                section.ApplyMathValues(GetEvaluatedParameters());
        }

        /// <summary>
        /// Create the defined profile lines in Cyrarex (2D general lines or 1D helix coils).
        /// </summary>
        /// <param name="modelCountTracker">The model count tracker.</param>
        private void CreateProfileLines(ModelCountTracker modelCountTracker)
        {
            // Line generation needs both the parsed storage and a VersionHeaderKeyword in the
            // control section. Neither is created here, so without them no lines are produced.
            if (keywordFileStorage == null)
                return;

            VersionHeaderKeyword geomSec = GetKeyword<VersionHeaderKeyword>(false);
            if (geomSec == null)
                return;

            LinesDefs profileLinesDefs = new LinesDefs(keywordFileStorage, modelCountTracker);
            if (profileLinesDefs == null)
                return;

            AnalysisRunner.Analysis.DebugReport("Line generation started.");
            profileLinesDefs.Generate(this);
            // Errors collected by the line generator are reported as analysis errors tied to the
            // header keyword's text, which later makes Process return false.
            var error_msgs = profileLinesDefs.GetLineDefErrors();
            foreach (string msg in error_msgs)
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, msg, geomSec.GetKeywordText(), -1);
        }

        /// <summary>
        /// Add the colour names to the control section.
        /// </summary>
        private void CreateProfileFileProfiles()
        {
            // Nothing happens without a control section. When one exists, the ColourKeyword is
            // created if it is missing before the names are added.
            ControlSection controlSection = GetSection<ControlSection>(false);

            if (controlSection == null)
                return;

            AnalysisRunner.Analysis.DebugReport("Profile table creation started.");
            controlSection.GetOrAddKeyword<ColourKeyword>(true).AddColourNames();
        }

        /// <summary>
        /// Remove the supplied section name from the sections in this keyword file.
        /// </summary>
        /// <param name="sectionName">Section name to be removed.</param>
        private void RemoveSection(string sectionName)
        {
            // At most one section is removed. When several names match, the last match wins
            // because the loop keeps overwriting sectionToRemove.
            KeywordSectionBase sectionToRemove = null;

            foreach (KeywordSectionBase section in sections)
            {
                // The section's own name is trimmed and compared, ignoring case, with the decoded
                // format filled in with sectionName.
                if (section.GetName().Trim().Equals(string.Format(DecodeCache.DecodeString(-1542694764), sectionName), StringComparison.OrdinalIgnoreCase))
                    sectionToRemove = section;
            }
            if (sectionToRemove != null)
            {
                AnalysisRunner.Analysis.DebugReport(string.Format(DecodeCache.DecodeString(-1542694759), sectionName.ToUpper()));
                sections.Remove(sectionToRemove);
            }
        }

        /// <summary>
        /// Check whether the keyword file is a convert-only model.
        /// It is identified by existence of one of the variation keywords.
        /// </summary>
        /// <returns></returns>
        private bool IsConvertOnlyFile()
        {
            // The group section is looked up without creating it, so a file without one is never
            // convert-only. The two keywords tested here are the ones GetVariations uses to find
            // listed or spreadsheet variations.
            GroupKeywordList projsec = GetGroupKeywordList(false);
            if (projsec != null)
            {
                if (projsec.FindKeyword(DecodeCache.DecodeString(-1542699025)) != null
                    || projsec.FindKeyword(DecodeCache.DecodeString(-1542694586)) != null)
                    return true;
            }
            return false;
        }

        // ******************************************************************
        /// <summary>
        /// Execute a standard, single-case analysis
        /// </summary>
        // ******************************************************************
        public bool Process(string outputFile, ref bool wasdone)
        {
            // Conversion and model generation exclude each other. wasdone is set only on the
            // conversion path and is otherwise left as the caller passed it.
            if (IsConvertOnlyFile())
            {
                wasdone = true; // request conversion only
                DoConversion();
            }
            else
            {
                GenerateModel(outputFile);
            }

            // Any error recorded on the shared analysis fails the run, including errors from
            // construction. The method then returns false and marks the analysis failed.
            if (AnalysisRunner.Analysis.HasErrors)
            {
                AnalysisRunner.Analysis.State = AnalysisStates.Failed;
                return false;
            }

            return true;
        }

        private void GenerateModel(string outputFile)
        {
            AnalysisRunner.Analysis.Status = DecodeCache.DecodeString(-1542694792);
            // Two sections are removed after the model is built and before writing, so they are
            // absent from the output file.
            BuildModel();
            RemoveSection(DecodeCache.DecodeString(-1542694874));
            RemoveSection(DecodeCache.DecodeString(-1542694861));
            // The file is written even when errors were recorded; in that case the status is
            // replaced after writing.
            WriteToFile(outputFile);
            if (AnalysisRunner.Analysis.HasErrors)
                AnalysisRunner.Analysis.Status = DecodeCache.DecodeString(-1542694907);
        }

        private void BuildModel()
        {
            // One tracker built from the storage is handed to both the line generator and the
            // profile generator, so both work with the same tracker instance.
            ModelCountTracker modelCountTracker = new ModelCountTracker(keywordFileStorage);
            // Parameter values are applied to the sections first, so the generators that follow
            // see sections that already carry them.
            UpdateParameters();
            CreateProfileLines(modelCountTracker);
            CreateModelElements(modelCountTracker);
            WriteFastFiles(keywordFileStorage);
            LinkSections();
            CreateProfileFileProfiles();
            // Runs last, so it records into the primary keyword set the errors and warnings from
            // every earlier step; GenerateModel then writes them out.
            SetErrorKeywordIfNecessary();
        }

        private void WriteFastFiles(KeywordFileStorage storage)
        {
            // Both FAST inputs are generated from the same parsed storage and source path.
            FASTGenerator.GenerateAeroDynInput(storage, GetSourcePath());
            FASTGenerator.GenerateAeroDynBladeInput(storage, GetSourcePath());
        }

        /// <summary>
        /// Create the Cyrarex model elements by reading the various Keyword sections with associated models in RKSolver.
        /// </summary>
        private void CreateModelElements(ModelCountTracker modelCountTracker)
        {
            int auxModalNodeStart = modelCountTracker.MaxAuxNodeNumber;
            int auxModalElementStart = modelCountTracker.MaxAuxElementNumber;
            int auxPanelNumber = modelCountTracker.MaxAuxPanelNumber;

            if (this.keywordFileStorage != null)
            {
                // ProfilesDef receives the tracker that CreateProfileLines already used, together
                // with the input file name, and generates with the normal option.
                ProfilesDef profilesDef = new ProfilesDef(this.keywordFileStorage, modelCountTracker, filename);

                if (profilesDef != null)
                {
                    AnalysisRunner.Analysis.DebugReport("Profile generation started.");
                    profilesDef.Generate(this, ProfileGenOption.Normal);
                }
            }
        }

        /// <summary>
        /// Write one keyword file for each defined variation.
        /// </summary>
        private void DoConversion()
        {
            // Conversion writes all variation files first and only then asks the analysis to
            // produce its output file for the input file name.
            AnalysisRunner.Analysis.Status = DecodeCache.DecodeString(-1542694562);
            WriteVariationFiles();
            AnalysisRunner.Analysis.GenerateOutputFile(filename);
            if (AnalysisRunner.Analysis.HasErrors)
                AnalysisRunner.Analysis.Status = DecodeCache.DecodeString(-1542694652);
        }

        private void WriteVariationFiles()
        {
            // Output files default to the input file's directory and extension. Folder lines can
            // redirect the directory through the ref argument of GetFileBuilders.
            string outputDirectory = Path.GetDirectoryName(filename);
            string extension = Path.GetExtension(filename);

            // Missing variations, missing builders and builders that yield no combinations each
            // report their own error and stop before any file is written.
            List<KeywordFileVariation> variations = GetVariations();
            if (variations == null || variations.Count < 1)
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694414), DecodeCache.DecodeString(-1542699025), -1);
                return;
            }

            List<FileVariationBuilder> builders = GetFileBuilders(variations, ref outputDirectory);
            if (builders == null || builders.Count < 1)
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694440), DecodeCache.DecodeString(-1542700832), -1);
                return;
            }

            // Each builder can expand into several writers, one per combination. All writers are
            // collected before anything is written so that names can be made unique across the
            // whole set.
            List<KeywordFileWriter> writers = new List<KeywordFileWriter>();
            foreach (FileVariationBuilder builder in builders)
                writers.AddRange(builder.GetCombinations());

            int count = writers.Count;
            if (count < 1)
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694516), DecodeCache.DecodeString(-1542700832), -1);
                return;
            }

            //! Make the output file names unique
            Dictionary<string, int> usedNames = new Dictionary<string, int>();
            // The input file is registered first, so a variation whose path plus extension matches
            // it (compared in lower case) is renamed instead of overwriting the input.
            usedNames.Add(filename.ToLower(), 1);
            foreach (KeywordFileWriter writer in writers)
            {
                string name = writer.GetOutputPath().ToLower() + extension;
                if (usedNames.ContainsKey(name))
                {
                    // Example: two writers both give "c:\out\case" with extension ".kw". The first
                    // registers "c:\out\case.kw" with 1. The second finds that key, takes
                    // occurrence 2, and gets a path built from the decoded format, its own path
                    // and 2.
                    int occurrence = usedNames[name] + 1;
                    string uniquePath = string.Format(DecodeCache.DecodeString(-1542694278), writer.GetOutputPath(), occurrence);
                    writer.SetOutputPath(uniquePath);
                    usedNames[name] = occurrence;
                }
                else
                {
                    usedNames.Add(name, 1);
                }
            }

            int index = 1;
            foreach (KeywordFileWriter writer in writers)
            {
                AnalysisRunner.Analysis.Status = string.Format(DecodeCache.DecodeString(-1542694323), index, count);
                // Integer division: with count 3 the progress values are 33, 66 and 100, so the
                // last file always reports 100.
                AnalysisRunner.Analysis.Progress = 100 * index / count;
                writer.WriteFile();
                index++;
            }
        }

        public void ClearFileSections()
        {
            foreach (KeywordSectionBase section in sections)
            {
                // Only sections whose trimmed name matches the header, ignoring case, are changed.
                // The three keywords removed include the two that IsConvertOnlyFile checks for.
                if (section.GetName().Trim().Equals(DecodeCache.DecodeString(-1542692925), StringComparison.OrdinalIgnoreCase))
                {
                    section.RemoveKeyword(DecodeCache.DecodeString(-1542700832));
                    section.RemoveKeyword(DecodeCache.DecodeString(-1542699025));
                    section.RemoveKeyword(DecodeCache.DecodeString(-1542694586));
                }
            }
        }

        public List<KeywordFileVariation> GetVariations()
        {
            if (keywordFileStorage == null)
                return null;

            // The listed form wins: the spreadsheet keyword is consulted only when the listed
            // keyword is absent from that section. Null means neither keyword exists.
            KeywordStorage listedStorage = keywordFileStorage.FindFirstKeywordStorage(DecodeCache.DecodeString(-1542699025), DecodeCache.DecodeString(-1542692925));
            if (listedStorage != null)
                return GetListedVariations(listedStorage);

            KeywordStorage spreadsheetStorage = keywordFileStorage.FindFirstKeywordStorage(DecodeCache.DecodeString(-1542694586), DecodeCache.DecodeString(-1542692925));
            if (spreadsheetStorage != null)
                return GetSpreadsheetVariations(spreadsheetStorage);

            return null;
        }

        private List<KeywordFileVariation> GetListedVariations(KeywordStorage storage)
        {
            List<KeywordFileVariation> variations = new List<KeywordFileVariation>();

            foreach (KeywordStorageBase item in storage.Content)
            {
                KeywordSectionStorage sectionStorage = item as KeywordSectionStorage;
                if (sectionStorage != null)
                {
                    List<KeywordFileVariation> created = KeywordFileVariation.CreateVariations(this, sectionStorage, GetEvaluatedParameters());
                    // Only variations whose instructions are all flagged are kept. Each
                    // sub-section of the keyword can contribute several variations.
                    variations.AddRange(created.FindAll(v => v.AllInstructionsFlagged()));
                }
            }

            return variations;
        }

        private List<KeywordFileVariation> GetSpreadsheetVariations(KeywordStorage storage)
        {
            List<KeywordFileVariation> variations = new List<KeywordFileVariation>();
            string value;
            string workbookPath = null;
            string sheetName = null;
            string rangeName = null;
            bool enabled = true;
            string[,] table;
            string error;

            // Only lines that carry the workbook entry are read; the sheet, range and enable
            // entries are read from those same lines. A later line overrides values set by an
            // earlier one, but the disable value can only switch enabled from true to false.
            foreach (KeywordLineStorage line in storage.GetMatchedLineList())
            {
                if (line.ContainsEntry(DecodeCache.DecodeString(-1542694350)))
                {
                    // A relative workbook path is resolved against the directory of the input
                    // file.
                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694350), out value))
                    {
                        workbookPath = CommonOperations.StripQuotes(value, true);
                        if (!CommonOperations.IsPathAbsolute(workbookPath))
                        {
                            string directory = Path.GetDirectoryName(GetSourcePath());
                            workbookPath = CommonOperations.NormalizePath(directory + Path.DirectorySeparatorChar.ToString() + workbookPath);
                        }
                    }

                    // An empty or blank sheet value leaves sheetName null, and it is passed on as
                    // null.
                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694398), out value) && !string.IsNullOrWhiteSpace(value))
                        sheetName = CommonOperations.StripQuotes(value, true);

                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694382), out value))
                        rangeName = CommonOperations.StripQuotes(value, true);

                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694170), out value) && string.Equals(value, DecodeCache.DecodeString(-1542694156), StringComparison.OrdinalIgnoreCase))
                        enabled = false;
                }
            }

            // Workbook and range are required; the sheet is optional.
            if (workbookPath == null || rangeName == null)
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694203), DecodeCache.DecodeString(-1542694586), -1);
                return variations;
            }

            // The names of the evaluated parameters are passed on as a list. On failure, the text
            // returned in error is reported against the spreadsheet keyword.
            if (!ExcelInterface.GetVariationDetails(workbookPath, sheetName, rangeName, new List<string>(GetEvaluatedParameters().Keys), enabled, out table, out error))
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, error, DecodeCache.DecodeString(-1542694586), -1);
                return variations;
            }

            // Row 0 holds the column headers, so at least two rows and one column are needed.
            if (table == null || table.GetLength(0) < 2 || table.GetLength(1) < 1)
            {
                AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694267), DecodeCache.DecodeString(-1542694586), -1);
                return variations;
            }

            // Each data row becomes one variation that assigns each column's header to that row's
            // cell. For example, a 3×2 table gives two variations with two assignments each, named
            // from the decoded format with row numbers 1 and 2.
            for (int row = 1; row < table.GetLength(0); row++)
            {
                string name = string.Format(DecodeCache.DecodeString(-1542694020), row);
                List<Tuple<string, string>> assignments = new List<Tuple<string, string>>();
                for (int column = 0; column < table.GetLength(1); column++)
                    assignments.Add(new Tuple<string, string>(table[0, column], table[row, column]));

                variations.Add(new KeywordFileVariation(name, name, assignments));
            }

            return variations;
        }

        private List<FileVariationBuilder> GetFileBuilders(List<KeywordFileVariation> variations, ref string outputDirectory)
        {
            // Mirrors GetVariations, except that the listed form is looked up under a different
            // keyword in the same section. Returns null when the storage or both keywords are
            // missing.
            if (keywordFileStorage == null)
                return null;

            KeywordStorage listedStorage = keywordFileStorage.FindFirstKeywordStorage(DecodeCache.DecodeString(-1542700832), DecodeCache.DecodeString(-1542692925));
            if (listedStorage != null)
                return GetListedFileBuilders(variations, ref outputDirectory, listedStorage);

            KeywordStorage spreadsheetStorage = keywordFileStorage.FindFirstKeywordStorage(DecodeCache.DecodeString(-1542694586), DecodeCache.DecodeString(-1542692925));
            if (spreadsheetStorage != null)
                return GetSpreadsheetFileBuilders(variations, ref outputDirectory, spreadsheetStorage);

            return null;
        }

        private List<FileVariationBuilder> GetListedFileBuilders(List<KeywordFileVariation> variations, ref string outputDirectory, KeywordStorage storage)
        {
            List<FileVariationBuilder> builders = new List<FileVariationBuilder>();

            // Items are read in order. A folder line changes outputDirectory only for builders
            // created after it, because each builder receives the directory when it is
            // constructed.
            foreach (KeywordStorageBase item in storage.Content)
            {
                if (item is KeywordLineStorage)
                {
                    string folder;
                    // Quotes are stripped first. An invalid folder aborts with an error and a null
                    // result, and WriteVariationFiles then also reports that no builders exist.
                    if ((item as KeywordLineStorage).GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694072), out folder) && !string.IsNullOrWhiteSpace(folder))
                    {
                        folder = CommonOperations.StripQuotes(folder, true);
                        if (!CommonOperations.IsValidPath(folder, false))
                        {
                            AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694107), DecodeCache.DecodeString(-1542700832), -1);
                            return null;
                        }

                        // A rooted folder replaces the directory; a relative one is combined with
                        // the current directory. So relative lines "a" then "b" nest as <dir>\a\b.
                        if (Path.IsPathRooted(folder))
                            outputDirectory = folder;
                        else
                            outputDirectory = CommonOperations.NormalizePath(Path.Combine(outputDirectory, folder));
                    }
                }
                else if (item is KeywordSectionStorage)
                {
                    KeywordSectionStorage sectionStorage = item as KeywordSectionStorage;
                    if (sectionStorage != null)
                    {
                        // Builders come only from sections nested two levels deep, that is from
                        // sections inside a section item. Other children are ignored.
                        foreach (KeywordStorageBase child in sectionStorage.Content)
                        {
                            KeywordSectionStorage childSection = child as KeywordSectionStorage;
                            if (childSection != null)
                                builders.Add(new FileVariationBuilder(filename, outputDirectory, this, childSection, variations, GetEvaluatedParameters()));
                        }
                    }
                }
            }

            return builders;
        }

        private List<FileVariationBuilder> GetSpreadsheetFileBuilders(List<KeywordFileVariation> variations, ref string outputDirectory, KeywordStorage storage)
        {
            List<FileVariationBuilder> builders = new List<FileVariationBuilder>();
            bool found;
            string value;
            string prefix = string.Empty;
            // Defaults are an empty prefix and the input file's name without extension, with the
            // output going to the current directory.
            string baseName = Path.GetFileNameWithoutExtension(filename);

            foreach (KeywordLineStorage line in storage.GetMatchedLineList())
            {
                // A line with a folder entry sets only the directory. Prefix and base name are
                // read only from lines without a folder entry.
                if (line.ContainsEntry(DecodeCache.DecodeString(-1542694072)))
                {
                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542694072), out value) && !string.IsNullOrWhiteSpace(value))
                    {
                        value = CommonOperations.StripQuotes(value, true);
                        if (!CommonOperations.IsValidPath(value, false))
                        {
                            AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542694107), DecodeCache.DecodeString(-1542700832), -1);
                            return null;
                        }

                        if (Path.IsPathRooted(value))
                            outputDirectory = value;
                        else
                            outputDirectory = CommonOperations.NormalizePath(Path.Combine(outputDirectory, value));
                    }
                }
                else if (line.ContainsEntry(DecodeCache.DecodeString(-1542700870)) || line.ContainsEntry(DecodeCache.DecodeString(-1542700915)))
                {
                    // Prefix and base name override their defaults only when the entry is actually
                    // present on the line, and either may appear alone.
                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542700870), out value, out found) & found)
                        prefix = CommonOperations.StripQuotes(value, true);

                    if (line.GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542700915), out value, out found) & found)
                        baseName = CommonOperations.StripQuotes(value, true);
                }
            }

            // The spreadsheet form always yields exactly one builder, while the listed form yields
            // one per nested section.
            builders.Add(new FileVariationBuilder(filename, outputDirectory, this, DecodeCache.DecodeString(-1542694114), prefix, baseName, variations, GetEvaluatedParameters()));
            return builders;
        }

        /// <summary>
        /// Returns the cyrarex section name that holds the given keyword.
        /// </summary>
        internal string FindSectionName(string keyword)
        {
            // Returns null when there is no storage or no section holds the keyword. Otherwise the
            // name gets the decoded prefix unless it already starts with '$', the same naming rule
            // GetSection uses.
            if (keywordFileStorage != null)
            {
                string section = keywordFileStorage.FindFirstSectionWithKeyword(keyword);
                if (section == null)
                    return null;
                if (section[0] != '$')
                    section = DecodeCache.DecodeString(-1542693233) + section;
                return section;
            }
            return null;
        }

        /// <summary>
        /// Sets or adds key/value pairs into solutioncontrol section.
        /// </summary>
        /// <param name="key">Keyword name.</param>
        /// <param name="value">Parameter name.</param>
        internal void SetKeywordLine(string key, string value)
        {
            // The group section and the option keyword are created when missing, so the value
            // always has a place to go.
            Keyword k = GetGroupKeywordList(true).GetOrCreateKeyword(DecodeCache.DecodeString(-1542692897), true);
            List<string> regData = new List<string>(k.GetLines());
            System.Text.RegularExpressions.Regex search;
            // The pattern is anchored at the start of the line and ignores case. With a key
            // without spaces, '=' must follow the key directly: for key "depth", "Depth=10"
            // becomes "depth=20", but "depth = 10" does not match and a new line is appended. A
            // key containing a space allows whitespace around '='.
            if (key.Contains(' '))
                search = new System.Text.RegularExpressions.Regex(@"^(" + key + @"\s*=\s*.*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            else
                search = new System.Text.RegularExpressions.Regex(@"^(" + key + @"=.*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            bool found = false;
            // Only the first matching line is replaced; later duplicates stay as they are.
            for (int i = 0; i < regData.Count; i++)
            {
                {
                    if (search.IsMatch(regData[i]))
                    {
                        regData[i] = key + '=' + value;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
                regData.Add(key + '=' + value);
            k.SetLines(regData);

            // Marks the cache stale, so the next GetEvaluatedParameters parses the option keyword
            // again, including this change.
            computedParametersOK = false;
        }

        /// <summary>
        /// Compute parameters from the parameter keyword of the section then recompute others
        /// </summary>
        private void ComputeParams()
        {
            // Without a group section nothing is computed and the flag stays false, so a later
            // call retries.
            GroupKeywordList gSec = GetGroupKeywordList(false);
            if (gSec == null) return;
            Keyword paramKeyword = gSec.GetOrCreateKeyword(DecodeCache.DecodeString(-1542692897), false);
            // A small content list is built from the header line followed by every line of the
            // option keyword. It is parsed on its own in the current unit system, so only
            // parameters defined there are evaluated, and the result replaces the whole cache.
            List<Tuple<string, bool>> a = new List<Tuple<string, bool>>();
            a.Add(new Tuple<string, bool>(DecodeCache.DecodeString(-1542692925), false));
            foreach (string keyword in paramKeyword.GetLines())
                a.Add(new Tuple<string, bool>(keyword, false));
            KeywordFileStorage kfs = KeywordParser.ParseKeywordContent(a, GetUnitSystem());
            kfs.DetermineParamValues();
            computedParameters = kfs.EvaluatedParameters;
            computedParametersOK = true;
        }

        public List<string> GetAllValues()
        {
            List<string> allKeywords = new List<string>();
            // Lines are concatenated section by section, in list order.
            foreach (KeywordSectionBase sect in sections)
            {
                allKeywords.AddRange(sect.GetAllLines());
            }
            return allKeywords;
        }

        public List<string> FindValues(string keyword, string section)
        {
            foreach (KeywordSectionBase sect in sections)
            {
                // A null section name searches every section. The first section with at least one
                // line for the keyword wins, and null means none has any. The name is compared
                // ignoring case, with no '$' prefix added.
                if (section == null || sect.GetName().Equals(section, StringComparison.OrdinalIgnoreCase))
                {
                    var kp = sect.GetKeywordLines(keyword);

                    if (kp.Count() > 0)
                        return new List<string>(kp);
                }
            }

            return null;
        }

        private ControlSection GetControlSection(bool create)
        {
            return GetSection<ControlSection>(create);
        }

        private GroupKeywordList GetGroupKeywordList(bool create)
        {
            return GetSection<GroupKeywordList>(create);
        }

        private PrimaryKeywordSet GetPrimaryKeywordSet(bool create)
        {
            return GetSection<PrimaryKeywordSet>(create);
        }

        /// <summary>
        /// Gets the first section of the given type.
        /// </summary>
        /// <typeparam name="T">Section type</typeparam>
        /// <param name="create">If true, a section will be created.</param>
        private T GetSection<T>(bool create) where T : KeywordSectionBase, new()
        {
            // Returns the first section assignable to T, which includes subclasses of T. With
            // create set and no such section, a new T is appended to the end of the list.
            foreach (KeywordSectionBase section in sections)
            {
                T typedSection = section as T;
                if (typedSection != null)
                    return typedSection;
            }
            if (create)
            {
                T newSection = new T();
                sections.Add(newSection);
                return newSection;
            }
            return default(T);
        }

        /// <summary>
        /// Get internal fluid info
        /// </summary>
        /// <param name="setIds">Collection of model set ID</param>
        private InternalFluidInfo GetInternalFluidInfo(HashSet<string> setIds)
        {
            ControlSection controlSection = GetSection<ControlSection>(false);
            if (null == controlSection)
                return null;

            FluidKeyword ifluidSection = controlSection.GetOrAddKeyword<FluidKeyword>(false);
            if (null == ifluidSection)
                return null;

            // Set ids are tried in the HashSet's enumeration order. For each id, a direct match
            // comes before the sets GetOverlappingSets reports for it, and the first hit ends the
            // search.
            foreach (string setId in setIds)
            { 
                var fluidInfo = ifluidSection.GetFluidInfo(setId);

                if (fluidInfo != null)
                    return fluidInfo;

                var ids = GetOverlappingSets(setId);
                foreach (string _id in ids)
                { 
                    fluidInfo = ifluidSection.GetFluidInfo(_id);

                    if (fluidInfo != null)
                        return fluidInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Get material info
        /// </summary>
        /// <param name="setIds">Collection of model set ID</param>
        private GeometricInfo GetGeometryInfo(HashSet<string> setIds)
        {
            ControlSection cviewer = GetSection<ControlSection>(false);
            if (null == cviewer)
                return null;

            // The loop over geometry keywords is the outer one, so a match in an earlier keyword,
            // direct or through an overlapping set, beats a direct match in a later keyword.
            foreach (var cmap in cviewer.GetKeywordsOfType<GeometrySectionBase>())
                foreach (string setId in setIds)
                { 
                    var geomInfo = cmap.GetGeometricSet(setId);

                    if (geomInfo != null)
                        return geomInfo;

                    var ids = GetOverlappingSets(setId);
                    foreach (string _id in ids)
                    {
                        geomInfo = cmap.GetGeometricSet(_id);

                        if (geomInfo != null)
                            return geomInfo;
                    }
                }

            return null;
        }

        public bool TryGetCableDimensions(out double density, out double viscosity, out double gravity)
        {
            // All three outputs stay zero whenever false is returned. The lookups pass false, so
            // no section or keyword is created.
            density = viscosity = gravity = 0;

            ControlSection controlSection = GetSection<ControlSection>(false);
            if (null == controlSection)
                return false;

            var oceanSection = controlSection.GetOrAddKeyword<OceanMeshKeyword>(false);
            if (null == oceanSection)
                return false;

            return oceanSection.TryGetOcean(out density, out viscosity, out gravity);
        }

        public void AddNodeDirect(int nodeNumber, double x, double? y, double? z, int reference)
        {
            // Each adder from here on uses GetKeyword<T>(true): the control section and the
            // keyword are created on first use, and records are appended in call order.
            GetKeyword<IntegerTableKeyword>(true).AddRecord(nodeNumber, x, y, z, reference);
        }

        public void AddNodeAuxDirect(int nodeNumber, double x, double? y, double? z)
        {
            GetKeyword<TableKeyword2>(true).AddRecord(nodeNumber, x, y, z);
        }

        public void AddNodesGenerate(int firstNode, int lastNode, int? increment)
        {
            GetKeyword<IntegerTableKeyword>(true).AddIntRecord(firstNode, lastNode, increment);
        }

        public void AddNodeEquivalent(int nodeNumber, int equivalentNode)
        {
            GetKeyword<RangeKeyword>(true).AddFormattedEntry(nodeNumber, equivalentNode);
        }

        public void AddNodeCurvDirect(int firstNode, int secondNode, double value)
        {
            GetKeyword<NumericKeyword>(true).AddDoubleLine(firstNode, secondNode, value);
        }

        public void AddNodeCurvGenerate(int firstNode, int lastNode, int count, int? increment)
        {
            GetKeyword<NumericKeyword>(true).AddIntLine(firstNode, lastNode, count, increment);
        }

        public void AddNodeLabel(string label, int nodeNumber)
        {
            GetKeyword<TableKeyword>(true).AddIntroLine(label, nodeNumber);
        }

        public void AddElementLabel(string label, int elementNumber)
        {
            GetKeyword<TableKeyword>(true).AddClosingLine(label, elementNumber);
        }

        public void SetNodePosition(int nodeNumber, double x, double y, double z)
        {
        }

        public void AddElementDirect(int elementNumber, int firstNode, int secondNode)
        {
            GetKeyword<ResultKeyword>(true).AddPointEntry(elementNumber, firstNode, secondNode);
        }

        public void AddElementDirect(int elementNumber, int firstNode, int secondNode, double? value1, double? value2, double? value3, double? value4, double? value5, double? value6, double? value7)
        {
            GetKeyword<ResultKeyword>(true).AddDetailedEntry(elementNumber, firstNode, secondNode, value2, value3, value4, value5, value6, value7);
        }

        public void AddElementAuxDirect(int elementNumber, int firstNode, int secondNode)
        {
            GetKeyword<IntTripleKeyword>(true).AddIntTriple(elementNumber, firstNode, secondNode);
        }

        public void AddElementsGenerate(int firstElement, int lastElement, int? increment)
        {
            GetKeyword<ResultKeyword>(true).AddIndexedEntry(firstElement, lastElement, increment);
        }

        public void AddPanel(int panelNumber, int firstNode, int secondNode, int thirdNode)
        {
            GetKeyword<IntQuadKeyword>(true).AddFourIntLine(panelNumber, firstNode, secondNode, thirdNode);
        }

        public void AddUserAuxGenInfo(int first, int second, int third)
        {
            PlainKeyword k = GetKeyword<PlainKeyword>(true);
            // At most two lines are added through this method; calls made after the keyword holds
            // two lines are ignored.
            if (k.GetLines().Count() < 2)
                k.AddLine(string.Format(DecodeCache.DecodeString(-1542700004), first, second, third));
        }

        public void AddCable(int cableNumber, int firstNode, int secondNode, double value)
        {
            GetKeyword<MixedNumericKeyword>(true).AddMixedLine(cableNumber, firstNode, secondNode, value);
        }

        public void AddCableBundle(IEnumerable<int> cables)
        {
            GetKeyword<CoincidentNodeKeyword>(true).MergeCoincidentGroup(cables);
        }

        public void AddOrUpdateSetDefinition(string setName, int element)
        {
            GetKeyword<ModelElementSetKeyword>(true).AddValue(setName, element);
        }

        public void AddOrUpdateSetDefinition(string setName, int firstElement, int lastElement)
        {
            AddOrUpdateSetDefinition(setName, firstElement, lastElement, 1);
        }

        public void AddOrUpdateSetDefinition(string setName, int firstElement, int lastElement, int increment)
        {
            ModelElementSetKeyword k = GetKeyword<ModelElementSetKeyword>(true);
            // A range whose first and last element are equal is stored as a single value instead
            // of a sequence. The overload without an increment passes 1.
            if (firstElement == lastElement)
            {
                k.AddValue(setName, firstElement);
                return;
            }
            k.AddSequence(setName, firstElement, lastElement, increment);
        }

        public void AddOrUpdateSetDefinition(string setName, string expression)
        {
            GetKeyword<ModelElementSetKeyword>(true).AddExpression(setName, expression);
        }

        public void AddOrUpdateAuxiliaryBody(string bodyName, int element)
        {
            GetKeyword<AuxBodyKeyword>(true).AddKeyLine(bodyName, element);
        }

        public void AddOrUpdateAuxiliaryBody(string bodyName, int firstElement, int lastElement)
        {
            GetKeyword<AuxBodyKeyword>(true).AddKeyRange(bodyName, firstElement, lastElement);
        }

        public void AddOrUpdateAuxiliaryBody(string bodyName, int firstElement, int lastElement, int increment)
        {
            GetKeyword<AuxBodyKeyword>(true).AddKeyRangeStep(bodyName, firstElement, lastElement, increment);
        }

        public void AddOrUpdateAuxiliaryPanelBody(string bodyName, string sectionName, int panel)
        {
            GetKeyword<AuxPanelSectionsKeyword>(true).AddPanelKeyLine(bodyName, sectionName, panel);
        }

        public void AddOrUpdateAuxiliaryPanelBody(string bodyName, string sectionName, int firstPanel, int lastPanel)
        {
            GetKeyword<AuxPanelSectionsKeyword>(true).AddPanelKeyRange(bodyName, sectionName, firstPanel, lastPanel);
        }

        public void AddOrUpdateAuxiliaryPanelBody(string bodyName, string sectionName, int firstPanel, int lastPanel, int increment)
        {
            GetKeyword<AuxPanelSectionsKeyword>(true).AddPanelKeyRangeStep(bodyName, sectionName, firstPanel, lastPanel, increment);
        }

        public void AddPIPSection(string innerSet, string outerSet)
        {
            GetKeyword<UniqueLineKeyword>(true).AddUniqueLine(innerSet, outerSet);
        }

        public void AddPIPConnectionLinear(int innerNode, int outerNode, string connectionName)
        {
            GetKeyword<NodeLineKeyword>(true).AddNodeLine(innerNode, outerNode, connectionName);
        }

        public void AddPIPConnectionNonLinear(int innerNode, int outerNode, string connectionName)
        {
            GetKeyword<NodeLineKeyword>(true).AddElementLine(innerNode, outerNode, connectionName);
        }

        public bool GeomSetExists(string setName)
        {
            GeometryKeyword k = GetKeyword<GeometryKeyword>(false);
            if (k == null)
                return false;
            return k.HasSection(setName);
        }

        public void AddGeometricSet(string setName, GeometricInfo info)
        {
            // Only flexible, rigid-elastic and rigid-plastic info is stored. Other GeometricInfo
            // types are ignored and no keyword is created for them.
            if (info is FlexibleGeometricInfo || info is RigidElasticGeometricInfo || info is RigidPlasticGeometricInfo)
            {
                GetKeyword<GeometryKeyword>(true).AddGeometry(setName, info);
            }
        }

        /// <summary>
        /// Gets the apparent weight per unit length of multilayered strands for a set of element-set IDs/materials.
        /// </summary>
        /// <param name="materialIds">The enclosed material/element-set emrids.</param>
        /// <param name="seaWaterDensity">The ocean density.</param>
        public double GetApparentCableSectionWeight(HashSet<string> materialIds, double seaWaterDensity)
        {
            // A non-positive density, missing ocean data or no geometry found for any id gives 0.0
            // instead of a weight.
            if (seaWaterDensity <= 0)
                return 0.0;

            double density, viscosity, gravity;

            // Of the three ocean values, only gravity enters the result; the displaced term uses
            // the seaWaterDensity argument.
            if (!TryGetCableDimensions(out density, out viscosity, out gravity))
                return 0.0;

            GeometricInfo geomInfo = GetGeometryInfo(materialIds);
            InternalFluidInfo inFluidInfo = GetInternalFluidInfo(materialIds);

            if (null == geomInfo)
                return 0.0;

            // One fixed strain is used for the internal diameter, the buoyancy diameter and the
            // mass per unit length.
            float strain = 0.5f;
            float internalDiameter = geomInfo.GetInternalDiameter(strain);

            // The displaced term is π·(d/2)²·seaWaterDensity, with d taken from the buoyancy diameter at
            // the fixed strain. For example, d = 0.2 gives π·0.01 ≈ 0.0314 times the sea-water density
            // value.
            double displacedMass = Math.PI * Math.Pow(geomInfo.GetBuoyancyDiameter(strain) / 2, 2) * seaWaterDensity;
            // Without fluid info the internal term is zero. Worked example: mass 50, fluid 5,
            // displaced 31.4 and gravity 9.81 give (50 + 5 − 31.4) × 9.81 ≈ 231.5.
            double internalFluidMass = (inFluidInfo == null) ? 0.0 : inFluidInfo.GetInternalFluidMassPerUnitLength(internalDiameter);

            // The result is the net mass per length (structure plus internal fluid minus the
            // displaced sea water) times gravity, the third ocean value (GetGravity reads it so).
            return (geomInfo.GetMassPerUnitLength(strain) + internalFluidMass - displacedMass) * gravity;
        }

        /// <summary>
        /// Read seabed parameters.
        /// Section only exists if seabed slope is non-zero.
        /// </summary>
        /// <param name="slope1">Slope 1, in radians.</param>
        /// <param name="slope2">Slope 2, in radians.</param>
        public bool HaveSeabed(out double slope1, out double slope2)
        {
            slope1 = 0;
            slope2 = 0;

            var condSect = GetSection<ControlSection>(false);
            if (condSect == null) return false;

            // Priority is the keyword found by name, then ScoreKeyword, then FloatValueKeyword. In
            // the first case true is returned even when no FloatRangeKeyword exists, and both
            // slopes stay 0.
            if (condSect.FindKeyword(DecodeCache.DecodeString(-1542695930)) != null)
            {
                FloatRangeKeyword bathyUnitSect = condSect.GetOrAddKeyword<FloatRangeKeyword>(false);
                if (bathyUnitSect != null)
                {
                    // The range's second value becomes slope1 and its first value becomes slope2.
                    // Degrees are converted to radians, so 5° gives about 0.0873.
                    slope1 = AngleConversion.DegreesToRadians(bathyUnitSect.GetSecondValue());
                    slope2 = AngleConversion.DegreesToRadians(bathyUnitSect.GetFirstValue());
                }
                return true;
            }

            // For both single-value forms only slope1 is set and slope2 stays 0.
            ScoreKeyword ConstantBathySect = condSect.GetOrAddKeyword<ScoreKeyword>(false);
            if (ConstantBathySect != null)
            {
                slope1 = AngleConversion.DegreesToRadians(ConstantBathySect.GetLastValue());
                slope2 = 0;
                return true;
            }

            FloatValueKeyword SlopedBathySect = condSect.GetOrAddKeyword<FloatValueKeyword>(false);
            if (SlopedBathySect != null)
            {
                slope1 = AngleConversion.DegreesToRadians(SlopedBathySect.GetValue());
                slope2 = 0;
                return true;
            }

            return false;
        }

        public int GetNodeFromLabel(string label)
        {
            TableKeyword sect = GetKeyword<TableKeyword>(false);
            // -1 means there is no label table or the label is not wrapped in braces.
            if (sect == null || !IsNodeLabel(label)) return -1;

            // Braces are trimmed and the text lowercased before the lookup, so "{Top}" and "{top}"
            // find the same node.
            string ll2 = label.Trim(new char[] { '{', '}' }).ToLower();
            return sect.FindIntegerValue(ll2);
        }

        public bool IsNodeLabel(string label)
        {
            // Node and element labels share this test: the first character is '{' and the last is
            // '}'.
            if (label[0] == '{' && label[label.Length - 1] == '}') return true;
            return false;
        }

        public int GetElementFromLabel(string label)
        {
            TableKeyword sect = GetKeyword<TableKeyword>(false);
            if (sect == null || !IsElementLabel(label)) return -1;

            string ll2 = label.Trim(new char[] { '{', '}' }).ToLower();
            return sect.FindIntegerValueAlt(ll2);
        }

        public bool IsElementLabel(string label)
        {
            if (label[0] == '{' && label[label.Length - 1] == '}') return true;
            return false;
        }

        // The nodes/labels
        public Dictionary<string, int> GetNodeLabels()
        {
            TableKeyword sect = GetKeyword<TableKeyword>(false);
            // Without a label table an empty dictionary is returned, not null.
            if (null == sect) return new Dictionary<string, int>();

            return sect.GetPrimaryMap();
        }

        // The elements/labels
        public Dictionary<string, int> GetElementLabels()
        {
            TableKeyword sect = GetKeyword<TableKeyword>(false);
            if (null == sect) return new Dictionary<string, int>();

            return sect.GetSecondaryMap();
        }

        public void ResolveSetDefinitions()
        {
            // GetKeyword with create set adds the control section and the set keyword when they
            // are missing.
            var sect = GetKeyword<ModelElementSetKeyword>(true);

            if (null == sect)
                return;

            var elmLabels = GetElementLabels();

            sect.ResolveSets(elmLabels);
        }

        public HashSet<string> GetOverlappingSets(string id)
        {
            // The set keyword is created when missing, so GetInternalFluidInfo and GetGeometryInfo
            // can add it to the file through this call.
            var sect = GetKeyword<ModelElementSetKeyword>(true);
            if (null == sect)
                return new HashSet<string>();

            return sect.FindSetsContaining(id);
        }

        public void AddBinaryData(int nodeId, int entityId, byte[] data)
        {
            // The section and the keyword are both created on demand.
            TableKeywordList section = GetSection<TableKeywordList>(true);
            if (section == null) return;

            EmptyKeyword k = section.GetOrAddKeyword<EmptyKeyword>(true);
            if (k == null) return;

            // Each record is a header line with both ids, followed by one "data = " line per
            // Base64 chunk.
            k.AddLine("nodeid = " + nodeId + ", entityid = " + entityId + ",");
            // InsertLineBreaks wraps the Base64 text every 76 characters, and the split on CR and
            // LF with empty entries removed drops the breaks. For example, 100 bytes give 136
            // characters, written as one 76-character line and one 60-character line.
            foreach (string str64 in System.Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks).Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                k.AddLine("data = " + str64);
            }
        }

        /// <summary>
        /// Removes a keyword from the section.
        /// </summary>
        /// <param name="keyword">Keyword to be removed.</param>
        /// <param name="section">Section containing the keyword.</param>
        internal void SetSectionValue(string keyword, string section)
        {
            // Nothing happens when the section is missing. The name follows the prefix rule of
            // GetSection(string, bool).
            KeywordSectionBase sect = GetSection(section);
            if (sect != null)
                sect.RemoveKeyword(keyword);
        }

        /// <summary>
        /// Creates an Section if one doesn't exist already
        /// Sets or replaces Keyword in the section with value
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="sectionName"></param>
        /// <param name="value"></param>
        internal void SetKeywordValues(string keyword, string sectionName, List<string> value)
        {
            // The section is created by name when missing and the keyword is created inside it.
            // The keyword's lines are then replaced entirely by value.
            GetSection(sectionName, true).GetOrCreateKeyword(keyword, true).SetLines(value);
        }

        /// <summary>
        /// Checks whether the keyword exists in the given section of the keyword file storage.
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        internal bool HasKeywordStorage(string keyword, string section)
        {
            // Checks the parsed storage, not the typed sections, so keywords added later through
            // the Add* methods are not seen here.
            if (keywordFileStorage != null)
            {
                var kStor = keywordFileStorage.FindFirstKeywordStorage(keyword, section);

                return kStor != null;
            }

            return false;
        }

        /// <summary>
        /// Returns the section with this name in the kw file or null if not found.
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private KeywordSectionBase GetSection(string section)
        {
            return GetSection(section, false);
        }

        /// <summary>
        /// Gets the section for the given section name.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        /// <param name="create">If true, a section will be created.</param>
        /// <returns></returns>
        private KeywordSectionBase GetSection(string sectionName, bool create)
        {
            // A name not starting with '$' gets the decoded prefix, so the short and prefixed
            // forms address the same section. The first character is read directly, so the name
            // must not be empty.
            if (sectionName[0] != '$')
                sectionName = DecodeCache.DecodeString(-1542693233) + sectionName;

            foreach (KeywordSectionBase sect in sections)
            {
                // The first section whose name matches, ignoring case, is returned. A created
                // section is appended to the end of the list and is written last.
                if (sectionName.Equals(sect.GetName(), StringComparison.OrdinalIgnoreCase))
                    return sect;
            }
            if (create)
            {
                KeywordSectionBase newSection = KeywordSectionBase.CreateSection(sectionName);
                sections.Add(newSection);
                return newSection;
            }
            return null;
        }

        /// <summary>
        /// Gets the keyword of the given type from the control section.
        /// </summary>
        /// <typeparam name="T">Keyword type</typeparam>
        /// <param name="create">If true, the section and the keyword will be created.</param>
        /// <returns>A keyword of type T where T is of Keyword class.</returns>
        internal T GetKeyword<T>(bool create) where T : Keyword, new()
        {
            // With create false nothing is added, and null is returned when either the control
            // section or the keyword is missing.
            ControlSection section = GetControlSection(create);
            if (section != null)
                return section.GetOrAddKeyword<T>(create);
            return default(T);
        }

        /// <summary>
        /// Gets the keyword of the given type from the primary keyword set.
        /// </summary>
        /// <typeparam name="T">Keyword type</typeparam>
        /// <param name="create">If true, the section and the keyword will be created.</param>
        /// <returns>A keyword of type T where T is of Keyword class.</returns>
        internal T GetStorageKeyword<T>(bool create) where T : Keyword, new()
        {
            // Works like GetKeyword, but on the primary keyword set, where
            // SetErrorKeywordIfNecessary records errors and warnings.
            PrimaryKeywordSet section = GetPrimaryKeywordSet(create);

            if (section != null)
                return section.GetOrAddKeyword<T>(create);

            return default(T);
        }

        /// <summary>
        /// Gets the keyword given the keyword and section name.
        /// </summary>
        /// <param name="keyword">Keyword name.</param>
        /// <param name="section">Name of the section.</param>
        /// <returns>The keyword or null if not found.</returns>
        internal Keyword FindKeyword(string keyword, string section)
        {
            KeywordSectionBase sect = GetSection(section);

            if (sect == null)
                return null;

            return sect.FindKeyword(keyword);
        }

        private void SetErrorKeywordIfNecessary()
        {
            // Runs only when the shared analysis holds an error or a warning. Both keywords are
            // then created, even if only one kind of message exists.
            if (AnalysisRunner.Analysis.HasErrors || AnalysisRunner.Analysis.HasWarnings)
            {
                AnalysisRunner.Analysis.DebugReport("Recording error/warning messages.");

                var analError = GetStorageKeyword<BlankKeyword>(true);

                var analWarning = GetStorageKeyword<PlaceholderKeyword>(true);

                // Messages of other types are skipped, and lines are added in message order.
                foreach (AnalysisMessage errMsg in AnalysisRunner.Analysis.Messages)
                    if (errMsg.GetMessageType() == AnalysisMessageTypes.Error)
                        analError.AddLine(errMsg.GetContent());
                    else if (errMsg.GetMessageType() == AnalysisMessageTypes.Warning)
                        analWarning.AddLine(errMsg.GetContent());
            }
        }

        #endregion PRIVATE METHODS FOR CONSTRUCTOR

    }
}
