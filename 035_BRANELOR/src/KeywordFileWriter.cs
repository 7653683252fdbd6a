/*
 * Builds one output keyword file from a source file and a list of variations. The constructor
 * creates a new KeywordFile from the source, clears its file sections and applies each variation
 * in order. It then resolves the output path from the template using the parameters evaluated at
 * that point. WriteFile appends the extension for the unit system taken from the source path. It
 * refuses to overwrite any file whose first line differs from the first header line, then writes
 * the header, title, variation list and sections. Failures go to the analysis reporter rather than
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Units;
using BRANELOR.Cyrarex.Util.IO;

sealed class KeywordFileWriter
{
    private KeywordFile keywordFile;
    private UnitSystem unitSystem;
    private string title;
    private string pathTemplate;
    private List<KeywordFileVariation> variations;
    private string outputPath;

    public KeywordFileWriter(KeywordFile source, string title, string pathTemplate, List<KeywordFileVariation> variations)
    {
        keywordFile = new KeywordFile(source);
        keywordFile.ClearFileSections();
        unitSystem = Dimensions.UnitSystemFromFileName(keywordFile.GetSourcePath());
        this.title = title;
        this.pathTemplate = pathTemplate;
        this.variations = variations;

        // apply each variation to the copied file
        foreach (KeywordFileVariation variation in this.variations)
        {
            variation.ApplyTo(keywordFile);
        }

        // Resolved only after every variation has run, so the path uses the parameter values as
        // they stand after them.
        SetOutputPath(ResolvePath(pathTemplate, keywordFile.GetEvaluatedParameters()));
    }

    /// <summary>
    /// The first entry is also the marker that IsGeneratedFile checks, so changing it stops earlier
    /// output from being recognised and overwritten.
    /// </summary>
    private static string[] headerLines = new string[]
    {
        DecodeCache.DecodeString(-1542699471),
        DecodeCache.DecodeString(-1542699284),
        DecodeCache.DecodeString(-1542699279),
        DecodeCache.DecodeString(-1542699347),
        DecodeCache.DecodeString(-1542699163),
        DecodeCache.DecodeString(-1542699284)
    };

    public string GetOutputPath()
    {
        return outputPath;
    }

    public void SetOutputPath(string value)
    {
        outputPath = value;
    }

    // replace the parameter names in the path by their values
    private static string ResolvePath(string template, Dictionary<string, EqValue> parameters)
    {
        string result = template;
        foreach (string name in parameters.Keys)
        {
            // Each parameter name is inserted into a decoded pattern, and every case-insensitive
            // match is replaced by the value with its quotes stripped; parameters are handled in
            // dictionary order.
            Regex regex = new Regex(string.Format(DecodeCache.DecodeString(-1542699179), name), RegexOptions.IgnoreCase);
            result = regex.Replace(result, CommonOperations.StripQuotes(parameters[name].StringValue, true));
        }
        return result;
    }

    public void WriteFile()
    {
        try
        {
            string extension = Dimensions.FileExtensionFromUnitSystem(unitSystem);
            // The stored output path carries no extension; it is added here from the unit system.
            string path = GetOutputPath() + extension;
            string directory = Path.GetDirectoryName(path);

            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                try
                {
                    Directory.CreateDirectory(directory);
                }
                catch
                {
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                        string.Format(DecodeCache.DecodeString(-1542699175), directory),
                        DecodeCache.DecodeString(-1542699025), -1);
                    // If the directory cannot be created, the failure is reported and nothing is
                    // written.
                    return;
                }
            }

            // do not overwrite a file that was not written by this class
            if (File.Exists(path) && !IsGeneratedFile(path))
            {
                AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                    string.Format(DecodeCache.DecodeString(-1542699010), path),
                    DecodeCache.DecodeString(-1542699025), -1);
                return;
            }

            StreamWriter writer = File.CreateText(path);

            for (int index = 0; index < headerLines.Count(); index++)
            {
                writer.WriteLine(headerLines[index]);
            }
            writer.WriteLine(string.Format(DecodeCache.DecodeString(-1542699107), title));
            writer.WriteLine(string.Format(DecodeCache.DecodeString(-1542700986)));

            // write the variations, a few on each line
            int count = variations.Count;
            // With 7 variations and 3 per line, the lines hold items 0-2, 3-5 and 6; with no
            // variations, no such line is written.
            int perLine = 3;
            int startIndex = 0;
            while (startIndex < count)
            {
                StringBuilder builder = new StringBuilder(DecodeCache.DecodeString(-1542701012));
                for (int index = startIndex; index < startIndex + perLine && index < count; index++)
                {
                    builder.Append(' ');
                    builder.Append(variations[index].GetDisplayText());
                }
                writer.WriteLine(builder.ToString());
                startIndex += perLine;
            }

            keywordFile.WriteSections(writer);
            writer.Close();

            AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Info,
                string.Format(DecodeCache.DecodeString(-1542700995), path),
                DecodeCache.DecodeString(-1542700832), -1);
        }
        catch
        {
            // Any exception during writing is reported with the output path without its extension,
            // instead of propagating.
            AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                string.Format(DecodeCache.DecodeString(-1542700804), GetOutputPath()),
                DecodeCache.DecodeString(-1542700832), -1);
        }
    }

    // check if the first line of the file is the header written by this class
    private static bool IsGeneratedFile(string path)
    {
        try
        {
            StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open));
            string firstLine = reader.ReadLine();
            // An empty file, a different first line or any read error counts as not generated, so
            // WriteFile leaves that file untouched.
            if (firstLine == null)
            {
                return false;
            }
            reader.Close();

            if (firstLine.Equals(headerLines[0]))
            {
                return true;
            }
        }
        catch
        {
        }

        return false;
    }
}
