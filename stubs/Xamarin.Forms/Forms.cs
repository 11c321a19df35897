// Plain stand-in for Xamarin.Forms, which no registry serves here. It holds only the types and members that
// PT Tracker calls, with just enough behaviour for the app's code to run as it does on a phone: pages,
// a navigation stack, appearing and disappearing, alerts answered by the console host, commands and
// dependency registration. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        internal object DefaultValue;
        internal BindingPropertyChangedDelegate PropertyChanged;

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType,
            object defaultValue, BindingPropertyChangedDelegate propertyChanged = null)
        {
            return new BindableProperty { DefaultValue = defaultValue, PropertyChanged = propertyChanged };
        }
    }

    public class BindableObject
    {
        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        object _bindingContext;

        /// <summary>Its own context, else the one of the element that holds it.</summary>
        public object BindingContext
        {
            get { return _bindingContext ?? (this as Element)?.Parent?.BindingContext; }
            set { _bindingContext = value; }
        }

        internal bool HasOwnBindingContext => _bindingContext != null;

        public object GetValue(BindableProperty property)
        {
            return _values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            var old = GetValue(property);
            _values[property] = value;
            if (!Equals(old, value))
            {
                property.PropertyChanged?.Invoke(this, old, value);
            }
        }
    }

    public class Element : BindableObject
    {
        internal readonly List<Element> Children = new List<Element>();

        public Element Parent { get; internal set; }
    }

    public class VisualElement : Element
    {
        INavigation _navigation;

        /// <summary>A proxy that acts once the page that holds this element stands in a navigation stack.</summary>
        public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));
    }

    public class View : VisualElement { }

    public class ContentView : View { }

    public class Entry : View
    {
        public Color TextColor { get; set; }

        /// <summary>
        /// This event is never raised in this stub, which gives Entry no Text; Xamarin.Forms raises
        /// it whenever the text changes.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Editor : View { }

    public class Picker : View { }

    public class ListView : View
    {
        object _selectedItem;

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // In this stub the event fires on every set, even with the same item, and its
                // arguments are empty; Xamarin.Forms raises ItemSelected only on a change and
                // passes the item.
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs());
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public string NewTextValue { get; set; }
    }

    public class SelectedItemChangedEventArgs : EventArgs { }

    public class Page : VisualElement
    {
        public string Title { get; set; }

        protected virtual void OnAppearing() { }

        protected virtual void OnDisappearing() { }

        internal void SendAppearing() => OnAppearing();

        internal void SendDisappearing() => OnDisappearing();

        /// <summary>The page the user sees when this one is shown.</summary>
        internal virtual Page Visible => this;

        public Task DisplayAlert(string title, string message, string cancel)
        {
            ConsoleHost.Alert(title, message, null, cancel);
            // In this stub the task completes at once, after the console host records the alert;
            // in Xamarin.Forms it completes only when the user dismisses the alert.
            return Task.CompletedTask;
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Task.FromResult(ConsoleHost.Alert(title, message, accept, cancel));
        }
    }

    public class ContentPage : Page { }

    public class NavigationPage : Page
    {
        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage(Page root)
        {
            root.Parent = this;
            Stack.Add(root);
        }

        internal override Page Visible => Stack[Stack.Count - 1];

        bool Shown => Application.Current?.MainPage == this;

        internal void Push(Page page)
        {
            var covered = Visible;
            page.Parent = this;
            Stack.Add(page);
            if (Shown)
            {
                covered.SendDisappearing();
                page.SendAppearing();
            }
        }

        internal Page Pop()
        {
            if (Stack.Count < 2)
            {
                return null;
            }

            var top = Visible;
            Stack.RemoveAt(Stack.Count - 1);
            if (Shown)
            {
                top.SendDisappearing();
                Visible.SendAppearing();
            }
            return top;
        }

        internal void PopToRoot()
        {
            if (Stack.Count < 2)
            {
                return;
            }

            var top = Visible;
            Stack.RemoveRange(1, Stack.Count - 1);
            if (Shown)
            {
                top.SendDisappearing();
                Visible.SendAppearing();
            }
        }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
    }

    class NavigationProxy : INavigation
    {
        readonly Element _owner;

        public NavigationProxy(Element owner)
        {
            _owner = owner;
        }

        NavigationPage Stack
        {
            get
            {
                for (var element = _owner; element != null; element = element.Parent)
                {
                    if (element.Parent is NavigationPage navigationPage)
                    {
                        return navigationPage;
                    }
                }
                throw new InvalidOperationException("Navigation is not supported outside a NavigationPage.");
            }
        }

        public Task PushAsync(Page page)
        {
            Stack.Push(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => Task.FromResult(Stack.Pop());

        public Task<Page> PopAsync(bool animated) => PopAsync();

        public Task PopToRootAsync()
        {
            Stack.PopToRoot();
            return Task.CompletedTask;
        }
    }

    public class Application : Element
    {
        Page _mainPage;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        /// <summary>Setting it shows that page in place of the one before.</summary>
        public Page MainPage
        {
            get { return _mainPage; }
            set
            {
                var old = _mainPage;
                _mainPage = value;
                old?.Visible.SendDisappearing();
                value?.Visible.SendAppearing();
            }
        }

        /// <summary>
        /// This stub never calls OnStart, OnSleep or OnResume; Xamarin.Forms calls them as the app
        /// starts, sleeps and resumes.
        /// </summary>
        protected virtual void OnStart() { }

        protected virtual void OnSleep() { }

        protected virtual void OnResume() { }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;

        public Command(Action execute) : this(o => execute()) { }

        public Command(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }
    }

    /// <summary>A parameter of another type than T is ignored, as Xamarin.Forms does.</summary>
    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute((T)o)) { }

        public override bool CanExecute(object parameter)
        {
            return parameter is T || (parameter == null && default(T) == null);
        }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            Registered[typeof(T)] = typeof(TImpl);
            Instances.Remove(typeof(T));
        }

        /// <summary>One instance per type; null where nothing is registered.</summary>
        public static T Get<T>() where T : class
        {
            if (!Instances.TryGetValue(typeof(T), out var instance) && Registered.TryGetValue(typeof(T), out var type))
            {
                instance = Activator.CreateInstance(type);
                Instances[typeof(T)] = instance;
            }
            return instance as T;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        /// <summary>
        /// This stub ignores the type, so only Register adds services here; Xamarin.Forms also
        /// registers the types named by this attribute.
        /// </summary>
        public DependencyAttribute(Type implementorType) { }
    }

    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

    public static class Device
    {
        /// <summary>
        /// This stub always gives Desktop; Xamarin.Forms reports the idiom of the device it runs
        /// on.
        /// </summary>
        public static TargetIdiom Idiom => TargetIdiom.Desktop;

        /// <summary>Runs the action after the host's current step, on its one thread.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                // With no context, this stub runs the action at once on the calling thread;
                // Xamarin.Forms always queues it to the main thread.
                action();
                return;
            }
            context.Post(state => action(), null);
        }
    }

    public struct Color
    {
        readonly string _name;

        Color(string name)
        {
            _name = name;
        }

        public static Color Default => default(Color);
        public static Color White => new Color("White");
        public static Color Yellow => new Color("Yellow");
        public static Color Red => new Color("Red");

        public override string ToString() => _name ?? "Default";
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
