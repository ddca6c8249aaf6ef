/*
 * Provides one persistent object for delayed callbacks, plus static helpers for Android local
 * notifications. TimeWaitEventStart runs a first callback at once, waits the given seconds, then
 * runs a second.
 */
using UnityEngine;
using System.Collections;
using System;

public class CorutineInstance : MonoBehaviour
{

    public static CorutineInstance Inst
    {
        get;
        private set;
    }

    IEnumerator MainCoroutine;

   
   

    void Awake()
    {
        // Only the first instance becomes Inst, but every instance survives scene loads.
        if (Inst == null)
        {
            Inst = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void TimeWaitEventStart(EventDelegate.Callback evn1, float timeDelaySecond, EventDelegate.Callback evn2 = null)
    {
        MainCoroutine = TimeWait(new EventDelegate(evn1), timeDelaySecond, new EventDelegate(evn2));
        
        StartCoroutine(MainCoroutine);
    }

    public void TimeWaitEventStop()
    {
        // Stops every pending wait started here, not only the one in MainCoroutine.
        StopAllCoroutines();
    }

    IEnumerator TimeWait(EventDelegate evt1,float timeDelaySecond,EventDelegate evt2)
    {
        if(evt1!=null)
        {
            evt1.Execute();
        }

        yield return new WaitForSeconds(timeDelaySecond);

        if(evt2!=null)
        {
            evt2.Execute();
        }

        
      
    }

    public static void NotificationMessage(string Tiele, string message, DateTime fireDate, bool isRepeatDay)
    {

		if (fireDate.Ticks <= DateTime.Now.Ticks)
            return;

        // The delay is cut to whole seconds: a date 90.7 s ahead schedules at 90.
        TimeSpan ts = new TimeSpan(fireDate.Ticks - DateTime.Now.Ticks);
        GameMain.saveData.TreasureNotificationID = AndroidNotificationManager.Instance.ScheduleLocalNotification(Tiele, message, (int)ts.TotalSeconds);
    }

    public static void CleanAllNotification()
    {
		AndroidNotificationManager.Instance.CancelAllLocalNotifications();
    }
    
}
