// Plain stand-in for Xamarin.Forms.Xaml: XAML is not rendered here. LoadFromXaml reads the embedded .xaml of
// a page or view, sets the root's plain Title, creates the elements named with x:Name, and creates the app's
// own nested views (outside data templates) as the root's children, so that their constructors run as on a
// phone. Bindings, converters and styles are not evaluated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public static class Extensions
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string ClrNamespace = "clr-namespace:";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var root = FindXaml(callingType) ?? throw new InvalidOperationException("No embedded XAML for " + callingType.FullName);
            var title = (string)root.Attribute("Title");
            if (view is Page page && title != null && !title.StartsWith("{"))
            {
                page.Title = title;
            }

            Create(root.Elements(), view as Element, view, callingType);
            return view;
        }

        static XElement FindXaml(Type type)
        {
            foreach (var name in type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                using (var stream = type.Assembly.GetManifestResourceStream(name))
                {
                    var root = XDocument.Load(stream).Root;
                    if ((string)root.Attribute(X + "Class") == type.FullName)
                    {
                        return root;
                    }
                }
            }
            return null;
        }

        /// <summary>The name bound to IsEnabled beside a Command bound to this name, in the XAML of these views; else null.</summary>
        internal static string EnabledBinding(IEnumerable<Element> views, string command)
        {
            return views.Select(v => FindXaml(v.GetType())).Where(root => root != null)
                .SelectMany(root => root.DescendantsAndSelf())
                .Where(e => Bound((string)e.Attribute("Command")) == command)
                .Select(e => Bound((string)e.Attribute("IsEnabled")))
                .FirstOrDefault(name => name != null);
        }

        static string Bound(string value)
        {
            return value != null && value.StartsWith("{Binding ") ? value.Substring(9).TrimEnd('}').Trim() : null;
        }

        static void Create(IEnumerable<XElement> elements, Element parent, object root, Type rootType)
        {
            foreach (var element in elements.Where(e => e.Name.LocalName != "DataTemplate"))
            {
                var name = (string)element.Attribute(X + "Name");
                Type type = null;
                if (name != null)
                {
                    type = typeof(Element).Assembly.GetType("Xamarin.Forms." + element.Name.LocalName, true);
                }
                else if (element.Name.NamespaceName.StartsWith(ClrNamespace))
                {
                    var ns = element.Name.NamespaceName.Substring(ClrNamespace.Length).Split(';')[0];
                    type = rootType.Assembly.GetType(ns + "." + element.Name.LocalName);
                }

                var created = type != null && typeof(Element).IsAssignableFrom(type)
                    ? (Element)Activator.CreateInstance(type)
                    : null;
                if (created != null)
                {
                    created.Parent = parent;
                    parent?.Children.Add(created);
                    if (name != null)
                    {
                        rootType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                            ?.SetValue(root, created);
                    }
                }

                Create(element.Elements(), created ?? parent, root, rootType);
            }
        }
    }
}
