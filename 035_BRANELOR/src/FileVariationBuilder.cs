/*
 * Turns a keyword section, or a set of explicit strings, into the list of KeywordFileWriter
 * objects for one output file. The section-based constructor reads the case name, an optional
 * folder and an optional display name from the first matched line. It then collects the variations
 * named on the later lines, skipping any that compare Identical to one already chosen, and may
 * append the remaining available variations. Both constructors build one output path, sort the
 * chosen variations into a VariationTree, and for each group list step through Combiner
 * combinations, creating one writer per combination with the same name and path. Callers read the
 * writers back through GetCombinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Units;

/// <summary>
/// Container class for the keyword file writers that produce the same output file.
/// One writer is created for each combination of the variations that apply to the file.
/// This class will throw an exception if the section has no lines, or
/// if the first line does not contain a case name entry.
/// </summary>
internal sealed class FileVariationBuilder
{

    /// <summary>
    /// Filled only by the constructors, with one writer per variation combination, in the order of
    /// the tree's group lists.
    /// </summary>
    private System.Collections.Generic.List<KeywordFileWriter> combinations;
    private string name;
    private string folder;
    private string displayName;
    private System.Collections.Generic.Dictionary<string, BRANELOR.Cyrarex.MathsParser.EqValue> variables;
    /// <summary>
    /// Set from the file name by the section-based constructor and passed to BuildOutputPath, which
    /// uses it to decide which extension to strip from the display name.
    /// </summary>
    private BRANELOR.Cyrarex.Units.UnitSystem unitSystem;

    /// <summary>
    /// Throws InvalidOperationException when the section has no matched lines (after reporting an
    /// error) or when the first line lacks the required name entry. A variation name with no match
    /// is only reported, and construction carries on with the rest.
    /// </summary>
    public FileVariationBuilder(string fileName, string subDirectory, BRANELOR.Cyrarex.PreKey.KeywordFile keywordFile, BRANELOR.Cyrarex.Core.KeywordSectionStorage sectionStorage, System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> availableVariations, System.Collections.Generic.Dictionary<string, BRANELOR.Cyrarex.MathsParser.EqValue> equationValues)
    {
        // Variations in the order they are first found, with Identical duplicates skipped; this
        // order is the order BuildVariationTree receives them in.
        List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> selectedVariations = new List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation>();
        SetCombinations(new System.Collections.Generic.List<KeywordFileWriter>());
        variables = equationValues;
        unitSystem = BRANELOR.Cyrarex.Units.Dimensions.UnitSystemFromFileName(fileName);
        System.Collections.Generic.List<BRANELOR.Cyrarex.Core.KeywordLineStorage> lines = sectionStorage.GetMatchedLineList();
        int lineCount = lines.Count;
        if (lineCount < 1)
        {
            AnalysisRunner.reporter.AddMessage(BRANELOR.Cyrarex.PreKey.AnalysisMessageTypes.Error, DecodeCache.DecodeString(-1542700834), DecodeCache.DecodeString(-1542700832), -1);
            throw new System.InvalidOperationException();//This section must have at least one line.
        }

        string value = null;
        bool hasValue = false;

        if (lines[0].GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542700875), out value))
        {
            SetName(value);
        }
        else
        {
            throw new System.InvalidOperationException();//This entry is required.
        }
        if (lines[0].GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542700870), out value, out hasValue) && hasValue)
        {
            SetFolder(CommonOperations.StripQuotes(value, true));
        }
        else
        {
            SetFolder(string.Empty);//This entry is optional. We assume a default name.
        }
        if (lines[0].GetEntryEvaluatedValue(DecodeCache.DecodeString(-1542700915), out value, out hasValue) && hasValue)
        {
            SetDisplayName(CommonOperations.StripQuotes(value, true));
        }
        else
        {
            // Without a display-name entry, the file name minus its extension is used, so a
            // fileName of Case1 plus an extension gives Case1.
            SetDisplayName(System.IO.Path.GetFileNameWithoutExtension(fileName));//This entry is optional. We assume a default name.
        }
        // Computed once, so every writer created below shares this path.
        string outputPath = BuildOutputPath(subDirectory, GetFolder(), GetDisplayName(), unitSystem);

        // Stays true when no later line carries a variation-name entry, so every available
        // variation is then used.
        bool includeAll = true;
        for (int i = 1; i < lineCount; i++)
        {
            foreach (KeywordEntryStorage entry in (System.Collections.ObjectModel.Collection<BRANELOR.Cyrarex.Core.KeywordEntryStorage>)lines[i].Content)
            {
                NameFilter nameFilter;
                {
                    nameFilter = new NameFilter();
                    // Entries with any other syntax name are not variation names and are skipped.
                    if (entry.EntrySyntax.Name != DecodeCache.DecodeString(-1542700898))
                    {
                        continue;
                    }
                    nameFilter.evaluatedName = entry.EvaluatedValue;
                    // The special value, compared ignoring case, sets includeAll back to true and
                    // stops scanning the rest of this line only. A later name entry sets
                    // includeAll to false again, so the last such entry processed decides.
                    if (nameFilter.evaluatedName.Equals(DecodeCache.DecodeString(-1542700690), StringComparison.OrdinalIgnoreCase))
                    {
                        includeAll = true;
                        break;
                    }
                    includeAll = false;//Found another variation.
                }

                // Look up the variation name in the available variations.
                System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> matches = availableVariations.FindAll(nameFilter.MatchesName);
                // An unknown variation name is reported as an error that includes the case name,
                // and the builder still completes with the other variations.
                if (matches == null || matches.Count < 1)
                {
                    AnalysisRunner.reporter.AddMessage(BRANELOR.Cyrarex.PreKey.AnalysisMessageTypes.Error, string.Format(DecodeCache.DecodeString(-1542700684), nameFilter.evaluatedName, GetName()), DecodeCache.DecodeString(-1542700832), -1);
                }
                else
                {
                    // Every variation whose base text matches is taken, in the order of
                    // availableVariations; a match that is Identical to one already selected is
                    // not added again.
                    foreach (BRANELOR.Cyrarex.PreKey.KeywordFileVariation match in matches)
                    {//Order variations found in source file.
                        DuplicateFinder duplicateFinder;
                        duplicateFinder = new DuplicateFinder();
                        duplicateFinder.variation = match;
                        if (selectedVariations.Find(duplicateFinder.IsEquivalentTo) == null)
                        {
                            selectedVariations.Add(duplicateFinder.variation);
                        }
                    }
                }
            }
        }

        // Appends each available variation that is not Identical to one selected so far, after the
        // named ones, so the named variations keep their leading positions.
        if (includeAll)
        {//Add all other variations not otherwise controlled.
            foreach (BRANELOR.Cyrarex.PreKey.KeywordFileVariation available in availableVariations)
            {
                InputDuplicateFinder inputDuplicateFinder;
                inputDuplicateFinder = new InputDuplicateFinder();
                inputDuplicateFinder.candidate = available;
                if (selectedVariations.Find(inputDuplicateFinder.IsEquivalentTo) == null)
                {
                    selectedVariations.Add(inputDuplicateFinder.candidate);
                }
            }
        }

        //Now, must combine the variations and spawn the extension sets.
        foreach (VariationGroupList groupList in BuildVariationTree(selectedVariations).groups)
        {
            // Each group list of the tree is combined on its own, so one writer's combination
            // never mixes variations from two lists.
            BRANELOR.Cyrarex.Util.Combiner<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> combiner = new BRANELOR.Cyrarex.Util.Combiner<BRANELOR.Cyrarex.PreKey.KeywordFileVariation>(groupList.GetVariationSequences());

            System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> combination = combiner.GetFirstCombination();
            // A null from the combiner ends the enumeration; if the first combination is already
            // null, that list adds no writer.
            while (combination != null)
            {
                KeywordFileWriter writer = new KeywordFileWriter(keywordFile, GetName(), outputPath, combination);
                GetCombinations().Add(writer);
                combination = combiner.GetNextCombination();
            }
        }
    }

    /// <summary>
    /// Builds from explicit values instead of a section. The given variations are used as they are,
    /// with no name lookup, no duplicate check and no include-all step, and a blank caseName throws
    /// InvalidOperationException without any report.
    /// </summary>
    public FileVariationBuilder(string fileName, string subDirectory, BRANELOR.Cyrarex.PreKey.KeywordFile keywordFile, string caseName, string description, string outputFile, System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> variations, System.Collections.Generic.Dictionary<string, BRANELOR.Cyrarex.MathsParser.EqValue> equationValues)
    {
        // Copied so the tree is built from a list separate from the caller's.
        List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> selectedVariations = new List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation>(variations);
        SetCombinations(new System.Collections.Generic.List<KeywordFileWriter>());
        variables = equationValues;
        if (!String.IsNullOrWhiteSpace(caseName))
        {
            SetName(caseName);
        }
        else
        {
            throw new System.InvalidOperationException();//This entry is required.
        }
        if (!String.IsNullOrWhiteSpace(description))
        {
            // The description string becomes the folder part of the output path.
            SetFolder(CommonOperations.StripQuotes(description, true));
        }
        else
        {
            SetFolder(string.Empty);//This entry is optional. We assume a default name.
        }
        if (!String.IsNullOrWhiteSpace(outputFile))
        {
            SetDisplayName(CommonOperations.StripQuotes(outputFile, true));
        }
        else
        {
            SetDisplayName(System.IO.Path.GetFileNameWithoutExtension(fileName));//This entry is optional. We assume a default name.
        }
        string outputPath = BuildOutputPath(subDirectory, GetFolder(), GetDisplayName(), unitSystem);

        //Now, must combine the variations and spawn the extension sets.
        foreach (VariationGroupList groupList in BuildVariationTree(selectedVariations).groups)
        {
            BRANELOR.Cyrarex.Util.Combiner<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> combiner = new BRANELOR.Cyrarex.Util.Combiner<BRANELOR.Cyrarex.PreKey.KeywordFileVariation>(groupList.GetVariationSequences());

            System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> combination = combiner.GetFirstCombination();
            while (combination != null)
            {
                KeywordFileWriter writer = new KeywordFileWriter(keywordFile, GetName(), outputPath, combination);
                GetCombinations().Add(writer);
                combination = combiner.GetNextCombination();
            }
        }
    }


    public string GetName()
    {
        return name;
    }

    private void SetName(string newName)
    {
        name = newName;
    }

    public string GetFolder()
    {
        return folder;
    }

    private void SetFolder(string newFolder)
    {
        folder = newFolder;
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    private void SetDisplayName(string newDisplayName)
    {
        displayName = newDisplayName;
    }

    /// <summary>
    /// Returns the builder's own list, not a copy, so changes made by a caller are seen here.
    /// </summary>
    public System.Collections.Generic.List<KeywordFileWriter> GetCombinations()
    {
        return combinations;
    }

    private void SetCombinations(System.Collections.Generic.List<KeywordFileWriter> newCombinations)
    {
        combinations = newCombinations;
    }


    /// <summary>
    /// Joins the subdirectory, an optional folder and the file name with backslashes, after
    /// trimming spaces from all three. Trailing backslashes are removed from the subdirectory and
    /// backslashes at both ends from the folder. For example, ' out\ ', '\runs\' and 'Case' give
    /// out\runs\Case, and an empty folder gives out\Case.
    /// </summary>
    private static string BuildOutputPath(string SubDirectory, string folderName, string fileName, BRANELOR.Cyrarex.Units.UnitSystem units)
    {
        SubDirectory = SubDirectory.Trim(new char[] { ' ' });
        folderName = folderName.Trim(new char[] { ' ' });
        fileName = fileName.Trim(new char[] { ' ' });
        SubDirectory = SubDirectory.TrimEnd(new char[] { '\\' });
        folderName = folderName.Trim(new char[] { '\\' });
        string extension = BRANELOR.Cyrarex.Units.Dimensions.FileExtensionFromUnitSystem(units);
        // When the name ends with the unit system's extension (ignoring case), its last four
        // characters are cut off before joining.
        if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            fileName = fileName.Substring(0, fileName.Length - 4);

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(SubDirectory);
        builder.Append('\\');
        // An empty folder adds no separator, so no doubled backslash appears.
        if (folderName.Length > 0)
        {
            builder.Append(folderName);
            builder.Append('\\');
        }
        builder.Append(fileName);
        return builder.ToString();
    }

    /// <summary>
    /// Puts each variation into every existing group list where no member compares Same with it,
    /// which can be several lists. If no list accepts it, a new list is started, seeded from the
    /// first list through FilterGroup. For example, A starts list 1; B, exclusive with A, joins A's
    /// group; C, Same as A, cannot join, so list 2 copies list 1 keeping only members
    /// AlwaysDifferent or MutallyExclusive with C, and then C is added.
    /// </summary>
    private static VariationTree BuildVariationTree(System.Collections.Generic.List<BRANELOR.Cyrarex.PreKey.KeywordFileVariation> variations)
    {
        VariationTree tree = new VariationTree();
        //Add each variation to the proper level.
        foreach (KeywordFileVariation variation in variations)
        {
            bool added = false;
            foreach (VariationGroupList groupList in tree.groups)
            {
                if (CanJoinGroup(groupList, variation))
                {
                    added = true;
                    AddToGroup(groupList, variation);
                }
            }
            if (!added)
            {
                VariationGroupList newGroupList;
                if (tree.groups.Count > 0)
                    newGroupList = FilterGroup(tree.groups[0], variation);
                else
                    newGroupList = new VariationGroupList();
                AddToGroup(newGroupList, variation);
                tree.groups.Add(newGroupList);
            }
        }
        return tree;
    }

    /// <summary>
    /// Copies the group structure of source, keeping only members whose comparison with the
    /// variation is AlwaysDifferent or MutallyExclusive and dropping groups left empty. Source
    /// itself is unchanged, but the kept variation objects are shared between both lists.
    /// </summary>
    private static VariationGroupList FilterGroup(VariationGroupList source, KeywordFileVariation variation)
    {//Make a new collection that contains only the items relevant to this file.
        VariationGroupList filtered = new VariationGroupList();
        foreach (VariationGroup group in source.variationGroups)
        {
            VariationGroup filteredGroup = new VariationGroup();
            foreach (KeywordFileVariation member in group.variations)
                if (member.CompareInstructions(variation) == KeywordFileVariation.VariationOverlap.AlwaysDifferent || member.CompareInstructions(variation) == KeywordFileVariation.VariationOverlap.MutallyExclusive)
                    filteredGroup.variations.Add(member);
            if (filteredGroup.variations.Count > 0)
                filtered.variationGroups.Add(filteredGroup);
        }
        return filtered;
    }

    /// <summary>
    /// Adds the variation to the first group whose first member reports MutallyExclusive with it,
    /// so a group gathers alternatives to each other; otherwise it opens a new single-member group.
    /// Only the first member of each group is checked.
    /// </summary>
    private static void AddToGroup(VariationGroupList groupList, KeywordFileVariation variation)
    {
        foreach (VariationGroup group in groupList.variationGroups)
            if (group.variations[0].CompareInstructions(variation) == KeywordFileVariation.VariationOverlap.MutallyExclusive)
            {
                group.variations.Add(variation);
                return;
            }

        VariationGroup newGroup = new VariationGroup();
        newGroup.variations.Add(variation);
        groupList.variationGroups.Add(newGroup);
    }

    /// <summary>
    /// Returns false as soon as any member of any group compares Same with the variation; an empty
    /// list accepts every variation.
    /// </summary>
    private static bool CanJoinGroup(VariationGroupList groupList, KeywordFileVariation variation)
    {
        foreach (VariationGroup group in groupList.variationGroups)
            foreach (KeywordFileVariation member in group.variations)
                if (variation.CompareInstructions(member) == KeywordFileVariation.VariationOverlap.Same)
                    return false;
        return true;
    }


    /// <summary>
    /// Carries the looked-up name into the FindAll predicate, which compares base text ignoring
    /// case.
    /// </summary>
    private sealed class NameFilter
    {
        public string evaluatedName;
        public NameFilter()
        {
        }
        internal bool MatchesName(BRANELOR.Cyrarex.PreKey.KeywordFileVariation variation)
        {
            return variation.GetBaseText().Equals(evaluatedName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Carries a matched variation into the Find predicate during name selection; a hit means a
    /// selected variation is already Identical to it.
    /// </summary>
    private sealed class DuplicateFinder
    {
        public BRANELOR.Cyrarex.PreKey.KeywordFileVariation variation;
        public DuplicateFinder()
        {
        }
        internal bool IsEquivalentTo(BRANELOR.Cyrarex.PreKey.KeywordFileVariation other)
        {
            return other.CompareInstructions(variation) == KeywordFileVariation.VariationOverlap.Identical;
        }
    }

    /// <summary>
    /// Same check as DuplicateFinder, used in the include-all step for each available variation.
    /// </summary>
    private sealed class InputDuplicateFinder
    {
        public BRANELOR.Cyrarex.PreKey.KeywordFileVariation candidate;
        public InputDuplicateFinder()
        {
        }
        internal bool IsEquivalentTo(BRANELOR.Cyrarex.PreKey.KeywordFileVariation other)
        {
            return other.CompareInstructions(candidate) == KeywordFileVariation.VariationOverlap.Identical;
        }
    }
}
