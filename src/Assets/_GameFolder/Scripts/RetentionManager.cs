/*
 * Stores the date of the first launch in PlayerPrefs and reports how many whole days have passed
 * since then.
 */
using System;
using UnityEngine;

class RetentionManager : MonoBehaviour
{
    public static RetentionManager instance;

	/// <summary>
	/// A missing or unparsable value reads as DateTime.MaxValue, which means not set. The setter
	/// keeps only the date and fixes the time at 01:00.
	/// </summary>
	public DateTime FirstOpenDate
	{
		get
		{
			DateTime firstOpen = DateTime.MaxValue;
			return DateTime.TryParse(PlayerPrefs.GetString("FIRST_OPEN_DATE", DateTime.MaxValue.ToString()), out firstOpen) ? firstOpen : DateTime.MaxValue;
		}
		set
		{
			DateTime modifiedDateTime = new DateTime(value.Year, value.Month, value.Day, 1, 0, 0, value.Kind);
			PlayerPrefs.SetString("FIRST_OPEN_DATE", modifiedDateTime.ToString());
		}
	}

    void Awake()
    {
        instance = this;



        if (FirstOpenDate.Date.Equals(DateTime.MaxValue.Date))
		{
            FirstOpenDate = DateTime.Now;
		}

        Debug.Log(" $$$ FirstOpenDate : " + FirstOpenDate);
        Debug.Log(" $$$ PassedDayCount : " + getPassedDayCount());

    }

    public int getPassedDayCount()
    {
        int difDays = 0;

        if(!FirstOpenDate.Date.Equals(DateTime.MaxValue.Date))
        {
            DateTime now = DateTime.Now;

            // Days truncates partial days: a first open stored as 01:00 and checked at 00:30 the
            // next day is 23.5 h, which counts as 0 days.
            difDays = (now - FirstOpenDate).Days;  
        }

        return difDays;
    }
}
