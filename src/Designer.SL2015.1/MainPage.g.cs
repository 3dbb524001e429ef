// What Silverlight's build generates from MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Stimulsoft.Report.SLDesign;

namespace Designer.SL
{
    public partial class MainPage : UserControl
    {
        internal StiSLDesignerControl designer;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/Designer.SL;component/MainPage.xaml", UriKind.Relative));
            this.designer = ((StiSLDesignerControl)(this.FindName("designer")));
        }
    }
}
