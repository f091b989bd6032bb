/*
 * The Main form part holds the radio setup tables, the GPS report builder and its helpers, and the
 * handlers for window startup, shutdown, waypoint editing and the unit and time-zone combo boxes.
 * update_text_box_GPS walks the shared Navigations list and builds one text report. For each point
 * it uses the latitude and longitude converters and Compute_distance. The three combo box handlers
 * store the new choice in param_user and rebuild that report, and they clear timer3_active while
 * doing so. Startup creates the serial port and a half-second threading timer, reloads saved
 * settings and fills the waypoint binding source with 100 numbered waypoints. Close_application
 * saves settings and stops the timer before ending the process.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorvatra.Types;

namespace WindowsFormsApplication1
{
    public partial class Main : System.Windows.Forms.Form
    {
        // Configuration du pack Dongle
        private byte[] data_to_dongle = new byte[14336];
        /* Tableau de configuration pour la puce CC2500, transmission en 250kbps, Modulation MSK, Fréquence 2465, 5MHz */
        private byte[] CC2500_Init_Table_MSK_250 = new byte[] {0x40,0x2E,0x2E,0x01,0x07,0xA2,0x7C,0xFF,0x05,0x45,0xAA,0xFF,0x0A,0x00,0x5C,0x58,
                                                                    0x9D,0x2D,0x3B,0x73,0x22,0xF8,0x76,0x07,0x0F,0x18,0x1D,0x1C,0xC7,0x00,
                                                                    0xB0,0x87,0x6B,0xF8,0xB6,0x10,0xEA,0x0A,0x00,0x11,0x41,0x00,0x59,0x7F,
                                                                    0x3F,0x88,0x31,0x0B};
        /* Tableau de configuration pour la puce CC2500, transmission en 100kbps, Modulation MSK, Fréquence 2465, 5MHz */
        private byte[] CC2500_Init_Table_MSK_100 = new byte[] {0x40,0x2E,0x2E,0x01,0x07,0xA2,0x7C,0xFF,0x05,0x45,0xAA,0x80,0x0A,0x00,0x5C,0x93,
                                                                    0xB1,0x5B,0xF8,0x73,0x23,0x7A,0x07,0x07,0x0F,0x18,0x1D,0x1C,0xC7,0x00,
                                                                    0xB0,0x87,0x6B,0xF8,0xB6,0x10,0xEA,0x0A,0x00,0x11,0x41,0x00,0x59,0x7F,
                                                                    0x3F,0x88,0x31,0x0B };
        /* Tableau de configuration pour la puce CC2500, transmission en 150kbps, Modulation MSK, Fréquence 2465, 5MHz */
                private byte[] CC2500_Init_Table_MSK_150 = new byte[] {0x40,0x2E,0x2E,0x01,0x07,0xA2,0x7C,0xFF,0x05,0x45,0xAA,0xC2,0x0A,0x00,0x5C,0x58,
                                                                    0x9D,0x5C,0x7A,0x73,0x23,0xF8,0x07,0x07,0x0F,0x18,0x1D,0x1C,0xC7,0x00,
                                                                    0xB0,0x87,0x6B,0xF8,0xB6,0x10,0xEA,0x0A,0x00,0x11,0x41,0x00,0x59,0x7F,
                                                                    0x3F,0x88,0x31,0x0B};


        /* Tableau de configuration pour la puce CC2500, transmission en 150kbps, Modulation 2FSK, Fréquence 2465, 5MHz */
        private byte[] CC2500_Init_Table_2FSK_150 = new byte[] {0x40,0x2E,0x2E,0x01,0x07,0xA2,0x7C,0xFF,0x05,0x45,0xAA,0x80,0x0A,0x00,0x5C,0x58,
                                                                 0x9D,0x4C,0x7A,0x03,0x23,0xF8,0x47,0x07,0x0F,0x18,0x1D,0x1C,0xC7,0x00,
                                                                 0xB0,0x87,0x6B,0xF8,0xB6,0x10,0xEA,0x0A,0x00,0x11,0x41,0x00,0x59,0x7F,
                                                                 0x3F,0x88,0x31,0x0B};

        /* Tableau de configuration pour la puce CC2500, transmission en 120kbps, Modulation MSK, Fréquence 2465, 5MHz */
        private byte[] CC2500_Init_Table_MSK_120 = new byte[] {0x40,0x2E,0x2E,0x01,0x07,0xA2,0x7C,0xFF,0x05,0x45,0xAA,0xFF,0x0A,0x00,0x5C,0x58,
                                                      0x9D,0x6C,0x2E,0x73,0x23,0xF8,0x01,0x07,0x30,0x18,0x1D,0x1C,0xC7,0x00,
                                                      0xB0,0x87,0x6B,0xF8,0xB6,0x10,0xEA,0x0A,0x00,0x11,0x41,0x00,0x59,0x7F,
                                                      0x3F,0x88,0x31,0x0B};


        private int previous_num_data_message = 1;

        private string nomFichier = String.Empty;
        private uint last_filter_index = 1u;
        private ulong[] CRC32_table = new ulong[32]; 

        private byte[] tp = new byte[] {0xFF,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,0x57,0x09,0x16,0x00,
                                        0x08,0x10,0x06,0x00,0x9B,0x05,0x54,0x01,0x97,0x71,0xCD,0x06,0x5F,0x00,0x9B,0x00,
                                        0xFE,0xFF,0xFF,0x7F,0xFE,0xFF,0xFF,0x7F,0xFE,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,
                                        0xFF,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,0x12,0x10,0x16,0x00,0x08,0x10,0x06,0x00,
                                        0xAD,0x05,0x54,0x01,0xAB,0x71,0xCD,0x06,0x62,0x00,0x1D,0x00,0xFE,0xFF,0xFF,0x7F,
                                        0xFE,0xFF,0xFF,0x7F,0xFE,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,0xFF,0xFF,0xFF,0x7F,
                                        0xFF,0xFF,0xFF,0x7F,0x43,0x10,0x16,0x00,0x08,0x10,0x06,0x00,0x2F,0x06,0x54,0x01,
                                        0xE8,0x71,0xCD,0x06,0x62,0x00,0x9B,0x00,0xFE,0xFF,0xFF,0x7F,0xFE,0xFF,0xFF,0x7F,
                                        0xFE,0xFF,0xFF,0x7F};

        /// <summary>
        /// Rebuilds the GPS report in two passes. The first pass counts string slots so the array
        /// can be sized once. The second pass writes one header per navigation, then two slots per
        /// point: a position line and a details line. The details line goes into the slot after the
        /// position line, because index is advanced in between. A blank entry follows each
        /// navigation. The progress bar shows how far through the slots the second pass is.
        /// </summary>
        private void update_text_box_GPS(List<Navigation> nav_list)
        {
            textBoxGPS.Clear();
            progressBarGPS.Value = 0;
            progressBarGPS.Visible = true;
            // Compter les lignes
            int max_records = 0;
            // Reserves 1 slot for the header, 2 per point and 3 more per navigation. For example,
            // one navigation with 5 points needs 1 + 10 + 3 = 14 slots. The second pass fills
            // fewer than that, and string.Join writes leftover null slots as empty strings.
            foreach (Navigation this_nav in nav_list)
            {
                max_records++;
                foreach (GPS_Point this_gps_point in this_nav.GPS_Points)
                {
                    max_records = max_records + 2;
                }
                max_records = max_records + 3;
            }

           string[] GPS_points = new string [max_records] ;

            int index = 0;
            foreach(Navigation my_nav in nav_list)
            {
                // Each point's time is the navigation start plus j times Sampling_time seconds,
                // advanced at the end of the loop. With a 2 s sampling time, the third point shows
                // start + 4 s.
                DateTime my_time = my_nav.Date_time;
                string outDayOfWeek = my_time.DayOfWeek.ToString();
                // outDayOfWeek already holds the English name, so the switch only changes the text
                // when the language is "Francais".
                switch(my_time.DayOfWeek.ToString())
                {
                    case "Monday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Lundi";
                        else
                            outDayOfWeek = "Monday";
                        break;
                     case "Tuesday":
                    if (param_user.language == "Francais")
                            outDayOfWeek = "Mardi";
                     else
                            outDayOfWeek = "Tuesday";
                    break;
                    case "Wednesday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Mercredi";
                        else
                            outDayOfWeek = "Wednesday";
                        break;
                    case "Thursday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Jeudi";
                        else
                            outDayOfWeek = "Thursday";
                        break;
                    case "Friday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Vendredi";
                        else
                            outDayOfWeek = "Friday";
                        break;
                    case "Saturday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Samedi";
                        else
                            outDayOfWeek = "Saturday";
                        break;
                    case "Sunday":
                        if (param_user.language == "Francais")
                            outDayOfWeek = "Dimanche";
                        else
                            outDayOfWeek = "Sunday";
                        break;
                }
                
                GPS_points[index] = "*********          Navigation  " + my_nav.Navigation_number + "   --   "+ outDayOfWeek +"  "+ my_nav.Date_time.ToShortDateString() + "          *********";
                index++;
                int j = 0;
                // Distance restarts at zero for each navigation and accumulates only between
                // consecutive points of that navigation.
                double total_distance = 0f;
                foreach (GPS_Point gps_point in my_nav.GPS_Points)
                {
                    // A null point ends this navigation's point loop, and its remaining points are
                    // not printed.
                    if( gps_point == null)
                    {
                        break;
                    }
                    // Points are read by index j, which stays in step with gps_point because j is
                    // incremented once per pass. Out-of-range coordinates make the converters
                    // return null, which the concatenation shows as nothing.
                    GPS_points[index] = my_time.TimeOfDay.ToString() + "   --    Position  " + Convertdegdecimaltolatitude(my_nav.GPS_Points[j].latitude) + "  " + Convertdegdecimaltolongitude(my_nav.GPS_Points[j].longitude) + "   ";
                    index++;
                    // The percentage is clamped because the slot count is only an estimate. For
                    // example, index 7 of 14 slots gives 50.
                    int progress = index * 100 / max_records;
                    if (progress > 100)
                        progress = 100;
                    progressBarGPS.Value = progress;
                    progressBarGPS.Refresh();
                    // This slot is still null here, and appending to null in C# yields just the
                    // appended text, so the details line starts with the heading.
                    if (param_user.language == "Francais")
                        GPS_points[index] += "Cap GPS (COG):" + my_nav.GPS_Points[j].track + "°  ";
                    else
                        GPS_points[index] += "GPS Heading (COG):" + my_nav.GPS_Points[j].track + "°  ";

                    // The unit is read from the combo box at each point. "OFF" or no selection
                    // matches no case, so no altitude is printed. In feet, 100 is shown as 328.1.
                    param_user.altitude = altitudecomboBox.SelectedItem as string;
                    switch (param_user.altitude )
                    {
                        case "Meters":
                        case "Mètres":
                            GPS_points[index] += "Alt:" + my_nav.GPS_Points[j].altitude + " " + param_user.altitude + "   ";
                            break;

                        case "Feet":
                        case "Pieds":
                            GPS_points[index] += "Alt:" + (my_nav.GPS_Points[j].altitude * 3.281) + " " + param_user.altitude + "   ";
                            break;
                            
                    }

                    // Speed is stored in tenths of a knot. The float cast keeps the decimal, so 65
                    // is shown as 6.5.
                    if (param_user.language == "Francais")
                        GPS_points[index] += "Cap magnétique :" + my_nav.GPS_Points[j].track_HDG + "°  " + "Vitesse:" + ((float)my_nav.GPS_Points[j].instant_speed)/10 + " Nds  Gite:" + my_nav.GPS_Points[j].tilt_angle + "°  Tangage:" + my_nav.GPS_Points[j].pitch_angle + "°  " ;
                    else
                        GPS_points[index] += "Magnetic track :" + my_nav.GPS_Points[j].track_HDG + "°  " + "Speed:" + ((float)my_nav.GPS_Points[j].instant_speed) / 10 + " Kts  Roll:" + my_nav.GPS_Points[j].tilt_angle + "°  Pitch:" + my_nav.GPS_Points[j].pitch_angle + "°  "; 
                    // The first point has no predecessor, so the distance only grows from the
                    // second point on.
                    if (j> 0)
                       total_distance = total_distance + Compute_distance(my_nav.GPS_Points[j], my_nav.GPS_Points[j - 1]);

                    if( total_distance>40000)
                    {
                        total_distance = total_distance+1;
                    }
                    
                    // Meters are shown as kilometres and nautical miles as metres divided by 1852,
                    // both rounded to three decimals. For example, 2500 gives 2.5 Km or 1.35 Nm.
                    // "OFF" adds no distance text.
                    param_user.distance = distancecomboBox.SelectedItem as string;
                    switch( param_user.distance)
                    {
                        case "Meters":
                        case "Mètres":
                            GPS_points[index] += "Dist:" + (Math.Round(total_distance/1000.0, 3)) + " Km";
                            break;
                        case "Nautical Miles":
                        case "Miles Nautiques":
                            GPS_points[index] += "Dist:" + (Math.Round(total_distance / 1852.0, 3)) + " Nm";
                            break;
                    }
                    j++;
                    my_time = my_time.AddSeconds(my_nav.Sampling_time);
                    index++;
                }
                // Joined with CRLF, this entry leaves a blank gap before the next navigation's
                // header.
                GPS_points[index] = "\r\n";
                index++; // Insertion du CR/LF
            }
            

            // Each array entry becomes one line of the text box.
            textBoxGPS.Text = string.Join("\r\n", GPS_points);
            progressBarGPS.Value = 0;
            progressBarGPS.Visible = false;
        }

        /* Fonction de conversion degré décimaux en degrés minutes secondes */
        private string Convertdegdecimaltolongitude(int value)
        {
            // The input is degrees times 1,000,000. The whole degrees are peeled off first, then
            // minutes kept in ten-thousandths, then seconds kept in hundredths, each step using
            // integer division. For example, 1,234,567 gives 1°, then 140,740 (14'), then 444
            // (4.44''), so the result is 1°14'4.44''E.
            string output;
            // Vérification de la validité de la longitude
            if (Math.Abs(value) > 180000000)
                return null;

            // Calcul de la partie entière
            int int_value = Math.Abs(value);

            int y = (int_value / 1000000);
            output = y + "°";
            int_value -= (y * 1000000);

            // The long cast is needed because a remainder up to 999,999 times 600,000 exceeds the
            // int range.
            int_value = (int)((long)int_value * 60 * 10000 / 1000000);
            y = (int_value / 10000);
            output += y + "'";
            int_value -= (y * 10000);

            // The remainder here is below 10,000, so multiplying by 6,000 stays within int.
            int_value = (int_value * 60 * 100) / 10000;
            y = (int_value / 100);
            output += y + ".";
            int_value -= (y * 100);
            output += int_value.ToString("00") + "''";

            // The sign only picks the hemisphere letter. In French, west is written with "O".
            if (value < 0)
            {
                if (param_user.language == "Francais")
                {
                    output += "O";
                }
                else
                {
                    output += "W";
                }
            }
            else
            {
                output += "E";
            }

            return output;
        }

        private string Convertdegdecimaltolatitude(int value)
        {
            // Works like the longitude converter but rejects magnitudes above 90 degrees and
            // appends S or N. For example, -1,234,567 gives 1°14'4.44''S.
            string output;

            if (Math.Abs(value) > 90000000)
                return null;

            // Calcul de la partie entière
            int int_value = Math.Abs(value);

            int y = (int_value / 1000000);
            output = y + "°";
            int_value -= (y * 1000000);

            int_value = (int)((long)int_value * 60 * 10000 / 1000000);
            y = (int_value / 10000);
            output += y + "'";
            int_value -= (y * 10000);

            int_value = (int_value * 60 * 100) / 10000;
            y = (int_value / 100);
            output += y + ".";
            int_value -= (y * 100);
            output += int_value.ToString("00") + "''";

            if (value < 0)
            {
                output += "S";
            }
            else
            {
                output += "N";
            }

            return output;

        }

        private Double Compute_distance( GPS_Point Point1, GPS_Point Point2)
        {
            // Flat-earth approximation between two points given in millionths of a degree. The
            // longitude difference is scaled by the cosine of Point1's latitude and combined with
            // the latitude difference by Pythagoras. The result is then multiplied by 111120 and
            // divided by 1,000,000, giving the unit the report later divides by 1000 for
            // kilometres.
            double Deltax, Cos_phi, Result;
            // Divides by 180,000,000 after multiplying by π, which turns millionths of a degree
            // into radians for Math.Cos.
            Cos_phi = Math.Abs((Math.PI * Point1.latitude / 2) / 90000000.0);
            Cos_phi = Math.Cos(Cos_phi);

            Deltax = Math.Abs(Point2.latitude  - Point1.latitude);           

            Result = Math.Pow(Math.Abs(Point2.longitude - Point1.longitude) * Cos_phi, 2) + Math.Pow(Deltax, 2);
            Result = Math.Sqrt(Result) * 111120.0;
            Result = (Result / 1000000);

            // Steps of 1.0 or less are dropped, so small position jitter does not add up. For
            // example, a 9-millionth latitude change gives about 1.0 and counts as 0, while 10
            // gives about 1.11 and is kept.
            if (Result <= 1.0)
            {
                Result = 0;
            }
            

            return Result;
        }


        private int convert_plus_moins_plus_moins_127_to_plus_moins_180(int data)
        {
            // Values up to 74 either way pass through unchanged. Beyond that the excess is doubled
            // and the result capped at 180. For example, 100 gives 126, 127 gives 180, and -100
            // gives -126.
            if (Math.Abs(data) <= 74)
                return data;

            if (data > 74)
            {
                data = data - 74;
                data = data * 2;
                data = data + 74;
                if (data > 180)
                    data = 180;
            }
            else if (data < -74)
            {
                data = data + 74;
                data = data * 2;
                data = data - 74;
                if (data < -180)
                    data = -180;
            }

           return data;

        }


        /// <summary>
        /// Values up to 36 either way pass through unchanged. Beyond that the excess is doubled and
        /// the result capped at 90. For example, 50 gives 64, and 63 gives 90.
        /// </summary>
        private int convert_plus_moins_63_to_plus_moins_90(int data)
        {
            if (Math.Abs(data) <= 36)
                return data;

            if (data > 36)
            {
                data = data - 36;
                data = data * 2;
                data = data + 36;
                if (data > 90)
                    data = 90;
            }
            else if (data < -36)
            {
                // Mirrors the positive branch, so -50 gives -64 and -63 gives -90.
                data = data + 36;
                data = data * 2;
                data = data - 36;
                if (data < -90)
                    data = -90;
            }

            return data;

        }


        /* Tableau de sauvegarde de point GPS */
        private byte[] buffer_GPS_Data_Received = new byte[2097152];

        /// <summary>
        /// A KML document, one line per entry, describing a styled line string whose coordinates
        /// element is empty.
        /// </summary>
        private string[] GPS_KML_template = new string[]
        {
            "<kml xmlns=\"http://earth.google.com/kml/2.0\">",
            "<Folder>",
            "<name>2008-4-26:11:1:8</name>",
            "<open>1</open>",
            "<Placemark>",
            "<styleUrl>root://styleMaps#default+nicon=0x467+hicon=0x477</styleUrl>",
            "<Style>",
            "<LineStyle id=\"khLineStyle989\">",
            "<color>f0c0c0ff</color>",
            "<width>4</width>",
            "</LineStyle>",
            "</Style>",
            "<LineString>",
            "<tessellate>1</tessellate>",
            "<altitudeMode>clampToGround</altitudeMode>",
            "<coordinates>",
            "</coordinates>",
            "</LineString>",
            "</Placemark>",
            "</Folder>",
            "</kml>"
        };

        /// <summary>
        /// Opening lines of a GPX document: the header and metadata, with no closing gpx tag.
        /// </summary>
        private string[] GPS_GPX_template = new string[]
        {
            "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>",
            "<gpx version=\"1.1\" creator=\"Lorvatra Wireless Manager - http://www.vendor.example\"",
            " xmlns=\"http://www.topografix.com/GPX/1/1\"",
            " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
            " xsi:schemaLocation=\"http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd\">",
            "<metadata>",
            "<desc>GPS trace generated by the NS360.Pro Windows LORVATRA wireless manager software</desc>",
            "<author><name>Lorvatra Ltd</name><link href=\"http://www.vendor.example\"/></author>",
            "<link href=\"http://www.vendor.example\"/>",
            "</metadata>"
        };
        private System.Drawing.Printing.PrintDocument gpsprint = new System.Drawing.Printing.PrintDocument();
        /// <summary>
        /// A shared list read by the combo box handlers and passed to update_text_box_GPS. The
        /// time-zone handler shifts each navigation's Date_time in place.
        /// </summary>
        public List<Navigation> Navigations = new List<Navigation>();
        /// <summary>
        /// These item texts are the ones update_text_box_GPS matches against. "OFF" matches no case
        /// there, so altitude is left out.
        /// </summary>
        private string[] item_altitude_french = new string[]
        {
            "OFF",
            "Mètres",
            "Pieds"
        };
        private string[] item_altitude_english = new string[]
        {
            "OFF",
            "Meters",
            "Feet"
        };
        /// <summary>
        /// As with altitude, "OFF" matches no distance case, so the distance is left out of the
        /// report.
        /// </summary>
        private string[] item_distance_french = new string[] 
        {
            "OFF",
            "Mètres", 
            "Miles Nautiques" 
        };
        private string[] item_distance_english = new string[]
        {
            "OFF",
            "Meters",
            "Nautical Miles"
        };

        /// <summary>
        /// A single-point placemark document, with a placeholder name and coordinates.
        /// </summary>
        private string[] KML_template = new string[]
        {
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
            "<kml xmlns=\"http://earth.google.com/kml/2.2\">",
            "<Placemark>",
            "<name>name</name>",
            "<styleUrl>#msn_ylw-pushpin</styleUrl>",
            "<Point>",
            "<coordinates>0,0,0</coordinates>",
            "</Point>",
            "</Placemark>",
            "</kml>"
        };

        /// <summary>
        /// The same single-point placemark as KML_template, wrapped in a Folder element.
        /// </summary>
        private string[] KML_template_2 = new string[]
        {
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
            "<kml xmlns=\"http://earth.google.com/kml/2.2\">",
            "<Folder>",
            "<Placemark>",
            "<name>name</name>",
            "<Point>",
            "<coordinates>0.100000,0.000000,0</coordinates>",
            "</Point>",
            "</Placemark>",
            "</Folder>",
            "</kml>"
        };

        /// <summary>
        /// A GPX header and closing tag, with nothing in between.
        /// </summary>
        private string[] GPX_template = new string[]
        {
            "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>",
            "<gpx version=\"1.1\" creator=\"Lorvatra Wireless Manager - http://www.vendor.example\"",
            "xmlns=\"http://www.topografix.com/GPX/1/1\"",
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"",
            "xsi:schemaLocation=\"http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd\">",
            "</gpx>"
        };
        



        System.Drawing.Printing.PrintDocument wpprint = new System.Drawing.Printing.PrintDocument();

        // Interface
        #region Window Layout

        public Main()
        {
            // GUI
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            
            // The en-GB culture is set before the controls are built. It gives '.' as the decimal
            // separator, which Convert.ToSingle relies on when parsing time-zone offsets such as
            // "5.5". It also fixes the dd/MM/yyyy form of ToShortDateString.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form starts, after the constructor. The order matters: the data source and
        /// port come first, then the timer, then the saved settings and language, then the default
        /// selections.
        /// </summary>
        private void Startup(object sender, EventArgs e)
        {

            WPBindingSource.DataSource = new Lorvatra.Types.Waypoints();


            // Port COM Wireless dongle
            components = new System.ComponentModel.Container();
            // The serial port is static on Main, so every instance shares it. It is created inside
            // the components container.
            Main.NSCOMport = new System.IO.Ports.SerialPort(this.components);
            // 
            // NScomport
            // 
            Main.NSCOMport.PortName = "Lorvatra";
            // Serial errors and incoming bytes are routed to the NScomport handlers.
            Main.NSCOMport.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(this.NScomport_ErrorReceived);
            Main.NSCOMport.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.NScomport_DataReceived);
            // FIN - Port COM Wireless Dongle


            // On Initialise le timer du thread 2
             Main.StateObjClass stateObj = new Main.StateObjClass();
            stateObj.TimerCanceled = false;
            stateObj.TimerEnabled = false;
            stateObj.SomeValue = 1;

           

            // Create a timer that waits half a second, then invokes every half second.
            System.Threading.Timer timerReference = new System.Threading.Timer(this.timer3_evt, stateObj, 500, 500);
            // The timer first fires 500 ms after creation, then every 500 ms, calling timer3_evt
            // with stateObj. Its reference is kept in that state object.
            stateObj.TimerReference = timerReference;

                        
            // Début - Fonction permettant de restaurer les données précédemment sauvées par l'utilisateur
            param_user.Reload();
            
            // Settings are reloaded before the language switch so that the saved language is the
            // one applied.
            Switch_to_Language(param_user.language);
            
            // Default selections are set by position. Each index must be below its combo box's
            // item count, otherwise setting SelectedIndex throws ArgumentOutOfRangeException.
            comboBoxMagVar.SelectedIndex = 45;
            comboBoxDevOffset.SelectedIndex = 179;

            comboBoxRoute.SelectedIndex = 3;
            comboBoxSLDOffset.SelectedIndex = 0;
            comboBoxBarGraph.SelectedIndex = 3;
            comboBoxTIMExit.SelectedIndex = 0;
            comboBoxWPheading.SelectedIndex = 4;
            comboBoxWPspeed.SelectedIndex = 4;
            comboBoxWPdistance.SelectedIndex = 4;
            comboBoxWPDiffheading.SelectedIndex = 4;
            comboBoxSLDExit.SelectedIndex = 4;

            comboBoxCalib.SelectedIndex = 0;

            comboBoxLoggerGPS.SelectedIndex = 2;
            comboBoxLoggerGPScondition.SelectedIndex = 0;
            comboBoxMAGGPS_Head.SelectedIndex = 0;

            // Chargement de la liste des waypoints par défaut
            WPBindingSource.Clear();
            // The list starts with 100 waypoints, numbered 1 to 100.
            for (Int16 nb_wp = 1; nb_wp <= 100; nb_wp++)
            {
                // Each new waypoint carries only its number, 1 to 100.
                Lorvatra.Types.Waypoint insert_waypoint = new Lorvatra.Types.Waypoint();
                insert_waypoint.Wp_number = nb_wp;
                WPBindingSource.Add( insert_waypoint );           
            }
            
        }


        /// <summary>
        /// Procédure de fermeture de l'application 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_application(object sender, FormClosingEventArgs e)
        {
            // The USB link is shut down only when the state machine reports it as connected.
            if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
            {
                usb_com_disabled();
            }
            
            // Stocker toutes les données modifiées par l'utilisateur

            param_user.Save(); // Stocker les settings utilisateurs

            //Arreter le timer 2
            exit_GUI = true;
            // exit_GUI is set before the timer is stopped. Settings are saved before this point,
            // because Environment.Exit ends the process immediately.
            Stop_Timer2();

            // Laisser le temps de finaliser les evenements 
            Wait_ms(100);

            // Fermeture de l'application
            System.Environment.Exit(0);

        }



        /// <summary>
        /// After the navigator removes an item, the remaining waypoints are renumbered 1..Count so
        /// the numbering stays contiguous. For example, deleting the third of five leaves numbers 1
        /// to 4. Nothing happens when the list is empty.
        /// </summary>
        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            if( WPBindingSource.Current == null)
            {
                return;
            }
            int i = WPBindingSource.Count;
            
            for( int j =0; j<i; j++)
            {
                (WPBindingSource[j] as Lorvatra.Types.Waypoint).Wp_number =( Int16)(j + 1);
            }

            // Stores the position of the waypoint that becomes current after the delete.
            Previous_WP_Long = (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Longitude;
            Previous_WP_Lat = (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Latitude;

        }

        /// <summary>
        /// The navigator has already appended the new item, so Count includes it. Above 100 entries
        /// the current item is removed again. Otherwise the new waypoint is numbered Count (99
        /// existing plus 1 gives 100) and given a default name in the current language.
        /// </summary>
        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            int i = WPBindingSource.Count;
            // Si le tableau contient plus que les 100 waypoints, on remove le dernier, sinon on configure le premier point se suivant.
            if( i > 100)
            {
                WPBindingSource.RemoveCurrent();
                return;
            }

            (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_number = (Int16)i;
            Previous_WP_Long = (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Longitude;
            Previous_WP_Lat = (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Latitude;
            if (param_user.language == "Francais")
                (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Name = "Nom ";
            else
                (WPBindingSource.Current as Lorvatra.Types.Waypoint).Wp_Name = "Name";
        }

        /// <summary>
        /// Opens the file with append set to false, so an existing file is overwritten. If the data
        /// source is not a Waypoints list, the file is left empty.
        /// </summary>
        private void SauverFichier(string NomDuFichier)
        {
            
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(NomDuFichier, false))
            {
                if (WPBindingSource.DataSource is Lorvatra.Types.Waypoints)
                {
                    sw.Write((WPBindingSource.DataSource as Lorvatra.Types.Waypoints).Xml);
                }
            }
        }


        private void WPBindingSource_DataError(object sender, BindingManagerDataErrorEventArgs e)
        {
            
        }
        #endregion

        /// <summary>
        /// Time-zone strings such as "5h30" become "5.30" and then "5.50", so half hours parse as
        /// .5. Only the difference from the previous zone is added. For example, moving from "1h00"
        /// to "5h30" adds 4.5 hours to each navigation. The report is then rebuilt with
        /// timer3_active cleared.
        /// </summary>
        private void timezonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            timer3_active = false;
            string old_timezone = param_user.timezone;
            
            param_user.timezone = timezonecomboBox.SelectedItem as string;
            old_timezone = old_timezone.Replace('h', '.');
            old_timezone = old_timezone.Replace(".3", ".5");
            float time_of_day_offset = Convert.ToSingle(param_user.timezone.Replace('h', '.').Replace(".3", ".5")) - Convert.ToSingle(old_timezone);

            foreach (Navigation this_nav in Navigations)
            {
                this_nav.Date_time =  this_nav.Date_time.AddHours(time_of_day_offset);
            }
                       

            if (Navigations.Count > 0)
            {
                update_text_box_GPS(Navigations);
                progressBarGPS.Visible = false;
            }
            timer3_active = true;
        }

        /// <summary>
        /// update_text_box_GPS reads the altitude combo box again itself. The report is rebuilt
        /// only when there are navigations to show.
        /// </summary>
        private void AltitudecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            timer3_active = false;
            param_user.altitude = altitudecomboBox.SelectedItem as string;

            if (Navigations.Count > 0)
            {
                update_text_box_GPS(Navigations);
                progressBarGPS.Visible = false;
            }
            timer3_active = true;
        }

        /// <summary>
        /// Same pattern as the altitude handler, applied to the distance unit.
        /// </summary>
        private void DistancecomboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            timer3_active = false;
            param_user.distance = distancecomboBox.SelectedItem as string;

            if (Navigations.Count > 0)
            {
                update_text_box_GPS(Navigations);
                progressBarGPS.Visible = false;
            } 
            timer3_active =true;
        }
    }

    
}
