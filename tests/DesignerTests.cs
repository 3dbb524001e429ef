/*
 * Starts the App the way the example host does, with DesignerServer answering from a temporary
 * folder, then inspects the designer, the static options and the lines the stubs print. Start
 * redirects Console output into screen, so assertions search the lines printed during the test.
 * Every start and later action goes through UIThread inside a task limited to 30 seconds, so a
 * designer whose requests never finish fails as a hang instead of blocking the run. Options live
 * in static fields that keep one test's values for the next, so some tests record or reset them
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Designer.SL;
using Stimulsoft.Base.Services;
using Stimulsoft.Controls.SL;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.SLDesign;
using Xunit;

namespace Designer.SL.Tests
{
    public class DesignerTests
    {
        private const string Report = "<Report><ReportName>Orders</ReportName></Report>";

        private const string German = "<Localization language=\"de\"><FormDesigner><title>Berichtsdesigner</title></FormDesigner></Localization>";

        /// <summary>
        /// The element names carry XML name escapes (_x0020_ for a space, _x0028_ and _x0029_ for
        /// the parentheses); the menu test expects the item shown as Deutsch (DE), after Default
        /// and English.
        /// </summary>
        private const string Languages = "<Localizations><English>en</English><Deutsch_x0020__x0028_DE_x0029_>de</Deutsch_x0020__x0028_DE_x0029_></Localizations>";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test reads only what was printed
        /// after its own SetOut.
        /// </summary>
        private readonly StringWriter screen = new StringWriter();

        /// <summary>
        /// Binds port 0 so the system picks a free loopback port, then releases it for
        /// DesignerServer to bind; the failed-request test uses such a port with nothing listening
        /// on it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Starts the server stand-in on data written here, then App as the example does.
        private StiSLDesignerControl Start(string config, bool withReport = true)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // DesignerServer answers LoadConfiguration with the OuterXml of this XmlResult root,
            // so the test's fragment becomes the children of the returned element.
            File.WriteAllText(Path.Combine(folder, "config.xml"), "<?xml version=\"1.0\"?>\n<XmlResult>\n  " + config + "\n</XmlResult>");
            File.WriteAllText(Path.Combine(folder, "de.xml"), German);
            // Without R1.mrt, the GetReport request gets an empty string back rather than a 404.
            if (withReport) File.WriteAllText(Path.Combine(folder, "R1.mrt"), Report);
            int port = FreePort();
            DesignerServer.Program.Start(port, folder);
            // ReportGuid R1 matches the report file name written above, and webUri points at the
            // server just started.
            return this.Start(new Dictionary<string, string> { { "webUri", "http://127.0.0.1:" + port + "/" }, { "ReportGuid", "R1" } });
        }

        private StiSLDesignerControl Start(Dictionary<string, string> initParams, Action<Application> attach = null)
        {
            Console.SetOut(this.screen);
            // App is created inside the UI-thread action so that attach can subscribe to its
            // events before Startup is raised.
            Func<Application> create = () =>
            {
                App app = new App();
                if (attach != null) attach(app);
                return app;
            };
            // UIThread.Start returns only once startup and every operation it began have finished.
            // The task's 30-second wait turns a start that never finishes into a failed assertion.
            Assert.True(Task.Run(() => UIThread.Start(create, initParams)).Wait(TimeSpan.FromSeconds(30)), "the designer hangs");
            FrameworkElement page = (FrameworkElement)Application.Current.RootVisual;
            return page == null ? null : (StiSLDesignerControl)page.FindName("designer");
        }

        private void Run(Action action)
        {
            Assert.True(Task.Run(() => UIThread.Run(action)).Wait(TimeSpan.FromSeconds(30)), "the designer hangs");
        }

        [Fact]
        public void StartWithoutWebUriShowsTheDesignerFromXamlAndLoadsNothing()
        {
            // With no webUri, the page still comes from MainPage.xaml, and no progress line may be
            // printed.
            StiSLDesignerControl designer = this.Start(new Dictionary<string, string>());

            Assert.IsType<MainPage>(Application.Current.RootVisual);
            Assert.NotNull(designer);
            Assert.False(designer.IsWeb());
            Assert.DoesNotContain("progress", this.screen.ToString());
        }

        [Fact]
        public void UnknownThemeIsShownAndHandled()
        {
            bool handled = false;
            // Because it is attached before Startup, the handler sees the failure raised during
            // startup; it records e.Handled as it stands when this handler runs.
            this.Start(new Dictionary<string, string> { { "Theme", "NoSuchTheme" } },
                app => app.UnhandledException += (sender, e) => handled = e.Handled);

            Assert.Contains("error: Requested value 'NoSuchTheme' was not found.", this.screen.ToString());
            Assert.True(handled);
            bool ranAfter = false;
            // An action that still runs afterwards shows that the UI thread kept going after the
            // exception.
            this.Run(() => ranAfter = true);
            Assert.True(ranAfter);
        }

        [Fact]
        public void ConfigurationAndReportLand()
        {
            // Reset first, since an earlier test may have left this static flag true, and the
            // config's 1 must be what sets it.
            StiConfig.IsSilverlight40 = false;
            StiSLDesignerControl designer = this.Start("<IsSilverlight40>1</IsSilverlight40><Localization>de</Localization>" + Languages +
                "<Databases count=\"1\"><Stimulsoft.Report.Dictionary.StiOracleDatabase /></Databases>" +
                "<MainMenu><ExitUrl>Exit.aspx</ExitUrl><PageLoadingMode>1</PageLoadingMode><CodeTabVisible></CodeTabVisible><ExitEnabled></ExitEnabled>" +
                "<OpenReportEventAttached></OpenReportEventAttached></MainMenu>" +
                "<Viewer><ShowPdfButton></ShowPdfButton><ShowMainToolBar></ShowMainToolBar><SaveMode>Client</SaveMode><ZoomMode>PageWidth</ZoomMode><Zoom>1.5</Zoom></Viewer>" +
                "<Dictionary><AllowModifyDataSources></AllowModifyDataSources></Dictionary>" +
                "<Restrictions><r><n>Orders</n><d>1</d><t>3</t></r><x>1</x><r><n>Text1</n><d>0</d><t>4</t></r></Restrictions>");

            Assert.True(StiConfig.IsSilverlight40);
            Assert.Contains("localized: Berichtsdesigner", this.screen.ToString());
            Assert.True(designer.ButtonLanguage.IsEnabled);
            Assert.Equal(new[] { "Default", "English", "Deutsch (DE)" },
                ((ItemsControl)designer.ButtonLanguage.DropDownContent).Items.OfType<StiMenuItemEx>().Select(item => ((TextBlock)item.Content).Text));

            List<StiService> databases = StiConfig.GetServices(StiLoadServiceType.Database);
            // Of the three registered databases, only StiSqlDatabase ends disabled. The listed
            // StiOracleDatabase stays enabled, and its adapter type is appended to the adapter
            // list.
            Assert.Equal(new[] { true, false, true }, databases.Select(database => database.ServiceEnabled));
            Assert.IsType<StiOracleAdapterService>(StiConfig.GetServices(StiLoadServiceType.Adapter).Last());

            Assert.Equal("Exit.aspx", StiDesignerSLOptions.MainMenu.ExitUrl);
            Assert.Equal((StiPageLoadingMode)1, designer.PageLoadingMode);
            // An empty element inverts an option's default. CodeTabVisible and ExitEnabled turn
            // false and OpenReportEventAttached turns true; ShowPdfButton, ShowMainToolBar and
            // AllowModifyDataSources below follow the same rule.
            Assert.False(StiOptions.Designer.CodeTabVisible);
            Assert.False(StiDesignerSLOptions.MainMenu.ExitEnabled);
            Assert.True(StiServerOptions.OpenReportEventAttached);
            Assert.Contains("main menu off: ", this.screen.ToString());

            Assert.False(StiOptions.Viewer.SaveReportsButtons.ShowPdfButton);
            Assert.False(StiOptions.Viewer.Elements.ShowMainToolBar);
            Assert.True(StiOptions.Viewer.SaveReportsButtons.IsClientSaveMode);
            Assert.Equal(3, designer.DesignerPreviewControl.initInvokeZoom);
            Assert.Equal(1.5, designer.DesignerPreviewControl.initZoom);
            Assert.False(StiDesignerSLOptions.Dictionary.AllowModifyDataSources);

            // The stray x element is not counted, so two entries remain. For Orders, d=1 gives
            // DataSource and t=3 gives DenyEdit|DenyDelete, since 3 = 1 + 2.
            Assert.Equal(2, designer.Restrictions.Count);
            Assert.Equal((StiDataType.DataSource, StiRestrictionTypes.DenyEdit | StiRestrictionTypes.DenyDelete), designer.Restrictions["Orders"]);

            // DesignerServer sends R1.mrt as Base64, so these bytes must equal the file's text.
            Assert.Equal(Report, System.Text.Encoding.UTF8.GetString(designer.Report.Bytes));
            Assert.Contains("progress closed", this.screen.ToString());
        }

        [Fact]
        public void EmptySectionsChangeNothingAndTheRestLoads()
        {
            // Earlier tests may have changed these statics, so the current values are recorded.
            // The test then checks only that empty sections leave them unchanged.
            bool showPrint = StiOptions.Viewer.Elements.ShowReportPrintButton;
            bool allowConnections = StiDesignerSLOptions.Dictionary.AllowModifyConnections;
            bool newEnabled = StiDesignerSLOptions.MainMenu.NewEnabled;

            StiSLDesignerControl designer = this.Start("<Localizations></Localizations><Restrictions></Restrictions><MainMenu></MainMenu><Viewer></Viewer><Dictionary></Dictionary><IsSilverlight40>0</IsSilverlight40>");

            Assert.Equal(showPrint, StiOptions.Viewer.Elements.ShowReportPrintButton);
            Assert.Equal(allowConnections, StiDesignerSLOptions.Dictionary.AllowModifyConnections);
            Assert.Equal(newEnabled, StiDesignerSLOptions.MainMenu.NewEnabled);
            Assert.DoesNotContain("main menu off", this.screen.ToString());
            Assert.False(StiConfig.IsSilverlight40);
            // With an empty Localizations list, the language menu holds just the Default item.
            Assert.Equal("Default", ((TextBlock)((ItemsControl)designer.ButtonLanguage.DropDownContent).Items.OfType<StiMenuItemEx>().Single().Content).Text);
            Assert.Empty(designer.Restrictions);
            Assert.NotNull(designer.Report);
            Assert.Contains("progress closed", this.screen.ToString());
        }

        [Fact]
        public void ClickingALanguageRelocalizesFromTheServerAndDefaultGoesBack()
        {
            StiSLDesignerControl designer = this.Start(Languages, false);
            List<StiMenuItemEx> items = ((ItemsControl)designer.ButtonLanguage.DropDownContent).Items.OfType<StiMenuItemEx>().ToList();

            // items[2] is Deutsch (DE). Run waits for its LoadLanguage request to complete, so the
            // last printed line is the German title from de.xml.
            this.Run(() => items[2].PerformClick());
            Assert.EndsWith("localized: Berichtsdesigner", this.screen.ToString().Trim());

            // Report Designer is the FormDesigner title in StiLocalization's built-in text.
            this.Run(() => items[0].PerformClick());
            Assert.EndsWith("localized: Report Designer", this.screen.ToString().Trim());
            // No R1.mrt was written, so the empty GetReport answer leaves Report unset.
            Assert.Null(designer.Report);
        }

        [Fact]
        public void AutoMaximizedPageFollowsTheHostsSize()
        {
            this.Start("<MainMenu><AutoMaximize></AutoMaximize></MainMenu>");

            // The resize runs on the UI thread, so the Resized handlers have finished before the
            // page size is read.
            this.Run(() => Application.Current.Host.Content.Resize(1024, 768));

            FrameworkElement page = (FrameworkElement)Application.Current.RootVisual;
            Assert.Equal(1024, page.Width);
            Assert.Equal(768, page.Height);
        }

        [Fact]
        public void FailedConfigurationRequestOpensTheDesignerWithoutIt()
        {
            StiConfig.IsSilverlight40 = false;
            // Nothing listens on this port, so the configuration request fails. The test still
            // expects IsSilverlight40 to be true, "progress closed" as the last line and no
            // report.
            StiSLDesignerControl designer = this.Start(new Dictionary<string, string> { { "webUri", "http://127.0.0.1:" + FreePort() + "/" }, { "ReportGuid", "R1" } });

            Assert.True(StiConfig.IsSilverlight40);
            Assert.EndsWith("progress closed", this.screen.ToString().Trim());
            Assert.Null(designer.Report);
        }
    }
}
