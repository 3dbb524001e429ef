// Stand-in for the Silverlight runtime's Application: start, root visual, host content, unhandled
// exceptions, and LoadComponent, which builds the element tree from an embedded XAML resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        internal void OnStartup(IDictionary<string, string> initParams)
        {
            if (this.Startup != null) this.Startup(this, new StartupEventArgs(initParams));
        }

        internal static void OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
            if (Current != null && Current.UnhandledException != null) Current.UnhandledException(Current, e);
            if (!e.Handled) Console.Error.WriteLine("unhandled: " + exception);
        }

        // resourceLocator: "/Assembly;component/File.xaml"; the file is embedded under its own name.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // Silverlight applies the whole XAML to the component. This stub only creates the
            // root's direct child elements from their clr-namespace type and records their x:Name
            // for FindName. It sets each one as the UserControl's Content, so the last one wins,
            // and it ignores attributes and nested elements.
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            XElement root;
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                root = XElement.Load(stream);
            }
            foreach (XElement child in root.Elements())
            {
                if (child.Name.LocalName.Contains('.')) continue;
                string[] clr = child.Name.NamespaceName.Substring("clr-namespace:".Length).Split(";assembly=");
                UIElement element = (UIElement)Activator.CreateInstance(Type.GetType(clr[0] + "." + child.Name.LocalName + ", " + clr[1], true));
                string name = (string)child.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml"));
                if (name != null) ((FrameworkElement)component).names[name] = element;
                ((UserControl)component).Content = element;
            }
        }
    }

    public class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs(IDictionary<string, string> initParams)
        {
            this.InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            this.ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    public class Content
    {
        public event EventHandler Resized;

        public double ActualWidth { get; private set; }

        public double ActualHeight { get; private set; }

        // The host's part: the plug-in's area got a new size.
        public void Resize(double width, double height)
        {
            // Silverlight's Content has no Resize method; there the plug-in itself sizes the area
            // and raises Resized.
            this.ActualWidth = width;
            this.ActualHeight = height;
            if (this.Resized != null) this.Resized(this, EventArgs.Empty);
        }
    }
}
