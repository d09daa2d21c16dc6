/*
 * Looks up the home region of a phone number through a web service. Either search button checks
 * that a network is available, then that the trimmed entry is all digits with at least one
 * non-zero digit, then that it has at least 7 characters, before Search sends an asynchronous
 * request. The completion handler decodes the reply as GB2312 and shows the text between the
 * location tags, or shows a message box when that tag is absent.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using MyAssistant.GB2312;

namespace MyAssistant.View.PhoneHome
{
    public partial class PhoneHomeSearch : PhoneApplicationPage
    {
        public PhoneHomeSearch()
        {
            InitializeComponent();
        }

        private bool IsNetAvialable()
        {
            if (Microsoft.Phone.Net.NetworkInformation.DeviceNetworkInformation.IsNetworkAvailable)
            {
                return true;
            }
            MessageBox.Show("The network is unavailable, please check the network status");
            return false;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (!IsNetAvialable())
            {
                return;
            }
            if (IsPhoneNumber())
            {
                // The length check uses the trimmed text, so "123456" is rejected and "1234567"
                // passes.
                if (txtPhoneNumber.Text.Trim().Length < 7)
                {
                    MessageBox.Show("you can kid me?");
                    return;
                }
                tbResultShow.Text = "Search...";
                Search();
            }
            else
            {
                MessageBox.Show("Phone Number format is not correct");
            }
        }

        /// <summary>
        /// Empty text returns false before the regex runs.
        /// </summary>
        private bool IsPhoneNumber()
        {
            //判定是不是电话号码
            if (txtPhoneNumber.Text.Length > 0)
            {
                // Digits only, with at least one non-zero digit, so an all-zero entry fails.
                string regx = "^[0-9]*[1-9][0-9]*$";
                Regex re = new Regex(regx);
                if (re.IsMatch(txtPhoneNumber.Text.Trim()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Puts the cursor in the number box as soon as the page opens.
            txtPhoneNumber.Focus();
        }

        private void Search()
        {
            //要查询的xml
            WebClient wc = new WebClient();
            //q是需要查询的号码
            string url = string.Format("http://www.youdao.com/smartresult-xml/search.s?type=mobile&q={0}", txtPhoneNumber.Text.Trim());
            // The "utf-8" argument is only a user token passed to the completion event; it does
            // not set the decoding, which the handler does as GB2312.
            wc.OpenReadAsync(new Uri(url, UriKind.RelativeOrAbsolute), "utf-8");
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(webclient_OpenReadCompleted);
        }

        private void webclient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
        }

        /// <summary>
        /// On error only the message is shown, and the "Search..." text stays in place.
        /// </summary>
        void webclient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            Stream stream = e.Result;
            GB2312Encoding gb = new GB2312Encoding();
            // The reply stream has no length, so the whole reply is copied out before decoding.
            MemoryStream reply = new MemoryStream();
            //read stream to b
            stream.CopyTo(reply);
            stream.Close();
            byte[] b = reply.ToArray();
            //translate stream to string
            string str = gb.GetString(b, 0, b.Length);

            if (str.Contains("<location>"))
            {
                int start = str.IndexOf("<location>");
                int end = str.IndexOf("</location>");
                // The offset 10 is the length of "<location>": in "<location>X</location>", start
                // 0 and end 11 give Substring(10, 1), which is "X".
                string cityname = str.Substring(start+10, end-start-10);
                tbResultShow.Text = "Phone Home："+cityname;
            }
            else
            {
                MessageBox.Show("The phone number you entered may not exist");
            }
        }

        private void appbarbtnBack_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void appbarbtnSearch_Click(object sender, EventArgs e)
        {
            // Unlike btnSearch_Click, this path does not show the "Search..." placeholder before
            // the request.
            this.Focus();
            if (!IsNetAvialable())
            {
                return;
            }
            if (IsPhoneNumber())
            {
                if (txtPhoneNumber.Text.Trim().Length < 7)
                {
                    MessageBox.Show("you can kid me?");
                    return;
                }
                Search();
            }
            else
            {
                MessageBox.Show("Phone Number format is not correct");
            }
        }
    }
}
