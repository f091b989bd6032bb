/*
 * Keeps the main window's link to a USB radio dongle and the device behind it, plus small UI
 * helpers. timer3_evt runs on a timer thread. While Communication_State is NOT_CONNECTED it calls
 * Search_Dongle, which tries each serial port and, once the state turns CONNECTED, sends the
 * dongle its setup; otherwise it calls Send_Pairing_Request, which marks the device disconnected
 * when the previous request drew no reply. The volatile flags and the static NSCOMport are shared
 * between that thread, other threads and the UI thread, and the Set_* methods post label changes
 * to the UI thread. Wp_Convert_to_degdecimal turns typed waypoint coordinates into signed degrees,
 * and Stop_Timer2 and Start_Timer2 pause and resume the pairing requests.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication1
{
    public partial class Main : Form
    {
        #region CC2500 registers, device memory and commands

        /// <summary>
        /// Radio register address that Search_Dongle writes the stored frequency offset to, right
        /// after the full configuration.
        /// </summary>
        private const byte CCxxx0_FSCTRL0 = 0x0C;
        /// <summary>
        /// Generator polynomial x^16 + x^15 + x^2 + 1, the same value DeviceStandIn.Crc16 uses.
        /// </summary>
        private const ushort CRC16_POLY = 0x8005;

        /// <summary>
        /// Device memory address 132, the same address the tests read the 19 setup bytes from.
        /// </summary>
        private const int EEPROM_ADD_Route_WP_Threshold = 132;
        // The write flag 0x80000 plus the start of the 1200-byte waypoint area.
        private const int EEPROM_WRITE_WP_START_ADDR = 0x80000 + 0x400;

        /// <summary>
        /// Request codes go in the command byte of a radio packet; DeviceStandIn answers with a
        /// frame carrying the same code.
        /// </summary>
        private const byte READ_MEMORY_ADRESS_FROM = 0xCD;
        private const byte WRITE_MEMORY_ADRESS_FROM = 0xB7;
        private const byte NS_GET_ID = 0x85;
        private const byte NS360RC_GET_SERIAL_NUMBER_RQ = 0xB2;
        private const byte NS360RC_PAGE_ERASE_RQ = 0xA5;
        private const byte GET_SOFT_DONGLE_BOOT_LOADER_VERSION = 0x9C;
        private const byte SEND_NOW_TO_CC2500 = 0xF2;
        private const byte FIRST_STREAM_KEY3 = 0x5A;
        private const byte FIRST_STREAM_KEY4 = 0xA5;
        private const byte END_STREAM = 0xE0;

        #endregion

        #region Link state

        /// <summary>
        /// Two separate links: the USB serial link to the dongle and the radio link from dongle to
        /// device. Pairing requests go out only while the USB link is CONNECTED.
        /// </summary>
        public enum USB_COMMUNICATION_STATE_MACHINE { NOT_CONNECTED, CONNECTED }
        public enum LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE { NOT_CONNECTED, CONNECTED }

        /// <summary>
        /// State handed to the timer callback. timer3_evt locks on this object so that ticks never
        /// overlap, and once exit_GUI is set it disposes TimerReference and sets TimerCanceled.
        /// </summary>
        public class StateObjClass
        {
            public int SomeValue;
            public System.Threading.Timer TimerReference;
            public bool TimerCanceled;
            public bool TimerEnabled;
        }

        /// <summary>
        /// Static so that other code, including DeviceStandIn's event pump, can reach the port;
        /// Search_Dongle opens it and leaves it open on success.
        /// </summary>
        public static SerialPort NSCOMport;
        /// <summary>
        /// The synchronized Settings.Default, so the timer thread can read
        /// RF_Dongle_frequency_offset while the UI thread changes settings.
        /// </summary>
        public static Settings param_user = Settings.Default;
        public static int Rx_Retry;
        /// <summary>
        /// Volatile so that a flag set on one thread is seen by a loop polling it on another; the
        /// same holds for the other volatile fields below.
        /// </summary>
        public static volatile bool COM_Port_Received_READ_MEMORY_ADRESS_FROM;
        /// <summary>
        /// Radio address of the device; DeviceStandIn ignores any packet whose third byte is not
        /// 0xAA.
        /// </summary>
        public static byte CC2500_NS_DEVICE_ADDRESS = 0xAA;
        /// <summary>
        /// Cleared by Routes_screen when that window closes.
        /// </summary>
        public static bool Routes_screen_is_displayed;

        private volatile USB_COMMUNICATION_STATE_MACHINE Communication_State = USB_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED;
        private volatile LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED;

        private byte[] RX_buffer = new byte[5000];
        private volatile bool COM_Port_Received_WRITE_MEMORY_ADRESS_FROM;
        private volatile bool COM_Port_Received_NS360RC_PAGE_ERASE_RQ;
        private volatile bool COM_Port_Received_Dongle_CRC_RQ;
        private volatile bool COM_Port_Received_NS_Device_CRC_RQ;
        private int previous_num_data_COMport;
        private int previous_header_received;
        private bool Sent_Read_Routes_Request;
        /// <summary>
        /// Cleared just before each pairing request; if it is still false at the next request, no
        /// reply came in between.
        /// </summary>
        private volatile bool PAIRING_REQUEST_REPLIED;
        private volatile bool PAIRING_RF_TUNE;
        private volatile bool SEND_ID;
        private bool timer250ms_active;
        /// <summary>
        /// Records whether the port was open before Search_Dongle touched it, so that only ports it
        /// opened itself get closed again.
        /// </summary>
        private bool PORT_ALREADY_OPEN;
        /// <summary>
        /// While false, timer ticks return at once without searching or pairing.
        /// </summary>
        private volatile bool timer3_active;
        /// <summary>
        /// Once set, the next tick disposes the timer instead of working.
        /// </summary>
        private volatile bool exit_GUI;
        // Cleared by Stop_Timer2 and set by Start_Timer2: whether the timer polls the device.
        private volatile bool timer2_active = true;
        private string Previous_WP_Lat;
        private string Previous_WP_Long;
        private int RSSI_Level;

        private string Dongle_Firmware_version;
        private string Dongle_BL_version;
        private string NS_Device_ID;
        private string NS_Device_Boot_Loader_ID;
        private string NS_Device_Serial_Number;
        private UInt32 CRC_Received_dongle;
        private uint CRC_Received_NS_Device;

        #endregion

        /// <summary>
        /// Waits while the window keeps working, like the Wait_For_* methods.
        /// </summary>
        private void Wait_ms(int ms)
        {
            // The deadline comes from wall-clock time, so a ms of zero or less returns without
            // pumping at all.
            DateTime time_test = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now.CompareTo(time_test) < 0)
            {
                // Pumps window messages, which also runs BeginInvoke calls from the Set_* methods
                // and any click handlers, so code here can be re-entered; the loop never sleeps.
                Application.DoEvents();
            }
        }

        #region Labels set from the serial and timer threads

        private void Set_Text_labelUSB_connectivity(string text)
        {
            // Called from timer threads: BeginInvoke queues the same call on the UI thread and
            // returns without waiting, so the label changes later.
            if (InvokeRequired)
                BeginInvoke(new Action<string>(Set_Text_labelUSB_connectivity), text);
            else
                labelUSB_connectivity.Text = text;
        }

        private void Set_Picture_Box(string visible)
        {
            // Only the exact string "true" shows the picture; any other text hides it.
            if (InvokeRequired)
                BeginInvoke(new Action<string>(Set_Picture_Box), visible);
            else
                pictureBoxdeviceID.Visible = (visible == "true");
        }

        /// <summary>
        /// "Disconnected" is one key for both languages; any other text is shown as given.
        /// </summary>
        private void Set_Connected_Device_ID_Label4(string text)
        {
            // The French text depends on param_user.language at the moment the call runs on the UI
            // thread.
            if (InvokeRequired)
                BeginInvoke(new Action<string>(Set_Connected_Device_ID_Label4), text);
            else if (text == "Disconnected" && param_user.language == "Francais")
                Device_upgrade_label4.Text = "Déconnecté";
            else
                Device_upgrade_label4.Text = text;
        }

        #endregion

        #region Waypoint positions

        /// <summary>
        /// Reads "S12°34.567'" (hemisphere, degrees, decimal minutes) as signed decimal degrees.
        /// </summary>
        private double? Wp_Convertlatitudetodegdecimal(string value)
        {
            // The latitude's magnitude may not exceed 90 degrees.
            return Wp_Convert_to_degdecimal(value, "N", "S", 90);
        }

        /// <summary>
        /// Reads "E123°45.678'" as signed decimal degrees; W, or the French O, is west.
        /// </summary>
        private double? Wp_Convertlongitudetodegdecimal(string value)
        {
            // Both W and O count as west, so "O002°30.000'" gives -2.5.
            return Wp_Convert_to_degdecimal(value, "E", "WO", 180);
        }

        /// <summary>
        /// Returns null for any text that does not parse. Example: "s12°34.567'" is upper-cased to
        /// "S12°34.567'", then "12°34.567" splits into 12 and 34.567, giving 12 + 34.567/60 =
        /// 12.5761166…, which is negated because S is in the negative letters.
        /// </summary>
        private double? Wp_Convert_to_degdecimal(string value, string positive, string negative, int limit)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            value = value.Trim().ToUpperInvariant();
            string[] parts = value.Substring(1).TrimEnd('\'').Split('°');
            int degrees;
            double minutes;
            // NumberStyles.None accepts only digits for the degrees, with no sign or spaces, and
            // the minutes accept only digits and a decimal point. Minutes of 60 or more, or a
            // total past the limit such as "N90°00.001'", give null, while "N90°00'" gives 90.
            if (value.Length < 2 || (positive + negative).IndexOf(value[0]) < 0 || parts.Length != 2 ||
                !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out degrees) ||
                !double.TryParse(parts[1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out minutes) ||
                minutes >= 60 || degrees + minutes / 60 > limit)
                return null;
            double result = degrees + minutes / 60;
            // The sign comes only from the first letter; the positive letters leave the value
            // positive.
            return negative.IndexOf(value[0]) < 0 ? result : -result;
        }

        #endregion

        #region Menu and buttons

        private void francaisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Switch_to_Language("Francais");
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Switch_to_Language("English");
        }

        // As on .NET, the row that the navigator adds becomes the current one, which
        // bindingNavigatorAddNewItem_Click numbers; Mono's BindingSource.AddNew leaves it behind.
        private bool WP_adding_new;

        /// <summary>
        /// Marks that the next ItemAdded comes from AddNew.
        /// </summary>
        private void WPBindingSource_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            WP_adding_new = true;
        }

        private void WPBindingSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Only the first ItemAdded after AddingNew moves the position; other list changes
            // leave it alone.
            if (WP_adding_new && e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded)
            {
                WP_adding_new = false;
                WPBindingSource.Position = e.NewIndex;
            }
        }

        private void WP_savetofile_button_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                // Cancel leaves everything as it was; the using block disposes the dialog either
                // way.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SauverFichier(dialog.FileName);
                }
            }
        }

        #endregion

        #region Link to the dongle and device (timer 2)

        /// <summary>
        /// Every 500 ms: searches for the dongle while none is connected, then asks the device
        /// to pair unless Stop_Timer2 has paused the requests.
        /// </summary>
        private void timer3_evt(object state)
        {
            // The state must be the StateObjClass the timer was created with.
            StateObjClass timer_state = (StateObjClass)state;
            // This check comes before the lock, so shutdown stops the timer even while a tick is
            // still running.
            if (exit_GUI == true)
            {
                timer_state.TimerCanceled = true;
                timer_state.TimerReference.Dispose();
                return;
            }
            // A tick that finds the previous one still working is skipped.
            if (timer3_active == false || !Monitor.TryEnter(timer_state))
            {
                return;
            }
            try
            {
                // Searching comes first. Pairing requests go out only once the USB link is
                // CONNECTED and Stop_Timer2 has not cleared timer2_active.
                if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED)
                {
                    Search_Dongle();
                }
                else if (timer2_active == true)
                {
                    Send_Pairing_Request();
                }
            }
            finally
            {
                // In finally so that an exception from a search or a send still releases the lock
                // for later ticks.
                Monitor.Exit(timer_state);
            }
        }

        private void Search_Dongle()
        {
            // Tries the ports in the order GetPortNames returns them and stops at the first one
            // that answers.
            foreach (string port_name in SerialPort.GetPortNames())
            {
                try
                {
                    // If the port is already open, its name is kept, so each iteration retries
                    // that same port rather than the listed one.
                    PORT_ALREADY_OPEN = NSCOMport.IsOpen;
                    if (PORT_ALREADY_OPEN == false)
                    {
                        NSCOMport.PortName = port_name;
                        NSCOMport.BaudRate = 9600;
                        NSCOMport.Open();
                    }
                    usb_com_enabled();
                    // Waits at most 20 × 10 ms, about 200 ms, for the link to be marked CONNECTED
                    // elsewhere.
                    for (int i = 0; i < 20 && Communication_State == USB_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED; i++)
                    {
                        Thread.Sleep(10);
                    }
                    if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
                    {
                        // The offset goes last, after the configuration. The sbyte is cast to a
                        // byte, so a stored -5 is sent as 251 and 5 as 5.
                        Send_USB_Dongle_Pairing();
                        Get_Dongle_Firmware_version();
                        Send_CC2500_Config();
                        Send_CC2500_Data(2, new byte[] { CCxxx0_FSCTRL0, (byte)param_user.RF_Dongle_frequency_offset });
                        // Returning leaves the port open for the rest of the session.
                        return;
                    }
                    if (PORT_ALREADY_OPEN == false)
                    {
                        // A port that this method opened is closed again when no dongle answered
                        // on it.
                        NSCOMport.Close();
                    }
                }
                catch (Exception exc)
                {
                    // Any failure on one port prints only the exception's type name, and the loop
                    // moves on to the next port.
                    Console.WriteLine(exc.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The device is disconnected when the previous request went unanswered.
        /// </summary>
        private void Send_Pairing_Request()
        {
            // A request still unanswered when the next one is due means the device is gone, so the
            // state and the label are reset.
            if (PAIRING_REQUEST_REPLIED == false)
            {
                NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED;
                SEND_ID = false;
                Set_Connected_Device_ID_Label4("Disconnected");
                Set_Picture_Box("false");
            }
            // Cleared before sending, so the reply has to set it again before the next call.
            PAIRING_REQUEST_REPLIED = false;
            Send_Tx_FIFO_NS360RC_Pairing_Rq();
        }

        private void Stop_Timer2()
        {
            // Pauses only the pairing requests; timer3_evt still searches for the dongle while the
            // USB link is down.
            timer2_active = false;
        }

        private void Start_Timer2()
        {
            timer2_active = true;
            // Sends a request at once instead of waiting for the next tick. If
            // PAIRING_REQUEST_REPLIED is still false from the request before the pause, this first
            // call marks the device disconnected.
            if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED && exit_GUI == false)
            {
                Send_Pairing_Request();
            }
        }

        #endregion
    }
}
