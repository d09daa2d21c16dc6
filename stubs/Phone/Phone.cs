// Stand-in for the phone's framework: the Microsoft.Phone surface that the app uses and the page thread;
// each service does its real work in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page { public ApplicationBar ApplicationBar { get; set; } }

    /// <summary>
    /// Here the frame is itself the navigation stack, whereas the real PhoneApplicationFrame is a
    /// Frame control that hosts the pages.
    /// </summary>
    public class PhoneApplicationFrame : NavigationService { }

    // As the toolkit's does, it selects its first item when items arrive
    public class ListPicker : ItemsControl { internal override object FirstSelection => Items.FirstOrDefault(); }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar { public List<ApplicationBarIconButton> Buttons { get; } = new(); }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public event EventHandler Click;
        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; } = new();
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string To, Body;
        /// <summary>
        /// This prints to the console, whereas the real Show opens the messaging app with the
        /// message ready to send.
        /// </summary>
        public void Show() => Console.WriteLine($"SMS to {To}: {Body}");
    }
}

namespace Microsoft.Phone.UserData
{
    public enum FilterKind { None }

    public class ContactPhoneNumber { public string PhoneNumber { get; internal set; } }

    public class Contact
    {
        public string DisplayName { get; internal set; }
        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; internal set; }
    }

    public class ContactsSearchEventArgs : EventArgs { public IEnumerable<Contact> Results { get; internal set; } }

    // The address book, which the console phone fills; the reply comes later on the page thread
    public class Contacts
    {
        internal static readonly List<Contact> AddressBook = new();
        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            // The filter, kind and state are ignored and the whole address book comes back, as the
            // real search does only for FilterKind.None.
            var results = AddressBook.ToList();
            SynchronizationContext.Current.Post(_ => SearchCompleted?.Invoke(this, new ContactsSearchEventArgs { Results = results }), null);
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledNotification
    {
        public string Name { get; protected set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime BeginTime { get; set; }
    }

    public sealed class Reminder : ScheduledNotification
    {
        public Reminder(string name) => Name = name;
    }

    public static class ScheduledActionService
    {
        static readonly List<ScheduledNotification> actions = new();

        public static void Add(ScheduledNotification action)
        {
            if (actions.Any(a => a.Name == action.Name)) throw new InvalidOperationException("The name is taken");
            // Reminders are only kept in a list, and none is shown when its BeginTime arrives,
            // unlike on the phone.
            actions.Add(action);
        }

        public static void Remove(string name) => actions.RemoveAll(a => a.Name == name);
        public static IEnumerable<T> GetActions<T>() where T : ScheduledNotification => actions.OfType<T>().ToList();
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
    }
}

namespace Microsoft.Phone
{
    // The page thread: RunPending runs the replies posted to it, and waits for those of operations under way
    class PageThread : SynchronizationContext
    {
        readonly Queue<Action> queue = new();
        int operations;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue) { queue.Enqueue(() => d(state)); Monitor.PulseAll(queue); }
        }

        public override void OperationStarted() { lock (queue) operations++; }

        public override void OperationCompleted()
        {
            lock (queue) { operations--; Monitor.PulseAll(queue); }
        }

        internal void RunPending()
        {
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0)
                    {
                        if (operations == 0) return;
                        Monitor.Wait(queue);
                    }
                    next = queue.Dequeue();
                }
                next();
            }
        }
    }
}
