// The console host of the Xamarin.Forms stand-in: it does the phone's part for a person at a terminal (or for
// a test). It runs each step on one thread under a SynchronizationContext that counts started and completed
// operations, prints the page shown with its bound state, and reads one command line at a time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public static class ConsoleHost
    {
        /// <summary>Answers an alert with two buttons, given its accept text: true accepts.</summary>
        public static Func<string, bool> AlertAnswer = accept => false;

        /// <summary>The alerts raised in the last step, as "title: message".</summary>
        public static readonly List<string> Alerts = new List<string>();

        /// <summary>The page the user sees now.</summary>
        public static Page CurrentPage => Application.Current?.MainPage?.Visible;

        internal static bool Alert(string title, string message, string accept, string cancel)
        {
            Alerts.Add(title + ": " + message);
            Console.WriteLine("ALERT " + title + ": " + message + " [" + (accept == null ? cancel : accept + "/" + cancel) + "]");
            return accept != null && AlertAnswer(accept);
        }

        /// <summary>Runs one step, and all that it starts, to its end on this thread.</summary>
        public static void Run(Action step)
        {
            var previous = SynchronizationContext.Current;
            var context = new StepContext();
            Alerts.Clear();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                context.Post(state => step(), null);
                context.Pump();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Reads commands until quit or the end of input, showing the page after each.</summary>
        public static void Loop(TextReader input)
        {
            AlertAnswer = accept =>
            {
                var answer = input.ReadLine()?.Trim();
                return answer == "ok" || answer == accept;
            };
            Show();
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                Action step;
                try
                {
                    step = Plan(line.Trim().Split(new[] { ' ' }, 3));
                }
                catch (Exception e) when (!(e is TargetInvocationException))
                {
                    Console.WriteLine("? " + e.Message);
                    continue;
                }

                try
                {
                    Run(step);
                }
                catch (Exception e)
                {
                    // An unhandled exception ends the app, as on a phone.
                    Console.WriteLine("CRASH " + e);
                    return;
                }
                Show();
            }
        }

        /// <summary>Reads a command line into the step it takes; bad input throws before anything runs.</summary>
        static Action Plan(string[] words)
        {
            var page = CurrentPage;
            var argument = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "set":
                    return Setter(page, words[1], argument);
                case "pick":
                    var parts = argument.Split(' ');
                    var item = ((IList)Get(page, parts[0]))[int.Parse(parts[1])];
                    return Setter(page, words[1], item);
                case "tap":
                    var command = Get(page, words[1]) as ICommand ?? throw new InvalidOperationException(words[1] + " is not a command here");
                    CheckEnabled(page, words[1]);
                    var first = words[1].Split('.')[0];
                    var prefix = Nested(page).Any(v => v.HasOwnBindingContext && v.GetType().Name == first) ? first + "." : "";
                    object parameter = argument.Length > 0 ? argument : null;
                    try
                    {
                        parameter = argument.Length > 0 ? Get(page, prefix + argument) : null;
                    }
                    catch (Exception e) when (!(e is TargetInvocationException))
                    {
                        // Not a path: the text itself.
                    }
                    return () => command.Execute(parameter);
                case "back":
                    return () => (Application.Current.MainPage as NavigationPage)?.Pop();
                case "show":
                    return () => { };
                default:
                    throw new InvalidOperationException("commands: set, pick, tap, back, show, quit");
            }
        }

        /// <summary>Refuses a tap on a command whose button has IsEnabled bound, in the XAML shown, to a value that is false now.</summary>
        static void CheckEnabled(Page page, string path)
        {
            var dot = path.LastIndexOf('.');
            var name = path.Substring(dot + 1);
            var owner = dot < 0 ? Context(page, ref path) : Get(page, path.Substring(0, dot));
            var enabled = Xaml.Extensions.EnabledBinding(new Element[] { page }.Concat(Nested(page)), name);
            if (enabled != null && !(bool)Property(owner, enabled).GetValue(owner))
            {
                throw new InvalidOperationException(name + " is not enabled: " + enabled + " is false");
            }
        }

        static IEnumerable<Element> Nested(Element element)
        {
            return element.Children.SelectMany(child => new[] { child }.Concat(Nested(child)));
        }

        /// <summary>The context a path starts on: a nested view's own, when the path starts with its class name.</summary>
        static object Context(Page page, ref string path)
        {
            var first = path.Split('.')[0];
            var view = Nested(page).FirstOrDefault(v => v.HasOwnBindingContext && v.GetType().Name == first);
            if (view == null)
            {
                return page?.BindingContext;
            }
            path = path.Substring(Math.Min(path.Length, first.Length + 1));
            return view.BindingContext;
        }

        /// <summary>The value at a path on the page shown, as the console's commands read it.</summary>
        public static object Get(string path) => Get(CurrentPage, path);

        static object Get(Page page, string path)
        {
            var value = Context(page, ref path);
            foreach (var segment in path.Split('.').Where(s => s.Length > 0))
            {
                var name = segment.Split('[')[0];
                value = Property(value, name).GetValue(value);
                if (segment.Contains("["))
                {
                    var index = int.Parse(segment.Split('[', ']')[1]);
                    var list = value as IList ?? throw new InvalidOperationException(name + " is not a list");
                    if (index >= list.Count)
                    {
                        throw new InvalidOperationException(segment + " is out of range");
                    }
                    value = list[index];
                }
            }
            return value;
        }

        static Action Setter(Page page, string path, object value)
        {
            var dot = path.LastIndexOf('.');
            var owner = dot < 0 ? Context(page, ref path) : Get(page, path.Substring(0, dot));
            var property = Property(owner, path.Substring(dot + 1));
            if (value is string text && property.PropertyType != typeof(string))
            {
                value = Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture);
            }
            return () => property.SetValue(owner, value);
        }

        static PropertyInfo Property(object owner, string name)
        {
            return owner?.GetType().GetProperties().FirstOrDefault(p => p.Name == name) ?? throw new InvalidOperationException("no " + name + " here");
        }

        /// <summary>Prints the page shown and the bound state of it and of each nested view with a context of its own.</summary>
        public static void Show()
        {
            var page = CurrentPage;
            Console.WriteLine("PAGE " + page?.GetType().Name + ": " + page?.Title);
            if (page == null)
            {
                return;
            }
            Describe(page.BindingContext, "  ");
            foreach (var view in Nested(page).Where(v => v.HasOwnBindingContext))
            {
                Console.WriteLine("  " + view.GetType().Name + ":");
                Describe(view.BindingContext, "    ");
            }
        }

        static void Describe(object context, string indent)
        {
            if (context == null)
            {
                return;
            }
            var commands = new List<string>();
            foreach (var property in Readable(context))
            {
                object value;
                try
                {
                    value = property.GetValue(context);
                }
                catch (TargetInvocationException)
                {
                    // Not bound on this page.
                    continue;
                }

                if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                {
                    commands.Add(property.Name);
                }
                else if (value is IEnumerable list && !(value is string))
                {
                    Console.WriteLine(indent + property.Name + ":");
                    Items(list, indent + "  ");
                }
                else
                {
                    Console.WriteLine(indent + property.Name + " = " + Plain(value));
                }
            }
            Console.WriteLine(indent + "commands: " + string.Join(", ", commands));
        }

        static void Items(IEnumerable list, string indent)
        {
            var i = 0;
            foreach (var item in list)
            {
                Console.WriteLine(indent + "[" + i++ + "] " + Plain(item));
                if (item is IEnumerable group && !(item is string))
                {
                    Items(group, indent + "    ");
                }
            }
        }

        static IEnumerable<PropertyInfo> Readable(object value)
        {
            return value.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }

        static bool IsPlain(Type type) => type.IsValueType || type == typeof(string);

        static string Plain(object value)
        {
            if (value == null || IsPlain(value.GetType()))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture)?.Replace("\n", "\\n") ?? "null";
            }
            var values = Readable(value).Where(p => IsPlain(p.PropertyType)).Select(p => p.Name + "=" + Plain(p.GetValue(value)));
            return "{" + string.Join(", ", values) + "}";
        }

        sealed class StepContext : SynchronizationContext
        {
            readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            int _operations;

            public override void Post(SendOrPostCallback callback, object state) => _queue.Add(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state) => callback(state);

            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted() => Interlocked.Increment(ref _operations);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _operations);
                _queue.Add(() => { });
            }

            /// <summary>Runs what is posted until the queue is empty and no operation is left running.</summary>
            public void Pump()
            {
                while (true)
                {
                    if (_queue.TryTake(out var next, Volatile.Read(ref _operations) > 0 ? 30000 : 0))
                    {
                        next();
                    }
                    else if (Volatile.Read(ref _operations) == 0)
                    {
                        return;
                    }
                    else
                    {
                        throw new TimeoutException("A step was still running after 30 seconds.");
                    }
                }
            }
        }
    }
}
