using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;

namespace MyAssistant.View.AlarmScheduler
{
    public partial class SchedulerShow : PhoneApplicationPage
    {
        IEnumerable<ScheduledNotification> notifications;

        // Constructor
        public SchedulerShow()
        {
            InitializeComponent();
        }

        // Switches to the add notification view when the add appbar button is tapped
        private void ApplicationBarAddButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/AlarmScheduler/AddNotification.xaml", UriKind.RelativeOrAbsolute));
        }

        // Retrieves the scheduled notifications and resets the items control item source
        private void ResetItemsList()
        {
            notifications = ScheduledActionService.GetActions<ScheduledNotification>();
            // The empty-list label is shown only when the service returns no scheduled
            // notifications.
            if (notifications.Count() > 0)
            {
                EmptyTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                EmptyTextBlock.Visibility = Visibility.Visible;
            }
            NotificationListBox.ItemsSource = notifications;
        }

        // Rerieves the scheduled notifications and resets the items control item source
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ResetItemsList();
        }

        // Removes the notification from the ScheduledActionService
        // and updates the items list
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The delete button's Tag holds the notification name, which is the key Remove
            // expects.
            var item = (String)((Button)sender).Tag;
            ScheduledActionService.Remove(item);
            // The list is reloaded from the service, so the view always reflects what remains
            // scheduled.
            ResetItemsList();
        }

        private void appbarbtnBack_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
