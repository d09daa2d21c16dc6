/*
 * Looks up an ID number through a web service and shows the location, birthday and gender it
 * returns. Either search button first checks that a network is available, then checks that the
 * entry is 15 or 18 digits, and only then calls Search. Search starts an asynchronous request; its
 * completion handler decodes the GB2312 reply and cuts each field out by its tag text. The results
 * go into tbResultShow, and if none of the three tags is found a message box reports the failure.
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

namespace MyAssistant.View.IDSearch
{
    public partial class IDSearch : PhoneApplicationPage
    {
        public IDSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The message box is shown here, so callers only need to return when this gives false.
        /// </summary>
        private bool IsNetAvialable()
        {
            if (Microsoft.Phone.Net.NetworkInformation.DeviceNetworkInformation.IsNetworkAvailable)
            {
                return true;
            }
            MessageBox.Show("The network is unavailable, please check the network status");
            return false;
        }

        /// <summary>
        /// This path shows the "search..." placeholder before the request; the app bar path does
        /// not.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (!IsNetAvialable())
            {
                return;
            }
            if (IsIDNumber())
            {
                tbResultShow.Text = "search...";
                Search();
            }
            else
            {
                MessageBox.Show("ID Number format is not correct");
            }
        }

        /// <summary>
        /// Empty text returns false without running the regex; otherwise the trimmed text must be
        /// exactly 15 or 18 digits, so "12345678901234567X" or a 16-digit entry fails.
        /// </summary>
        private bool IsIDNumber()
        {
            if (txtIDNumber.Text.Length > 0)
            {
                // 18 or 15 digits and nothing else
                string regx = @"^(\d{18}|\d{15})$";
                Regex re = new Regex(regx);
                if (re.IsMatch(txtIDNumber.Text.Trim()))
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

        private void Search()
        {
            //要查询的xml
            WebClient wc = new WebClient();
            //q是需要查询的号码
            string url = string.Format("http://www.youdao.com/smartresult-xml/search.s?type=id&q={0}", txtIDNumber.Text.Trim());
            // A new client is created for each search, so every request gets its own completion
            // callback.
            wc.OpenReadAsync(new Uri(url, UriKind.RelativeOrAbsolute));
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(webclient_OpenReadCompleted);
        }

        /// <summary>
        /// Runs when the request finishes; on error only the message is shown and the result text
        /// is left as it was.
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
            // The reply stream has no length, so the whole reply is copied out and decoded as GB2312.
            MemoryStream reply = new MemoryStream();
            //read stream to b
            stream.CopyTo(reply);
            stream.Close();
            byte[] b = reply.ToArray();
            //translate stream to string
            string str = gb.GetString(b, 0, b.Length);

            string locationStr;
            string birthdayStr;
            string genderStr;
            int start, end;
            // Each field is taken only when its opening tag is present; a missing tag leaves that
            // field null.
            if (str.Contains("<location>"))
            {
                start = str.IndexOf("<location>");
                end = str.IndexOf("</location>");
                // The offset 10 is the length of "<location>" (and of "<birthday>"), so the
                // substring spans only the text between the tags: in "<location>X</location>",
                // start 0 and end 11 give Substring(10, 1), which is "X".
                locationStr = "Location：" + str.Substring(start + 10, end - start - 10);
            }
            else
            {
                locationStr = null;
            }
            if (str.Contains("<birthday>"))
            {
                start = str.IndexOf("<birthday>");
                end = str.IndexOf("</birthday>");
                birthdayStr = "Birthday：" + str.Substring(start + 10, end - start - 10);
            }
            else
            {
                birthdayStr = null;
            }
            if (str.Contains("<gender>"))
            {
                start = str.IndexOf("<gender>");
                end = str.IndexOf("</gender>");
                // The offset 8 is the length of "<gender>".
                genderStr = str.Substring(start + 8, end - start - 8);
                // Any value other than "m" is shown as Woman.
                if (genderStr == "m")
                {
                    genderStr = "Gender：Man";
                }
                else
                {
                    genderStr = "Gender：Woman";
                }
            }
            else
            {
                genderStr = null;
            }
            // Null fields concatenate as empty text, so a missing field leaves a blank line rather
            // than failing.
            tbResultShow.Text = locationStr + "\n" + birthdayStr + "\n" + genderStr;

            // Only when all three tags are missing is the failure reported.
            if (locationStr == null && birthdayStr == null && genderStr == null)
            {
                MessageBox.Show(string.Format("sorry,wo can not search {0} infomation", txtIDNumber.Text));
            }
        }

        private void appbarbtnSearch_Click(object sender, EventArgs e)
        {
            // Focus is taken from the page's input before searching.
            this.Focus();
            if (!IsNetAvialable())
            {
                return;
            }
            if (IsIDNumber())
            {
                Search();
            }
            else
            {
                MessageBox.Show("ID Number format is not correct");
            }
        }

        /// <summary>
        /// Goes back only when there is a page in the history.
        /// </summary>
        private void appbarbtnBack_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
