/*
 * SQLite row for a logged event, with an auto-incremented integer key, text, optional detail and a
 * timestamp.
 */
using SQLite;
using System;

namespace LorviVio.Shiny
{
    public class ShinyEvent
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Text { get; set; }

        public string? Detail { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
