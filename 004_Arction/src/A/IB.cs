/*
 * Declares a callback type that takes one KB argument and returns nothing.
 */
namespace A
{
    internal delegate void NodeEventHandler( KB sender );
}
