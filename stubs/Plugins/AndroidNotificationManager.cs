// Stand-in for the Android Native plug-in's AndroidNotificationManager: records local notifications and prints a line for each. Not its maker's code.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager
{
    public class ScheduledNotification
    {
        public int Id;
        public string Title;
        public string Message;
        public int Seconds;
    }

    public static AndroidNotificationManager Instance { get; } = new AndroidNotificationManager();

    /// <summary>The notifications scheduled and not cancelled, in scheduling order.</summary>
    public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
    int lastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var n = new ScheduledNotification { Id = ++lastId, Title = title, Message = message, Seconds = seconds };
        Scheduled.Add(n);
        Console.WriteLine("notification: " + title + " | " + message + " | in " + seconds + " s");
        return n.Id;
    }

    public void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
        Console.WriteLine("notifications cleared");
    }
}
