// The console phone: stands in for the phone and the user's touch. It starts App on /MainPage.xaml, runs one
// command a line (type NAME [TEXT], tap NAME [N], pick NAME N, back) and prints the page after each.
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

static class Program
{
    static readonly PageThread pageThread = new PageThread();
    static PhoneApplicationFrame frame;

    static void Main()
    {
        foreach (var fields in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "contacts.txt")).Select(l => l.Split('\t')))
            Contacts.AddressBook.Add(new Contact { DisplayName = fields[0], PhoneNumbers = fields.Skip(1).Select(n => new ContactPhoneNumber { PhoneNumber = n }).ToList() });
        SynchronizationContext.SetSynchronizationContext(pageThread);
        frame = new MyAssistant.App().RootFrame;
        Run(() => frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative)));
        string command;
        while ((command = Console.ReadLine()) != null)
        {
            string[] words = command.Trim().Split(' ', 3);
            // Back on the first page ends the program, as the phone's Back key closes an app from
            // its first page.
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
        var page = (PhoneApplicationPage)frame.Content;
        Console.WriteLine("== " + frame.CurrentSource.OriginalString);
        Print(page);
        if (page.ApplicationBar != null) Console.WriteLine("appbar: " + string.Join(" | ", page.ApplicationBar.Buttons.Select(b => b.Text)));
    }

    static void Do(string[] words)
    {
        var page = (PhoneApplicationPage)frame.Content;
        object named = words.Length > 1 ? page.FindName(words[1]) : null;
        int index = words.Length > 2 && int.TryParse(words[2], out int n) ? n : -1;
        if (words[0] == "back") frame.GoBack();
        else if (words[0] == "type") ((TextBox)named).Text = words.Length > 2 ? words[2] : "";
        else if (words[0] == "pick") ((ItemsControl)named).SelectedItem = ((ItemsControl)named).ItemList[index];
        else if (words[0] == "tap" && index >= 0) Tap(Tree(((ItemsControl)named).ItemElements[index]).First(e => e is Button || e is CheckBox));
        else if (words[0] == "tap" && named != null) Tap((FrameworkElement)named);
        else page.ApplicationBar.Buttons.First(b => b.Text == words[1]).OnClick();
    }

    static void Tap(FrameworkElement element)
    {
        // A tap toggles IsChecked directly and raises no Click, whereas a real tap on a CheckBox
        // raises Click as well.
        if (element is CheckBox box) box.IsChecked = box.IsChecked != true;
        else ((Button)element).OnClick();
    }

    static IEnumerable<FrameworkElement> Tree(FrameworkElement element) =>
        element.Visibility == Visibility.Visible ? element.Kids.SelectMany(Tree).Prepend(element) : Enumerable.Empty<FrameworkElement>();

    static string Text(FrameworkElement element) => element switch
    {
        CheckBox box => (box.IsChecked == true ? "[x] " : "[ ] ") + box.Content,
        TextBlock block => block.Text + (block.Foreground is SolidColorBrush brush ? " " + brush.Color : ""),
        TextBox box => box.Text,
        ContentControl control => control.Content as string,
        _ => null
    };

    // A line for each visible element with a name or text, and one for each item of a list
    static void Print(FrameworkElement element)
    {
        if (element.Visibility != Visibility.Visible) return;
        if (element is ItemsControl list)
        {
            for (int i = 0; i < list.ItemList.Count; i++)
            {
                string texts = i < list.ItemElements.Count ? string.Join(" ", Tree(list.ItemElements[i]).Select(Text).Where(t => t != null)) : list.ItemList[i].ToString();
                Console.WriteLine($"{list.Name}[{i}]{(Equals(list.ItemList[i], list.SelectedItem) ? "*" : "")}: {texts}");
            }
            return;
        }
        string text = Text(element);
        if (element.Name != null || text != null) Console.WriteLine($"{element.Name ?? element.GetType().Name}: {text}");
        foreach (var kid in element.Kids) Print(kid);
    }
}
