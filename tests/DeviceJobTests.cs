/*
 * Tests the main window's device jobs end to end. Each test builds an App connected to
 * App.StandIn, prepares bytes in its device memory, clicks a button, then checks the memory
 * written, the boxes loaded and the messages shown. App.Answering answers each dialog with the
 * given reply and returns the texts shown. App.StandIn.Silent makes the device stop answering so
 * that the error paths run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lorvatra.Types;
using StandIn;
using WindowsFormsApplication.Properties;
using WindowsFormsApplication1;
using Xunit;

namespace Tests
{
    public class DeviceJobTests
    {
        /// <summary>
        /// Main writes waypoints at 0x400 with its 0x80000 flag added; 100 entries of 12 bytes fill
        /// 1200 bytes.
        /// </summary>
        private const int Waypoint_area = 0x400;
        /// <summary>
        /// The same address as Main's EEPROM_ADD_Route_WP_Threshold.
        /// </summary>
        private const int Setup_address = 132;
        /// <summary>
        /// Order matters: the chosen arrays and the expected indexes below go box by box in this
        /// order, one value for each of the 17 boxes.
        /// </summary>
        private static readonly string[] setup_boxes = { "comboBoxRoute", "comboBoxWPheading", "comboBoxWPspeed", "comboBoxWPdistance", "comboBoxCalib", "comboBoxWPDiffheading", "comboBoxLoggerGPS", "comboBoxLoggerGPScondition", "comboBoxBluetooth", "comboBoxMagVar", "comboBoxDevOffset", "comboBoxSLDOffset", "comboBoxTIMExit", "comboBoxSLDExit", "comboBoxBarGraph", "comboBoxMAGGPS_Head", "comboBoxlabelTIMactivateSLD" };

        private static void Fill_memory(int address, int count, byte value)
        {
            App.StandIn.Write_memory(address, Enumerable.Repeat(value, count).ToArray(), 0, count);
        }

        /// <summary>
        /// Builds one 12-byte entry: latitude and longitude as 32-bit ints in BitConverter's byte
        /// order, then up to four ASCII name bytes padded with zeros. A longer name does not fit
        /// the array and throws.
        /// </summary>
        private static byte[] Entry(int latitude, int longitude, string name)
        {
            byte[] entry = new byte[12];
            BitConverter.GetBytes(latitude).CopyTo(entry, 0);
            BitConverter.GetBytes(longitude).CopyTo(entry, 4);
            System.Text.Encoding.ASCII.GetBytes(name).CopyTo(entry, 8);
            return entry;
        }

        /// <summary>
        /// Checks all 100 entries of the area against the same bytes.
        /// </summary>
        private static void Assert_every_entry(byte[] entry)
        {
            byte[] area = App.StandIn.Read_memory(Waypoint_area, 1200);
            for (int i = 0; i < 100; i++)
                Assert.Equal(entry, area.Skip(12 * i).Take(12));
        }

        [Fact]
        public void Saving_waypoints_writes_12_bytes_each_to_the_device()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // Filling with 0xFF first means any zeros found afterwards can only come from
                    // the save.
                    Fill_memory(Waypoint_area, 1200, 0xFF);
                    BindingSource waypoints = app.Get<BindingSource>("WPBindingSource");
                    Waypoint first = (Waypoint)waypoints[0], last = (Waypoint)waypoints[99];
                    first.Wp_Name = "Buoy1";
                    // 47 + 30/60 = 47.5 degrees, expected as 475000000, which is 47.5 × 10^7;
                    // W002°30.000' gives -25000000.
                    first.Wp_Latitude = "N47°30.000'";
                    first.Wp_Longitude = "W002°30.000'";
                    last.Wp_Name = "End";
                    last.Wp_Latitude = "S12°34.567'";
                    last.Wp_Longitude = "E123°45.678'";
                    app.Click("WP_save_to_device_button");

                    byte[] area = App.StandIn.Read_memory(Waypoint_area, 1200);
                    // The name "Buoy1" is expected as its first four bytes only.
                    Assert.Equal(Entry(475000000, -25000000, "Buoy"), area.Take(12));
                    // S12°34.567' is 12.5761166… degrees, and × 10^7 that is 125761166.7; the
                    // expected -125761166 shows the fraction dropped. E123°45.678' gives
                    // 1237613000, and the last entry starts at 99 × 12 = 1188.
                    Assert.Equal(Entry(-125761166, 1237613000, "End"), area.Skip(1188));
                    // The 98 entries in between, 1176 bytes, hold no waypoint and are written as
                    // zeros.
                    Assert.All(area.Skip(12).Take(1176), value => Assert.Equal(0, value));

                    // Removing the first row shifts the rest, so the last waypoint moves to entry
                    // 98 at byte 1176 and entry 99 must be cleared.
                    waypoints.RemoveAt(0);
                    app.Click("WP_save_to_device_button");
                    area = App.StandIn.Read_memory(Waypoint_area, 1200);
                    Assert.Equal(Entry(-125761166, 1237613000, "End"), area.Skip(1176).Take(12));
                    Assert.All(area.Skip(1188), value => Assert.Equal(0, value));
                    Assert.False(app.Get<ProgressBar>("progressBarWP").Visible);
                }
            });
        }

        [Theory]
        [InlineData(DialogResult.Yes)]
        [InlineData(DialogResult.No)]
        public void Erasing_waypoints_asks_first_then_leaves_every_entry_blank(DialogResult answer)
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // The 0xFF bytes show whether a No answer left the memory untouched.
                    Fill_memory(Waypoint_area, 1200, 0xFF);
                    string[] asked = App.Answering(App.Reply(answer), () => app.Click("WP_erase_WP_from_device_button"));
                    // Exactly one question is asked, whatever the answer.
                    Assert.Equal(new[] { "Are you sure?" }, asked);
                    Assert_every_entry(answer == DialogResult.Yes ? Entry(0, 0, "----") : Enumerable.Repeat((byte)0xFF, 12).ToArray());
                }
            });
        }

        [Fact]
        public void Erasing_routes_leaves_every_entry_New()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    Fill_memory(Waypoint_area, 1200, 0xFF);
                    App.Answering(App.Reply(DialogResult.Yes), () => app.Click("Routes_erase_button"));
                    Assert_every_entry(Entry(0, 0, "New"));

                    // With the device silent, the erase must fail. A one-shot timer clears Silent
                    // after 20 s, and disposing it when the click returns cancels it if it has not
                    // fired.
                    App.StandIn.Silent = true;
                    string[] shown;
                    using (new System.Threading.Timer(state => App.StandIn.Silent = false, null, 20000, System.Threading.Timeout.Infinite))
                        shown = App.Answering(App.Reply(DialogResult.Yes), () => app.Click("Routes_erase_button"));
                    // The confirmation comes first, then the error.
                    Assert.Equal(new[] { "Are you sure?", "Communication error" }, shown);
                }
            });
        }

        [Fact]
        public void Setup_saved_to_the_device_encodes_every_box_and_loads_back()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // One index per box, in setup_boxes order.
                    int[] chosen = { 5, 1, 2, 3, 1, 6, 9, 2, 2, 50, 10, 150, 3, 1, 5, 1, 1 };
                    ProgramTests.Select(app, setup_boxes, chosen);
                    app.Click("buttonsetupsavetodevice");
                    // The 17 box choices encode into 19 bytes at Setup_address.
                    Assert.Equal(new byte[] { 44, 1, 1, 2, 3, 1, 6, 10, 0x42, 95, 0, 0x57, 0xFF, 150, 0, 3, 1, 5, 129 },
                        App.StandIn.Read_memory(Setup_address, 19));

                    // Resets every box to index 0, so the load must restore the choices.
                    ProgramTests.Select(app, setup_boxes, new int[setup_boxes.Length]);
                    app.Click("buttonsetuploadfromdevice");
                    Assert.Equal(chosen, ProgramTests.Indexes(app, setup_boxes));
                }
            });
        }

        [Theory]
        [InlineData(DialogResult.No, 0)]
        [InlineData(DialogResult.Yes, 2)]
        public void Manual_calibration_is_loaded_with_its_entry_and_saved_only_when_confirmed(DialogResult answer, byte saved)
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // Byte 5 of the setup area holds the calibration choice.
                    App.StandIn.Write_memory(Setup_address + 5, new byte[] { 2 }, 0, 1);
                    app.Click("buttonsetuploadfromdevice");
                    ComboBox calibration = app.Get<ComboBox>("comboBoxCalib");
                    // A stored 2 gives the calibration box three items, with the third selected.
                    Assert.Equal(new[] { 3, 2 }, new[] { calibration.Items.Count, calibration.SelectedIndex });

                    // Clearing the byte in memory while the box still shows 2 makes the save ask
                    // once; only Yes writes the 2.
                    App.StandIn.Write_memory(Setup_address + 5, new byte[] { 0 }, 0, 1);
                    string[] asked = App.Answering(App.Reply(answer), () => app.Click("buttonsetupsavetodevice"));
                    Assert.Single(asked);
                    Assert.Equal(saved, App.StandIn.Read_memory(Setup_address + 5, 1)[0]);
                }
            });
        }

        [Fact]
        public void Setup_bytes_out_of_range_load_the_fallbacks()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // Each byte lies outside its box's range and is checked against the fallback
                    // indexes below.
                    App.StandIn.Write_memory(Setup_address, new byte[] { 123, 0, 11, 12, 200, 7, 50, 0, 0x3F, 200, 0, 0, 1, 44, 1, 7, 9, 9, 0x85 }, 0, 19);
                    app.Click("buttonsetuploadfromdevice");
                    Assert.Equal(new[] { 9, 4, 4, 4, 0, 4, 2, 0, 0, 45, 179, 0, 4, 0, 3, 0, 1 }, ProgramTests.Indexes(app, setup_boxes));
                }
            });
        }

        [Fact]
        public void Setup_load_from_a_silent_device_shows_a_communication_error_and_keeps_the_boxes()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    int[] before = ProgramTests.Indexes(app, setup_boxes);
                    // The memory now differs from the boxes, so unchanged boxes prove that the
                    // failed load wrote nothing.
                    App.StandIn.Write_memory(Setup_address, new byte[] { 50, 0, 1 }, 0, 3);
                    App.StandIn.Silent = true;
                    string[] shown = App.Answering(App.Reply(DialogResult.OK), () => app.Click("buttonsetuploadfromdevice"));
                    Assert.Equal(new[] { "Communication error" }, shown);
                    Assert.Equal(before, ProgramTests.Indexes(app, setup_boxes));
                }
            });
        }

        /// <summary>
        /// Presses the chosen button when the RF_Tune dialog opens, answers any other dialog with
        /// OK, and returns the texts shown.
        /// </summary>
        private static string[] Tune(App app, Func<RF_Tune, Button> button)
        {
            return App.Answering(form =>
            {
                if (form is RF_Tune)
                    button((RF_Tune)form).PerformClick();
                else
                    form.DialogResult = DialogResult.OK;
                return true;
            }, () => app.Click("button_RF_Tune"));
        }

        [Fact]
        public void Tuning_stores_and_sends_the_centre_of_the_window_in_which_the_device_answers()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    string[] shown = Tune(app, dialog => dialog.button_RF_Start);
                    // (-20 + 30) / 2 = 5, the middle of the offsets at which the device answers.
                    int centre = (DeviceStandIn.Window_low + DeviceStandIn.Window_high) / 2;
                    Assert.Equal(new[] { "Wireless communication optimization", "Operation completed" }, shown);
                    Assert.Equal(centre, Settings.Default.RF_Dongle_frequency_offset);
                    Assert.Equal(centre, App.StandIn.Frequency_offset);
                    // The button's tooltip shows the stored offset in brackets, here "(5)".
                    Assert.Contains("(" + centre + ")", app.Get<ToolTip>("toolTip1").GetToolTip(app.Get<Button>("button_RF_Tune")));
                }
            });
        }

        [Fact]
        public void Tuning_with_no_answer_anywhere_says_not_detected_and_sends_back_the_stored_offset()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true, offset: 7))
                {
                    // The device is silent at every offset, so the scan finds no window.
                    App.StandIn.Silent = true;
                    string[] shown = Tune(app, dialog => dialog.button_RF_Start);
                    // The last message shown reports that no device was found.
                    Assert.Equal("NS360.Pro not detected", shown.Last());
                    // The earlier offset of 7 is both kept in the settings and written back to the
                    // radio.
                    Assert.Equal(7, Settings.Default.RF_Dongle_frequency_offset);
                    Assert.Equal(7, App.StandIn.Frequency_offset);
                }
            });
        }

        [Theory]
        [InlineData("Reset", 0)]
        [InlineData("Cancel", 7)]
        public void Tuning_reset_stores_and_sends_0_and_cancel_changes_nothing(string choice, int offset)
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true, offset: 7))
                {
                    Tune(app, dialog => choice == "Reset" ? dialog.button_RF_Reset : dialog.button_RF_Cancel);
                    // A condition that never holds makes Wait_for wait out its whole limit of 200,
                    // giving the register write time to arrive before the checks.
                    App.Wait_for(() => false, 200);
                    Assert.Equal(offset, Settings.Default.RF_Dongle_frequency_offset);
                    Assert.Equal(offset, App.StandIn.Frequency_offset);
                }
            });
        }
    }
}
