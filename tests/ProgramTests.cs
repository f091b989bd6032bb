/*
 * Checks the main window's behaviour without a device link: startup state from saved settings, the
 * waypoint list and its file, the routes dialog, language switching, display units and time zone,
 * coordinate parsing and the device label. Each test opens a fresh App on the UI thread and reads
 * or sets controls through reflection. setup_boxes fixes an order for 20 setup combo boxes, and
 * Indexes and Select read and write their selected indexes in that order, so one array of 20 ints
 * describes the whole setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Lorvatra.Types;
using WindowsFormsApplication.Properties;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        private static readonly string[] setup_boxes = { "comboBoxRoute", "comboBoxMagVar", "comboBoxDevOffset", "comboBoxSLDOffset", "comboBoxTIMExit", "comboBoxSLDExit", "comboBoxBarGraph", "comboBoxWPheading", "comboBoxWPspeed", "comboBoxWPdistance", "comboBoxWPDiffheading", "comboBoxCalib", "comboBoxLoggerGPS", "comboBoxLoggerGPScondition", "comboBoxMAGGPS_Head", "comboBoxlabelTIMactivateSLD", "comboBoxBluetooth", "altitudecomboBox", "distancecomboBox", "timezonecomboBox" };

        /// <summary>
        /// Returns -1 for a box with no selection.
        /// </summary>
        internal static int[] Indexes(App app, IEnumerable<string> boxes)
        {
            return boxes.Select(box => app.Get<ComboBox>(box).SelectedIndex).ToArray();
        }

        /// <summary>
        /// indexes needs at least as many entries as boxes; each assignment raises
        /// SelectedIndexChanged when the index changes, as a user's choice would.
        /// </summary>
        internal static void Select(App app, IList<string> boxes, IList<int> indexes)
        {
            for (int i = 0; i < boxes.Count; i++)
                app.Get<ComboBox>(boxes[i]).SelectedIndex = indexes[i];
        }

        private static BindingSource Waypoints(App app)
        {
            return app.Get<BindingSource>("WPBindingSource");
        }

        [Fact]
        public void Start_opens_the_window_in_the_saved_language_with_100_waypoints_and_the_setup_defaults()
        {
            Ui.Run(() =>
            {
                // Language and units are saved before the window opens, so French tab titles and
                // unit names show that the window applies saved settings at start.
                using (App app = new App(language: "Francais", altitude: "Pieds", distance: "Miles Nautiques"))
                {
                    TabControl tabs = app.Get<TabControl>("tabControl");
                    Assert.Equal(new[] { "Waypoints", "Données GPS", "Paramètres NS360.Pro", "Mise à jour du produit", "Enregistrement & A propos" },
                        tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                    Assert.Equal(Enumerable.Range(1, 100), Waypoints(app).Cast<Waypoint>().Select(wp => (int)wp.Wp_number));
                    // Default indexes in setup_boxes order; the two -1 entries are boxes with
                    // nothing selected at start.
                    Assert.Equal(new[] { 3, 45, 179, 0, 0, 4, 3, 4, 4, 4, 4, 0, 2, 0, 0, -1, -1, 2, 2, 14 }, Indexes(app, setup_boxes));
                    Assert.Equal(new[] { "Pieds", "Miles Nautiques" }, new[] { app.Get<ComboBox>("altitudecomboBox").Text, app.Get<ComboBox>("distancecomboBox").Text });
                }
            });
        }

        [Fact]
        public void Waypoints_refuse_a_101st_row_and_are_renumbered_after_a_delete()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    BindingSource waypoints = Waypoints(app);
                    // The list already holds 100 waypoints, so adding one leaves the count at 100.
                    app.Click("bindingNavigatorAddNewItem");
                    Assert.Equal(100, waypoints.Count);

                    // Position 4 is the fifth row; after the delete, numbers run from 1 to 99 with
                    // no gap, and the next added row becomes number 100 named "Name".
                    waypoints.Position = 4;
                    app.Click("bindingNavigatorDeleteItem");
                    Assert.Equal(Enumerable.Range(1, 99), waypoints.Cast<Waypoint>().Select(wp => (int)wp.Wp_number));

                    app.Click("bindingNavigatorAddNewItem");
                    Waypoint added = (Waypoint)waypoints[99];
                    Assert.Equal(100, added.Wp_number);
                    Assert.Equal("Name", added.Wp_Name);
                }
            });
        }

        [Fact]
        public void Saving_waypoints_to_a_file_writes_the_list_as_xml()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    Waypoint first = (Waypoint)Waypoints(app)[0];
                    first.Wp_Name = "Buoy";
                    first.Wp_Latitude = "N47°12.345'";
                    first.Wp_Longitude = "W002°30.000'";
                    string file = Path.GetTempFileName();
                    // SauverFichier is invoked directly with the path, skipping any file dialog;
                    // the file must deserialize as Waypoints, with Wp_number read back as a short.
                    app.Call("SauverFichier", file);

                    Waypoints saved;
                    using (FileStream reader = File.OpenRead(file))
                        saved = (Waypoints)new XmlSerializer(typeof(Waypoints)).Deserialize(reader);
                    Assert.Equal(100, saved.Count);
                    Assert.Equal(new object[] { (short)1, "Buoy", "N47°12.345'", "W002°30.000'" },
                        new object[] { saved[0].Wp_number, saved[0].Wp_Name, saved[0].Wp_Latitude, saved[0].Wp_Longitude });
                }
            });
        }

        [Fact]
        public void The_routes_dialog_opens_once_with_100_waypoints_and_otherwise_asks_for_them()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    int dialogs = 0, rows = 0;
                    // Runs while the dialog is open: a second click on Routes_button must leave
                    // only one Routes_screen, then the dialog is closed and marked answered.
                    App.Answering(form =>
                    {
                        app.Click("Routes_button");
                        dialogs = Application.OpenForms.OfType<WindowsFormsApplication1.Routes_screen>().Count();
                        rows = form.Controls.OfType<DataGridView>().Single().Rows.Count;
                        form.Close();
                        return true;
                    }, () => app.Click("Routes_button"));
                    Assert.Equal(1, dialogs);
                    Assert.Equal(100, rows);
                    Assert.False(WindowsFormsApplication1.Main.Routes_screen_is_displayed);

                    // With 99 waypoints the button shows a message box instead, answered OK, and
                    // its text is returned.
                    Waypoints(app).RemoveAt(0);
                    string[] messages = App.Answering(App.Reply(DialogResult.OK), () => app.Click("Routes_button"));
                    Assert.Equal(new[] { "Load Waypoints first" }, messages);
                }
            });
        }

        [Fact]
        public void Switching_language_relabels_everything_keeps_every_selection_and_is_saved()
        {
            Ui.Run(() =>
            {
                using (App app = new App(silent: true))
                {
                    // Every value differs from its default, so a reset during the switch would
                    // show.
                    int[] chosen = { 7, 10, 200, 50, 2, 1, 5, 1, 2, 3, 6, 1, 10, 2, 1, 1, 3, 2, 2, 22 };
                    Select(app, setup_boxes, chosen);

                    app.Click("francaisToolStripMenuItem");
                    Assert.Equal("Données GPS", app.Get<TabControl>("tabControl").TabPages[1].Text);
                    Assert.Equal("Déclinaison magnétique", app.Get<Label>("labelMAGVAR").Text);
                    Assert.Equal("Pieds", app.Get<ComboBox>("altitudecomboBox").Text);
                    Assert.Equal("Déconnecté", app.Get<Label>("Device_upgrade_label4").Text);
                    Assert.Equal(chosen, Indexes(app, setup_boxes));
                    Assert.Equal("Francais", Settings.Default.language);
                    // Choosing the current language again must also keep every selection.
                    app.Click("francaisToolStripMenuItem");
                    Assert.Equal(chosen, Indexes(app, setup_boxes));

                    app.Click("englishToolStripMenuItem");
                    Assert.Equal("GPS Data", app.Get<TabControl>("tabControl").TabPages[1].Text);
                    Assert.Equal("Disconnected", app.Get<Label>("Device_upgrade_label4").Text);
                    Assert.Equal("Feet", app.Get<ComboBox>("altitudecomboBox").Text);
                    Assert.Equal(chosen, Indexes(app, setup_boxes));
                    app.Click("englishToolStripMenuItem");
                    Assert.Equal(chosen, Indexes(app, setup_boxes));
                }
            });
        }

        [Fact]
        public void Display_settings_are_stored_and_redraw_the_trips_in_the_new_unit_and_time_zone()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    // A trip of two points sampled 60 s apart from 10:00; the text later shows
                    // 48000000 as 48°N and -3000000 as 3°W, so positions are millionths of a
                    // degree.
                    Navigation trip = new Navigation { Navigation_number = 1, Date_time = new DateTime(2024, 5, 6, 10, 0, 0), Sampling_time = 60 };
                    trip.GPS_Points.Add(new GPS_Point { latitude = 48000000, longitude = -3000000, altitude = 100, instant_speed = 57 });
                    trip.GPS_Points.Add(new GPS_Point { latitude = 48001000, longitude = -3000000, altitude = 100, instant_speed = 57 });
                    app.Get<List<Navigation>>("Navigations").Add(trip);
                    TextBox text = app.Get<TextBox>("textBoxGPS");

                    app.Get<ComboBox>("altitudecomboBox").SelectedItem = "Feet";
                    Assert.Equal("Feet", Settings.Default.altitude);
                    // 100 m shows as 328.1 Feet (100 × 3.2808), speed 57 as 5.7 Kts, and the
                    // 0.001° of latitude between the points as 0.111 Km.
                    Assert.Contains("Alt:328.1 Feet", text.Text);
                    Assert.Contains("Speed:5.7 Kts", text.Text);
                    Assert.Contains("Dist:0.111 Km", text.Text);

                    app.Get<ComboBox>("distancecomboBox").SelectedItem = "Nautical Miles";
                    Assert.Equal("Nautical Miles", Settings.Default.distance);
                    // 0.111 km / 1.852 ≈ 0.06 Nm.
                    Assert.Contains("Dist:0.06 Nm", text.Text);

                    app.Get<ComboBox>("altitudecomboBox").SelectedItem = "OFF";
                    Assert.DoesNotContain("Alt:", text.Text);

                    Assert.StartsWith("10:00:00   --    Position  48°0'0.00''N  3°0'0.00''W", text.Lines[1]);
                    app.Get<ComboBox>("timezonecomboBox").SelectedItem = "+5h30";
                    Assert.Equal("+5h30", Settings.Default.timezone);
                    Assert.StartsWith("15:30:00", text.Lines[1]);
                    Assert.StartsWith("15:31:00", text.Lines[3]);
                }
            });
        }

        /// <summary>
        /// Text is read as degrees plus minutes / 60, negative for S and W, with O also taken as
        /// west: S12°34.567' gives -(12 + 34.567/60) = -12.576117. Null comes for E on a latitude,
        /// latitudes over 90, 75 minutes, text with no hemisphere and empty text.
        /// </summary>
        [Theory]
        [InlineData("latitude", "S12°34.567'", -12.576116666)]
        [InlineData("longitude", "E123°45.678'", 123.7613)]
        [InlineData("longitude", "O002°30.000'", -2.5)]
        [InlineData("latitude", "E12°34.567'", null)]
        [InlineData("latitude", "N91°00.000'", null)]
        [InlineData("longitude", "E12°75.000'", null)]
        [InlineData("longitude", "12.5", null)]
        [InlineData("longitude", "", null)]
        public void Waypoint_positions_are_read_as_signed_degrees_or_null(string axis, string text, double? degrees)
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    // The method name is built from the axis, e.g. Wp_Convertlatitudetodegdecimal,
                    // and values are compared to 6 decimal places.
                    double? read = (double?)app.Call("Wp_Convert" + axis + "todegdecimal", text);
                    Assert.Equal(degrees.HasValue, read.HasValue);
                    if (degrees.HasValue)
                        Assert.Equal(degrees.Value, read.Value, 6);
                }
            });
        }

        [Fact]
        public void In_French_the_device_label_shows_Disconnected_in_French_and_other_text_as_given()
        {
            Ui.Run(() =>
            {
                using (App app = new App(language: "Francais", silent: true))
                {
                    Label label = app.Get<Label>("Device_upgrade_label4");
                    Assert.Equal("Déconnecté", label.Text);
                    // Any text other than "Disconnected" is shown as given, while "Disconnected"
                    // appears in French.
                    app.Call("Set_Connected_Device_ID_Label4", "ABC");
                    Assert.Equal("ABC", label.Text);
                    app.Call("Set_Connected_Device_ID_Label4", "Disconnected");
                    Assert.Equal("Déconnecté", label.Text);
                }
            });
        }
    }
}
