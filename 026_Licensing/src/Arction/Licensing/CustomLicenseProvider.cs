/*
 * Decides whether a component type may be used, by checking license keys through a LicCore
 * instance that loads a native verification library for the length of one GetLicense call. At
 * runtime it verifies an encrypted key: either the one the license context saved at design time,
 * or the key embedded in the component instance. At design time it searches keys held in the
 * registry, first for a full license and then for a trial. If none is found it opens a license
 * manager dialog and searches once more. A key found this way is encrypted and saved into the
 * license context, where the runtime path later reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Arction.Licensing
{
    public class CustomLicenseProvider : LicenseProvider
    {
        internal const string csRegSubKeyPathLicenses = @"SOFTWARE\Arction\Licenses";

        /// <summary>
        /// FindValidKeyFromRegistry reads this field, so GetLicense must assign it before the
        /// registry search; it is replaced on every GetLicense call and disposed before each
        /// return.
        /// </summary>
        LicCore m_licCore = null;

        public override License GetLicense(LicenseContext context, Type type, Object instance, bool allowExceptions)
        {
            // Check if core is loaded
            m_licCore = new LicCore();
            if (m_licCore == null)
            {
                return null;
            }


            // Only LicenseInstance objects carry the embeddable key and the inner instance used in
            // exception messages, so any other instance gets no license.
            if (!(instance is LicenseInstance))
                return null;

            LicenseInstance component = (LicenseInstance)instance;

            // Name of the component / DLL
            string strComponentName = type.Name;

            // Version
            Assembly assembly = Assembly.GetAssembly(type);
            System.Version assemblyVersion = assembly.GetName().Version;

            // File version (for signature matching)
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
			// The file version's major, minor and build parts are passed to the core as the
			// assembly's year, month and day, while the assembly version is passed separately as
			// the version value.
			UInt16 u16AssemblyYear = (UInt16)fvi.FileMajorPart;
			UInt16 u16AssemblyMonth = (UInt16)fvi.FileMinorPart;
			UInt16 u16AssemblyDay = (UInt16)fvi.FileBuildPart;

			int mninor = assemblyVersion.Minor;
            int major = assemblyVersion.Major;
            // Example: assembly version 3.12 has its minor clamped to 9, giving 3*10+9 = 39;
            // version 2.4 gives 24, so the minor always fits in one decimal digit.
            if (mninor > 9) mninor = 9; // ... u8MNMJ is max 100..199 hence the minor must cut to be .9 in maximum... 
            int iAssemblyVersionMulBy10 = (major * 10) + mninor; // MN = N.M(inor) as N.M.x (x will always be multiplied with 10)


            LicCore.EnumLicCoreVerifyResult result = LicCore.EnumLicCoreVerifyResult.VFY_FailNoKey;


            // Check runtime
            if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                // At runtime the saved key is the encrypted key stored by the design-time path,
                // which is why verification below passes encryptedKey as true.
                string strKey = context.GetSavedLicenseKey(type, null);

                // Try to load embedded key at runtime
                if (strKey == null || strKey.Length == 0)
                {
                    if (component.m_strEmbeddableKey != null && component.m_strEmbeddableKey.Length > 0)
                    {
                        strKey = component.m_strEmbeddableKey;

                        // Make sure that it is for this product.
                        LicCore.LicenseInfo info = new LicCore.LicenseInfo();
                        // The embedded key is also read as encrypted, and it is rejected unless
                        // the product name it carries equals type.Name exactly.
                        result = m_licCore.GetLicenseInfo(strKey, true, ref info);
                        if (result == LicCore.EnumLicCoreVerifyResult.VFY_OK)
                        {
                            if (info.strProductName != strComponentName)
                            {
                                m_licCore.Dispose();
                                if (allowExceptions) throw new LicenseException(type, component.m_oInstance, "Embedded key is not for this product.");
                                return null;
                            }
                        }
                        else
                        {
                            m_licCore.Dispose();
                            return null;
                        }
                    }
                    else
                    {
                        m_licCore.Dispose();
                        return null;
                    }
                }

                // Both the saved key and the embedded key reach this check; the core also receives
                // today's date and a fresh GUID on every call.
                result = m_licCore.VerifyLicense(strKey, u16AssemblyYear, u16AssemblyMonth, u16AssemblyDay, (UInt16)iAssemblyVersionMulBy10, true);
                m_licCore.Dispose();

                // VFY_OK yields a full license, VFY_TrialOK a license flagged as trial; every
                // other result is treated as failure.
                if (result == LicCore.EnumLicCoreVerifyResult.VFY_OK) return new CustomLicense(strKey, false);
                if (result == LicCore.EnumLicCoreVerifyResult.VFY_TrialOK) return new CustomLicense(strKey, true);

                if (allowExceptions) throw new LicenseException(type, component.m_oInstance, LicCore.LicCoreVerifyResultToString(result));
                else return null;
            }

            // Check Designtime
            else if(context.UsageMode == LicenseUsageMode.Designtime)
            {
                // These defaults are overwritten by the out parameters of
                // FindValidKeyFromRegistry; listVerifyResults gathers the reasons for failure so
                // they can be reported.
                string strKeyFound = "";
                bool bValidLicKeyFound = false;
                bool bValidTrialKeyFound = false;
                List<LicCore.EnumLicCoreVerifyResult> listVerifyResults = new List<LicCore.EnumLicCoreVerifyResult>();

                // Try to find a license from registry
                FindValidKeyFromRegistry(strComponentName, u16AssemblyYear, u16AssemblyMonth, u16AssemblyDay, (ushort)iAssemblyVersionMulBy10, out bValidLicKeyFound, out bValidTrialKeyFound, ref listVerifyResults, out strKeyFound);


                if (bValidLicKeyFound || bValidTrialKeyFound)
                {
                    string encryptedKey = "";
                    // Registry keys are plain, so they are encrypted here before being saved; the
                    // runtime path can then verify them with encryptedKey set to true.
                    m_licCore.EncryptKeyCode(strKeyFound, out encryptedKey);
                    context.SetSavedLicenseKey(type, encryptedKey);
                    m_licCore.Dispose();
                    return new CustomLicense(encryptedKey, bValidTrialKeyFound); ;
                }

                // No licenses found, show license manager
                FormLicenseManager fm = new FormLicenseManager();
                fm.NoLicenseFoundMessage = "No valid licenses found for component '" + strComponentName + "'. Add licenses.";
                // The dialog is modal. Only an OK result triggers a second search, so a cancelled
                // dialog goes straight to failure handling.
                DialogResult dr = fm.ShowDialog();

                // User clicked out license manager, validate again
                if (dr == DialogResult.OK)
                {
                    // Try to find a license from registry
                    listVerifyResults.Clear();
                    // The list was cleared just above, so the exception reports only the failures
                    // from this second search.
                    FindValidKeyFromRegistry(strComponentName, u16AssemblyYear, u16AssemblyMonth, u16AssemblyDay, (ushort)iAssemblyVersionMulBy10, out bValidLicKeyFound, out bValidTrialKeyFound, ref listVerifyResults, out strKeyFound);

                    if (bValidLicKeyFound || bValidTrialKeyFound)
                    {
                        string encryptedKey = "";
                        m_licCore.EncryptKeyCode(strKeyFound, out encryptedKey);
                        context.SetSavedLicenseKey(type, encryptedKey);
                        m_licCore.Dispose();
                        return new CustomLicense(encryptedKey, bValidTrialKeyFound);
                    }
                }

                

                
                // Throw message
                if(allowExceptions)
                {
                    // List all verify results
                    if(listVerifyResults.Count == 0)
                    {
                        // An empty list means no registry key containing the component name
                        // reached the trial pass.
                        throw new LicenseException(type, component.m_oInstance, "No licenses found for this type.");
                    }
                    else
                    {
                        string strVerifyResult = "";
                        foreach (LicCore.EnumLicCoreVerifyResult verifyResult in listVerifyResults)
                        {
                            // Each failure becomes its own line of text, in the order the keys
                            // were checked.
                            strVerifyResult += "\n" + LicCore.LicCoreVerifyResultToString(verifyResult);
                        }
                        throw new LicenseException(type, component.m_oInstance, "Key verification results:" + strVerifyResult);
                    }
                   
                }

            }
            

            // Reached when the usage mode is neither runtime nor design time, or at design time
            // when no key was found and exceptions are not allowed.
            m_licCore.Dispose();
            return null;
        }


        /// <summary>
        /// Used in Designtime licensing: tries to find a valid key from the registry
        /// </summary>
        private void FindValidKeyFromRegistry(string type, UInt16 assemblyYear, UInt16 assemblyMonth, UInt16 assemblyDay, UInt16 assemblyVersionMulBy10, out bool validLicKeyFound, out bool validTrialKeyFound, ref List<LicCore.EnumLicCoreVerifyResult> listVerifyResults, out string validKey)
        {

            // Get a list of all keys from the registry
            List<String> allRegistryLicenses = m_licCore.GetLicenseListFromRegistry();

            validLicKeyFound = false;
            validTrialKeyFound = false;
            validKey = "";
            LicCore.EnumLicCoreVerifyResult verificationResult;


            // Find a valid normal license licence for the component
            foreach (String cachedKeyCode in allRegistryLicenses)
            {

                // Candidates are picked by a substring match of the component's type name inside
                // the key text. Keys that do not contain it are never verified.
                if (cachedKeyCode.Contains(type))
                {
                    // The first pass accepts only VFY_OK, so a full license wins even when a trial
                    // key comes earlier in the list.
                    verificationResult = m_licCore.VerifyLicense(cachedKeyCode, assemblyYear, assemblyMonth, assemblyDay, assemblyVersionMulBy10, false);
                    if (verificationResult == LicCore.EnumLicCoreVerifyResult.VFY_OK)
                    {
                        validLicKeyFound = true;
                        validKey = cachedKeyCode;
                        break;
                    }
                }
            }


            // Normal license not found. Try to find a valid trial license.
            if (!validLicKeyFound)
            {
                // The second pass runs only when the first found nothing. It stops at the first
                // VFY_TrialOK.
                foreach (String cachedKeyCode in allRegistryLicenses)
                {
                    if (cachedKeyCode.Contains(type))
                    {
                        verificationResult = m_licCore.VerifyLicense(cachedKeyCode, assemblyYear, assemblyMonth, assemblyDay, assemblyVersionMulBy10, false);
                        if (verificationResult == LicCore.EnumLicCoreVerifyResult.VFY_TrialOK)
                        {
                            validTrialKeyFound = true;
                            validKey = cachedKeyCode;
                            break;
                        }
                        else
                        {
                            // Only second-pass results are recorded, so each candidate that fails
                            // in the trial search adds one entry.
                            listVerifyResults.Add(verificationResult);
                        }
                    }
                }
            }
        }


        ~CustomLicenseProvider()
        {
        }

    }
}
