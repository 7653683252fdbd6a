/*
 * Sends the same C-pump speed command to every device in the array given at construction. Absolute
 * buttons send CPumpSpeed with 0, 50, 75 or 100, and the step buttons send CPumpSpeedUp or
 * CPumpSpeedDown; each handler builds one CommandModel and passes it to SendToAll.
 */
using System.Windows;
using System.Windows.Controls;
using PumpControl;
using static PumpControl.Commands.DeviceCommands;
using Device = PumpControl.Device;
namespace PumpControl_UI.UserControls;
//===============================================================================
public partial class UCMultiCPumpControlField : UserControl
    {
	//-------------------------------------------------------------------------------

	private readonly Device[] devices;

	//-------------------------------------------------------------------------------

	public UCMultiCPumpControlField (Device[] devices)
        {
        // The array reference is stored, so later changes to its slots are seen by SendToAll.
        this.devices = devices;
        InitializeComponent ();
        }
	
	//-------------------------------------------------------------------------------

	private void BtnSpeed0_Click (object sender, RoutedEventArgs e)
        {
        // Absolute speed buttons set the C-pump speed in percent.
        float motorSpeed = 0;
        SendToAll (new CommandModel (Commands.CPumpSpeed, motorSpeed));
        }
	
	private void BtnSpeed1_Click (object sender, RoutedEventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeed, 50f));
        }

	private void BtnSpeed2_Click (object sender, RoutedEventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeed, 75f));
        }

	private void BtnSpeed3_Click (object sender, RoutedEventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeed, 100f));
        }
	
	//-------------------------------------------------------------------------------

	private void BtnUp2_Pressed (object sender, System.EventArgs e)
        {
        // Step buttons fire on press rather than click; up uses CPumpSpeedUp and down
        // uses CPumpSpeedDown with a step of 1 or 5.
        SendToAll (new CommandModel (Commands.CPumpSpeedUp, 5f));
        }
	
	private void BtnUp_Pressed (object sender, System.EventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeedUp, 1f));
        }

	private void BtnDown_Pressed (object sender, System.EventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeedDown, 1f));
        }

	private void BtnDown2_Pressed (object sender, System.EventArgs e)
        {
        SendToAll (new CommandModel (Commands.CPumpSpeedDown, 5f));
        }

	//-------------------------------------------------------------------------------

	private void SendToAll (CommandModel command)
        {
        // Null slots are skipped, so a partly filled array works, and one CommandModel instance
        // goes to every device in array order.
        foreach (var device in devices)
            {
            if (device is null)
                continue;

            // An exception from SendCommand ends the loop, so devices after that one receive
            // nothing.
            device.DeviceCommands.SendCommand (command);
            }
        }
    }
