/*
 * Loads a UTF-16, semicolon-separated table of diagnostic texts keyed by 'register#bit'
 * identifiers, then returns the text for one identifier in a requested language. Callers build the
 * key with GetIdentifier and pass it to GetMessage, which falls back to the first text column and
 * then to the identifier itself.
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
    public class GoesModbusDiagMess
    {
        private const string DIAG_MESSAGES_FILEPATH = "Files/DiagnosticMessages.txt";
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private List<string> languages;
        public List<InternDiagMessageModel> MessageList { get; private set; }

        public GoesModbusDiagMess()
        {
            ReadDiagnosticMessagesFromFile();
        }

        private void ReadDiagnosticMessagesFromFile()
        {
            // Created before the try, so a failed read leaves it empty or partly filled, not null;
            // callers share this same public list.
            MessageList = new List<InternDiagMessageModel>();
            try
            {
                var lines = File.ReadAllLines(DIAG_MESSAGES_FILEPATH, Encoding.Unicode);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Same layout as the SPN/FMI tables: the header columns after the first name
                    // languages, and data rows hold an ID and then texts.
                    var message = lines[i].Split(";".ToArray());
                    if (i == 0)
                    {
                        var translations = new string[message.Length-1];
                        Array.Copy(message, 1, translations, 0, message.Length-1);
                        languages = translations.ToList();
                    }
                    else
                    {
                        var translations = new string[message.Length - 1];
                        Array.Copy(message, 1, translations, 0, translations.Length);
                        MessageList.Add(new InternDiagMessageModel(message[0], translations));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Read diagnostic messages from file error. ");
            }
        }
        
        /// <summary>
        /// Builds the lookup key; for example, register 40001 and bit 3 give '40001#3', and the key
        /// must equal the file's ID column exactly.
        /// </summary>
        public string GetIdentifier(ushort registerNumber, ushort bitNumber)
        {
            return $"{registerNumber}#{bitNumber}";
        }

        /// <summary>
        /// Returns the identifier itself when no row matches or the chosen text is empty or
        /// whitespace; only an exception yields ''.
        /// </summary>
        public string GetMessage(string identifier, string language = "en-US")
        {
            try
            {
                var index = MessageList.FindIndex(x => x.ID == identifier);
                if (index != -1)
                {
                    var message = GetText(index, language);
                    return string.IsNullOrWhiteSpace(message) ? identifier : message;
                }
                else
                {
                    return identifier;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"GetMessage error. Unit index {identifier}, language: {language}. ");
                return "";
            }
        }

        /// <summary>
        /// Defaults to the first text column and replaces it only when the language is in the
        /// header and this row reaches that column. A row with no texts makes index 0 throw, which
        /// GetMessage catches and turns into ''.
        /// </summary>
        private string GetText(int messageIndex, string language)
        {
            var languageIndex = languages.FindIndex(x => x == language);
            var message = MessageList[messageIndex].Translations[0];
            if (languageIndex != -1)
            {
                if (languageIndex < MessageList[messageIndex].Translations.Length)
                    message = MessageList[messageIndex].Translations[languageIndex];
            }
            return message;
        }

        public class InternDiagMessageModel
        {
            public string ID { get; private set; }
            public string[] Translations { get; private set; }
            
            public InternDiagMessageModel(string id, string[] translations)
            {
                ID = id;
                Translations = translations;
            }
        }
    }
}
