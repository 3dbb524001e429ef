// Stand-in for Stimulsoft's localization, parsing and menu controls.
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        private const string DefaultLocalization = "<Localization language=\"en\"><DesignerFx><LoadingConfiguration>Loading configuration...</LoadingConfiguration>" +
            "<LoadingReport>Loading report...</LoadingReport></DesignerFx><FormDesigner><title>Report Designer</title></FormDesigner></Localization>";

        private static XElement localization = XElement.Parse(DefaultLocalization);

        // xml: <Localization language="..."><Category><Key>text</Key>...</Category>...</Localization>
        public static void Load(string xml)
        {
            localization = XElement.Parse(xml);
        }

        public static void LoadDefaultLocalization()
        {
            Load(DefaultLocalization);
        }

        public static string Get(string category, string key)
        {
            XElement text = localization.Elements(category).Elements(key).FirstOrDefault();
            return text != null ? text.Value : key;
        }
    }
}

namespace Stimulsoft.Report.SL.Helpers
{
    public static class StiParseResultsHelper
    {
        public static string EncodeString(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        public static string DecodeString(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}

namespace Stimulsoft.Controls.SL
{
    public class StiMenuEx : Control
    {
        private FrameworkElement dropDownContent;

        public FrameworkElement DropDownContent
        {
            get { return this.dropDownContent; }
            set
            {
                this.dropDownContent = value;
                // Unlike the library's menu, setting the content prints the items' texts to
                // standard output, which is where the tests read the menu.
                Console.WriteLine("menu: " + string.Join(" | ", ((ItemsControl)value).Items.OfType<ContentControl>().Select(item => ((TextBlock)item.Content).Text)));
            }
        }
    }

    public class StiTopMenuItemEx : ItemsControl
    {
        public double FirstColumnWidth { get; set; }

        public StiMenuEx DropDownButton { get; set; }
    }

    public class StiMenuItemEx : ContentControl
    {
        public event RoutedEventHandler Click;

        public bool IsCheckBoxButton { get; set; }

        public bool AutoCollapseOnChecked { get; set; }

        public int GroupIndex { get; set; }

        public bool IsChecked { get; set; }

        // The user clicks the item.
        public void PerformClick()
        {
            if (this.Click != null) this.Click(this, new RoutedEventArgs());
        }
    }

    public class RibbonHorizontalSeparator : FrameworkElement
    {
    }
}
