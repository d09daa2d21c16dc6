/*
 * A start page whose feature buttons each hold a relative page path in Tag, and one shared click
 * handler navigates to that path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace MyAssistant
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        // 打开按钮 Tag 中的功能页面
        private void btnFeature_Click(object sender, RoutedEventArgs e)
        {
            // A missing Tag gives a null string, which the Uri constructor rejects.
            NavigationService.Navigate(new Uri((string)((Button)sender).Tag, UriKind.Relative));
        }
    }
}
