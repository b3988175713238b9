using System;

/// <summary>
/// Where the player sails and the game clock: the map number, the hour (0..24) and the date.
/// A month has 30 days and a year 12 months.
/// </summary>
[Serializable]
public class SaveDataMap
{
    public const int DAYS_IN_MONTH = 30;
    public const int MONTHS_IN_YEAR = 12;

    public int currentMapNumber;
    public float time = 9f;
    public int_z day = new int_z(1);
    public int_z month = new int_z(6);
    public int_z year = new int_z(1715);

    /// <summary>
    /// Night is while the sun of the day cycle in Events is below the horizon.
    /// </summary>
    public bool IsNightTime()
    {
        return !IsTimeInRange(7f, 20f);
    }

    /// <summary>
    /// True when the hour is within from..to, both included; a range past midnight (from &gt; to)
    /// wraps.
    /// </summary>
    public bool IsTimeInRange(float from, float to)
    {
        if (from <= to)
        {
            return time >= from && time <= to;
        }
        return time >= from || time <= to;
    }

    /// <summary>
    /// Moves the date on by one day, rolling over the month and the year, and returns the new day.
    /// </summary>
    public int IncreaseDate()
    {
        day.Set(day.Get() + 1);
        if (day.Get() > DAYS_IN_MONTH)
        {
            day.Set(1);
            month.Set(month.Get() + 1);
            if (month.Get() > MONTHS_IN_YEAR)
            {
                month.Set(1);
                year.Set(year.Get() + 1);
            }
        }
        return day.Get();
    }

    /// <summary>
    /// The date as the journal writes it, e.g. "3 June 1715".
    /// </summary>
    public string GetDate()
    {
        return day.Get().ToString() + " " + H_Localization.GetTextLang("month" + month.Get().ToString()) + " " + year.Get().ToString();
    }

    public void CheckValues()
    {
        if (currentMapNumber < 0) currentMapNumber = 0;
        if (float.IsNaN(time) || time < 0f || time > 24f) time = 0f;
        if (day == null) day = new int_z(1);
        if (month == null) month = new int_z(1);
        if (year == null) year = new int_z(1715);
        day.Set(Math.Max(1, Math.Min(DAYS_IN_MONTH, day.Get())));
        month.Set(Math.Max(1, Math.Min(MONTHS_IN_YEAR, month.Get())));
    }
}
