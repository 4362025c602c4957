/*
 * Event from the events list. DateObj turns the JSON seconds timestamp into the UTC clock time
 * with the offset dropped, so 86400 gives one day after the Unix epoch.
 */
using Newtonsoft.Json;
using System;

namespace App.VO
{
    public class VOEvent
    {
        [JsonProperty("uuid")]
        public string Id;

        [JsonProperty("name")]
        public string Title;

        [JsonProperty("event_date_timestamp")]
        public long TimeStamp;

        DateTimeOffset DateUnix { get { return DateTimeOffset.FromUnixTimeSeconds(TimeStamp); } }

        public DateTime DateObj { get { return DateUnix.DateTime; } }
    }
}
