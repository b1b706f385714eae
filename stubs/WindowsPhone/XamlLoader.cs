// Stands in for the phone's runtime: the XAML loader behind Application.LoadComponent. It builds an
// embedded .xaml onto its component: the elements, the attributes that the stand-in has a property
// for, Grid.Row and Grid.Column, the property elements, the event handlers and the x:Names.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Reads the .xaml that an assembly embeds under its file name.
        /// </summary>
        internal static XElement Read(Assembly assembly, string file)
        {
            using (Stream stream = assembly.GetManifestResourceStream(file))
            {
                if (stream == null)
                    throw new InvalidOperationException(assembly.GetName().Name + " holds no " + file + ".");
                return XElement.Load(stream);
            }
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            // "/NumberDrum;component/MainPage.xaml"
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            var names = new Dictionary<string, object>();
            Fill(component, Read(Assembly.Load(parts[0]), parts[1]), component, names);
            if (component is FrameworkElement element)
                element.names = names;
        }

        static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes())
                Set(target, attribute, component, names);

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    // A property element such as Grid.RowDefinitions fills that collection; one the
                    // stand-in has no property for, such as Application.Resources, is skipped.
                    var list = target.GetType().GetProperty(child.Name.LocalName.Split('.')[1])?.GetValue(target) as IList;
                    if (list != null)
                        foreach (XElement item in child.Elements())
                            list.Add(Create(item, component, names));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, component, names));
                else
                    target.GetType().GetProperty("Content").SetValue(target, Create(child, component, names));
            }
        }

        static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            // The default namespace holds System.Windows and its sub-namespaces; a prefix names a
            // clr-namespace, whatever assembly it gives.
            string ns = element.Name.NamespaceName;
            ns = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : null;
            foreach (Type type in typeof(XamlLoader).Assembly.GetExportedTypes())
            {
                if (type.Name == element.Name.LocalName && (ns == null ? type.Namespace.StartsWith("System.Windows") : type.Namespace == ns))
                {
                    object instance = Activator.CreateInstance(type);
                    Fill(instance, element, component, names);
                    return instance;
                }
            }
            throw new InvalidOperationException("The phone stand-in has no element " + element.Name.LocalName + ".");
        }

        static void Set(object target, XAttribute attribute, object component, Dictionary<string, object> names)
        {
            string name = attribute.Name.LocalName;
            string value = attribute.Value;
            // Theme resources are not stood in for.
            if (attribute.IsNamespaceDeclaration || value.StartsWith("{"))
                return;

            if (attribute.Name.Namespace == x)
            {
                if (name == "Name")
                {
                    names[value] = target;
                    ((FrameworkElement)target).Name = value;
                }
            }
            else if (name == "Grid.Row")
                Grid.SetRow((UIElement)target, int.Parse(value));
            else if (name == "Grid.Column")
                Grid.SetColumn((UIElement)target, int.Parse(value));
            else if (target.GetType().GetEvent(name) is EventInfo e)
            {
                // An event attribute names a method of the component, the page or the App.
                MethodInfo handler = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                e.AddEventHandler(target, handler.CreateDelegate(e.EventHandlerType, component));
            }
            else if (target.GetType().GetProperty(name) is PropertyInfo property && property.CanWrite)
                property.SetValue(target, Convert(value, property.PropertyType));
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value);
            // The pages size their rows and columns "Auto" or "*".
            if (type == typeof(GridLength))
                return new GridLength(1, value == "Auto" ? GridUnitType.Auto : GridUnitType.Star);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
