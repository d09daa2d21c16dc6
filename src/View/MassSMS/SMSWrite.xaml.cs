/*
 * Collects a typed message and opens the phone's SMS composer addressed to every number of the
 * contacts stored under the "contacts" application-state key. OnNavigatedTo loads that list when
 * the page opens, and the send button calls SendMessage only when the message text is not empty.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Text;
using Microsoft.Phone.UserData;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace MyAssistant.View.MassSMS
{
    public partial class SMSWrite : PhoneApplicationPage
    {
        private List<Contact> _SMSTargetContactList = new List<Contact>();

        public SMSWrite()
        {
            InitializeComponent();
        }

        private void btnSent_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtSMSContext.Text.Length > 0)
            {
                SendMessage(this.txtSMSContext.Text);
            }
            else
            {
                MessageBox.Show("请输入信息内容");
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The "as" cast leaves the field null when the stored value is not a List<Contact>.
            this._SMSTargetContactList = PhoneApplicationService.Current.State["contacts"] as List<Contact>;
        }

        private void SendMessage(string context)
        {
            var smsComposeTask = new SmsComposeTask();
            var targetPhoneNumber = new StringBuilder();
            foreach (var contact in this._SMSTargetContactList)
            {
                if (contact != null)
                {
                    foreach (var phoneNumber in contact.PhoneNumbers)
                    {
                        if (phoneNumber != null)
                        {
                            // Each number is followed by a semicolon, so numbers 111 and 222 give
                            // "111;222;".
                            targetPhoneNumber.Append(phoneNumber.PhoneNumber + ";");
                        }
                    }
                }
            }

            smsComposeTask.To = targetPhoneNumber.ToString();
            smsComposeTask.Body = context;
            // This opens the system composer with the recipients and body filled in.
            smsComposeTask.Show();
        }
    }
}
