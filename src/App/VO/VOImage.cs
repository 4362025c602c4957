/*
 * Photo record from the photos endpoints, with API keys mapped by JsonProperty. Date runs
 * DateTime.Parse on CreatedAt on every read, so a null or unparseable value throws there.
 */
using Newtonsoft.Json;
using System;

namespace App.VO
{
    public class VOImage
    {
        [JsonProperty("uuid")]
        public string Id;

        [JsonProperty("filename_original")]
        public string Name;

        [JsonProperty("permalink")]
        public string Link;

        [JsonProperty("created_at")]
        public string CreatedAt;

        [JsonProperty("filesize")]
        public long Size;

        public DateTime Date { get { return DateTime.Parse(CreatedAt); } }
    }
}
