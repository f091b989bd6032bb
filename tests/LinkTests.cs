using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using StandIn;
using Xunit;

namespace Tests
{
    public class LinkTests
    {
        [Fact]
        public void The_timer_finds_the_dongle_and_reads_the_device()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true, offset: 3))
                {
                    // The serial number and bootloader version arrive after the connection, so the
                    // test waits up to 3 s for both before reading.
                    Assert.True(App.Wait_for(() => app.Get<string>("NS_Device_Serial_Number") != null && app.Get<string>("Dongle_BL_version") != null, 3000));
                    Assert.Equal("Connected", app.Get<Label>("labelUSB_connectivity").Text);
                    Assert.True(app.Get<PictureBox>("pictureBoxdeviceID").Visible);
                    Assert.Equal(DeviceStandIn.Device_ID, app.Get<Label>("Device_upgrade_label4").Text);
                    Assert.Equal("Version 1.2", app.Get<string>("Dongle_Firmware_version"));
                    Assert.Equal("Version 0.5", app.Get<string>("Dongle_BL_version"));
                    Assert.Equal("5349000123456789ABCDEF10", app.Get<string>("NS_Device_Serial_Number"));
                    Assert.Equal(3, App.StandIn.Frequency_offset);
                }
            });
        }

        [Fact]
        public void A_silent_device_turns_Disconnected_and_is_read_again_when_it_answers()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    Label label = app.Get<Label>("Device_upgrade_label4");
                    // Once replies stop, the window must show Disconnected, hide the device
                    // picture and go NOT_CONNECTED; when replies resume, it reads the device again
                    // without a restart.
                    App.StandIn.Silent = true;
                    Assert.True(App.Wait_for(() => label.Text == "Disconnected" && !app.Get<PictureBox>("pictureBoxdeviceID").Visible, 3000));
                    Assert.Equal("NOT_CONNECTED", app.Get("NS_Device_Communication_State").ToString());

                    App.StandIn.Silent = false;
                    Assert.True(App.Wait_for(() => label.Text == DeviceStandIn.Device_ID && app.Get<PictureBox>("pictureBoxdeviceID").Visible, 3000));
                }
            });
        }

        [Fact]
        public void A_frame_that_arrives_in_two_parts_is_joined_and_a_cut_version_reply_is_left()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    App.StandIn.Silent = true;
                    App.Wait_for(() => false, 700);
                    // A cut two-byte reply; after 200 ms the version must still be the one read at
                    // connection.
                    App.StandIn.Write(new byte[] { 0x1B, (byte)'1' });
                    App.Wait_for(() => false, 200);
                    Assert.Equal("Version 1.2", app.Get<string>("Dongle_Firmware_version"));
                    // A complete reply must give Version 3.4 within 2 s.
                    App.StandIn.Write(new byte[] { 0x1B, (byte)'0', (byte)'3', (byte)'4' });
                    Assert.True(App.Wait_for(() => app.Get<string>("Dongle_Firmware_version") == "Version 3.4", 2000));
                    // A 38-byte frame whose 32 ASCII characters fill bytes 4 to 35; the window is
                    // expected to take the last 16 of them as the device ID.
                    byte[] frame = new byte[38];
                    frame[0] = 0xE6;
                    frame[1] = 38;
                    frame[3] = 0x85;
                    Encoding.ASCII.GetBytes("0000000000000000SPLIT-DEVICE-ID1").CopyTo(frame, 4);
                    // The first 10 bytes and the rest arrive 200 ms apart and must be joined into
                    // one frame.
                    App.StandIn.Write(frame.Take(10).ToArray());
                    App.Wait_for(() => false, 200);
                    App.StandIn.Write(frame.Skip(10).ToArray());

                    Assert.True(App.Wait_for(() => app.Get<string>("NS_Device_ID") == "SPLIT-DEVICE-ID1", 2000));
                }
            });
        }

        [Fact]
        public void A_read_reply_with_a_bad_CRC_is_asked_again()
        {
            Ui.Run(() =>
            {
                using (App app = new App(connected: true))
                {
                    // Three known bytes at address 132 give the read values to show, and
                    // Bad_crc_replies = 1 corrupts the next reply.
                    App.StandIn.Write_memory(132, new byte[] { 150, 0, 7 }, 0, 3);
                    App.StandIn.Bad_crc_replies = 1;
                    // The read finishes within the click; a counter back at 0 shows the bad reply
                    // was sent, and the expected indexes show the data was asked again and read
                    // intact.
                    app.Click("buttonsetuploadfromdevice");
                    Assert.Equal(0, App.StandIn.Bad_crc_replies);
                    Assert.Equal(2, app.Get<ComboBox>("comboBoxRoute").SelectedIndex);
                    Assert.Equal(7, app.Get<ComboBox>("comboBoxWPheading").SelectedIndex);
                }
            });
        }

        [Fact]
        public void Closing_the_window_ends_the_dongle_stream()
        {
            App.Stop_stand_in();
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceStandIn.exe") + "\" \"" + Path.GetTempFileName() + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            StringBuilder output = new StringBuilder();
            using (Process program = Process.Start(start))
            {
                // Output handlers run on other threads, so the builder is locked both for
                // appending and for searching.
                program.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                program.BeginOutputReadLine();
                program.ErrorDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                program.BeginErrorReadLine();
                Func<string, bool> printed = text => { lock (output) return output.ToString().Contains(text); };
                Assert.True(App.Wait_for(() => printed("device: ID"), 15000), output.ToString());
                // The window is closed as a user would close it; the program must then exit within
                // 10 s and have printed the end of the dongle stream.
                Assert.True(X11.Close_window("Wireless manager"));
                Assert.True(program.WaitForExit(10000));
                Assert.True(printed("dongle: end of stream"), output.ToString());
            }
        }
    }
}
