using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Lorvatra.Types
{
    /// <summary>
    /// One waypoint as the waypoint grid shows it: the position is text in degrees and decimal
    /// minutes, e.g. "S12°34.567'".
    /// </summary>
    public class Waypoint
    {
        public Int16 Wp_number { get; set; }
        public string Wp_Name { get; set; } = "";
        public string Wp_Latitude { get; set; }
        public string Wp_Longitude { get; set; }
    }

    /// <summary>
    /// The waypoint list that the waypoint grid edits; Xml is the text that a saved file holds.
    /// </summary>
    public class Waypoints : List<Waypoint>
    {
        [XmlIgnore]
        public string Xml
        {
            get
            {
                using (StringWriter sw = new Utf8StringWriter())
                {
                    new XmlSerializer(typeof(Waypoints)).Serialize(sw, this);
                    return sw.ToString();
                }
            }
        }

        // Declares UTF-8 in the text, the encoding in which SauverFichier writes the file.
        private class Utf8StringWriter : StringWriter
        {
            public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
        }
    }

    /// <summary>
    /// One recorded trip: its start time, the seconds between two points and the points.
    /// </summary>
    public class Navigation
    {
        public int Navigation_number { get; set; }
        public DateTime Date_time { get; set; }
        public int Sampling_time { get; set; }
        public List<GPS_Point> GPS_Points { get; set; } = new List<GPS_Point>();
    }

    /// <summary>
    /// One GPS point: latitude and longitude in millionths of a degree, headings and angles in
    /// degrees, altitude in metres, instant_speed in tenths of a knot.
    /// </summary>
    public class GPS_Point
    {
        public int latitude { get; set; }
        public int longitude { get; set; }
        public int track { get; set; }
        public int track_HDG { get; set; }
        public int altitude { get; set; }
        public int instant_speed { get; set; }
        public int tilt_angle { get; set; }
        public int pitch_angle { get; set; }
    }
}
