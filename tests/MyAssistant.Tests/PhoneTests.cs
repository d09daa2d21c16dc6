/*
 * End-to-end tests that run the console phone host as a child process, feed it tap, type and pick
 * commands on standard input, and check the printed pages, fields and message boxes. A Python
 * lookup server is started once per run, and its port is handed to each host through http_proxy so
 * that the host's web lookups go to it. Two tests instead call the helper and the priority
 * converter directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using MyAssistant.Helper;
using Xunit;

public class PhoneTests
{
    /// <summary>
    /// Static initialisation starts the server once, before the first test runs, and every call of
    /// Phone without a port reuses it.
    /// </summary>
    static readonly int lookupPort = StartLookupService();

    // The lookup service's stand-in on a free loopback port, for the whole run
    static int StartLookupService()
    {
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(root + "/stubs")) root = Path.GetDirectoryName(root);
        var server = Process.Start(new ProcessStartInfo("python3", root + "/stubs/youdao/server.py 0") { RedirectStandardOutput = true, RedirectStandardError = true });
        // Kills the server when the test process exits, so it does not outlive the run.
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        // The first line the script prints is taken as its port; int.Parse throws if that line is
        // not a number.
        return int.Parse(server.StandardOutput.ReadLine());
    }

    // Runs the console phone on the commands, as a user would, and returns what it prints
    static string Phone(params string[] commands) => Phone(lookupPort, commands);

    static string Phone(int proxyPort, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", AppContext.BaseDirectory + "PhoneHost.dll") { RedirectStandardInput = true, RedirectStandardOutput = true };
        // Points the host's HTTP traffic at the given port; tests pass port 1 to get a refused
        // connection.
        start.Environment["http_proxy"] = "http://127.0.0.1:" + proxyPort;
        using var phone = Process.Start(start);
        phone.StandardInput.Write(string.Join("\n", commands));
        // Closing stdin ends the host's input, so ReadToEnd returns once the host has printed
        // everything.
        phone.StandardInput.Close();
        return phone.StandardOutput.ReadToEnd();
    }

    /// <summary>
    /// Each text must appear somewhere in the output; order is not checked.
    /// </summary>
    static void Sees(string output, params string[] texts) => Assert.All(texts, t => Assert.Contains(t, output));

    [Fact]
    public void StartPageOpensAFeatureAndBackReturns()
    {
        // Splitting on the page header gives the text before it in pages[0], then the start page,
        // the search page and the page after back.
        string[] pages = Phone("tap btnPhoneHome", "back").Split("== ");
        Assert.Matches("btnPhoneHome.*\nbtnIDSearch.*\nbtnMassSMS.*\nbtnScheduler.*\nbtnToDo", pages[1]);
        Assert.StartsWith("/View/PhoneHome/PhoneHomeSearch.xaml", pages[2]);
        Assert.Equal(pages[1], pages[3]);
    }

    [Fact]
    public void PhoneHomeSearchShowsTheCityOrSaysWhy()
    {
        // Covers a known number, a too-short one, letters and an unknown number, using both search
        // buttons.
        Sees(Phone("tap btnPhoneHome", "type txtPhoneNumber 13800138000", "tap btnSearch", "type txtPhoneNumber 123", "tap search",
                "type txtPhoneNumber abc", "tap btnSearch", "type txtPhoneNumber 13000000000", "tap search"),
            "tbResultShow: Phone Home：北京", "MessageBox: you can kid me?", "MessageBox: Phone Number format is not correct", "MessageBox: The phone number you entered may not exist");
        Sees(Phone(1, "tap btnPhoneHome", "type txtPhoneNumber 13800138000", "tap btnSearch"), "MessageBox: Connection refused");
    }

    [Fact]
    public void IDSearchShowsLocationBirthdayAndGender()
    {
        // Both the 18-digit and the 15-digit forms are checked; the 15-digit ID shows birthday
        // 19850101.
        Sees(Phone("tap btnIDSearch", "type txtIDNumber 110101199003071234", "tap btnSearch", "type txtIDNumber 310101850101002", "tap search",
                "type txtIDNumber 12345", "tap btnSearch", "type txtIDNumber 999999199003071234", "tap btnSearch"),
            "tbResultShow: Location：北京市东城区\nBirthday：19900307\nGender：Man", "Location：上海市黄浦区\nBirthday：19850101\nGender：Woman",
            "MessageBox: ID Number format is not correct", "MessageBox: sorry,wo can not search 999999199003071234 infomation");
        Sees(Phone(1, "tap btnIDSearch", "type txtIDNumber 110101199003071234", "tap btnSearch"), "MessageBox: Connection refused");
    }

    [Fact]
    public void MassSMSFiltersContactsAndSendsFromEitherPage()
    {
        // The filter matches initials as well as names, since zs finds 张三; an empty condition
        // lists all three contacts.
        Sees(Phone("tap btnMassSMS", "type txtSearchConditon zs", "type txtSearchConditon Li", "type txtSearchConditon", "tap ContactResultsData 0",
                "tap send", "type txtContent hello", "tap send", "tap ContactResultsData 1", "tap done", "tap btnSent", "type txtSMSContext hi", "tap btnSent"),
            "zs\nContactResultsData[0]: [ ] 张三\ntxtContent", "Li\nContactResultsData[0]: [ ] Li Lei\ntxtContent", "ContactResultsData[2]: [ ] Li Lei",
            "MessageBox: 请输入短信内容", "SMS to 13800138000;: hello", "MessageBox: 请输入信息内容", "SMS to 13800138000;13912345678;13600001111;: hi");
    }

    [Fact]
    public void SpellCodeTakesPinyinInitialsOfLevelOneCharacters()
    {
        // Each of 啊, 座 and 李 becomes its initial, giving a, z and l, while a and 1 pass through
        // unchanged.
        Assert.Equal("azla1", FirstLetterHelper.GetCharSpellCode("啊座李a1"));
    }

    [Fact]
    public void RemindersAreAddedListedAndDeleted()
    {
        // One day ahead, so the reminder time is in the future.
        string time = "type txtBeginTime " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm");
        // Between the two saved reminders, a past time and an unparsable time are each rejected.
        string output = Phone("tap btnScheduler", "tap add", "type txtTitle Meeting", "type txtContent Room 5", time, "tap save", "tap add", "type txtTitle Call",
            "type txtBeginTime 2000-01-01 09:00", "tap save", "type txtBeginTime tomorrow-ish", "tap save", time, "tap save", "tap NotificationListBox 0", "tap NotificationListBox 0");
        Sees(output, "LayoutRoot: \nNotificationListBox[0]: Meeting Room 5 ", "NotificationListBox[1]: Call");
        // Exactly two errors, and after each one the add page stays open.
        Assert.Equal(2, Regex.Matches(output, "MessageBox: .*\n== /View/AlarmScheduler/AddNotification").Count);
        // After the first delete, Call moves up to index 0.
        Assert.Matches("LayoutRoot: \nNotificationListBox\\[0\\]: Call .*\nappbar", output);
        Assert.EndsWith("LayoutRoot: \nEmptyTextBlock: no notifications\nappbar: add | back\n", output);
    }

    [Fact]
    public void ToDoTasksAreListedInTheirPriorityColour()
    {
        // Tapping ok with an empty name is rejected, and cancel discards the task x.
        string output = Phone("tap btnToDo", "tap add", "tap ok", "type newTaskNameTextBox buy milk", "pick categoriesListPicker 1", "pick priorityListPicker 0", "tap ok",
            "tap add", "type newTaskNameTextBox read", "pick priorityListPicker 2", "tap ok", "tap add", "type newTaskNameTextBox x", "tap cancel");
        Sees(output, "MessageBox: please input you list content\n== /View/ToDoListView/NewTaskPage");
        // Picker index 0 shows red and index 2 shows green, the same colours the converter gives
        // priorities 1 and 3.
        Assert.EndsWith("ToDoListBox[0]: buy milk #FFFF0000 Work\nToDoListBox[1]: read #FF008000 Home\nappbar: add\n", output);
    }

    [Fact]
    public void PriorityColoursAreRedYellowGreenAndWhite()
    {
        // Priorities 1 to 3 map to red, yellow and green, and null maps to white.
        Assert.Equal(new[] { "#FFFF0000", "#FFFFFF00", "#FF008000", "#FFFFFFFF" }, new object[] { 1, 2, 3, null }
            .Select(p => ((SolidColorBrush)new PriorityToColorConverter().Convert(p, null, null, null)).Color.ToString()));
    }
}
