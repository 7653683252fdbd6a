/*
 * Collects routed-event and handler pairs in arrival order, then registers every collected pair on
 * a given element through AttachTo; Dispose empties the queue and drops it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
namespace A
{
internal class RoutedEventHandlerQueue : System.IDisposable
{
private System.Collections.Generic.Queue<HandlerEntry> m_handlers= new System.Collections.Generic.Queue<HandlerEntry>();
public RoutedEventHandlerQueue()
{
}
public void Dispose()
{
System.GC.SuppressFinalize(this);
Dispose(true);
}
private void Dispose(bool disposing)
{
if(disposing)
this.m_handlers.Clear();
this.m_handlers=null;
}
public void Add(System.Windows.RoutedEvent routedEvent, System.Windows.RoutedEventHandler handler)
{
this.m_handlers.Enqueue(new HandlerEntry {Handler=handler, Event=routedEvent});
}
public void AttachTo(System.Windows.UIElement element)
{
if(element==null)
throw new ArgumentException(DM.C(48146));
if(this.m_handlers.Count==0)
return;
// Entries are read, not dequeued, so the same queue can be attached to several elements in turn.
foreach(HandlerEntry entry in this.m_handlers)
element.AddHandler(entry.Event, entry.Handler);
}
private struct HandlerEntry
{
public System.Windows.RoutedEventHandler Handler;
public System.Windows.RoutedEvent Event;
}
}
}
