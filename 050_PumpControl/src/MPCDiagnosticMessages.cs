/*
 * Keeps the diagnostic messages the MPC raises for one unit. The constructor loads a
 * semicolon-separated translation table and then appends the GOES Modbus entries named by each
 * alarm's min, max and timeout error codes. Update switches one message on or off and raises
 * DiagnosticMessagesChanged, plus DiagnosticMessagesNewOrChanged when the message is active
 * afterwards. GetMessages returns the active entries with text in the requested language. Device
 * builds one of these after settings load and subscribes to both events.
 */
using PumpControl.Comm.GoesModbus;
using PumpControl.Models;
using System.IO;
using System.Text;

namespace PumpControl // mpcDM
{
    /// <summary>
    /// Handles diagnostic message of the MPC
    /// </summary>
    public class MPCDiagnosticMessages
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The relative path resolves against the process's current directory, and the file is read
        /// as UTF-16.
        /// </summary>
        private const string DIAG_MESSAGES_FILEPATH = "Files/MPCDiagnosticMessages.txt";

        private List<string> languages;
        private List<InternDiagMessageModel> messageList;

        /// <summary>
        /// Adds per-language texts and an active flag to DiagMessageModel.
        /// </summary>
        public class InternDiagMessageModel : DiagMessageModel
        {
            public string[] Translations { get; private set; }

            public bool IsActive { get; internal set; }

            public InternDiagMessageModel(string sourceName, string id, string[] translations)
            {
                this.ID = id;
                this.Translations = translations;
                this.SourceName = sourceName;
                // A fixed loopback address with port 0 marks these messages as local, not tied to
                // a pump endpoint.
                this.SourceIPandPort = $"127.0.0.1:0";
            }
        }

        public delegate void DiagnosticMessagesChangedEvent(object sender); // mpcDM
        public delegate void DiagnosticMessagesNewOrChangedEvent(object sender); // mpcDM
        public event DiagnosticMessagesChangedEvent DiagnosticMessagesChanged; // mpcDM
        public event DiagnosticMessagesNewOrChangedEvent DiagnosticMessagesNewOrChanged; // mpcDM

        private string sourceName = "MPC";

        /// <summary>
        /// ReadFromFile must run first because it creates messageList, which ExtendMessageList
        /// appends to.
        /// </summary>
        public MPCDiagnosticMessages(MultiPumpSettings multiPumpSettings, string sourceName = "MPC")
        {
            this.sourceName = sourceName;
            this.ReadFromFile();
            this.ExtendMessageList(multiPumpSettings);
        }

