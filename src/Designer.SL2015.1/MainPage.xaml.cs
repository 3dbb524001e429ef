/*
 * Hosts the report designer and drives a chain of asynchronous requests to the server at the
 * designer's WebUri. LoadConfiguration posts the ReportGuid, and the reply is decoded into an
 * XmlResult document whose sections are handed to the Build methods. All of these share one
 * XmlReader passed by ref, and each must leave it on the next section. Once configuration is
 * parsed, GetReportFromServer fetches the report, loads it into the designer and closes the
 * progress indicator. Choosing a language posts its name to the server and reloads localization.
 * AutoMaximize ties the page's size to the host content through the resize handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.SL.Helpers;
using Stimulsoft.Controls.SL;
using Stimulsoft.Report.SLDesign;
using System.Net;
using System.IO;
using System.Xml;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Base.Services;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using Stimulsoft.Base;

namespace Designer.SL
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Set by App before LoadConfiguration runs. It is posted unencoded in the configuration
        /// request and encoded in the report request.
        /// </summary>
        internal string ReportGuid = null;

        /// <summary>
        /// Called from App startup before the page exists. Besides storing the theme, it clears
        /// UseDefaultTheme.
        /// </summary>
        internal static void SetThemeName(StiSilverlightThemes theme)
        {
            StiWindowInternalHelper.Options.CurrentTheme = theme;
            StiOptions.Silverlight.Themes.UseDefaultTheme = false;
        }

        public MainPage()
        {
            // Subscribed for the page's lifetime. The handler does nothing unless AutoMaximize is
            // true.
            Application.Current.Host.Content.Resized += new EventHandler(Content_Resized);
            InitializeComponent();
        }

        private bool autoMaximize = false;
        /// <summary>
        /// The setter calls Content_Resized as soon as the value changes, so enabling it sizes the
        /// page to the host immediately instead of waiting for the next resize. Setting it back to
        /// false leaves the current size in place.
        /// </summary>
        public bool AutoMaximize
        {
            get
            {
                return autoMaximize;
            }
            set
            {
                if (autoMaximize != value)
                {
                    autoMaximize = value;
                    Content_Resized(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Tag holds the language key: "Default" for the built-in item, or the element text for
        /// items listed by the server.
        /// </summary>
        private void itemLanguage_Click(object sender, RoutedEventArgs e)
        {
            string language = (string)((FrameworkElement)sender).Tag;
            LoadLanguage(language);
        }

        /// <summary>
        /// A null or empty name does nothing. The name is lowered first, so "Default", "EN" and
        /// "en" all load the built-in localization. Any other name is fetched from the server only
        /// in web mode and is otherwise ignored.
        /// </summary>
        private void LoadLanguage(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                language = language.ToLower();
                if (language == "default" || language == "en")
                {
                    StiLocalization.LoadDefaultLocalization();
                    this.designer.Localize();
                }
                else if (designer.IsWeb())
                {
                    WebClient client = new WebClient();
                    UriBuilder uriBuilder = new UriBuilder(this.designer.WebUri);
                    // The query selects the server action, and the encoded language name travels
                    // as the POST body.
                    uriBuilder.Query = "stimulsoft_designersl=LoadLanguage";
                    client.UploadStringCompleted += new UploadStringCompletedEventHandler(Language_UploadStringCompleted);
                    client.UploadStringAsync(uriBuilder.Uri, StiParseResultsHelper.EncodeString(language));
                }
            }
        }

        /// <summary>
        /// If the request fails or returns an empty string, the current localization stays as it
        /// is.
        /// </summary>
        private void Language_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null && !string.IsNullOrEmpty(e.Result))
            {
                StiLocalization.Load(e.Result);
                this.designer.Localize();
            }
        }

        /// <summary>
        /// Builds the language drop-down from the Localizations section. The reader arrives on the
        /// section's start tag and leaves past its end tag. For each child, the element name
        /// becomes the label and the element text becomes the Tag. For example,
        /// &lt;French&gt;fr&lt;/French&gt; gives the label French and the Tag fr.
        /// </summary>
        private void BuildListLanguages(ref XmlReader tr)
        {
            StiMenuEx button = designer.ButtonLanguage;
            if (button != null) button.IsEnabled = true;

            var dropDown = new StiTopMenuItemEx();
            dropDown.FirstColumnWidth = 24;
            dropDown.MinWidth = 180;

            // The built-in item is checked at the start and shares GroupIndex 1 with every listed
            // language.
            var itemDefault = new StiMenuItemEx();
            itemDefault.IsCheckBoxButton = true;
            itemDefault.AutoCollapseOnChecked = true;
            itemDefault.GroupIndex = 1;
            itemDefault.IsChecked = true;
            itemDefault.Click += new RoutedEventHandler(itemLanguage_Click);
            itemDefault.Tag = "Default";
            var itemDefaultContent = new TextBlock();
            itemDefaultContent.Text = "Default";
            itemDefaultContent.Margin = new Thickness(28, 0, 0, 0);
            itemDefault.Content = itemDefaultContent;
            dropDown.Items.Add(itemDefault);

            var separator = new RibbonHorizontalSeparator();
            separator.Margin = new Thickness(26, 0, 0, 0);
            dropDown.Items.Add(separator);

            // Moves onto the first child element. Its depth marks the list level.
            tr.Read();
            int depth = tr.Depth;

            // Stops at the section's end tag. ReadElementContentAsString moves past each child, so
            // the loop needs no Read of its own.
            while (tr.Depth >= depth && tr.NodeType != XmlNodeType.EndElement)
            {
                var item = new StiMenuItemEx();
                item.GroupIndex = 1;
                item.IsCheckBoxButton = true;
                item.AutoCollapseOnChecked = true;
                var itemContent = new TextBlock();
                itemContent.Margin = new Thickness(28, 0, 0, 0);
                itemContent.Text = CheckName(tr.Name);
                item.Content = itemContent;
                item.Tag = tr.ReadElementContentAsString();
                item.Click += new RoutedEventHandler(itemLanguage_Click);
                dropDown.Items.Add(item);
            }

            // Consumes the Localizations end tag so the caller's loop sees the next section.
            tr.Read();

            button.DropDownContent = dropDown;
            dropDown.DropDownButton = button;
        }

        /// <summary>
        /// Reverses the _xHHHH_ escapes that XmlConvert uses for characters not allowed in XML
        /// names. Only space and the two parentheses are handled. For example,
        /// "English_x0020__x0028_US_x0029_" first becomes "English_x0020_(US)" and then "English
        /// (US)".
        /// </summary>
        private string CheckName(string name)
        {
            return name.Replace("_x0028_", "(").Replace("_x0029_", ")").Replace("_x0020_", " ");
        }

        /// <summary>
        /// Runs only in web mode. The progress indicator shown here is closed either when the
        /// configuration request fails or after the report request completes.
        /// </summary>
        internal void LoadConfiguration()
        {
            if (this.designer.IsWeb())
            {
                this.designer.StartProgressInformation(StiLocalization.Get("DesignerFx", "LoadingConfiguration"), Visibility.Collapsed, false);
                WebClient client = new WebClient();
                UriBuilder uriBuilder = new UriBuilder(this.designer.WebUri);
                uriBuilder.Query = "stimulsoft_designersl=LoadConfiguration";
                client.UploadStringCompleted += new UploadStringCompletedEventHandler(webClientLoadConfiguration_UploadStringCompleted);
                client.UploadStringAsync(uriBuilder.Uri, ReportGuid);
            }
        }

        private void webClientLoadConfiguration_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null && !string.IsNullOrEmpty(e.Result))
            {
                // Parsing runs under en-US culture so that culture-dependent conversions behave
                // the same on every client. The saved culture is restored after the reader is
                // closed.
                CultureInfo ci = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                // The reply is decoded with the same helper that encodes outgoing bodies before it
                // is read as XML.
                StringReader sr = new StringReader(StiParseResultsHelper.DecodeString(e.Result));
                XmlReader tr = XmlReader.Create(sr);
                // Sections are processed only when the root element is XmlResult. Otherwise the
                // reader is closed and the report is still requested.
                tr.Read();
                if (tr.Name == "XmlResult")
                {
                    // Moves onto the first section. The loop never reads by itself, so every case
                    // must move the reader past its whole section, either with
                    // ReadElementContentAs calls or through a Build method.
                    tr.Read();
                    int depth = tr.Depth;
                    while (tr.Depth >= depth)
                    {
                        switch (tr.Name)
                        {
                            case "IsSilverlight40":
                                StiConfig.IsSilverlight40 = ParseBoolValue(tr.ReadElementContentAsString());
                                // The demo label is updated only when a report is already loaded.
                                if (StiConfig.IsSilverlight40 == true && this.designer.Report != null) StiSLUpdater.UpdateLabelDemo(this.designer);
                                break;

                            case "Localization":
                                // The element holds a single language name. LoadLanguage may start
                                // its own asynchronous request.
                                this.LoadLanguage(tr.ReadElementContentAsString());
                                break;

                            case "Localizations":
                                this.BuildListLanguages(ref tr);
                                break;

                            case "Databases":
                                this.BuildDatabases(ref tr);
                                break;

                            case "MainMenu":
                                this.BuildMainMenuConfiguration(ref tr);
                                break;

                            case "Viewer":
                                this.BuildViewerConfiguration(ref tr);
                                break;

                            case "Dictionary":
                                this.BuildDictionaryConfiguration(ref tr);
                                break;

                            case "Restrictions":
                                this.BuildRestrictions(ref tr);
                                break;
                        }
                    }
                }
                tr.Close();
                sr.Close();
                sr.Dispose();
                tr = null;
                sr = null;
                Thread.CurrentThread.CurrentCulture = ci;
                // The report is requested only after configuration has been applied, so settings
                // such as PageLoadingMode and Restrictions are in place before it loads.
                GetReportFromServer();
            }
            else
            {
                // If the configuration fails or comes back empty, IsSilverlight40 is assumed true,
                // the progress indicator is closed and no report is requested.
                StiConfig.IsSilverlight40 = true;
                this.designer.CloseProgressInformation();
            }
        }

        /// <summary>
        /// The first attribute of the Databases element gives the number of children. Each child is
        /// an empty element named with the full type name of a database service to enable.
        /// </summary>
        private void BuildDatabases(ref XmlReader tr)
        {
            int count = int.Parse(tr.GetAttribute(0));
            string[] databaseTypes = new string[count];

            // Each Read moves to the next empty child element. After count reads, the reader is on
            // the end tag, and the Read after the loop passes it.
            tr.Read();
            for (int index = 0; index < count; index++)
            {
                databaseTypes[index] = tr.Name;
                tr.Read();
            }
            tr.Read();

            List<StiService> databases = StiConfig.GetServices(StiLoadServiceType.Database);
            List<StiService> adapters = StiConfig.GetServices(StiLoadServiceType.Adapter);

            // Every database service except StiUndefinedDatabase is disabled first, so only types
            // named by the server end up enabled. Names with no matching service are ignored.
            foreach (StiDatabase database in databases)
            {
                if (database is StiUndefinedDatabase)
                {
                    continue;
                }
                database.ServiceEnabled = false;
            }

            for (int index = 0; index < count; index++)
            {
                foreach (StiDatabase database in databases)
                {
                    // Types are matched by full name, and the break stops at the first match.
                    if (database.GetType().FullName == databaseTypes[index])
                    {
                        database.ServiceEnabled = true;

                        StiSqlDatabase sqlDat = database as StiSqlDatabase;
                        // Only SQL databases that are not IsBaseDatabase get an adapter.
                        if (sqlDat != null && !sqlDat.IsBaseDatabase)
                        {
                            // The adapter type name is qualified with a fixed assembly name. If
                            // the created object is not a StiSqlAdapterService, nothing is added.
                            StiSqlAdapterService adapter = StiActivator.CreateObject(
                                sqlDat.DataAdapterType + ", Stimulsoft.Report.SL, Version=2012.2.1331.0, Culture=neutral, PublicKeyToken=ebe6666cba19647a") as StiSqlAdapterService;
                            if (adapter != null) adapters.Add(adapter);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the MainMenu section. For most children, only the presence of the element
        /// matters. The Enabled flags and CodeTabVisible turn options off, while the EventAttached
        /// flags and AutoMaximize turn them on. ExitUrl and PageLoadingMode read their content.
        /// </summary>
        private void BuildMainMenuConfiguration(ref XmlReader tr)
        {
            tr.Read();
            // An empty section such as <MainMenu></MainMenu> puts the reader straight on the end
            // tag. One more Read passes it, and no options are applied.
            if (tr.NodeType == XmlNodeType.EndElement)
            {
                tr.Read();
                return;
            }
            int depth = tr.Depth;

            while (tr.Depth >= depth)
            {
                // Flag elements are expected to be a bare start and end tag pair, so two Reads
                // move from <NewEnabled> to its end tag and then to the next sibling. Content
                // readers already move past their element, so they clear this flag.
                bool readElements = true;
                switch (tr.Name)
                {
                    case "ExitUrl":
                        StiDesignerSLOptions.MainMenu.ExitUrl = tr.ReadElementContentAsString();
                        readElements = false;
                        break;

                    case "CodeTabVisible":
                        StiOptions.Designer.CodeTabVisible = false;
                        break;

                    case "OpenReportEventAttached":
                        StiServerOptions.OpenReportEventAttached = true;
                        break;

                    case "SaveReportEventAttached":
                        StiServerOptions.SaveReportEventAttached = true;
                        break;

                    case "SaveReportAsEventAttached":
                        StiServerOptions.SaveReportAsEventAttached = true;
                        break;

                    case "AutoMaximize":
                        AutoMaximize = true;
                        break;

                    case "NewEnabled":
                        StiDesignerSLOptions.MainMenu.NewEnabled = false;
                        break;

                    case "ReportEnabled":
                        StiDesignerSLOptions.MainMenu.ReportEnabled = false;
                        break;

                    case "PageEnabled":
                        StiDesignerSLOptions.MainMenu.PageEnabled = false;
                        break;

                    case "DesignerEnabled":
                        StiDesignerSLOptions.MainMenu.DesignerEnabled = false;
                        break;

                    case "SaveReportEnabled":
                        StiDesignerSLOptions.MainMenu.SaveReportEnabled = false;
                        break;

                    case "SaveReportAsEnabled":
                        StiDesignerSLOptions.MainMenu.SaveReportAsEnabled = false;
                        break;

                    case "OpenReportFromGoogleDocsEnabled":
                        StiDesignerSLOptions.MainMenu.OpenReportFromGoogleDocsEnabled = false;
                        break;

                    case "SaveReportAsToGoogleDocsEnabled":
                        StiDesignerSLOptions.MainMenu.SaveReportAsToGoogleDocs = false;
                        break;

                    case "OpenReportEnabled":
                        StiDesignerSLOptions.MainMenu.OpenReportEnabled = false;
                        break;

                    case "CloseEnabled":
                        StiDesignerSLOptions.MainMenu.CloseEnabled = false;
                        break;

                    case "SavePageAsEnabled":
                        StiDesignerSLOptions.MainMenu.SavePageAsEnabled = false;
                        break;

                    case "OpenPageEnabled":
                        StiDesignerSLOptions.MainMenu.OpenPageEnabled = false;
                        break;

                    case "DeletePageEnabled":
                        StiDesignerSLOptions.MainMenu.DeletePageEnabled = false;
                        break;

                    case "OptionsEnabled":
                        StiDesignerSLOptions.MainMenu.OptionsEnabled = false;
                        break;

                    case "CheckIssuesEnabled":
                        StiDesignerSLOptions.MainMenu.CheckIssuesEnabled = false;
                        break;

                    case "ExitEnabled":
                        StiDesignerSLOptions.MainMenu.ExitEnabled = false;
                        break;

                    case "PageLoadingMode":
                        // The integer content is cast directly to the enum.
                        this.designer.PageLoadingMode = (StiPageLoadingMode)tr.ReadElementContentAsInt();
                        readElements = false;
                        break;
                }

                if (readElements)
                {
                    tr.Read();
                    tr.Read();
                }
            }
            // Options are applied once, after all flags are read. The loop ends on the MainMenu
            // end tag, which the final Read passes.
            this.designer.ApplyMainMenuConfiguration();
            tr.Read();
        }

        /// <summary>
        /// Parses the Viewer section with the same flag pattern as MainMenu. Each listed Show
        /// element hides that viewer element or save format. SaveMode, ZoomMode and Zoom read their
        /// content instead.
        /// </summary>
        private void BuildViewerConfiguration(ref XmlReader tr)
        {
            tr.Read();
            if (tr.NodeType == XmlNodeType.EndElement)
            {
                tr.Read();
                return;
            }
            int depth = tr.Depth;

            while (tr.Depth >= depth)
            {
                bool readElements = true;
                switch (tr.Name)
                {
                    case "ShowReportPrintButton":
                        StiOptions.Viewer.Elements.ShowReportPrintButton = false;
                        break;

                    case "ShowReportPrintToPrinterButton":
                        StiOptions.Viewer.Elements.ShowReportPrintToPrinterButton = false;
                        break;

                    case "ShowReportPrintToPdfButton":
                        StiOptions.Viewer.Elements.ShowReportPrintToPdfButton = false;
                        break;

                    case "ShowReportPrintToXpsButton":
                        StiOptions.Viewer.Elements.ShowReportPrintToXpsButton = false;
                        break;
                        
                    case "ShowReportOpenButton":
                        StiOptions.Viewer.Elements.ShowReportOpenButton = false;
                        break;

                    case "ShowReportSaveButton":
                        StiOptions.Viewer.Elements.ShowReportSaveButton = false;
                        break;

                    case "ShowPageNewButton":
                        StiOptions.Viewer.Elements.ShowPageNewButton = false;
                        break;

                    case "ShowPageDeleteButton":
                        StiOptions.Viewer.Elements.ShowPageDeleteButton = false;
                        break;

                    case "ShowPageDesignButton":
                        StiOptions.Viewer.Elements.ShowPageDesignButton = false;
                        break;

                    case "ShowPageSizeButton":
                        StiOptions.Viewer.Elements.ShowPageSizeButton = false;
                        break;

                    case "ShowPageFirstButton":
                        StiOptions.Viewer.Elements.ShowPageFirstButton = false;
                        break;

                    case "ShowPagePreviousButton":
                        StiOptions.Viewer.Elements.ShowPagePreviousButton = false;
                        break;

                    case "ShowPageGoToButton":
                        StiOptions.Viewer.Elements.ShowPageGoToButton = false;
                        break;

                    case "ShowPageNextButton":
                        StiOptions.Viewer.Elements.ShowPageNextButton = false;
                        break;

                    case "ShowPageLastButton":
                        StiOptions.Viewer.Elements.ShowPageLastButton = false;
                        break;

                    case "ShowBookmarksPanel":
                        StiOptions.Viewer.Elements.ShowBookmarksPanel = false;
                        break;

                    case "ShowToolFindButton":
                        StiOptions.Viewer.Elements.ShowToolFindButton = false;
                        break;

                    case "ShowToolEditorButton":
                        StiOptions.Viewer.Elements.ShowToolEditorButton = false;
                        break;

                    case "ShowFullScreenButton":
                        StiOptions.Viewer.Elements.ShowFullScreenButton = false;
                        break;

                    case "ShowZoomOnePageButton":
                        StiOptions.Viewer.Elements.ShowZoomOnePageButton = false;
                        break;

                    case "ShowZoomTwoPagesButton":
                        StiOptions.Viewer.Elements.ShowZoomTwoPagesButton = false;
                        break;

                    case "ShowZoomPageWidthButton":
                        StiOptions.Viewer.Elements.ShowZoomPageWidthButton = false;
                        break;

                    case "ShowSliderZoomControl":
                        StiOptions.Viewer.Elements.ShowSliderZoomControl = false;
                        break;

                    case "ShowPageViewSingleModeButton":
                        StiOptions.Viewer.Elements.ShowPageViewSingleModeButton = false;
                        break;

                    case "ShowPageViewContinuousModeButton":
                        StiOptions.Viewer.Elements.ShowPageViewContinuousModeButton = false;
                        break;

                    case "ShowPageViewMultipleModeButton":
                        StiOptions.Viewer.Elements.ShowPageViewMultipleModeButton = false;
                        break;

                    case "ShowMainToolBar":
                        StiOptions.Viewer.Elements.ShowMainToolBar = false;
                        break;

                    case "ShowDocumentButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowDocumentButton = false;
                        break;

                    case "ShowPdfButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowPdfButton = false;
                        break;

                    case "ShowXpsButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowXpsButton = false;
                        break;

                    case "ShowPpt2007Button":
                        StiOptions.Viewer.SaveReportsButtons.ShowPpt2007Button = false;
                        break;

                    case "ShowHtmlButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowHtmlButton = false;
                        break;

                    case "ShowHtml5Button":
                        StiOptions.Viewer.SaveReportsButtons.ShowHtml5Button = false;
                        break;

                    case "ShowMhtButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowMhtButton = false;
                        break;

                    case "ShowTextButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowTextButton = false;
                        break;

                    case "ShowRtfButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowRtfButton = false;
                        break;

                    case "ShowWord2007Button":
                        StiOptions.Viewer.SaveReportsButtons.ShowWord2007Button = false;
                        break;

                    case "ShowExcelButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowExcelButton = false;
                        break;

                    case "ShowExcelXmlButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowExcelXmlButton = false;
                        break;

                    case "ShowExcel2007":
                        StiOptions.Viewer.SaveReportsButtons.ShowExcel2007Button = false;
                        break;

                    case "ShowCsvButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowCsvButton = false;
                        break;

                    case "ShowDbfButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowDbfButton = false;
                        break;

                    case "ShowXmlButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowXmlButton = false;
                        break;

                    case "ShowDifButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowDifButton = false;
                        break;

                    case "ShowSylkButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowSylkButton = false;
                        break;

                    case "ShowBmpButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowBmpButton = false;
                        break;

                    case "ShowGifButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowGifButton = false;
                        break;

                    case "ShowPcxButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowPcxButton = false;
                        break;

                    case "ShowJpegButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowJpegButton = false;
                        break;

                    case "ShowPngButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowPngButton = false;
                        break;

                    case "ShowTiffButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowTiffButton = false;
                        break;

                    case "ShowMetafile":
                        StiOptions.Viewer.SaveReportsButtons.ShowMetafileButton = false;
                        break;

                    case "ShowSvgButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowSvgButton = false;
                        break;

                    case "ShowSvgzButton":
                        StiOptions.Viewer.SaveReportsButtons.ShowSvgzButton = false;
                        break;

                    case "SaveMode":
                        // Only the exact text "Client" selects client save mode. Any other value,
                        // including an empty one, clears it.
                        StiOptions.Viewer.SaveReportsButtons.IsClientSaveMode = tr.ReadElementContentAsString() == "Client";
                        readElements = false;
                        break;

                    case "ZoomMode":
                        string zoomMode = tr.ReadElementContentAsString();
                        // OnePage maps to 1, TwoPages to 2 and PageWidth to 3. Any other value
                        // leaves initInvokeZoom unchanged.
                        switch(zoomMode)
						{
							case "OnePage":
                        		this.designer.DesignerPreviewControl.initInvokeZoom = 1;
								break;
							
							case "TwoPages":
                        		this.designer.DesignerPreviewControl.initInvokeZoom = 2;
								break;
						
							case "PageWidth":
                        		this.designer.DesignerPreviewControl.initInvokeZoom = 3;
								break;
						}

						readElements = false;
                        break;

					case "Zoom":
                        // ReadElementContentAsDouble uses XML number format, so "1.5" is read as
                        // 1.5 whatever the culture.
                        this.designer.DesignerPreviewControl.initZoom = tr.ReadElementContentAsDouble();
						readElements = false;
                        break;
                }

                if (readElements)
                {
                    tr.Read();
                    tr.Read();
                }
            }
            tr.Read();
        }

        /// <summary>
        /// Parses the Dictionary section. Two Reads follow every child, including unrecognized
        /// ones, so each child must be a bare start and end tag pair with no content.
        /// </summary>
        private void BuildDictionaryConfiguration(ref XmlReader tr)
        {
            tr.Read();
            if (tr.NodeType == XmlNodeType.EndElement)
            {
                tr.Read();
                return;
            }
            int depth = tr.Depth;

            while (tr.Depth >= depth)
            {
                switch (tr.Name)
                {
                    case "AllowModifyConnections":
                        StiDesignerSLOptions.Dictionary.AllowModifyConnections = false;
                        break;

                    case "AllowModifyDataSources":
                        StiDesignerSLOptions.Dictionary.AllowModifyDataSources = false;
                        break;
                }
                tr.Read();
                tr.Read();
            }
            tr.Read();
        }

        /// <summary>
        /// Parses the Restrictions section. A new collection always replaces the designer's
        /// restrictions, even when the section contains no r elements.
        /// </summary>
        private void BuildRestrictions(ref XmlReader tr)
        {
            StiRestrictions newRestrictions = new StiRestrictions();

            tr.Read();
            int depth = tr.Depth;
            // Stops on the section's end tag, which the Read after the loop passes. Children not
            // named r are skipped whole.
            while (tr.Depth >= depth && tr.NodeType != XmlNodeType.EndElement)
            {
                if (tr.Name == "r")
                {
                    // Moves from <r> to its first child. The three ReadElementContentAs calls
                    // consume name, data type and restriction types strictly in that order,
                    // without checking child names, and the last Read passes </r>.
                    tr.Read();
                    var name = tr.ReadElementContentAsString();
                    var dataType = (StiDataType)tr.ReadElementContentAsInt();
                    var types = (StiRestrictionTypes)tr.ReadElementContentAsInt();
                    
                    newRestrictions.Add(name, dataType, types);
                    
                    tr.Read();
                }
                else
                {
                    tr.Skip();
                }
            }
            tr.Read();

            this.designer.Restrictions = newRestrictions;
        }

        /// <summary>
        /// Only the exact string "1" gives true. "true", "0" and an empty string all give false.
        /// </summary>
        private bool ParseBoolValue(string value)
        {
            return value == "1";
        }

        /// <summary>
        /// Runs only in web mode. It reuses the progress indicator opened by LoadConfiguration.
        /// </summary>
        private void GetReportFromServer()
        {
            if (this.designer.IsWeb())
            {
                this.designer.SetLabelProgress(StiLocalization.Get("DesignerFx", "LoadingReport"));
                WebClient client = new WebClient();
                UriBuilder uriBuilder = new UriBuilder(this.designer.WebUri);
                uriBuilder.Query = "stimulsoft_designersl=GetReport";
                client.UploadStringCompleted += new UploadStringCompletedEventHandler(webClientLoadReport_UploadStringCompleted);
                // A guid of one character or fewer is replaced by a single space, so the POST body
                // is never empty. For example, "a" is sent as " ".
                if (!string.IsNullOrEmpty(this.ReportGuid) && this.ReportGuid.Length > 1)
                    client.UploadStringAsync(uriBuilder.Uri, StiParseResultsHelper.EncodeString(this.ReportGuid));
                else
                    client.UploadStringAsync(uriBuilder.Uri, StiParseResultsHelper.EncodeString(" "));
            }
        }

        /// <summary>
        /// A reply of two characters or fewer means no report, and the designer keeps its current
        /// one. A longer reply is base64-decoded into bytes and loaded. The progress indicator is
        /// closed in every case, including errors.
        /// </summary>
        private void webClientLoadReport_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null)
            {
                if (e.Result.Length > 2)
                {
                    StiReport report = new StiReport();
                    report.Load(Convert.FromBase64String(e.Result));
                    this.designer.Report = report;
                }
            }
            this.designer.CloseProgressInformation();
        }

        /// <summary>
        /// Ignores its arguments, which lets the AutoMaximize setter call it with null to resize at
        /// once.
        /// </summary>
        private void Content_Resized(object sender, EventArgs e)
        {
            if (AutoMaximize)
            {
                Width = Application.Current.Host.Content.ActualWidth;
                Height = Application.Current.Host.Content.ActualHeight;
            }
        }
    }
}
