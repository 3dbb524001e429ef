// The start: does the Silverlight host's part. Its argument is the page's initParams
// (webUri=...,ReportGuid=...,Theme=...); then it takes typed lines:
//   click <menu item text>   clicks that item of the designer's Language menu
//   resize <w> <h>           gives the plug-in's area that size
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Stimulsoft.Controls.SL;
using Stimulsoft.Report.SLDesign;

namespace Designer.SL.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Dictionary<string, string> initParams = new Dictionary<string, string>();
            foreach (string param in (args.Length > 0 ? args[0] : string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = param.Split('=', 2);
                initParams[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : string.Empty;
            }
            // UIThread.Start returns only when App's startup, and every operation that startup
            // began, have finished, so the first typed command meets a started designer.
            UIThread.Start(() => new App(), initParams);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Only the first space splits the line, so menu item text may contain spaces.
                string[] words = line.Trim().Split(' ', 2);
                if (words[0] == "click" && words.Length > 1)
                {
                    UIThread.Run(() => Click(words[1].Trim()));
                }
                else if (words[0] == "resize" && words.Length > 1)
                {
                    string[] size = words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // Parsing happens inside the action, so a missing or non-numeric size throws
                    // on the UI thread. The error is reported through
                    // Application.UnhandledException, and this loop carries on.
                    UIThread.Run(() => Resize(double.Parse(size[0]), double.Parse(size[1])));
                }
                else if (words[0].Length > 0)
                {
                    // A blank line trims to an empty first word and prints nothing.
                    Console.WriteLine("type: click <menu item text> | resize <w> <h>");
                }
            }
        }

        private static void Click(string text)
        {
            StiSLDesignerControl designer = (StiSLDesignerControl)((FrameworkElement)Application.Current.RootVisual).FindName("designer");
            ItemsControl menu = (ItemsControl)designer.ButtonLanguage.DropDownContent;
            // Matches the exact text of each item's TextBlock and takes the first match; while no
            // drop-down content has been set, nothing matches.
            StiMenuItemEx item = menu == null ? null : menu.Items.OfType<StiMenuItemEx>().FirstOrDefault(i => ((TextBlock)i.Content).Text == text);
            if (item == null) Console.WriteLine("no menu item: " + text);
            else item.PerformClick();
        }

        private static void Resize(double width, double height)
        {
            Application.Current.Host.Content.Resize(width, height);
            FrameworkElement page = (FrameworkElement)Application.Current.RootVisual;
            // A size that was never set prints as NaN.
            Console.WriteLine("page: " + page.Width + " x " + page.Height);
        }
    }
}
