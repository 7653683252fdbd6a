/*
 * Turns parsed keyword storage into AeroDyn input files for FAST by filling the shared templates
 * held in FastInputFiles and writing them out. GenerateAeroDynInput works out one output path,
 * maps the whole keyword store onto the AeroDynInput template and writes it.
 * GenerateAeroDynBladeInput splits the BLADE PROPERTIES section into one keyword text per blade.
 * It re-parses each text and writes one file per blade through the AeroDynBladeInput template.
 * Each template is a single static instance, so every Map call replaces what the previous call put
 * there.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.FastInterface
{
    public class FASTGenerator
    {
        /// <summary>
        /// Generate the AeroDyn input files to supply to FAST.
        /// </summary>
        /// <param name="kfs">Structured representation of Cyrarex keywords.</param>
        /// <param name="fileName">Name (fully qualified) of the Cyrarex input (*.ftm) file.</param>
        public static void GenerateAeroDynInput(KeywordFileStorage kfs, string fileName)
        {
            if (kfs == null)                    { throw new ArgumentNullException("KeywordFileStorage"); }

            // The path is resolved and validated before mapping, so a bad name throws before any
            // template or file is touched.
            string aeroInputFileName        = GenerateAerodynInputFileName(kfs, fileName, "dat");

            // Map resets every entry of the shared template first, and HasData becomes true only
            // if at least one keyword entry was accepted.
            FastInputFiles.AeroDynInput.Map(kfs);

            // When nothing mapped, no file is created, not even an empty one.
            if (FastInputFiles.AeroDynInput.HasData)
            {
                EnsureContainingDirectoryExists(aeroInputFileName);

                // Passing false for append overwrites any existing file at that path.
                using (var sw = new StreamWriter(aeroInputFileName, false))
                {
                    FastInputFiles.AeroDynInput.Write(sw);

                    sw.Flush();
                }
            }
        }

        /// <summary>
        /// Generate the AeroDyn Blade input files to supply to FAST.
        /// Creates one file for each blade.
        /// </summary>
        /// <param name="kfs">Structured representation of Cyrarex keywords.</param>
        /// <param name="fileName">Name (fully qualified) of the Cyrarex input (*.ftm) file.</param>
        public static void GenerateAeroDynBladeInput(KeywordFileStorage kfs, string fileName)
        {
            if (kfs == null)                { throw new ArgumentNullException("KeywordFileStorage"); }

            var bladeKFSections             = GetBladeDefinitions(kfs);

            // Blade files always go next to the keyword file and ignore any AeroDyn InputFile
            // setting, e.g. C:\m\t.ftm with blade B1 gives C:\m\B1.dat.
            var dir                         = Path.GetDirectoryName(fileName);

            foreach (var bladeDefinition in bladeKFSections)
            {
                var aeroInputFileName       = Path.Combine(dir, string.Format("{0}.dat", bladeDefinition.Key));

                // The same template is reused for each blade; the reset inside Map keeps one
                // blade's values from leaking into the next blade's file.
                FastInputFiles.AeroDynBladeInput.Map(bladeDefinition.Value);

                if (FastInputFiles.AeroDynBladeInput.HasData)
                {
                    EnsureContainingDirectoryExists(aeroInputFileName);

                    using (var sw = new StreamWriter(aeroInputFileName, false))
                    {
                        FastInputFiles.AeroDynBladeInput.Write(sw);

                        sw.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Generates the AeroDyn input file name.
        /// </summary>
        private static string GenerateAerodynInputFileName(KeywordFileStorage kfs, string keywordFileName, string extension)
        {
            if (string.IsNullOrWhiteSpace(keywordFileName)) { throw new ArgumentNullException("keywordFileName"); }

            if (!CommonOperations.IsValidPath(keywordFileName, false)) { throw new ArgumentException("keywordFileName parameter contains illegal characters."); }

            string AeroDynInputFile = null;

            // Only the first GENERAL section under AERODYN is read, and the break below makes the
            // first line carrying InputFile win.
            var aeroDynKwd          = kfs.FindFirstKeywordStorage("GENERAL", "AERODYN");

            if (aeroDynKwd != null)
            {
                foreach (KeywordLineStorage lineStorage in aeroDynKwd.GetLineList())
                {
                    if (lineStorage.GetEntryValue("InputFile", out AeroDynInputFile))
                    {
                        // Absolute names are normalised before validation; relative ones are
                        // validated as written and resolved further down.
                        if (CommonOperations.IsPathAbsolute(AeroDynInputFile)) { AeroDynInputFile = CommonOperations.NormalizePath(AeroDynInputFile); }
                        if (!CommonOperations.IsValidPath(AeroDynInputFile, false))
                        {
                            throw new Exception("$AERODYN: *GENERAL: AeroDyn Input file name specified is not a valid path.");
                        }
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(AeroDynInputFile))
            {
                // Fallback when no usable InputFile is given, e.g. C:\m\turbine.ftm with extension
                // dat gives turbine.dat, which is then combined to C:\m\turbine.dat.
                AeroDynInputFile = Path.ChangeExtension(Path.GetFileName(keywordFileName), extension);
            }

            // If it's a rooted path, use it. Otherwise, append the path of the Cyrarex input file.
            if (!Path.IsPathRooted(AeroDynInputFile))
            {
                AeroDynInputFile = Path.Combine(Path.GetDirectoryName(keywordFileName), AeroDynInputFile);
                AeroDynInputFile = CommonOperations.NormalizePath(AeroDynInputFile);
            }

            return AeroDynInputFile;
        }

        /// <summary>
        /// Returns a KFS for each blade.
        /// </summary>
        private static Dictionary<string, KeywordFileStorage> GetBladeDefinitions(KeywordFileStorage kfs)
        {
            var retVal              = new Dictionary<string, KeywordFileStorage>();

            string bladeName        = null;

            var description         = kfs.FindFirstKeywordStorage("DESCRIPTION", "AERODYN");
            var bladeProperties     = kfs.FindFirstKeywordStorage("BLADE PROPERTIES", "AERODYN");

            if (bladeProperties != null)
            {
                var sb              = new StringBuilder();

                // Lines before the first BladeName are dropped, because bladeName is still null
                // for them.
                foreach (var entry in bladeProperties.GetLineList())
                {
                    string name;

                    if (entry.GetEntryValue("BladeName", out name))
                    {
                        // A new BladeName closes the blade collected so far, e.g. BladeName=A, x,
                        // BladeName=B, y gives A with its two lines and B with its two lines.
                        if (sb.Length > 0)
                        {
                            AddBladeKFSTop(description, sb);
                            // The text is re-parsed with the source file's unit system; a repeated
                            // blade name replaces the earlier blade.
                            retVal[bladeName] = KeywordParser.ParseKeywordContent(sb.ToString(), kfs.ConstraintHelper.UnitSystem);
                            sb.Clear();
                        }

                        bladeName           = name;
                    }

                    if (bladeName != null)
                    {
                        var line            = Core.Converters.KeywordToTextConverter.ConvertToText(entry, true);

                        sb.AppendLine(line);
                    }
                }

                // The last blade has no following BladeName to close it, so it is flushed here
                // after the loop.
                if (bladeName != null && sb.Length > 0)
                {
                    AddBladeKFSTop(description, sb);
                    retVal[bladeName] = KeywordParser.ParseKeywordContent(sb.ToString(), kfs.ConstraintHelper.UnitSystem);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Adds the Keywords from the Description section, 
        /// plus Keywords and headings for Blades to the 
        /// content for each blade.
        /// </summary>
        private static void AddBladeKFSTop(KeywordStorage description, StringBuilder content)
        {
            var sb          = new StringBuilder();

            // The header and description lines are prepended so each blade's text parses as its
            // own AERODYN keyword with a BLADE PROPERTIES section.
            sb.AppendLine("$AERODYN");
            foreach (var item in description.GetLineList())
            {
                sb.AppendLine(item.OriginalLine);
            }
            sb.AppendLine("*BLADE PROPERTIES");


            content.Insert(0, sb);
        }

        /// <summary>
        /// Ensures the containing directory for the specified file exists.
        /// </summary>
        private static void EnsureContainingDirectoryExists(string fullFilePath)
        {
            var    directoryName    = Path.GetDirectoryName(fullFilePath);

            // CreateDirectory does nothing when the directory already exists.
            Directory.CreateDirectory(directoryName);
        }
    }

}
