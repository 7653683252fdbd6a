/*
 * Internal event-handler delegate taking a sender and ResponseEventArgs, returning nothing.
 */
namespace Licensing
{
	internal delegate void StateChangedHandler(object sender, ResponseEventArgs e);
}
