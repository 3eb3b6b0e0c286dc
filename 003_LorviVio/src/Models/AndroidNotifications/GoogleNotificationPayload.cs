/*
 * Shape for reading a push data bundle with Newtonsoft.Json; the JsonProperty attributes map keys
 * that contain dots, which cannot be C# identifiers, to properties with the dots dropped, while
 * properties without attributes bind by their own names.
 */
using Newtonsoft.Json;

namespace LorviVio.Models.AndroidNotifications
{
    public class GoogleNotificationPayload
    {
        [JsonProperty(PropertyName = "google.delivered_priority")]
        public string googledelivered_priority { get; set; }

        /// <summary>
        /// Bound as a long, so this value must convert to a 64-bit integer or deserialization
        /// throws.
        /// </summary>
        [JsonProperty(PropertyName = "google.sent_time")]
        public long googlesent_time { get; set; }

        [JsonProperty(PropertyName = "google.ttl")]
        public int googlettl { get; set; }

        [JsonProperty(PropertyName = "google.original_priority")]
        public string googleoriginal_priority { get; set; }

        public string custom { get; set; }

        public string oth_chnl { get; set; }

        public string pri { get; set; }

        public string from { get; set; }

        public string ledc { get; set; }

        public string alert { get; set; }

        public string licon { get; set; }

        public string sicon { get; set; }

        public string sound { get; set; }

        public string title { get; set; }

        [JsonProperty(PropertyName = "google.message_id")]
        public string googlemessage_id { get; set; }

        [JsonProperty(PropertyName = "google.c.sender.id")]
        public string googlecsenderid { get; set; }
    }
}
