/*
 * Lets the user pick phone contacts, then either pass them to the SMS writing page or compose one
 * text to all of their numbers. OnNavigatedTo starts an asynchronous search for every contact; its
 * completion handler binds the results to the list and keeps them in _allContactList. The filter
 * box then narrows that list into _conditionContact on each keystroke. Check box events keep
 * _selectContactList matched to the ticked rows, with each contact held at most once, and that
 * list feeds both the hand-off through application state and the recipient string for the SMS
 * task.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.UserData;
using System.Text;
using System.Collections.Generic;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using MyAssistant.Helper;

namespace MyAssistant.View.MassSMS
{
    public partial class SelectContacts : PhoneApplicationPage
    {
        /// <summary>
        /// Ticked contacts, kept without duplicates; each CheckBox's Tag is expected to hold its
        /// Contact.
        /// </summary>
        private List<Contact> _selectContactList = new List<Contact>();
        /// <summary>
        /// The filter result list is reused and refilled on every keystroke.
        /// </summary>
        private List<Contact> _conditionContact = new List<Contact>();
        /// <summary>
        /// Stays null until the contact search completes, and typing before then changes nothing.
        /// </summary>
        private IEnumerable<Contact> _allContactList = null;
        public SelectContacts()
        {
            InitializeComponent();
            txtSearchConditon.TextChanged += new TextChangedEventHandler(txtSearchConditon_TextChanged);
        }

        // 条件文本变化事件
        private void txtSearchConditon_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 筛选条件
            string conditionStr = txtSearchConditon.Text.ToLower();
            // The list is cleared before the null check, so the shared list is emptied even when
            // no contacts have loaded yet.
            _conditionContact.Clear();
            if (_allContactList == null)
            {
                return;
            }
            //搜索符合条件的联系人
            foreach (var c in _allContactList)
            {
                // Matching is against the lowercased name or its spell code, with the typed
                // condition lowercased too.
                if (c.DisplayName.ToLower().Contains(conditionStr)||FirstLetterHelper.GetCharSpellCode(c.DisplayName.ToLower()).Contains(conditionStr))
                {
                    _conditionContact.Add(c);
                }
            }
            // Setting null first forces a rebind, because the same list instance is assigned again
            // after its contents change.
            ContactResultsData.DataContext = null;
            ContactResultsData.DataContext = _conditionContact;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // 所有（null）联系人
            Contacts contacts = new Contacts();
            // 搜索完成事件
            contacts.SearchCompleted += new EventHandler<ContactsSearchEventArgs>(cons_SearchCompleted);
            // 异步搜索
            contacts.SearchAsync(string.Empty, FilterKind.None, "Contacts Test #1");
        }

        // 搜索完成
        private void cons_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            // 搜索到的所有联系人
            try
            {
                // Any exception here is swallowed, and the label below is then set from whatever
                // items the list holds.
                ContactResultsData.DataContext = e.Results;
                _allContactList = e.Results;
            }
            catch (Exception)
            {
            }

            // The list's item count decides whether the search box or the "no results" label is
            // shown.
            if (ContactResultsData.Items.Any())
            {
                //如果查询有结果，隐藏“查询结果为空”显示搜索条件输入框
                ContactResultsLabel.Text = "";
                ContactResultsLabel.Visibility = Visibility.Collapsed;
                spSearch.Visibility = Visibility.Visible;
            }
            else
            {
                //如果查询无结果，显示“查询结果为空”
                ContactResultsLabel.Text = "no results";
                ContactResultsLabel.Visibility = Visibility.Visible;
                spSearch.Visibility = Visibility.Collapsed;
            }
        }

        // CheckBox Checked
        private void ckbxContactSelect_Checked(object sender, RoutedEventArgs e)
        {
            // A Tag that is not a Contact yields null, which can be added once; the SMS loop skips
            // null entries.
            var ckbxContact = sender as CheckBox;
            Contact selectedContact = ckbxContact.Tag as Contact;
            if (!_selectContactList.Contains(selectedContact))
            {
                _selectContactList.Add(selectedContact);
            }
        }

        // CheckBox UnChecked
        private void ckbxContactSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            var ckbxContact = sender as CheckBox;
            Contact unSelectedContact = ckbxContact.Tag as Contact;
            // Removal happens only when the contact is present, so an unmatched uncheck does
            // nothing.
            if (_selectContactList.Contains(unSelectedContact))
            {
                _selectContactList.Remove(unSelectedContact);
            }
        }

        // “确定”按钮
        private void appbtnSelectDone_Click(object sender, EventArgs e)
        {
            // SMSWrite reads the chosen contacts from the state
            PhoneApplicationService.Current.State["contacts"] = _selectContactList;
            // SMSWrite is expected to read the list stored under the "contacts" key.
            NavigationService.Navigate(new Uri("/View/MassSMS/SMSWrite.xaml", UriKind.Relative));
        }

        // “取消”
        private void appbtncancel_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }

        }

        // “发短信”
        private void appbtnSentMessage_Click(object sender, EventArgs e)
        {
            // An empty body shows a prompt for message content and moves focus back to the text
            // box.
            if (txtContent.Text.Length > 0)
            {
                SmsComposeTask smsComposeTask = new SmsComposeTask();
                //收信人列表
                StringBuilder toPhoneNumbers = new StringBuilder();
                foreach (var contact in _selectContactList)
                {
                    if (contact != null)
                    {
                        foreach (var pn in contact.PhoneNumbers)
                        {
                            if (pn != null)
                            {
                                // Every number of every selected contact is appended with a
                                // trailing semicolon, so numbers a and b become "a;b;".
                                toPhoneNumbers.Append(pn.PhoneNumber + ";");
                            }
                        }
                    }
                }
                smsComposeTask.To = toPhoneNumbers.ToString();
                smsComposeTask.Body = txtContent.Text;
                // Opens the messaging app with the recipients and body filled in; the user still
                // sends the message there.
                smsComposeTask.Show();
            }
            else
            {
                MessageBox.Show("请输入短信内容");
                txtContent.Focus();
            }
        }
    }
}
