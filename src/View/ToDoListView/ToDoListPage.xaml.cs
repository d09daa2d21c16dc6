/*
 * Shows the shared to-do items by binding the page to App.ViewModel, and its add button opens the
 * new-task page.
 */
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace MyAssistant.View.ToDoListView
{
    public partial class ToDoListPage : PhoneApplicationPage
    {
        public ToDoListPage()
        {
            InitializeComponent();
        }

        // 每次回到本页都绑定到 App.ViewModel，列表显示所有任务
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Binding again on each return lets the list pick up items added on the new-task page.
            this.DataContext = App.ViewModel;
        }

        private void appBarAddButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/ToDoListView/NewTaskPage.xaml", UriKind.Relative));
        }
    }
}
