/*
 * Photo set record with a name and a photo count. DateObj turns the created seconds timestamp into
 * the UTC clock time, so 3600 gives one hour after the Unix epoch.
 */
using Newtonsoft.Json;
using System;

namespace App.VO
{
    public class VOSet
    {
        [JsonProperty("uuid")]
        public string Id;

        [JsonProperty("name")]
        public string Title;

        [JsonProperty("created_at_timestamp")]
        public long TimeStamp;

        [JsonProperty("photos_count")]
        public int ImageCount;

        DateTimeOffset DateUnix { get { return DateTimeOffset.FromUnixTimeSeconds(TimeStamp); } }

        public DateTime DateObj { get { return DateUnix.DateTime; } }
    }
}