        private void ReadFromFile()
        {
            // The list is created before the try, so a read error leaves whatever rows were parsed
            // before it.
            this.messageList = new List<InternDiagMessageModel>();

            try
            {
                var lines = File.ReadAllLines(DIAG_MESSAGES_FILEPATH, Encoding.Unicode);

                for (int i = 0; i < lines.Length; i++)
                {
                    // Fields are split on ';'. Column 0 is the ID, and the remaining columns line
                    // up by position with the header's languages.
                    var items = lines[i].Split(";".ToArray());

                    if (i == 0) // first line are the languages
                    {
                        var translations = new string[items.Length - 1];
                        Array.Copy(items, 1, translations, 0, translations.Length);
                        this.languages = translations.ToList();
                    }
                    else
                    {
                        var translations = new string[items.Length - 1];
                        Array.Copy(items, 1, translations, 0, translations.Length);
                        this.messageList.Add(new InternDiagMessageModel(this.sourceName, items[0], translations));
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e, $"Read diagnostic messages from file error. ");
            }
        }

        /// <summary>
        /// Error codes not found in the GOES list are skipped. A code used by several alarms is
        /// added once per use, and Update then acts on the last copy.
        /// </summary>
        private void ExtendMessageList(MultiPumpSettings multiPumpSettings)
        {
            var gmDiagMessages = new GoesModbusDiagMess();
            var IDx = -1;

            foreach (var alarmSettings in multiPumpSettings.AlarmsSettings.List)
            {
                IDx = gmDiagMessages.MessageList.FindIndex(x => x.ID == alarmSettings.MinAlarmErrorCode);

                if (IDx != -1)
                    this.messageList.Add(new InternDiagMessageModel(this.sourceName, gmDiagMessages.MessageList[IDx].ID, gmDiagMessages.MessageList[IDx].Translations));

                IDx = gmDiagMessages.MessageList.FindIndex(x => x.ID == alarmSettings.MaxAlarmErrorCode);

                if (IDx != -1)
                    this.messageList.Add(new InternDiagMessageModel(this.sourceName, gmDiagMessages.MessageList[IDx].ID, gmDiagMessages.MessageList[IDx].Translations));

                IDx = gmDiagMessages.MessageList.FindIndex(x => x.ID == alarmSettings.TimeoutAlarmErrorCode);

                if (IDx != -1)
                    this.messageList.Add(new InternDiagMessageModel(this.sourceName, gmDiagMessages.MessageList[IDx].ID, gmDiagMessages.MessageList[IDx].Translations));
            }
        }

        /// <summary>
        /// Finds the last entry with the ID while counting the active ones. Source and Type change
        /// on every call, but the timestamp and events change only when the active state flips, the
        /// description changes, or this call clears the only active message. Example: inactive to
        /// active raises both events, while active to inactive raises only
        /// DiagnosticMessagesChanged. An unknown ID is only logged.
        /// </summary>
        internal void Update(string id, DiagMessageModel.MessageSources source, DiagMessageModel.MessageType type, bool isActive, string optionalDescription = "")
        {
            try
            {
                var index = -1;
                var activeMessages = 0;
                var wasLastActiveMessage = false;

                for (int i = 0; i < this.messageList.Count; i++)
                {
                    if (this.messageList[i].IsActive)
                        activeMessages++;

                    if (this.messageList[i].ID == id)
                        index = i;
                }

                if (index != -1)
                {
                    var descriptionChanged = false;

                    // An empty description keeps the stored one.
                    if (!string.IsNullOrEmpty(optionalDescription))
                    {
                        if (this.messageList[index].Description != optionalDescription)
                        {
                            descriptionChanged = true;
                            this.messageList[index].Description = optionalDescription;
                        }
                    }

                    if (activeMessages == 1 && this.messageList[index].IsActive && !isActive)
                        wasLastActiveMessage = true;

                    this.messageList[index].Source = source;
                    this.messageList[index].Type = type;

                    if (this.messageList[index].IsActive != isActive || wasLastActiveMessage || descriptionChanged)
                    {
                        this.messageList[index].Timestamp = DateTime.Now;
                        this.messageList[index].IsActive = isActive;
                        DiagnosticMessagesChanged?.Invoke(this);

                        if (isActive)
                            this.DiagnosticMessagesNewOrChanged?.Invoke(this);
                    }
                }
                else
                    logger.Error("UpdateDiagnosticMessage error. Message identifier: " + id + ". ");
            }
            catch (Exception e)
            {
                logger.Error(e, $"UpdateDiagnosticMessage error. Message identifier: " + id + ". ");
            }
        }

        /// <summary>
        /// The returned objects are the internal instances with Text rewritten, so later Update
        /// calls change them too.
        /// </summary>
        public List<DiagMessageModel> GetMessages(string language)
        {
            var activeMessages = new List<DiagMessageModel>();
            var languageIndex = this.languages.FindIndex(x => x == language);

            for (int i = 0; i < this.messageList.Count; i++)
            {
                if (this.messageList[i].IsActive)
                {
                    this.messageList[i].Text = this.GetText(this.messageList[i], languageIndex);
                    activeMessages.Add(this.messageList[i]);
                }
            }

            return activeMessages;
        }


        /// <summary>
        /// Uses the first translation column when the language is unknown or the row lacks that
        /// column, and then no description is added. Otherwise the description follows ": ".
        /// Example: "Overpressure" with description "Pump 2" gives "Overpressure: Pump 2".
        /// </summary>
        private string GetText(InternDiagMessageModel message, int languageIndex)
        {
            var text = message.Translations[0];

            if (languageIndex != -1)
            {
                if (languageIndex < message.Translations.Length)
                {
                    if (string.IsNullOrWhiteSpace(message.Description))
                        text = message.Translations[languageIndex];
                    else
                        text = message.Translations[languageIndex] + ": " + message.Description;
                }
            }

            return text;
        }
    }
}
