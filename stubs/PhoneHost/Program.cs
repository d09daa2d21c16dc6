// The console phone: stands in for the phone itself. It loads the address book, starts App, navigates
// to the start page, then plays the user's touch from the commands on standard input and prints the page
// after each one. The commands: type NAME [TEXT], tap NAME [N], pick NAME N, back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.UserData;

namespace PhoneHost
{
    static class Program
    {
        static readonly PageThread pageThread = new PageThread();
        static PhoneApplicationFrame frame;

        static void Main()
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "contacts.txt")))
            {
                var fields = line.Split('\t');
                Contacts.AddressBook.Add(new Contact { DisplayName = fields[0], PhoneNumbers = fields.Skip(1).Select(n => new ContactPhoneNumber { PhoneNumber = n }).ToList() });
            }
            SynchronizationContext.SetSynchronizationContext(pageThread);
            frame = new MyAssistant.App().RootFrame;
            Run(() => frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative)));
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                string[] words = command.Trim().Split(' ', 3);
                if (words[0] == "back" && !frame.CanGoBack) return;
                Run(() => Do(words));
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
                pageThread.RunPending();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
            Print();
        }

        static void Do(string[] words)
        {
            var page = (PhoneApplicationPage)frame.Content;
            object named = words.Length > 1 ? page.FindName(words[1]) : null;
            switch (words[0])
            {
                case "back":
                    frame.GoBack();
                    break;
                case "type":
                    ((TextBox)named).Text = words.Length > 2 ? words[2] : "";
                    break;
                case "pick":
                    var picker = (ItemsControl)named;
                    picker.SelectedItem = picker.ItemList[int.Parse(words[2])];
                    break;
                case "tap" when words.Length > 2:
                    Tap(Touchable(((ItemsControl)named).ItemElements[int.Parse(words[2])]).First());
                    break;
                case "tap" when named != null:
                    Tap((FrameworkElement)named);
                    break;
                case "tap":
                    page.ApplicationBar.Buttons.First(b => b.Text == words[1]).OnClick();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        static IEnumerable<FrameworkElement> Touchable(FrameworkElement element) =>
            (element is Button || element is CheckBox ? new[] { element } : Enumerable.Empty<FrameworkElement>()).Concat(element.Kids.SelectMany(Touchable));

        static void Tap(FrameworkElement element)
        {
            if (element is CheckBox box) box.IsChecked = box.IsChecked != true;
            else ((Button)element).OnClick();
        }

        static string Text(FrameworkElement element) => element switch
        {
            CheckBox box => (box.IsChecked == true ? "[x] " : "[ ] ") + box.Content,
            TextBlock block => block.Text + (block.Foreground is SolidColorBrush brush ? " " + brush.Color : ""),
            TextBox box => box.Text,
            ContentControl control when control.Content is string text => text,
            _ => null
        };

        static IEnumerable<string> Texts(FrameworkElement element) => element.Visibility != Visibility.Visible ? Enumerable.Empty<string>() :
            new[] { Text(element) }.Where(t => !string.IsNullOrEmpty(t)).Concat(element.Kids.SelectMany(Texts));

        static void Print()
        {
            var page = (PhoneApplicationPage)frame.Content;
            Console.WriteLine("== " + frame.CurrentSource.OriginalString);
            Print(page);
            if (page.ApplicationBar != null) Console.WriteLine("appbar: " + string.Join(" | ", page.ApplicationBar.Buttons.Select(b => b.Text)));
        }

        static void Print(FrameworkElement element)
        {
            if (element.Visibility != Visibility.Visible) return;
            if (element is ItemsControl list)
            {
                for (int i = 0; i < list.ItemList.Count; i++)
                {
                    string texts = i < list.ItemElements.Count ? string.Join(" ", Texts(list.ItemElements[i])) : list.ItemList[i].ToString();
                    Console.WriteLine($"{list.Name}[{i}]{(Equals(list.ItemList[i], list.SelectedItem) ? "*" : "")}: {texts}");
                }
                return;
            }
            string text = Text(element);
            if (element.Name != null || text != null) Console.WriteLine($"{element.Name ?? element.GetType().Name}: {text}");
            foreach (var kid in element.Kids) Print(kid);
        }
    }
}
