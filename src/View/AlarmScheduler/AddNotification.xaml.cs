/*
 * A page that creates a reminder from three text boxes: the app bar's save handler checks the time
 * and hands the reminder to the phone's scheduler, while cancel just goes back.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;

namespace MyAssistant.View.AlarmScheduler
{
    public partial class AddNotification : PhoneApplicationPage
    {
        public AddNotification()
        {
            InitializeComponent();
        }

        // Schedules a reminder under a new unique name and returns to the list
        private void appbarbtnSave_Click(object sender, EventArgs e)
        {
            DateTime beginTime;
            // A text that doesn't parse, or a time that is now or earlier, is refused, and the
            // user stays on the page to correct it.
            if (!DateTime.TryParse(txtBeginTime.Text, out beginTime) || beginTime <= DateTime.Now)
            {
                MessageBox.Show("Please enter a begin time in the future");
                return;
            }
            // A fresh GUID name keeps the reminder from clashing with the name of an existing
            // scheduled action.
            ScheduledActionService.Add(new Reminder(Guid.NewGuid().ToString()) { Title = txtTitle.Text, Content = txtContent.Text, BeginTime = beginTime });
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void appbarbtnCancel_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
