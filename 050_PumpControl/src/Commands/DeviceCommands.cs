/*
 * Queues operator commands for one device and hands them out oldest first to a caller that polls
 * GetCommandToWrite. SendCommand accepts a command only while the device allows control and is
 * connected, with TakeControl exempt from the control check, and empties the queue when the device
 * is disconnected. The queue holds at most 10 entries and at most 2 of one command kind, but the
 * Clear half of a SetAndRelease skips both limits. SetAndRelease runs on a background task that
 * sends Set, waits, then sends Clear. Every read or write of the queue locks on the list itself.
 */
using NLog;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl.Commands;
public class DeviceCommands
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    public enum Commands
    {
        StartEngine,
        StopEngine,
        IstandNeutral,
        LockupInhibit,
        CalHighPressure,
        ResetTotalizer,
        ITRToggle,
        EStop,
        TakeControl,

        EngineSpeed,
        EngineSpeedUp,
        EngineSpeedDown,
        GearUp,
        GearDown,
        SetGear,
        OverpressureSetPoint,
        CPumpSpeed,
        CPumpSpeedUp,
        CPumpSpeedDown,
        ConfirmDiagnosticMessages,
        ConfirmDM1Messages,
        BJShowRemote,
        BJHideRemote,
        BJSendKey,
        SAndSShowSettings,
        SAndSHideSettings,
        SAndSSaveTransOilOvertemperatureTrip,
        SAndSSaveTransOilUnderspressureTrip,
        SAndSSaveLubeOilUnderpressureTrip,
        SAndSSaveSuctionUnderpressureTrip,
        TransmissionResetShutdown,
        BrakeControl,
        NeutralControl,
    }

    public enum CommandModes
    {
        Clear,
        Set,
        Toggle,
        SetAndRelease,
        // The release of a momentary button (Power): a GOES unit clears the bit its press set, a
        // Dragon unit keeps its connect coil set.
        Released
    }

    public delegate void NewCommandEvent();
    /// <summary>
    /// Raised after each connected, non-SetAndRelease call to SendCommand, even when the command
    /// was dropped by a limit.
    /// </summary>
    public event NewCommandEvent? NewCommand;

    /// <summary>
    /// The limit counts by Command only, so Set and Clear entries of the same kind share it.
    /// </summary>
    private static int MAX_SAME_COMMANDS_IN_QUEUE = 2;
    private static int MAX_COMMANDS_IN_QUEUE = 10;

    /// <summary>
    /// Works as a FIFO: new entries are appended and GetCommandToWrite removes index 0.
    /// </summary>
    private List<CommandModel> CommandsQueue { get; set; } = new List<CommandModel>();

    readonly Device device;
    public DeviceCommands(Device device)
    {
        this.device = device;
    }

    public void SendCommand(CommandModel newCommand) => SendCommand(newCommand, false);

    /// <summary>
    /// The release flag is true only for the Clear half of SetAndReleaseCommandTask, so the Clear
    /// that undoes a queued Set is not lost to a full queue.
    /// </summary>
    private void SendCommand(CommandModel newCommand, bool release)
    {
        // Without control, every command other than TakeControl is dropped silently, and
        // NewCommand is not raised.
        if (device.DeviceData.CanControl || newCommand.Command == Commands.TakeControl)
        {
            lock (CommandsQueue)
            {
                if (device.DeviceData.Connected)
                {
                    if (newCommand.Mode == CommandModes.SetAndRelease)
                    {
                        // Press-and-release runs off the lock; its Set half comes back through
                        // SendCommand and can be dropped by the same checks, while the Clear half
                        // is queued past the queue limits.
                        Task.Run(() => { SetAndReleaseCommandTask(newCommand); });
                    }
                    else
                    {
                        // Example: with 10 entries queued, a new EngineSpeedUp is dropped unless
                        // it is a release.
                        if(release || CommandsQueue.Count < MAX_COMMANDS_IN_QUEUE)
                        {
                            if(newCommand.Command == Commands.TakeControl)
                            {
                                CommandsQueue.Add(newCommand);
                            }
                            else
                            {
                                if (device.DeviceData.CanControl)
                                {
                                    // Example: with two GearUp already queued, a third GearUp is
                                    // dropped, while a GearDown can still be added.
                                    if (release || CommandsInBuffer(newCommand) < MAX_SAME_COMMANDS_IN_QUEUE) CommandsQueue.Add(newCommand);
                                }
                            }

                        }

                        NewCommand?.Invoke();
                    }
                }
                else
                {
                    CommandsQueue.Clear();
                }
            }
        }
    }
    /// <summary>
    /// Called under the lock by SendCommand; Mode and Value play no part in the count.
    /// </summary>
    public int CommandsInBuffer(CommandModel command)
    {
        return CommandsQueue.FindAll(x => x.Command == command.Command).Count;
    }
    /// <summary>
    /// The delay comes from an int Value above zero, otherwise 1000 ms. Example: a Value of 250
    /// sends Set, waits 250 ms, then sends Clear; a null Value or -5 waits 1000 ms.
    /// </summary>
    Task SetAndReleaseCommandTask(CommandModel command)
    {
        return Task.Run(() =>
        {
            var setCommand = new CommandModel(command.Command, CommandModes.Set);
            // The Set half passes every gate and limit, so it can be dropped while the Clear half
            // is still sent later.
            SendCommand(setCommand);
            var delay = command.Value is int releaseDelay ? releaseDelay : 0;
            if (delay <= 0) delay = 1000;
            // Blocks a thread-pool thread for the whole delay.
            Task.Delay(delay).Wait();
            var releaseCommand = new CommandModel(command.Command, CommandModes.Clear);
            // The Clear half still needs control and a connection at this moment; if the device
            // has disconnected, the queue is cleared instead.
            SendCommand(releaseCommand, true);
        });
    }
    /// <summary>
    /// Returns false with a null command when the queue is empty.
    /// </summary>
    public bool GetCommandToWrite(out CommandModel? command)
    {
        lock (CommandsQueue)
        {
            if (CommandsQueue.Count > 0)
            {
                command = CommandsQueue[0];
                CommandsQueue.RemoveAt(0);
                // Logged before the command is written, so the gear and speed figures in the log
                // are the previous values.
                LogUICommand(command, "");
                return true;
            }
        }

        command = null;
        return false;
    }
    public void ClearCommandsQueue()
    {
        lock (CommandsQueue)
        {
            CommandsQueue.Clear();
        }
    }
    private protected void LogUICommand(CommandModel command, string parameters = "")
    {
        if (command.Command == Commands.GearDown || command.Command == Commands.GearUp)
        {
            logger.Info($"{device.LogPrefix}UI Command: {command.Command}/{command.Mode}/{command.Value}/{parameters}/previous gear: {device.DeviceData.GearControl}");
        }
        else if (command.Command == Commands.EngineSpeedDown || command.Command == Commands.EngineSpeedUp)
        {
            logger.Info($"{device.LogPrefix}UI Command: {command.Command}/{command.Mode}/{command.Value}/{parameters}/Previous speed: {device.DeviceData.EngineSpeedControl.DisplayValueRounded}%");
        }
        else if (command.Command == Commands.CPumpSpeedDown || command.Command == Commands.CPumpSpeedUp)
        {
            logger.Info($"{device.LogPrefix}UI Command: {command.Command}/{command.Mode}/{command.Value}/{parameters}/Previous speed: {device.DeviceData.CPumpSpeedControl.DisplayValueRounded}%");
        }
        else
        {
            logger.Info($"{device.LogPrefix}UI Command: {command.Command}/{command.Mode}/{command.Value}/{parameters}");
        }
    }
    public class CommandModel
    {
        public Commands Command { get; set; }
        public CommandModes Mode { get; set; }
        public object? Value { get; set; }
        /// <summary>
        /// The delay is stored boxed in Value, which SetAndReleaseCommandTask reads as an int.
        /// </summary>
        public CommandModel(Commands command, CommandModes mode, int releaseDelayMs)
        {
            Command = command;
            Value = releaseDelayMs;
            Mode = mode;
        }
        public CommandModel(Commands command, CommandModes mode)
        {
            Command = command;
            Value = null;
            Mode = mode;
        }

        /// <summary>
        /// Passing a CommandModes value selects the (command, mode) constructor rather than this
        /// one; this form always uses Set.
        /// </summary>
        public CommandModel(Commands command, object? value = null)
        {
            Command = command;
            Value = value;
            Mode = CommandModes.Set;
        }
        public CommandModel(Commands command)
        {
            Command = command;
            Value = null;
            Mode = CommandModes.Set;
        }
    }
}
