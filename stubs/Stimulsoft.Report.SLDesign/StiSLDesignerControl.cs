// Stand-in for Stimulsoft's Silverlight report designer: it shows what it is asked to show as one
// line each on standard output.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Stimulsoft.Base.Localization;
using Stimulsoft.Controls.SL;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report.SLDesign
{
    public class StiSLDesignerControl : Control
    {
        private StiReport report;

        public string WebUri { get; set; }

        public StiMenuEx ButtonLanguage { get; } = new StiMenuEx();

        public StiPageLoadingMode PageLoadingMode { get; set; }

        public StiDesignerPreviewControl DesignerPreviewControl { get; } = new StiDesignerPreviewControl();

        public StiRestrictions Restrictions { get; set; }

        public StiReport Report
        {
            get { return this.report; }
            set
            {
                this.report = value;
                // The library's designer opens the assigned report for editing; this setter only
                // stores it and prints its size.
                Console.WriteLine("report opened: " + value.Bytes.Length + " bytes");
            }
        }

        public bool IsWeb()
        {
            return !string.IsNullOrEmpty(this.WebUri);
        }

        public void Localize()
        {
            Console.WriteLine("localized: " + StiLocalization.Get("FormDesigner", "title"));
        }

        public void StartProgressInformation(string text, Visibility cancelVisibility, bool isIndeterminate)
        {
            Console.WriteLine("progress: " + text);
        }

        public void SetLabelProgress(string text)
        {
            Console.WriteLine("progress: " + text);
        }

        public void CloseProgressInformation()
        {
            Console.WriteLine("progress closed");
        }

        public void ApplyMainMenuConfiguration()
        {
            Console.WriteLine("main menu off: " + string.Join(", ", typeof(StiDesignerSLOptions.MainMenu).GetFields()
                .Where(field => field.FieldType == typeof(bool) && !(bool)field.GetValue(null)).Select(field => field.Name)));
        }
    }

    public class StiDesignerPreviewControl
    {
        public int initInvokeZoom;

        public double initZoom;
    }

    public static class StiSLUpdater
    {
        // The demo label stays shown: this stand-in has nothing that hides it.
        public static void UpdateLabelDemo(StiSLDesignerControl designer)
        {
        }
    }

    public static class StiDesignerSLOptions
    {
        public static class MainMenu
        {
            public static string ExitUrl;

            public static bool NewEnabled = true, ReportEnabled = true, PageEnabled = true, DesignerEnabled = true,
                SaveReportEnabled = true, SaveReportAsEnabled = true, OpenReportFromGoogleDocsEnabled = true,
                SaveReportAsToGoogleDocs = true, OpenReportEnabled = true, CloseEnabled = true, SavePageAsEnabled = true,
                OpenPageEnabled = true, DeletePageEnabled = true, OptionsEnabled = true, CheckIssuesEnabled = true,
                ExitEnabled = true;
        }

        public static class Dictionary
        {
            public static bool AllowModifyConnections = true, AllowModifyDataSources = true;
        }
    }
}
