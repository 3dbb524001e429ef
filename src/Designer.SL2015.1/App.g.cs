// What Silverlight's build generates from App.xaml.
using System;
using System.Windows;

namespace Designer.SL
{
    public partial class App : Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/Designer.SL;component/App.xaml", UriKind.Relative));
        }
    }
}
