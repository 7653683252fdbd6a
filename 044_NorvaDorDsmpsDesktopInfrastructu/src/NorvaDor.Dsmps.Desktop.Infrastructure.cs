/*
 * Holds a bindable user session class with no members of its own, plus two abstract bases, one for
 * user controls and one for windows, that pass the WPF Loaded event on to the view model. When the
 * DataContext is a BaseViewModel, its OnLoaded raises that model's Loaded event; any other context
 * is ignored.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure {
    using Microsoft.Practices.Unity;
    using Prism.Mvvm;
    
    
    public class UserSession : BindableBase, IUserSession {
        
        public UserSession() {
        }
    }
}

namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using System.Windows;
    using System.Windows.Controls;
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    
    
    public abstract class BaseView : UserControl {
        
        protected BaseView() {
            this.Loaded += ViewLoaded;
        }
        
        /// <summary>
        /// This is virtual so derived views can replace the forwarding; WPF may raise Loaded again
        /// each time the view re-enters the visual tree.
        /// </summary>
        public virtual void ViewLoaded(object sender, RoutedEventArgs e) {
            BaseViewModel viewModel = this.DataContext as BaseViewModel;
            viewModel?.OnLoaded();
        }
    }
    
    public abstract class BaseWindowView : Window {
        
        protected BaseWindowView() {
            this.Loaded += ViewLoaded;
        }
        
        public virtual void ViewLoaded(object sender, RoutedEventArgs e) {
            BaseViewModel viewModel = this.DataContext as BaseViewModel;
            viewModel?.OnLoaded();
        }
    }
}
