// Stand-in for the option classes of Stimulsoft's report engine: settable statics, features on by default.
namespace Stimulsoft.Report
{
    public static class StiOptions
    {
        public static class Designer
        {
            public static bool CodeTabVisible = true;
        }

        public static class Silverlight
        {
            public static class Themes
            {
                public static bool UseDefaultTheme = true;
            }
        }

        public static class Viewer
        {
            public static class Elements
            {
                public static bool ShowReportPrintButton = true, ShowReportPrintToPrinterButton = true,
                    ShowReportPrintToPdfButton = true, ShowReportPrintToXpsButton = true, ShowReportOpenButton = true,
                    ShowReportSaveButton = true, ShowPageNewButton = true, ShowPageDeleteButton = true,
                    ShowPageDesignButton = true, ShowPageSizeButton = true, ShowPageFirstButton = true,
                    ShowPagePreviousButton = true, ShowPageGoToButton = true, ShowPageNextButton = true,
                    ShowPageLastButton = true, ShowBookmarksPanel = true, ShowToolFindButton = true,
                    ShowToolEditorButton = true, ShowFullScreenButton = true, ShowZoomOnePageButton = true,
                    ShowZoomTwoPagesButton = true, ShowZoomPageWidthButton = true, ShowSliderZoomControl = true,
                    ShowPageViewSingleModeButton = true, ShowPageViewContinuousModeButton = true,
                    ShowPageViewMultipleModeButton = true, ShowMainToolBar = true;
            }

            public static class SaveReportsButtons
            {
                public static bool IsClientSaveMode;

                public static bool ShowDocumentButton = true, ShowPdfButton = true, ShowXpsButton = true,
                    ShowPpt2007Button = true, ShowHtmlButton = true, ShowHtml5Button = true, ShowMhtButton = true,
                    ShowTextButton = true, ShowRtfButton = true, ShowWord2007Button = true, ShowExcelButton = true,
                    ShowExcelXmlButton = true, ShowExcel2007Button = true, ShowCsvButton = true, ShowDbfButton = true,
                    ShowXmlButton = true, ShowDifButton = true, ShowSylkButton = true, ShowBmpButton = true,
                    ShowGifButton = true, ShowPcxButton = true, ShowJpegButton = true, ShowPngButton = true,
                    ShowTiffButton = true, ShowMetafileButton = true, ShowSvgButton = true, ShowSvgzButton = true;
            }
        }
    }

    public static class StiServerOptions
    {
        public static bool OpenReportEventAttached, SaveReportEventAttached, SaveReportAsEventAttached;
    }

    public enum StiSilverlightThemes
    {
        Office2007Blue,
        Office2007Silver,
        Office2007Black
    }

    public enum StiPageLoadingMode
    {
        AllPages,
        OnePage
    }
}

namespace Stimulsoft.Controls.SL
{
    using Stimulsoft.Report;

    public static class StiWindowInternalHelper
    {
        public static class Options
        {
            public static StiSilverlightThemes CurrentTheme;
        }
    }
}
