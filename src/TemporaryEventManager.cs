/*
 * Timed events such as sales: while one runs, the shop and the avatars sell at half price. The
 * events are read from Resources/TemporaryEvents (dates as yyyy-MM-dd, End not included).
 */
using System;
using System.Globalization;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;

public class TemporaryEventManager : MonoSingleton<TemporaryEventManager>
{
    [Serializable]
    public class TemporaryEvent
    {
        public string Name;
        public string Start;
        public string End;
    }

    private TemporaryEvent[] _events;

    public override void Awake()
    {
        base.Awake();
        _events = JsonHelper.GetJsonArray<TemporaryEvent>(Resources.Load<TextAsset>("TemporaryEvents").text);
    }

    /// <summary>
    /// The event running now, or null.
    /// </summary>
    public TemporaryEvent GetCurrentEvent()
    {
        DateTime now = DateTime.Now;
        return Array.Find(_events, e => Parse(e.Start) <= now && now < Parse(e.End));
    }

    private static DateTime Parse(string date)
    {
        return DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
