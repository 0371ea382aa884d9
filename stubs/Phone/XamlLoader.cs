// Stand-in for Silverlight's XAML loader: only what App.xaml and MainPage.xaml use. The root
// element is the component itself; elements are made from their xmlns, x:Name goes into the
// root's names, x:Key into resource dictionaries, property elements that the stand-in holds take
// their children, and event attributes hook the root's method of that name. Layout and look are
// the renderer's and are skipped; a missing type or handler is an error.
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private const string ClrNamespace = "clr-namespace:";

        /// <summary>
        /// Reads the XAML embedded at that path in the assembly, or null when there is none.
        /// </summary>
        internal static XDocument Read(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                return stream == null ? null : XDocument.Load(stream);
            }
        }

        internal static void Load(object component, Assembly assembly, string path)
        {
            XDocument xaml = Read(assembly, path);
            if (xaml == null)
                throw new IOException("No XAML at " + path + " in " + assembly.GetName().Name);

            Apply(component, xaml.Root, component);
        }

        private static void Apply(object element, XElement xaml, object root)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                EventInfo e = element.GetType().GetEvent(attribute.Name.LocalName);
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)element).Name = attribute.Value;
                    ((FrameworkElement)root).names[attribute.Value] = element;
                }
                else if (attribute.Name.Namespace == XNamespace.None && e != null)
                {
                    MethodInfo handler = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (handler == null)
                        throw new MissingMethodException(root.GetType().FullName, attribute.Value);

                    e.AddEventHandler(element, Delegate.CreateDelegate(e.EventHandlerType, root, handler));
                }
            }

            foreach (XElement child in xaml.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    Add(element, child, root);
                    continue;
                }

                object property = element.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1))?.GetValue(element);
                if (property != null)
                {
                    foreach (XElement item in child.Elements())
                        Add(property, item, root);
                }
            }
        }

        private static void Add(object parent, XElement xaml, object root)
        {
            string ns = xaml.Name.NamespaceName;
            if (ns != Presentation && !ns.StartsWith(ClrNamespace))
                throw new TypeLoadException("Unknown XAML namespace " + ns);

            string name = (ns == Presentation ? "System.Windows.Controls" : ns.Substring(ClrNamespace.Length).Split(';')[0]) + "." + xaml.Name.LocalName;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new TypeLoadException("No type " + name + " for XAML element " + xaml.Name.LocalName);

            object child = Activator.CreateInstance(type);
            Apply(child, xaml, root);

            object target = parent.GetType().GetProperty("Children")?.GetValue(parent) ?? parent;
            if (target is IDictionary dictionary)
                dictionary.Add((string)xaml.Attribute(X + "Key"), child);
            else if (target is IList list)
                list.Add(child);
            else
                parent.GetType().GetProperty("Content").SetValue(parent, child);
        }
    }
}
