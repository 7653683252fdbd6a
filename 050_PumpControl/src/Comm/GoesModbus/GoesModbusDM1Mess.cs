/*
 * Loads two UTF-16, semicolon-separated tables of SPN and FMI codes when constructed, then turns
 * an SPN/FMI pair into readable text in a chosen language. Both tables use one layout: the header
 * row names the language columns, and every later row holds an ID followed by its texts in that
 * column order. GetMessage finds each ID, and then GetSPNText and GetFMIText map the language name
 * to a column through their own header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using NLog;

namespace PumpControl.Comm.GoesModbus
{
    public class GoesModbusDM1Mess
    {
        private const string SPN_FILEPATH = "Files/SPN.txt";
        private const string FMI_FILEPATH = "Files/FMI.txt";
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Language names from each header row, without its first column; a name's position here is
        /// the index into every entry's Translations.
        /// </summary>
        private List<string> spn_languages;
        private List<string> fmi_languages;
        private List<SPN_FMI_MessageModel> spnMessageList;
        private List<SPN_FMI_MessageModel> fmiMessageList;

        public GoesModbusDM1Mess()
        {
            ReadSPNMessagesFromFile();
            ReadFMIMessagesFromFile();
        }

        private void ReadSPNMessagesFromFile()
        {
            // The list is created before the try, so a failed read leaves it empty or holding the
            // rows parsed before the error, but never null.
            spnMessageList = new List<SPN_FMI_MessageModel>();
            try
            {
                var lines = File.ReadAllLines(SPN_FILEPATH, Encoding.Unicode);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Splitting on ';' keeps empty fields, so '100;Speed;' gives ["100", "Speed",
                    // ""].
                    var message = lines[i].Split(";".ToArray());
                    if (i == 0)
                    {
                        // Header row: with 'ID;en-US;de-DE', column 0 is dropped and the languages
                        // become [en-US, de-DE].
                        var translations = new string[message.Length - 1];
                        Array.Copy(message, 1, translations, 0, message.Length - 1);
                        spn_languages = translations.ToList();
                    }
                    else
                    {
                        // Data row: '100;Speed;Drehzahl' gives ID '100' with [Speed, Drehzahl]; an
                        // empty line gives ID '' with no texts.
                        var translations = new string[message.Length - 1];
                        Array.Copy(message, 1, translations, 0, translations.Length);
                        spnMessageList.Add(new SPN_FMI_MessageModel(message[0], translations));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Read SPN messages from file error. ");
            }
        }

        private void ReadFMIMessagesFromFile()
        {
            // Parsed the same way as the SPN table, into the FMI fields.
            fmiMessageList = new List<SPN_FMI_MessageModel>();
            try
            {
                var lines = File.ReadAllLines(FMI_FILEPATH, Encoding.Unicode);
                for (int i = 0; i < lines.Length; i++)
                {
                    var message = lines[i].Split(";".ToArray());
                    if (i == 0)
                    {
                        var translations = new string[message.Length - 1];
                        Array.Copy(message, 1, translations, 0, message.Length - 1);
                        fmi_languages = translations.ToList();
                    }
                    else
                    {
                        var translations = new string[message.Length - 1];
                        Array.Copy(message, 1, translations, 0, translations.Length);
                        fmiMessageList.Add(new SPN_FMI_MessageModel(message[0], translations));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Read FMI messages from file error. ");
            }
        }
        
        /// <summary>
        /// Returns 'SPN text / FMI text' when both IDs are found, only the SPN text when the FMI ID
        /// is unknown, and '' when the SPN ID is unknown, whatever the FMI. IDs match as exact
        /// strings, and the first row wins among duplicates.
        /// </summary>
        public string GetMessage(string spn, string fmi, string language = "en-US")
        {
            try
            {
                var spnIndex = spnMessageList.FindIndex(x => x.ID == spn);
                var fmiIndex = fmiMessageList.FindIndex(x => x.ID == fmi);

                var message = "";
                if (spnIndex != -1)
                {
                    message = GetSPNText(spnIndex, language);
                    if (fmiIndex != -1)
                    {
                        // If the FMI text comes back '', the result ends in ' / ', for example
                        // 'Speed / '.
                        message += " / " + GetFMIText(fmiIndex, language);
                    }
                }
                return message;
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"GetMessage error. SPN: {spn}, FMI: {fmi} , language: {language}. ");
                return "";
            }
        }

        /// <summary>
        /// Returns the text in the language's header column, or '' if the language is not listed or
        /// this row is shorter than that column; no other language is tried.
        /// </summary>
        private string GetSPNText(int messageIndex, string language)
        {
            var languageIndex = spn_languages.FindIndex(x => x == language);
            var message = "";
            if (languageIndex != -1)
            {
                if (languageIndex < spnMessageList[messageIndex].Translations.Length)
                    message = spnMessageList[messageIndex].Translations[languageIndex];
            }
            return message;
        }

        private string GetFMIText(int messageIndex, string language)
        {
            var languageIndex = fmi_languages.FindIndex(x => x == language);
            var message = "";
            if (languageIndex != -1)
            {
                if (languageIndex < fmiMessageList[messageIndex].Translations.Length)
                    message = fmiMessageList[messageIndex].Translations[languageIndex];
            }
            return message;
        }

        /// <summary>
        /// An ID with its texts in header column order, used by both tables and read-only to
        /// callers.
        /// </summary>
        private class SPN_FMI_MessageModel
        {
            public string ID { get; private set; }
            public string[] Translations { get; private set; }
            
            public SPN_FMI_MessageModel(string id, string[] translations)
            {
                ID = id;
                Translations = translations;
            }
        }
    }
}
