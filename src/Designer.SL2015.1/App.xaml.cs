/*
 * Starts the designer. At startup it reads the host's init parameters webUri, ReportGuid and
 * Theme, builds the main page with them, shows it and starts the configuration download. Any
 * unhandled exception is marked handled and shown in a dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Stimulsoft.Report;

namespace Designer.SL
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string webUri = null;
            string reportGuid = null;
            if (e.InitParams.Count > 0)
            {
                if (e.InitParams.ContainsKey("webUri")) webUri = e.InitParams["webUri"];
                if (e.InitParams.ContainsKey("ReportGuid")) reportGuid = e.InitParams["ReportGuid"];
                // The theme name is matched case-insensitively against the enum and stored before
                // the page is constructed.
                if (e.InitParams.ContainsKey("Theme")) MainPage.SetThemeName((StiSilverlightThemes)Enum.Parse(typeof(StiSilverlightThemes), e.InitParams["Theme"], true));
            }

            MainPage mainPage = new MainPage();
            mainPage.ReportGuid = reportGuid;
            mainPage.designer.WebUri = webUri;
            this.RootVisual = mainPage;
            mainPage.LoadConfiguration();
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running after the dialog.
            e.Handled = true;
            StiExceptionProvider.Show(e.ExceptionObject, null);
        }
    }
}
