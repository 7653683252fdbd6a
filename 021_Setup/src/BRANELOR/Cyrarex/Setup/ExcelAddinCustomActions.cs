/*
 * Registers an Excel add-in during setup and removes it again. On Install it reads the setup
 * parameters, clears any earlier registration it finds, runs regasm on CyrarexDatabaseAccess.dll,
 * writes OPEN/OPENn automation entries into every user's Excel Options key for each listed Excel
 * version, writes a VSTO add-in key under HKEY_LOCAL_MACHINE, and adds a Run value that starts
 * RegisterExcelAddin.exe. Commit rewrites the examples path inside the template workbooks in the
 * target folder. Rollback and Uninstall undo the registration and delete .tlb files. Every phase
 * calls ParseParameters first and then relies on _targetDir and _targetPlatform, which it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Xml;
using Ionic.Zip;
using InstallerUtilities;
using Microsoft.Win32;

namespace BRANELOR.Cyrarex.Setup
{
  /// <summary>
  /// RunInstaller(true) lets the install utility and setup custom actions find this Installer and
  /// call its phase overrides.
  /// </summary>
  [RunInstaller(true)]
  public class ExcelAddinCustomActions : Installer
  {
    private const string REG_OFFICE_KEY_ROOT = @"Software\Microsoft\Office";
    private const string REG_WINDOWS_AUTORUN_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
    /// <summary>
    /// The quoted form is only matched when detecting or removing entries. The unquoted form on the
    /// next line is the only one that is written.
    /// </summary>
    private const string REG_CYRAREX_EXCEL_AUTOMATION_VALUE_OLD = @"/A ""Cyrarex.DatabaseAccess""";
    private const string REG_CYRAREX_EXCEL_AUTOMATION_VALUE = @"/A Cyrarex.DatabaseAccess";
    /// <summary>
    /// The old add-in key name is only checked and deleted, never created.
    /// </summary>
    private const string REG_CYRAREX_EXCEL_ADDIN_KEY_OLD = @"ElnoLin.Cyrarex.ExcelAddIn";
    private const string REG_CYRAREX_EXCEL_ADDIN_KEY = @"Cyrarex.ExcelAddIn";
    /// <summary>
    /// Name of the value under the HKLM Run key. Its data is the full path of
    /// RegisterExcelAddin.exe in the target folder.
    /// </summary>
    private const string REG_CYRAREX_EXCEL_ADDIN_RUN_REGISTRATION_KEY = @"RegisterCyrarexExcelAddin";

    /// <summary>
    /// Keys looked up in Context.Parameters, which the setup supplies as custom action data.
    /// </summary>
    private const string PARAM_PLATFORM = @"Platform";
    private const string PARAM_TARGET_DIR = @"TargetDir";

    /// <summary>
    /// Resolves to "&lt;CommonApplicationData&gt;\ExampleEng\Cyrarex\Version &lt;short
    /// version&gt;\CyrarexGlobal.config".
    /// </summary>
    private static readonly string GLOBAL_CONFIG_FILE = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
      VersionClass.ShortCompany,
      "Cyrarex",
      string.Format("Version {0}", VersionClass.ShortVersion),
      "CyrarexGlobal.config");

    /// <summary>
    /// Set by ParseParameters. Until then they hold an empty string and PLATFORM_UNDEFINED.
    /// </summary>
    private string _targetDir;
    private Platforms _targetPlatform;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Office version subkeys under Software\Microsoft\Office. A version missing from this list is
    /// neither scanned nor written.
    /// </summary>
    private string[] supportedExcelVersions = new string[]{"11.0", "12.0", "14.0", "15.0", "16.0"};

    public ExcelAddinCustomActions()
    {
      _targetPlatform = Platforms.PLATFORM_UNDEFINED;
      _targetDir = string.Empty;
    }

    /// <summary>
    /// The result of ParseParameters is not checked, so without TargetDir the steps below still run
    /// with an empty _targetDir. Unregistering before registering drops any leftover add-in keys
    /// and OPEN entries first.
    /// </summary>
    public override void Install(IDictionary stateSaver)
    {
      Util.DebugReport("----- Excel Add-in Install phase. {0} (v {1}) - {2} -----", "Cyrarex", VersionClass.FullVersion, DateTime.Now.ToShortDateString());

      ParseParameters();
      
      if (IsOtherVersionInstalled())
      {
        Util.DebugReport("Warning: Another version of Cyrarex Excel Add-in detected and will be removed!");

        UnregisterExcelAddin();
      }

      RegisterExcelAddin();

      AddAutoRunRegistrationKey();
      
      base.Install(stateSaver);
    }

    /// <summary>
    /// Template paths are rewritten at Commit, after the files have been copied into the target
    /// folder.
    /// </summary>
    public override void Commit(IDictionary savedState)
    {
      Util.DebugReport("----- Excel Add-in Commit phase. {0} (v {1}) - {2} -----", "Cyrarex", VersionClass.FullVersion, DateTime.Now.ToShortDateString());

      ParseParameters();

      UpdateExcelTemplates();
      
      base.Commit(savedState);
    }

    /// <summary>
    /// Unlike Uninstall, Rollback leaves the autorun Run value in place.
    /// </summary>
    public override void Rollback(IDictionary savedState)
    {
      Util.DebugReport("----- Excel Add-in Rollback phase. {0} (v {1}) - {2} -----", "Cyrarex", VersionClass.FullVersion, DateTime.Now.ToShortDateString());

      ParseParameters();
      
      UnregisterExcelAddin();
      RemoveTLBFiles();

      base.Rollback(savedState);
    }

    public override void Uninstall(IDictionary savedState)
    {
      Util.DebugReport("----- Excel Add-in Uninstall phase. {0} (v {1}) - {2} -----", "Cyrarex", VersionClass.FullVersion, DateTime.Now.ToShortDateString());

      ParseParameters();

      UnregisterExcelAddin();
      RemoveAutoRunRegistrationKey();
      RemoveTLBFiles();

      base.Uninstall(savedState);
    }

    /// <summary>
    /// Returns false only when TargetDir is missing. An unknown or absent Platform is only logged,
    /// and _targetPlatform keeps its earlier value. A mismatch with the detected Excel platform is
    /// also only logged, so registry calls still use _targetPlatform.
    /// </summary>
    private bool ParseParameters()
    {
      if (!Context.Parameters.ContainsKey(PARAM_TARGET_DIR))
      {
        Util.DebugReport("Error: Target directory was not specified for Custom Actions!");
        return false;
      }
      _targetDir = Context.Parameters[PARAM_TARGET_DIR].Trim();

      if (Context.Parameters.ContainsKey(PARAM_PLATFORM))
      {
        var targetPlatform = Context.Parameters[PARAM_PLATFORM].Trim();
        // Matching is exact and case-sensitive after trimming, so "X64" is reported as
        // unsupported.
        if ("x64" == targetPlatform)
        {
          _targetPlatform = Platforms.PLATFORM_x64;
        }
        else if ("x86" == targetPlatform)
        {
          _targetPlatform = Platforms.PLATFORM_x86;
        }
        else
        {
          Util.DebugReport("Error: Target Platform '{0}' specified for Custom Actions is not supported!", targetPlatform);
        }
      }
      else
      {
        Util.DebugReport("Error: Target Platform was not specified for Custom Actions!");
      }

      if (_targetPlatform != Util.ExcelPlatform)
      {
        Util.DebugReport("Error: Target Platform specified for Custom Actions '{0}' is not the same as detected Excel platform '{1}'!", _targetPlatform, Util.ExcelPlatform);
      }

      Util.DebugReport("\tCustom Actions Parameters:");
      Util.DebugReport("\tTarget Dir '{0}'", _targetDir);
      Util.DebugReport("\tTarget Platform '{0}'", _targetPlatform);

      return true;
    }

    /// <summary>
    /// Returns true if the HKLM add-in key exists under either name, or if any OPEN..OPEN9 value in
    /// HKEY_CURRENT_USER holds either automation string for a listed version. Errors are logged and
    /// reported as false. Unlike the add and remove methods, this checks only the current user's
    /// hive.
    /// </summary>
    private bool IsOtherVersionInstalled()
    {
      try
      {
        // Cyrarex.ExcelAddIn exists in the registry?
        if (RegistryUtil.RegKeyExists(_targetPlatform,
          RegistryRootKeys.HKEY_LOCAL_MACHINE,
          string.Format(@"{0}\Excel\Addins\{1}", REG_OFFICE_KEY_ROOT, REG_CYRAREX_EXCEL_ADDIN_KEY)) ||
          RegistryUtil.RegKeyExists(_targetPlatform,
            RegistryRootKeys.HKEY_LOCAL_MACHINE,
            string.Format(@"{0}\Excel\Addins\{1}", REG_OFFICE_KEY_ROOT, REG_CYRAREX_EXCEL_ADDIN_KEY_OLD)))
        {
          return true;
        }
        
        // Cyrarex.DatabaseAccess exists in the registry?
        foreach (var excelVersion in supportedExcelVersions)
        {
          var optionsKey = string.Format(@"{0}\{1}\Excel\Options", REG_OFFICE_KEY_ROOT, excelVersion);
          // Slot names are "OPEN" for i = 0 and "OPEN" plus the digit otherwise. For example, i =
          // 3 gives "OPEN3", so ten slots, OPEN through OPEN9, are checked.
          for (int i = 0; i < 10; ++i)
          {
            var optionsName = "OPEN";
            if (i > 0)
            {
              optionsName += i.ToString();
            }

            if (RegistryUtil.RegValueExists(_targetPlatform, RegistryRootKeys.HKEY_CURRENT_USER, optionsKey, optionsName))
            {
              var value = RegistryUtil.GetRegValueString(_targetPlatform, RegistryRootKeys.HKEY_CURRENT_USER, optionsKey, optionsName);
              if (REG_CYRAREX_EXCEL_AUTOMATION_VALUE == value || REG_CYRAREX_EXCEL_AUTOMATION_VALUE_OLD == value)
              {
                return true;
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "IsOtherVersionInstalled() failed");
      }

      return false;
    }

    /// <summary>
    /// The first regasm call clears any stale type library registration. The second registers the
    /// DLL with /codebase and writes CyrarexDatabaseAccess.tlb. Removing the automation entries
    /// before adding them ensures each user ends up with a single unquoted entry.
    /// </summary>
    private void RegisterExcelAddin()
    {
      Util.DebugReport("Info: Register Cyrarex Excel Add-in.");

      Util.RunRegasmTool(_targetPlatform, Path.Combine(_targetDir, "CyrarexDatabaseAccess.dll"), "/tlb /unregister");
      Util.RunRegasmTool(_targetPlatform, Path.Combine(_targetDir, "CyrarexDatabaseAccess.dll"), "/tlb:CyrarexDatabaseAccess.tlb /codebase");

      RemoveAutomationServerKeys();
      
      AddAutomationServerKeys();

      AddCyrarexAddinToRibbon();
    }

    private void UnregisterExcelAddin()
    {
      Util.DebugReport("Info: Unregister Cyrarex Excel Add-in.");

      Util.RunRegasmTool(_targetPlatform, Path.Combine(_targetDir, "CyrarexDatabaseAccess.dll"), "/tlb /unregister");

      RemoveAutomationServerKeys();

      RemoveCyrarexAddinFromRibbon();
    }

    /// <summary>
    /// For every subkey of HKEY_USERS and every listed version, scans OPEN..OPEN9. If a slot
    /// already holds the unquoted value, nothing is written. Otherwise the value goes into the
    /// first missing slot. For example, if OPEN and OPEN1 hold other add-ins and OPEN2 is absent,
    /// OPEN2 is written. If all ten slots exist with other values, nothing is written. Errors stop
    /// the whole scan and are only logged.
    /// </summary>
    private void AddAutomationServerKeys()
    {
      try
      {
        var userSubKeys = RegistryUtil.GetRegSubKeyNames(_targetPlatform, RegistryRootKeys.HKEY_USERS, null);

        foreach (var userKey in userSubKeys)
        {
          foreach (var excelVersion in supportedExcelVersions)
          {
          var optionsKey = string.Format(@"{0}\{1}\{2}\Excel\Options", userKey, REG_OFFICE_KEY_ROOT, excelVersion);
            string optionEmptyValue = null;
            for (int i = 0; i < 10; ++i)
            {
              var optionsName = "OPEN";
              if (i > 0)
              {
                optionsName += i.ToString();
              }

              if (RegistryUtil.RegValueExists(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionsName))
              {
                if (REG_CYRAREX_EXCEL_AUTOMATION_VALUE == RegistryUtil.GetRegValueString(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionsName))
                {
                  // Clearing the remembered free slot matters when a gap comes before the existing
                  // entry. For example, if OPEN is absent and OPEN3 already holds the value, no
                  // second copy is written into OPEN.
                  optionEmptyValue = null;
                  break;
                }
              }
              else if (null == optionEmptyValue)
              {
                optionEmptyValue = optionsName;
              }
            }

            if (null != optionEmptyValue)
            {
              RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionEmptyValue, REG_CYRAREX_EXCEL_AUTOMATION_VALUE);
            }
          }
        }
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "AddAutomationServerKeys() failed");
      }
    }

    /// <summary>
    /// Deletes every slot holding either automation form, in every user hive and listed version.
    /// This can leave gaps, such as OPEN1 missing while OPEN2 still exists, and
    /// AddAutomationServerKeys fills the first such gap.
    /// </summary>
    private void RemoveAutomationServerKeys()
    {
      try
      {
        var userSubKeys = RegistryUtil.GetRegSubKeyNames(_targetPlatform, RegistryRootKeys.HKEY_USERS, null);

        foreach (var userKey in userSubKeys)
        {
          foreach (var excelVersion in supportedExcelVersions)
          {
          var optionsKey = string.Format(@"{0}\{1}\{2}\Excel\Options", userKey, REG_OFFICE_KEY_ROOT, excelVersion);
            for (int i = 0; i < 10; ++i)
            {
              var optionsName = "OPEN";
              if (i > 0)
              {
                optionsName += i.ToString();
              }

              if (RegistryUtil.RegValueExists(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionsName))
              {
                var value = RegistryUtil.GetRegValueString(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionsName);
                if (REG_CYRAREX_EXCEL_AUTOMATION_VALUE == value || REG_CYRAREX_EXCEL_AUTOMATION_VALUE_OLD == value)
                {
                  RegistryUtil.DeleteRegValue(_targetPlatform, RegistryRootKeys.HKEY_USERS, optionsKey, optionsName);
                }
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "RemoveAutomationServerKeys() failed");
      }
    }

    /// <summary>
    /// Uses Util.WindowsPlatform for the registry view, not the Excel target platform that the
    /// add-in keys use. A failed write is only logged.
    /// </summary>
    private void AddAutoRunRegistrationKey()
    {
      if (!RegistryUtil.SetRegValue(Util.WindowsPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
        REG_WINDOWS_AUTORUN_KEY, REG_CYRAREX_EXCEL_ADDIN_RUN_REGISTRATION_KEY, Path.Combine(_targetDir, "RegisterExcelAddin.exe")))
      {
        Util.DebugReport("Error: AddAutoRunRegistrationKey() failed");
      }
    }

    /// <summary>
    /// Deletes only the value created by AddAutoRunRegistrationKey and leaves the Run key itself.
    /// </summary>
    private void RemoveAutoRunRegistrationKey()
    {
      if (!RegistryUtil.DeleteRegValue(Util.WindowsPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
        REG_WINDOWS_AUTORUN_KEY, REG_CYRAREX_EXCEL_ADDIN_RUN_REGISTRATION_KEY))
      {
        Util.DebugReport("Error: RemoveAutoRunRegistrationKey() failed");
      }
    }

    /// <summary>
    /// EnableLocalMachineVSTO = 1 under the Office 12.0 Common\General key lets that Office version
    /// load add-ins registered under HKEY_LOCAL_MACHINE. The add-in key has no version segment, so
    /// one registration serves every Excel version. LoadBehavior 3 loads the add-in at startup.
    /// </summary>
    private void AddCyrarexAddinToRibbon()
    {
      try
      {
        RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          string.Format(@"{0}\12.0\Common\General", REG_OFFICE_KEY_ROOT), "EnableLocalMachineVSTO", 1);

        var cyrarexAddinRootKey = string.Format(@"{0}\Excel\Addins\{1}", REG_OFFICE_KEY_ROOT, REG_CYRAREX_EXCEL_ADDIN_KEY);
        var cyrarexVstoPath = Path.Combine(_targetDir, "CyrarexExcelAddin.vsto");
        RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          cyrarexAddinRootKey, "Description", string.Format("Cyrarex {0} Excel Add-In", VersionClass.ShortVersion));
        RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          cyrarexAddinRootKey, "Friendly Name", string.Format("Cyrarex {0} Excel Add-In", VersionClass.ShortVersion));
        RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          cyrarexAddinRootKey, "LoadBehavior", 3);
        // "|vstolocal" makes Office load the add-in from the install folder instead of the
        // ClickOnce cache, e.g. "C:\App\CyrarexExcelAddin.vsto|vstolocal".
        RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          cyrarexAddinRootKey, "Manifest", string.Format(@"{0}|vstolocal", cyrarexVstoPath));

      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "AddCyrarexAddinToRibbon() failed");
      }
    }

    /// <summary>
    /// Deletes the add-in key under both names. A failure on the first deletion skips the second,
    /// because both are inside one try block.
    /// </summary>
    private void RemoveCyrarexAddinFromRibbon()
    {
      try
      {
        RegistryUtil.DeleteRegKey(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          string.Format(@"{0}\Excel\Addins\{1}", REG_OFFICE_KEY_ROOT, REG_CYRAREX_EXCEL_ADDIN_KEY));
        // For clean up older versions.
        RegistryUtil.DeleteRegKey(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE,
          string.Format(@"{0}\Excel\Addins\{1}", REG_OFFICE_KEY_ROOT, REG_CYRAREX_EXCEL_ADDIN_KEY_OLD));
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "RemoveCyrarexAddinFromRibbon() failed");
      }
    }

    /// <summary>
    /// Each *Template.xlsx directly in the target folder is opened as a zip file. Its XML parts are
    /// extracted to a fresh temp folder, the text nodes are rewritten, and the parts are written
    /// back into the same archive. An exception stops processing of all remaining templates and is
    /// only logged.
    /// </summary>
    private void UpdateExcelTemplates()
    {
      Util.DebugReport("Info: Updating Template Files.");
      
      try
      {
        var cyrarexExamplesDir = GetCyrarexExamplesDir();
        // GetCyrarexExamplesDir returns an empty string when the setting is missing, and
        // Directory.Exists returns false for it, so the method stops here.
        if (!Directory.Exists(cyrarexExamplesDir))
        {
          Util.DebugReport("Warning: Template files will not be updated - no Cyrarex Examples directory can be found.");
          return;
        }

        Util.DebugReport("Info: CyraRex Examples detected at '{0}'", cyrarexExamplesDir);

        // enumerate all template file - open, update and save

        foreach (var templateFile in Directory.GetFiles(_targetDir, "*Template.xlsx", SearchOption.TopDirectoryOnly))
        {
          // extract infor files into unique temporary directory
          var source = ZipFile.Read(templateFile);

          // Only the first 20 random names are tried. If every one already exists, i reaches 20
          // and this template is skipped without being changed.
          var tempExtractDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
          int i = 0;
          for (; Directory.Exists(tempExtractDir) && i < 20; ++i, tempExtractDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())) ;
          if (i != 20)
          {
            Directory.CreateDirectory(tempExtractDir);

            var selectionCriteria = "*.xml";
            // Only entries matching *.xml are extracted and later written back. Other parts of the
            // workbook are left untouched in the archive.
            source.ExtractSelectedEntries(selectionCriteria, null, tempExtractDir, ExtractExistingFileAction.OverwriteSilently);

            // update application files

            foreach (var updateFile in Directory.GetFiles(tempExtractDir, selectionCriteria, SearchOption.AllDirectories))
            {
              var doc = new XmlDocument();
              // With no resolver, DTDs and external resources referenced by the part are not
              // fetched while loading.
              doc.XmlResolver = null;
              doc.Load(updateFile);

              foreach (XmlNode node in doc.ChildNodes.OfType<XmlNode>())
              {
                UpdateExamplesPath(node, cyrarexExamplesDir);
              }

              // The flag is set after Load, so it only affects Save. Save then writes the nodes
              // without adding indentation.
              doc.PreserveWhitespace = true;
              doc.Normalize();
              doc.Save(updateFile);
            }

            // save file to original template
            source.UpdateSelectedFiles(selectionCriteria, tempExtractDir, "", true);
            // Files from the temp folder are put back with their relative subfolders under the
            // archive root. Save then overwrites the original template file.
            source.Save();

            // clean up file system
            Directory.Delete(tempExtractDir, true);
          }
        }
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "UpdateExcelTemplates() failed");
      }
    }

    /// <summary>
    /// Walks the node tree depth first through ChildNodes, so attribute values are not visited. In
    /// each Text node that contains the marker folder name, everything before the marker is
    /// replaced by the examples root. For example, "D:\Old\K - Software Tutorials\a.xlsx" with root
    /// "C:\Ex" becomes "C:\Ex\K - Software Tutorials\a.xlsx".
    /// </summary>
    private void UpdateExamplesPath(XmlNode node, string examplesRoot)
    {
      if(null == node)
      {
        return;
      }
      
      if (XmlNodeType.Text == node.NodeType)
      {
        var worksheet = @"K - Software Tutorials";
        var pos = node.InnerText.IndexOf(worksheet);
        if (-1 != pos)
        {
          node.InnerText = Path.Combine(examplesRoot, node.InnerText.Substring(pos));
        }
      }

      foreach (XmlNode childNode in node.ChildNodes.OfType<XmlNode>())
      {
        UpdateExamplesPath(childNode, examplesRoot);
      }
    }

    /// <summary>
    /// Reads ExamplesDir from the global config file. If the key is missing or an error occurs, the
    /// result is an empty string. A value that is not a string becomes null through the as cast.
    /// </summary>
    private string GetCyrarexExamplesDir()
    {
      try
      {
        var configFile = ConfigFile.AccessConfigFile(GLOBAL_CONFIG_FILE);
        if (configFile.ContainsKey("ExamplesDir"))
        {
          return configFile["ExamplesDir"] as string;
        }

        Util.DebugReport("Warning: Cyrarex {0} is not installed, no example directory can be detected", VersionClass.ShortVersion);
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "GetCyrarexExamplesDir() failed");
      }

      return string.Empty;
    }

    /// <summary>
    /// Deletes every .tlb file under the target folder and its subfolders. The first failure stops
    /// the remaining deletions and is only logged.
    /// </summary>
    private void RemoveTLBFiles()
    {
      Util.DebugReport("Info: Deleting TLB Files.");
      try
      {
        foreach (var tlbFile in Directory.GetFileSystemEntries(_targetDir, "*.tlb", SearchOption.AllDirectories))
        {
          File.Delete(tlbFile);
        }
      }
      catch (Exception exc)
      {
        Util.DebugReportException(exc, "Failed to deleting TLB files");
      }
    }

    /// <summary>
    /// Disposes the designer container when disposing is true, then lets the base Installer release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    #endregion
  }
}
