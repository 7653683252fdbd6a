/*
 * Base for view models that are dependency objects, carrying a command list, an activation state
 * and property-change and observer notifications. Activation runs through the IsActive dependency
 * property, whose change callback calls Activate or Deactivate. The _isActivated flag limits each
 * real transition to one OnActivate or OnDeactivate call and one event. The attached
 * UseOnDemandActivation property ties IsActive to the Loaded and Unloaded events of a view element
 * whose DataContext is the view model. Dispose goes through Release, which disposes the commands
 * and then calls the OnRelease hook.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.Wind
{
	public abstract class ViewModelBase : DependencyObject,
		INotifyPropertyChanged,
		IObservedObject,
		IDisposable
	{
		#region Commands handling

		/// <summary>
		/// Owns every command added through the helpers below, and Release disposes it.
		/// </summary>
		CommandCollection _commands;

		/// <summary>
		/// Get all commands
		/// </summary>
		public ReadOnlyObservableCollection<CommandModel> Commands { get { return _commands.Commands; } }
		/// <summary>
		/// Get only visible commands
		/// </summary>
		public ReadOnlyObservableCollection<CommandModel> VisibleCommands { get { return _commands.VisibleCommands; } }
		/// <summary>
		/// Get only commands intended for tool bars
		/// </summary>
		public IEnumerable<CommandModel> ToolBarCommands { get { return _commands.ToolBarCommands; } }
		/// <summary>
		/// Get only commands intended for menus
		/// </summary>
		public IEnumerable<CommandModel> MenuCommands { get { return _commands.MenuCommands; } }

		#endregion Commands handling

		public event EventHandler Activated;
		public event EventHandler Deactivated;

		#region UseOnDemandActivation property

		public static readonly DependencyProperty UseOnDemandActivationProperty =
			DependencyProperty.RegisterAttached("UseOnDemandActivation", typeof(bool), typeof(ViewModelBase),
				new FrameworkPropertyMetadata(false, OnChangedUseOnDemandActivation));

		public static bool GetUseOnDemandActivation(DependencyObject obj)
		{
			return (bool)obj.GetValue(UseOnDemandActivationProperty);
		}

		public static void SetUseOnDemandActivation(DependencyObject obj, bool value)
		{
			obj.SetValue(UseOnDemandActivationProperty, value);
		}

		/// <summary>
		/// The view model is looked up from the element's DataContext at the moment this property
		/// changes. If the DataContext is not a ViewModelBase at that moment, no handlers are
		/// attached.
		/// </summary>
		private static void OnChangedUseOnDemandActivation(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			FrameworkElement f = o as FrameworkElement;

			if (null != f)
			{
				ViewModelBase vm = f.DataContext as ViewModelBase;

				if (null != vm)
				{
					if ((bool)args.NewValue)
					{
						// Starts from the element's current state, so an element not yet loaded
						// leaves the view model inactive until Loaded fires.
						vm.IsActive = f.IsLoaded;

						f.Loaded += OnElementLoaded;
						f.Unloaded += OnElementUnloaded;
					}
					else
					{
						// force activation before removing event handlers from the control
						vm.IsActive = true;

						f.Loaded -= OnElementLoaded;
						f.Unloaded -= OnElementUnloaded;
					}
				}
			}
		}

		#endregion UseOnDemandActivation property

		#region IsActive property

		public static readonly DependencyProperty IsActiveProperty =
			DependencyProperty.Register("IsActive", typeof(bool), typeof(ViewModelBase),
				new FrameworkPropertyMetadata(false, OnChangedIsActive));

		public bool IsActive
		{
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		private static void OnChangedIsActive(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			ViewModelBase vm = o as ViewModelBase;

			if (null != vm)
			{
				// WPF calls this only when the value really changes, and Activate and Deactivate
				// guard again with _isActivated.
				if (vm.IsActive)
					vm.Activate();
				else
					vm.Deactivate();
			}
		}

		#endregion IsActive property

		public ViewModelBase()
		{
			_commands = new CommandCollection();
		}

		#region Helper methods

		/// <summary>
		/// DataContext is read again on each event, so the view model in place at unload time is
		/// the one deactivated.
		/// </summary>
		private static void OnElementUnloaded(object sender, RoutedEventArgs e)
		{
			FrameworkElement f = sender as FrameworkElement;

			if (null != f)
			{
				ViewModelBase vm = f.DataContext as ViewModelBase;

				if (null != vm)
					vm.IsActive = false;
			}
		}

		private static void OnElementLoaded(object sender, RoutedEventArgs e)
		{
			FrameworkElement f = sender as FrameworkElement;

			if (null != f)
			{
				ViewModelBase vm = f.DataContext as ViewModelBase;

				if (null != vm)
					vm.IsActive = true;
			}
		}

		public XElement Serialize()
		{
			return OnSerialize();
		}

		internal void Release()
		{
			// The command collection is disposed first, then the derived OnRelease hook runs.
			_commands.Dispose();
			OnRelease();
		}

		#endregion Helper methods

		#region Commands related

		protected IDisposable BeginCommandsUpdate()
		{
			return _commands.BeginUpdate();
		}

		protected void AddCommand(CommandModel command)
		{
			_commands.AddCommand(command);
		}

		protected void AddHiddenCommand(CommandModel command)
		{
			// The command is marked invisible before it is added; a null command is passed to the
			// collection unchanged.
			if (null != command)
				command.IsVisible = false;

			_commands.AddCommand(command);
		}

		protected void ClearCommands(bool disposeCommands = true)
		{
			// By default the removed commands are disposed too; pass false to leave them
			// undisposed.
			_commands.ClearCommands(disposeCommands);
		}

		#endregion Commands related

		public void Dispose()
		{
			Release();
		}

		/// <summary>
		/// Records whether the activation hook last ran, so repeated Activate or Deactivate calls
		/// do nothing.
		/// </summary>
		private bool _isActivated;

		private void Activate()
		{
			if (!_isActivated)
			{
				// Set before the hook and event run, so a nested Activate call made from them
				// returns early.
				_isActivated = true;
				this.OnActivate();
				this.SendEvent(Activated);
			}
		}

		private void Deactivate()
		{
			if (_isActivated)
			{
				_isActivated = false;
				this.OnDeactivate();
				this.SendEvent(Deactivated);
			}
		}

		private bool IsOnUIThread()
		{
			// Compares the thread that owns this object's Dispatcher, the one it was created on,
			// with the application dispatcher's thread. The calling thread is not consulted.
			return (base.Dispatcher.Thread.ManagedThreadId == Application.Current.Dispatcher.Thread.ManagedThreadId);
		}

		[Conditional("Debug")]
		protected void VerifyCalledOnUIThread() { }

		private PropertyChangedEventHandler _propertyChangedEvent;

		protected void SendPropertyChanged(string propertyName)
		{
			// Copies the delegate first, so a handler removed between the null check and the call
			// cannot cause a null invocation.
			var e = _propertyChangedEvent; if (e != null) e(this, new PropertyChangedEventArgs(propertyName));
		}

		public event EventHandler ObserverNotification;
		public bool IsObserverRefreshing { get; set; }

		protected void SendObserverNotification()
		{
			if (ObserverNotification != null)
			{
				// If called on the UI thread then just send the notification synchronously
				if (IsOnUIThread())
				{
					ObserverNotification(this, EventArgs.Empty);
				}
				else
				{
					// The deferred lambda rereads ObserverNotification, so the subscribers present
					// when it runs are the ones notified.
					this.DelayRun(() => { var h = ObserverNotification; if (h != null) h(this, EventArgs.Empty); });
				}
			}
		}

		protected void SendEvent(EventHandler @event)
		{
			if (null != @event)
				@event(this, EventArgs.Empty);
		}

		#region Methods to be overridden when deriving from ViewModelBase

		/// <summary>
		/// Default serialization is an empty ViewModel element; derived classes override it to add
		/// their state.
		/// </summary>
		protected virtual XElement OnSerialize()
		{
			return new XElement("ViewModel");
		}

		protected virtual void OnRelease() { }

		protected virtual void OnActivate() { }
		protected virtual void OnDeactivate() { }

		protected virtual void OnBeginEdit() { }
		protected virtual void OnCancelEdit() { }
		protected virtual void OnEndEdit() { }

		#endregion Methods to be overridden when deriving from ViewModelBase

		#region INotifyPropertyChanged members

		/// <summary>
		/// Subscriptions are stored in _propertyChangedEvent, which SendPropertyChanged invokes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged { add { _propertyChangedEvent += value; } remove { _propertyChangedEvent -= value; } }

		#endregion INotifyPropertyChanged members
	}
}
