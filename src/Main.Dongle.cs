/*
 * Drives a serial link to a USB dongle and, through it, to a radio-linked device: an event handler
 * parses incoming bytes, and helper methods build outgoing frames and wait for their replies.
 * NScomport_DataReceived waits for the dongle's identifier while not connected, then dispatches
 * each later chunk on its first byte and stores the results in shared fields such as the version
 * strings, CRC values, RX_buffer and the COM_Port_Received_* flags. Request methods write frames
 * through COM_Port_Send, and the Wait_For_* methods poll those flags with Application.DoEvents
 * until they are set or a timeout passes. The waits never clear a flag themselves, so a caller
 * must clear it before sending. Frames for the device carry a CRC-16 from culCalcCRC, and a device
 * reply split across two events is joined in RX_buffer using previous_num_data_COMport and
 * previous_num_data_message.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Main : Form
    {
        #region Dongle communication

        // Called when data received
        private void NScomport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Two-stage state machine on Communication_State. Until the dongle identifies itself,
            // every chunk is read as text. Once connected, the first byte of a chunk selects the
            // handler, unless a split 0xE6 frame is waiting for its second part.
            switch (Communication_State)
            {
                case USB_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED:
                // Any state other than CONNECTED is handled the same way as NOT_CONNECTED.
                default:

                    // The whole pending input is taken as one string, so the identifier must
                    // arrive alone in a single event to match.
                    string identifier = NSCOMport_ReadExisting();

                    // Dongle
                    if (identifier == "NovaBT360PRO")
                    {
                        if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
                        {
                            break;
                        }
                        Communication_State = USB_COMMUNICATION_STATE_MACHINE.CONNECTED;
                        if (Main.param_user.language == "Francais")
                        {
                            this.Set_Text_labelUSB_connectivity("Connecté");
                        }
                        else
                        {
                            this.Set_Text_labelUSB_connectivity("Connected");
                        }
                        // The baud rate is changed only after the identifier has matched.
                        Main.NSCOMport.BaudRate = 57600;
                        timer250ms_active = false;
                        this.pictureBoxdeviceID.Image = WindowsFormsApplication.Properties.Resources.NS360_Pro;
                        this.Set_Picture_Box("true");
                    }
                    else // Not Dongle
                    {
                        // On any other reply the state stays NOT_CONNECTED, and the port is closed
                        // unless PORT_ALREADY_OPEN is set.
                        Communication_State = USB_COMMUNICATION_STATE_MACHINE.NOT_CONNECTED;
                        if (PORT_ALREADY_OPEN == true)
                        {
                            break;
                        }
                        NSCOMport.Close();
                    }
                    break;
                case USB_COMMUNICATION_STATE_MACHINE.CONNECTED:

                    // buff holds text replies; header holds the byte that selects the branch
                    // below.
                    string buff;
                    int header = 0;

                    // Second part of data was previously segmentbroken
                    if (previous_num_data_COMport != 0)
                    {
                        // Example: a first part of 10 bytes declared a 20-byte frame, and 9 bytes
                        // now wait. 10 + 9 + 1 = 20, so the stored 0xE6 header is reused without
                        // reading a new header byte.
                        if ((previous_num_data_COMport + NSCOMport.BytesToRead + 1) == previous_num_data_message) // Segmentation break did not happen
                        {
                            header = previous_header_received;
                        }
                        else // Segmentation break happened, break incomprehension without further debug. Wait until incomprehension stops
                        {
                            // Any other count drops both saved counts and all pending input, so
                            // the next event starts with a fresh header byte.
                            previous_num_data_COMport = 0;
                            previous_num_data_message = 0;
                            NSCOMport_DiscardInBuffer();
                            break;
                        }
                    }
                    else
                    {
                        // Check what was received
                        try
                        {
                            // Special case: Route file download, can create burst, must take care of that
                            if (Sent_Read_Routes_Request == true)
                            {
                                int i, j;
                                j = NSCOMport.BytesToRead;
                                // Reads at most 4999 bytes, starting at RX_buffer[0]. Any excess
                                // stays unread in the port and is treated as new input by the next
                                // event.
                                if (j >= 5000) j = 4999;
                                for (i = 0; i < j; i++) // Reconstruct the 4 byte header
                                {
                                    try
                                    {
                                        // A failed read only logs, and that slot keeps its earlier
                                        // value.
                                        RX_buffer[i] = (byte)NSCOMport.ReadByte();
                                    }
                                    catch (Exception exc)
                                    {
                                        Console.WriteLine(exc.GetType().Name);
                                    }
                                }
                                // The route request is answered once. Setting the read flag lets
                                // Wait_For_COM_PORT_RX_READ_MEMORY_ADRESS_FROM return true. The
                                // return skips the previous_header_received update at the end.
                                Sent_Read_Routes_Request = false;
                                COM_Port_Received_READ_MEMORY_ADRESS_FROM = true;
                                return;
                            }
                            // Consumes the header byte, so the handlers below read only the bytes
                            // that follow it.
                            header = NSCOMport.ReadByte(); // First byte of header
                        }
                        catch (Exception exc)
                        {
                            Console.WriteLine(exc.GetType().Name);
                            // A failed read resets the split-frame tracking and empties the input.
                            previous_num_data_COMport = 0;
                            previous_num_data_message = 0;
                            NSCOMport_DiscardInBuffer();
                            break;
                        }

                    }
                    // Each case reads the rest of the chunk itself; the default case reads and
                    // drops it.
                    switch (header)
                    {
                        case 0x1B: //27
                            #region 0x1B
                            // Reply to Get_Dongle_Firmware_version, which sends the same 0x1B
                            // byte.
                            buff = NSCOMport_ReadExisting();
                            // A failed read or a reply that has not fully arrived sets no version.
                            if (buff == null || buff.Length < 3) break;
                            Dongle_Firmware_version = "Version ";
                            // A leading '0' is dropped: "012" gives "Version 1.2", while "123"
                            // gives "Version 12.3".
                            if (buff[0] == '0')
                            {
                                Dongle_Firmware_version += buff[1] + "." + buff[2];
                            }
                            else
                            {
                                Dongle_Firmware_version += buff[0].ToString() + buff[1] + "." + buff[2];
                            }
                            // A firmware reply triggers the boot loader version request, so both
                            // strings are filled one after the other.
                            Get_Dongle_BL_version();
                            break;
                        #endregion
                        case 0x92: //146
                            #region 0x92
                            // Bytes after a 0x92 header are read into a local array and not kept.
                            int rx_bytes2 = NSCOMport.BytesToRead;
                            int[] temp_1 = new int[rx_bytes2];
                            for (int i = 0; i < rx_bytes2; i++)
                            {
                                temp_1[i] = NSCOMport.ReadByte();
                            }
                            break;
                        #endregion
                        case GET_SOFT_DONGLE_BOOT_LOADER_VERSION:
                            #region 0x9C
                            // A null or short reply raises inside the try, and Dongle_BL_version
                            // is left as "Version ".
                            buff = NSCOMport_ReadExisting();
                            Dongle_BL_version = "Version ";
                            try
                            {
                                // Same digit layout as the firmware version above.
                                if (buff[0] == '0')
                                {
                                    Dongle_BL_version += buff[1] + "." + buff[2];
                                }
                                else
                                {
                                    Dongle_BL_version += buff[0].ToString() + buff[1] + "." + buff[2];
                                }
                            }
                            catch (Exception exc)
                            {
                                Console.WriteLine(exc.GetType().Name);
                            }
                            break;
                        #endregion
                        case 0x4B: //'K'
                            #region 0x4B
                            // Four bytes, most significant first: 12 34 56 78 gives 0x12345678.
                            // The flag set next is what Wait_For_COM_PORT_RX_Dongle_CRC_RQ polls
                            // for.
                            CRC_Received_dongle = ((UInt32)((byte)NSCOMport.ReadByte() << 24)); // Read CRC from dongle
                            CRC_Received_dongle |= ((UInt32)((byte)NSCOMport.ReadByte() << 16));
                            CRC_Received_dongle |= ((UInt32)((byte)NSCOMport.ReadByte() << 8));
                            CRC_Received_dongle |= ((UInt32)((byte)NSCOMport.ReadByte()));
                            COM_Port_Received_Dongle_CRC_RQ = true;
                            break;
                        #endregion
                        case 0xE6: //230
                            #region 0xE6
                            // Any 0xE6 frame marks the device as paired and connected, before its
                            // length or command is checked.
                            PAIRING_REQUEST_REPLIED = true;
                            PAIRING_RF_TUNE = true;
                            NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED;
                            timer250ms_active = false;
                            this.pictureBoxdeviceID.Image = WindowsFormsApplication.Properties.Resources.NS360_Pro;
                            this.Set_Picture_Box("true");
                            // Weird manipulation to fuse segmented data together
                            int rx_bytes = NSCOMport.BytesToRead;
                            // When continuing, writing resumes right after the first part's count,
                            // so the two parts join end to end in RX_buffer.
                            int rx_limit = rx_bytes + previous_num_data_COMport;
                            // Caps the write index at 4999, so bytes past that point are not
                            // stored and are dropped by the discard at 229.
                            if (rx_limit >= 5000) rx_limit = 4999;
                            // A fresh frame starts at index 0. A continuation starts at the first
                            // part's byte count.
                            for (int i = previous_num_data_COMport; i < rx_limit; i++)
                            {
                                try
                                {
                                    RX_buffer[i] = (byte)NSCOMport.ReadByte();
                                }
                                catch (Exception exc)
                                {
                                    Console.WriteLine(exc.GetType().Name);
                                }
                            }
                            if (previous_num_data_COMport == 0)
                            {
                                // Declared length is little-endian in the first two bytes after
                                // the header. Example: RX_buffer[0] = 0x0C and RX_buffer[1] = 0
                                // gives 12, which is whole when 11 bytes were read.
                                int num_data_message = (RX_buffer[1] * 256 + RX_buffer[0]);
                                previous_num_data_COMport = rx_bytes;
                                previous_num_data_message = num_data_message;
                                // A frame is whole when the declared length equals the bytes read
                                // here plus the 0xE6 header byte already taken. Otherwise the
                                // count, length and header are kept, and the next DataReceived
                                // call appends the rest.
                                if (num_data_message != (rx_bytes + 1)) // Segmentation break
                                {
                                    // The header is saved because the return skips the assignment
                                    // at 347, and the continuation check at 65 needs it.
                                    previous_header_received = header;
                                    return;
                                }
                                else
                                {
                                    // A whole frame needs no carried count. The RSSI offset at 339
                                    // then uses rx_bytes alone.
                                    previous_num_data_COMport = 0;
                                }
                            }
                            else
                            {
                                // For a continuation, the first part, this part and the header byte
                                // must add up to the declared length. Any other total
                                // resynchronises by dropping everything buffered.
                                if (previous_num_data_message != (previous_num_data_COMport + rx_bytes + 1))
                                {
                                    previous_num_data_COMport = 0;
                                    previous_num_data_message = 0;
                                    NSCOMport_DiscardInBuffer();
                                    return;
                                }
                            }
                            // Clears whatever arrived beyond the stored frame before the command
                            // is handled.
                            NSCOMport_DiscardInBuffer();
                            // RX_buffer[2] is the command byte echoed by the device. Its payload
                            // starts at RX_buffer[3].
                            byte command_received = RX_buffer[2];
                            switch (command_received)
                            {
                                case 0x63: //'c'
                                    #region 0x63
                                    // Device CRC, big-endian in RX_buffer[3..6]. It is polled
                                    // through COM_Port_Received_NS_Device_CRC_RQ.
                                    CRC_Received_NS_Device = ((uint)RX_buffer[3] << 24); // Read CRC from NS_Device
                                    CRC_Received_NS_Device |= ((uint)RX_buffer[4] << 16);
                                    CRC_Received_NS_Device |= ((uint)RX_buffer[5] << 8);
                                    CRC_Received_NS_Device |= (RX_buffer[6]);
                                    COM_Port_Received_NS_Device_CRC_RQ = true;
                                    break;
                                #endregion
                                case NS360RC_PAGE_ERASE_RQ:
                                    #region 0xA5
                                    COM_Port_Received_NS360RC_PAGE_ERASE_RQ = true;
                                    break;
                                #endregion
                                case READ_MEMORY_ADRESS_FROM:
                                    #region 0xCD
                                    COM_Port_Received_READ_MEMORY_ADRESS_FROM = true;
                                    break;
                                #endregion
                                case WRITE_MEMORY_ADRESS_FROM:
                                    #region 0xB7
                                    COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = true;
                                    break;
                                #endregion
                                case NS_GET_ID:
                                    #region 0x85
                                    // SEND_ID is set once an ID reply arrives, which stops the
                                    // GetID request at 335 from being sent again.
                                    SEND_ID = true;
                                    NS_Device_Boot_Loader_ID = "";
                                    // Sixteen characters each: the boot loader ID from
                                    // RX_buffer[3..18] and the device ID from RX_buffer[19..34],
                                    // one byte per character.
                                    for (int i = 3; i < 19; i++)
                                    {
                                        NS_Device_Boot_Loader_ID += ((char)RX_buffer[i]).ToString();
                                    }
                                    NS_Device_ID = "";
                                    for (int i = 19; i < 35; i++)
                                    {
                                        NS_Device_ID += ((char)RX_buffer[i]).ToString();
                                    }
                                    // "null" padded with twelve spaces to 16 characters marks an
                                    // unset device ID, and it is replaced by a localized prompt.
                                    if (NS_Device_ID == "null            ") //Ascii space value
                                    {
                                        if (Main.param_user.language == "Francais")
                                        {
                                            NS_Device_ID = "Mettre à jour";
                                        }
                                        else
                                        {
                                            NS_Device_ID = "Please update";
                                        }
                                    }
                                    this.Set_Connected_Device_ID_Label4(NS_Device_ID);

                                    // The serial number is requested only when character 13 of the
                                    // boot loader ID is at least '1' and character 15 is at least
                                    // '4'.
                                    if (NS_Device_Boot_Loader_ID[13] >= '1' && NS_Device_Boot_Loader_ID[15] >= '4')
                                    {
                                        Send_Tx_FIFO_NS360RC_GetSerialNumber_Rq();
                                    }
                                    break;
                                #endregion
                                case NS360RC_GET_SERIAL_NUMBER_RQ:
                                    #region 0xB2
                                    NS_Device_Serial_Number = "";
                                    // Twelve payload bytes become 24 uppercase hex digits, high
                                    // nibble first.
                                    for (int i = 3; i < 15; i++)
                                    {
                                        byte serial_number_value = RX_buffer[i];
                                        serial_number_value /= 16;
                                        if (serial_number_value < 10)
                                        {
                                            // 48 is '0' and 65 is 'A', so nibble 12 gives 65 + 2,
                                            // which is 'C'.
                                            NS_Device_Serial_Number += ((char)(48 + serial_number_value)).ToString();
                                        }
                                        else
                                        {
                                            NS_Device_Serial_Number += ((char)(65 + serial_number_value - 10)).ToString();
                                        }
                                        serial_number_value = RX_buffer[i];
                                        // Byte arithmetic wraps: 0x3C * 16 keeps only 0xC0, and
                                        // 0xC0 / 16 = 12. So this keeps the low nibble, and 0x3C
                                        // yields "3C".
                                        serial_number_value *= 16;
                                        serial_number_value /= 16;
                                        if (serial_number_value < 10)
                                        {
                                            NS_Device_Serial_Number += ((char)(48 + serial_number_value)).ToString();
                                        }
                                        else
                                        {
                                            NS_Device_Serial_Number += ((char)(65 + serial_number_value - 10)).ToString();
                                        }
                                    }
                                    break;
                                #endregion
                                // These commands need no action, but they still reach the GetID
                                // and RSSI steps below.
                                case 0x23:
                                    #region 0x23
                                    break;
                                #endregion
                                case 0x4D:
                                    #region 0x4D
                                    break;
                                #endregion
                                case 0xE4:
                                    #region 0xE4

                                    break;
                                #endregion
                            }

                            // Until an ID reply has set SEND_ID, every handled device frame sends
                            // another GetID request.
                            if (SEND_ID == false)
                            {
                                Send_Tx_FIFO_NS360RC_GetID();
                            }

                            // Memory-read replies are skipped here. Send_Read_Memory_Adress sets
                            // their RSSI itself after checking their CRC.
                            if (RX_buffer[2] != READ_MEMORY_ADRESS_FROM)
                                Set_RSSI_Picture(rx_bytes + previous_num_data_COMport - 2);
                            // Clears the carried count once a frame has been handled, so the next
                            // event reads a new header byte.
                            previous_num_data_COMport = 0;
                            break;
                        #endregion
                        default:
                            buff = NSCOMport_ReadExisting();
                            break;
                    }
                    // Remembers the last header so that a split frame's second part can reuse it
                    // at 65.
                    previous_header_received = header;
                    break;
            }
        }

        /// <summary>
        /// Errors reported by the port take no action. Damaged frames are handled only by the
        /// length checks in NScomport_DataReceived.
        /// </summary>
        private void NScomport_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {

        }

        /// <summary>
        /// Returns null when the read throws, for example on a closed port. Callers must allow for
        /// null.
        /// </summary>
        private string NSCOMport_ReadExisting()
        {
            string s = null;
            try
            {
                s = NSCOMport.ReadExisting();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.GetType().Name);
            }
            return s;
        }

        /// <summary>
        /// Maps the signed RSSI byte at offset to one of six bar images; an offset outside
        /// RX_buffer leaves the image unchanged.
        /// </summary>
        private void Set_RSSI_Picture(int offset)
        {
            try
            {
                RSSI_Level = RX_buffer[offset];
            }
            catch (IndexOutOfRangeException) { return; }
            // Reinterprets the byte as signed: 200 becomes -56, which shows zero bars.
            if (RSSI_Level >= 128)
                RSSI_Level -= 256;
            // Thresholds are checked from the top. Example: 20 is not above 35 but is above 10, so
            // four bars are shown.
            if (RSSI_Level > 35)
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_5_bars;
            else
                if (RSSI_Level > 10)
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_4_bars;
            else
                if (RSSI_Level > 5)
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_3_bars;
            else
                if (RSSI_Level > -18)
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_2_bars;
            else
                if (RSSI_Level > -45)
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_1_bar;
            else
                pictureBoxRFsignal.Image = WindowsFormsApplication.Properties.Resources.RF_0_bar;
        }

        /// <summary>
        /// Builds the same 14-byte frame as the pairing and GetID requests, differing only in the
        /// command byte NS360RC_GET_SERIAL_NUMBER_RQ. The reply is decoded in the 0xB2 case above.
        /// </summary>
        private void Send_Tx_FIFO_NS360RC_GetSerialNumber_Rq()
        {
            int num_data = 14;
            int pkt_type = 0;
            byte[] buf = new byte[num_data];
            buf[0] = 0x26;
            // Total frame length, big-endian.
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0;
            // 6 is the number of bytes from index 8 to the end of the frame.
            buf[7] = 6;
            buf[8] = 0x7F;
            buf[9] = 4;
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = NS360RC_GET_SERIAL_NUMBER_RQ;
            UInt16 crc_temp = 0xFFFF;
            // The CRC covers bytes 9 through 11, starting from 0xFFFF. It is appended most
            // significant byte first.
            for (byte i = 9; i <= 11; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            buf[12] = (byte)(crc_temp >> 8);
            buf[13] = (byte)(crc_temp);
            COM_Port_Send(buf, num_data);
        }
        #endregion

        #region Dongle protocol

        private void Send_USB_Dongle_Pairing()
        {
            // Uses a 100 ms write timeout, so a stalled port fails this write quickly instead of
            // blocking.
            NSCOMport.WriteTimeout = 100;
            COM_Port_Send(new byte[2] { 0x4E, 0x53 }, 2);	// Confirmation of successfull pairing
        }

        private void Get_Dongle_Firmware_version()
        {
            // The reply comes back under header 0x1B in NScomport_DataReceived.
            COM_Port_Send(new byte[1] { 0x1B }, 1);
        }

        private void Get_Dongle_BL_version()
        {
            // The reply is parsed by the GET_SOFT_DONGLE_BOOT_LOADER_VERSION case, which fills
            // Dongle_BL_version.
            COM_Port_Send(new byte[1] { GET_SOFT_DONGLE_BOOT_LOADER_VERSION }, 1);
        }

        private void read_write_CC2500_buffer()
        {
            //SNIFFER
            int num_data;
            int pkt_type;
            int i;
            // 69 bytes: a 5-byte header plus 64 more. Indices 6 to 68 are filled with 0x0A, and
            // all 69 bytes are sent.
            byte[] buf = new byte[64 + 5];
            num_data = 64;//max 255  //should be 'real num data + 2'
            pkt_type = 0x00;
            buf[0] = 0x26;					// Send a packet to the dongle
            buf[1] = (byte)((num_data) / 256);	// MSB - Num_byte
            buf[2] = (byte)num_data;		// LSB - Num_byte
            buf[3] = (byte)((pkt_type) / 256);	// MSB - pkt_type
            buf[4] = (byte)pkt_type;		// LSB - pkt_type
            buf[5] = 0x00;					// SPI reading or writing
            for (i = 6; i < (5 + 64); i++)
                buf[i] = 0x0A; //Master address = Arduino
            COM_Port_Send(buf, num_data + 5);
        }

        private void usb_com_enabled()
        {
            // Sends two fixed bytes followed by the two FIRST_STREAM_KEY constants.
            COM_Port_Send(new byte[4] { 0x25, 0x12, FIRST_STREAM_KEY3, FIRST_STREAM_KEY4 }, 4);
        }

        private void usb_com_disabled()
        {
            byte[] END_buffer = new byte[1];
            END_buffer[0] = END_STREAM;
            // END_STREAM is sent only while the port is open, so calling this after closing sends
            // nothing.
            if (NSCOMport.IsOpen) COM_Port_Send(END_buffer, 1);
        }

        /// <summary>
        /// The 0x23 command used here is the one listed as a no-action case in the reply switch.
        /// Pairing state itself is set by any 0xE6 reply.
        /// </summary>
        private void Send_Tx_FIFO_NS360RC_Pairing_Rq()
        {
            int num_data = 14;
            int pkt_type = 0;
            byte[] buf = new byte[num_data];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0;
            buf[7] = 6;
            buf[8] = 0x7F;
            buf[9] = 4;
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = 0x23;
            UInt16 crc_temp = 0xFFFF;
            for (byte i = 9; i <= 11; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            buf[12] = (byte)(crc_temp >> 8);
            buf[13] = (byte)(crc_temp);
            COM_Port_Send(buf, num_data);
        }

        /// <summary>
        /// Sent repeatedly from the 0xE6 handler until an NS_GET_ID reply sets SEND_ID.
        /// </summary>
        private void Send_Tx_FIFO_NS360RC_GetID()
        {
            int num_data = 14;
            int pkt_type = 0;
            byte[] buf = new byte[num_data];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0;
            buf[7] = 6;
            buf[8] = 0x7F;
            buf[9] = 4;
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = NS_GET_ID;
            UInt16 crc_temp = 0xFFFF;
            for (byte i = 9; i <= 11; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            buf[12] = (byte)(crc_temp >> 8);
            buf[13] = (byte)(crc_temp);
            COM_Port_Send(buf, num_data);
        }

        private void Send_NMEA_Channel(byte value)	// Set a new NMEA channel on the dongle
        {
            // Two bytes: 0xF2 and the channel value.
            COM_Port_Send(new byte[2] { 0xF2, value }, 2);
        }

        /// <summary>
        /// Page numbers are sent as two 16-bit big-endian values, so only their low 16 bits count.
        /// Completion is signalled through COM_Port_Received_NS360RC_PAGE_ERASE_RQ.
        /// </summary>
        private void Send_Tx_FIFO_NS360RC_Erase_Page(int page_num_start, int page_num_end)
        {
            int num_data = 18;
            int pkt_type = 0;
            byte[] buf = new byte[num_data];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0;
            // 10 is the number of bytes from index 8 to the end of this 18-byte frame.
            buf[7] = 10;
            buf[8] = 0x7F;
            buf[9] = 6;
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = NS360RC_PAGE_ERASE_RQ;
            buf[12] = (byte)(page_num_start >> 8);
            buf[13] = (byte)(page_num_start);
            buf[14] = (byte)(page_num_end >> 8);
            buf[15] = (byte)(page_num_end);
            UInt16 crc_temp = 0xFFFF;
            // The CRC spans bytes 9 to 15, which include both page numbers.
            for (byte i = 9; i <= 15; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            buf[16] = (byte)(crc_temp >> 8);
            buf[17] = (byte)(crc_temp);
            COM_Port_Send(buf, num_data);
        }

        /// <summary>
        /// Frames num_data bytes of temp for the given 24-bit address. The fixed 4200-byte buffer
        /// limits num_data to 4181, and temp must hold at least num_data bytes. Example: num_data
        /// 128 gives buf[6..7] = 0,139, buf[9] = 137 and buf[15..16] = 0,137, and 147 bytes are
        /// sent.
        /// </summary>
        public static void Send_Write_Memory_Adress(int adress, byte[] temp, int num_data)
        {
            byte[] buf = new byte[4200];
            buf[0] = 0x26;
            buf[1] = 0;
            buf[2] = 11;
            buf[3] = 0;
            buf[4] = 0;
            buf[5] = 0;
            buf[6] = (byte)((num_data + 11) / 256); //Num data
            buf[7] = (byte)((num_data + 11) % 256); //Num data
            buf[8] = 0x7F;
            // When num_data + 9 exceeds 256, buf[9] takes CC2500_NS_DEVICE_ADDRESS instead of the
            // count.
            if (num_data + 9 > 256)
                buf[9] = CC2500_NS_DEVICE_ADDRESS;
            else
                buf[9] = (byte)((num_data + 9) % 256);
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = WRITE_MEMORY_ADRESS_FROM;
            buf[12] = (byte)(adress >> 16);
            buf[13] = (byte)(adress >> 8);
            buf[14] = (byte)(adress);
            buf[15] = (byte)((num_data + 9) / 256);
            buf[16] = (byte)((num_data + 9) % 256);
            // Both buffers are emptied before sending, so nothing stale is sent or read with this
            // frame.
            NSCOMport_DiscardInBuffer();
            NSCOMport_DiscardOutBuffer();
            UInt16 crc_temp = 0xFFFF;
            int i;
            // One CRC runs over bytes 9 to 16 and then over the data, and it is appended after the
            // data.
            for (i = 9; i <= 16; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            for (i = 17; i < 17 + num_data; i++)
            {
                buf[i] = temp[i - 17];
            }
            for (i = 0; i < num_data; i++)
            {
                crc_temp = culCalcCRC(temp[i], crc_temp);
            }
            buf[17 + num_data] = (byte)(crc_temp >> 8);
            buf[17 + num_data + 1] = (byte)(crc_temp);
            COM_Port_Send(buf, 17 + num_data + 2);
        }

        /// <summary>
        /// Sends a read request for number_data_to_read bytes at a 24-bit address and returns the
        /// data copied from RX_buffer. The reply is filled in by NScomport_DataReceived, either
        /// through the 0xE6 path or through the route-download path.
        /// </summary>
        private byte[] Send_Read_Memory_Adress(int adress, int number_data_to_read, int time)
        {
            // Starts as all zeros. It is returned unchanged if no reply ever arrives.
            byte[] buf_temp = new byte[number_data_to_read];
            int data_length = 19;
            int pkt_type = 0;
            NSCOMport_DiscardOutBuffer();
            byte[] buf = new byte[data_length];
            buf[0] = 0x26;
            buf[1] = (byte)(data_length / 256);
            buf[2] = (byte)data_length;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0;
            buf[7] = 11;
            buf[8] = 0x7F;
            buf[9] = 9;
            buf[10] = CC2500_NS_DEVICE_ADDRESS;
            buf[11] = READ_MEMORY_ADRESS_FROM;
            buf[12] = (byte)(adress >> 16);
            buf[13] = (byte)(adress >> 8);
            buf[14] = (byte)(adress);
            buf[15] = (byte)(number_data_to_read / 256); //Number data toet back MSB
            buf[16] = (byte)(number_data_to_read % 256); //Num data back LSB
            UInt16 crc_temp = 0xFFFF;
            for (byte i = 9; i <= 16; i++)
            {
                crc_temp = culCalcCRC(buf[i], crc_temp);
            }
            buf[17] = (byte)(crc_temp >> 8);
            buf[18] = (byte)(crc_temp);
            // Cleared before the first send so that an earlier reply cannot satisfy the wait.
            COM_Port_Received_READ_MEMORY_ADRESS_FROM = false;
            while (true)
            {
                // With Rx_Retry at 6, Check_Retry_Counter allows five sends. The sixth call shows
                // the error and ends the round.
                Rx_Retry = 6;
                bool received = false;
                while (received == false)
                {
                    if (Check_Retry_Counter() == true)
                        break;
                    NSCOMport_DiscardInBuffer();
                    NSCOMport_DiscardOutBuffer();
                    COM_Port_Send(buf, 19);
                    // Each attempt empties both buffers, resends, and waits up to time
                    // milliseconds for the flag.
                    received = Wait_For_COM_PORT_RX_READ_MEMORY_ADRESS_FROM(time);
                }
                if (received == false)
                    break;
                // Data bytes start at RX_buffer[4].
                for (int i = 0; i < number_data_to_read; i++) buf_temp[i] = RX_buffer[i + 4];
                // Three computed bytes are fed in before RX_buffer[2]. The first depends on
                // whether n + 7 fits in 256.
                if (number_data_to_read + 7 <= 256)
                    crc_temp = culCalcCRC((byte)((number_data_to_read + 7 - 1) % 256), 0xFFFF);
                else
                    crc_temp = culCalcCRC(170, 0xFFFF);
                crc_temp = culCalcCRC(170, crc_temp);
                crc_temp = culCalcCRC((byte)((number_data_to_read + 7 - 1) / 256), crc_temp);
                // Runs over RX_buffer[2] to [n+5], which includes the two received CRC bytes. A
                // correct frame then leaves a remainder of 0.
                for (int i = 2; i < number_data_to_read + 7 - 1; i++)
                {
                    crc_temp = culCalcCRC(RX_buffer[i], crc_temp);
                }
                // A mismatch clears the flag and starts a new round of up to five sends. Only a
                // zero remainder or a round that times out ends the loop.
                if (crc_temp == 0)
                    break;
                else
                    COM_Port_Received_READ_MEMORY_ADRESS_FROM = false;
            }
            if (crc_temp == 0)
                Set_RSSI_Picture(number_data_to_read + 7 - 1);
            NSCOMport_DiscardInBuffer();
            return buf_temp;
        }
        #endregion

        #region Timeout and RCV validation

        /// <summary>
        /// Polls up to a fixed 500 ms and returns the flag's final value. The flag is not reset
        /// here.
        /// </summary>
        public bool Wait_For_COM_PORT_RX_GPS_Erase_Page()
        {
            System.DateTime time_test = DateTime.Now;
            time_test = time_test.AddMilliseconds(500);
            while (COM_Port_Received_NS360RC_PAGE_ERASE_RQ == false && DateTime.Now.CompareTo(time_test) < 0)
            {
                // Lets the form keep processing messages while the loop polls.
                Application.DoEvents();
            }
            return COM_Port_Received_NS360RC_PAGE_ERASE_RQ;
        }

        /// <summary>
        /// Returns true as soon as the flag is set. If the flag is already true on entry, it
        /// returns at once.
        /// </summary>
        public bool Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(int time)
        {
            System.DateTime time_test = DateTime.Now;
            time_test = time_test.AddMilliseconds(time);
            while (COM_Port_Received_WRITE_MEMORY_ADRESS_FROM == false)
            {
                if (DateTime.Now.CompareTo(time_test) >= 0)
                    return false;
                else
                    Application.DoEvents();
                if (progressBarWP.Visible == true)
                {
                    System.DateTime time_done = DateTime.Now;
                    // The bar shows elapsed time as a percentage. Example: time = 1000 with 250 ms
                    // left gives 100 - 25 = 75.
                    TimeSpan delta_time = time_test - time_done;
                    double value_progresBar_ms = delta_time.TotalMilliseconds;
                    value_progresBar_ms /= time;
                    value_progresBar_ms *= 100;
                    value_progresBar_ms = 100 - value_progresBar_ms;
                    // Clamped at 0 so the bar never gets a negative value.
                    if (value_progresBar_ms < 0)
                        value_progresBar_ms = 0;
                    progressBarWP.Value = (int)value_progresBar_ms;
                }
            }
            return true;
        }

        /// <summary>
        /// Same polling as the write wait, without a progress bar. It is used by
        /// Send_Read_Memory_Adress for each attempt.
        /// </summary>
        public static bool Wait_For_COM_PORT_RX_READ_MEMORY_ADRESS_FROM(int time)
        {
            System.DateTime time_test = DateTime.Now;
            time_test = time_test.AddMilliseconds(time);
            while (COM_Port_Received_READ_MEMORY_ADRESS_FROM == false)
            {
                if (DateTime.Now.CompareTo(time_test) >= 0)
                    return false;
                else
                    Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Fixed 500 ms wait for the 0x4B dongle CRC reply. It returns the flag without clearing
        /// it.
        /// </summary>
        private bool Wait_For_COM_PORT_RX_Dongle_CRC_RQ()
        {
            System.DateTime time_test = DateTime.Now;
            time_test = time_test.AddMilliseconds(500);
            while (COM_Port_Received_Dongle_CRC_RQ == false && DateTime.Now.CompareTo(time_test) < 0)
            {
                Application.DoEvents();
            }
            return COM_Port_Received_Dongle_CRC_RQ;
        }

        /// <summary>
        /// Writes the first num bytes of buf_temp. A failed write only logs the exception type and
        /// returns false.
        /// </summary>
        public static bool COM_Port_Send(byte[] buf_temp, int num)
        {
            try { NSCOMport.Write(buf_temp, 0, num); }
            catch (Exception exc)
            {
                Console.WriteLine(exc.GetType().Name ?? "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decrements Rx_Retry and reports an error once it reaches zero. Starting from 6, it
        /// returns false five times and then true. Once at zero, every further call shows the
        /// message again.
        /// </summary>
        public static bool Check_Retry_Counter()
        {
            if (Rx_Retry != 0)
                Rx_Retry--;
            if (Rx_Retry == 0)
            {
                if (Main.param_user.language == "Francais")
                {
                    MessageBox.Show("Erreur de communication");
                }
                else
                {
                    MessageBox.Show("Communication error");
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same countdown as Check_Retry_Counter, with a different localized message.
        /// </summary>
        public static bool Check_Retry_Counter_FW()
        {
            if (Rx_Retry != 0)
                Rx_Retry--;
            if (Rx_Retry == 0)
            {
                if (Main.param_user.language == "Francais")
                {
                    MessageBox.Show("Erreur 5, merci de nous contacter pour mettre a jour votre loader (vous pouvez toujours revenir au firmware precedant v1.0 dans le fichier zip que vous avez telecharge, retirer/remettre la batterie en place puis refaire la meme procedure avec le fichier image v1.0)");
                }
                else
                {
                    MessageBox.Show("Error 5, please contact us to put your loader up to date (you can still revert to the original firmware v1.0 contained in the zip file you downloaded, just remove/re-insert the battery then redo the same process with the image file V1.0");
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Exceptions such as a closed port are logged and do not reach the caller.
        /// </summary>
        public static void NSCOMport_DiscardInBuffer()
        {
            try
            {
                NSCOMport.DiscardInBuffer();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.GetType().Name ?? "");
            }
        }

        public static void NSCOMport_DiscardOutBuffer()
        {
            try
            {
                NSCOMport.DiscardOutBuffer();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.GetType().Name ?? "");
            }
        }
        #endregion

        #region CC2500 protocol

        /// <summary>
        /// Sends 56 bytes. The length field says 50, and buf[7] = 48 is followed by the 48 entries
        /// of CC2500_Init_Table_MSK_150.
        /// </summary>
        private void Send_CC2500_Config()
        {
            int num_data = 50;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            int i;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = 48;			//Value to write = 48
            for (i = 0; i < 48; i++)//10 = MSKSK
                buf[8 + i] = CC2500_Init_Table_MSK_150[i];
            COM_Port_Send(buf, num_data + 6);
        }

        /// <summary>
        /// Sends num_data bytes of buffer_data behind an 8-byte header, with num_data + 2 in the
        /// length field. buf[7] keeps only the low 8 bits of num_data.
        /// </summary>
        private void Send_CC2500_Data(int num_data, byte[] buffer_data)
        {
            int num_data_local = num_data + 2;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            int i;
            byte[] buf = new byte[num_data_local + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data_local / 256);
            buf[2] = (byte)num_data_local;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = (byte)(num_data);
            for (i = 0; i < num_data; i++)
                buf[8 + i] = buffer_data[i];
            COM_Port_Send(buf, num_data_local + 6);
        }

        /// <summary>
        /// The strobe senders below share one 9-byte frame with 0x00, 0x01 in bytes 6 and 7. They
        /// differ only in the command byte at buf[8].
        /// </summary>
        private void Switch_To_Tx()
        {
            int num_data = 3;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;	//switch to talk to Arduino then send to CC2500
            buf[6] = 0x00;
            buf[7] = 0x01;
            buf[8] = 0x35; //RX-> TX
            COM_Port_Send(buf, num_data + 6);
        }

        private void Switch_To_Rx()
        {
            int num_data = 3;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = 0x01;
            buf[8] = 0x34; //TX -> Rx
            COM_Port_Send(buf, num_data + 6);
        }

        /// <summary>
        /// Same 9-byte frame, with 0x3B as the command byte.
        /// </summary>
        private void Flush_TX_FIFO()
        {
            int num_data = 3;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = 0x01;
            buf[8] = 0x3B;
            COM_Port_Send(buf, num_data + 6);
        }

        /// <summary>
        /// Same 9-byte frame, with 0x3A as the command byte.
        /// </summary>
        private void Flush_RX_FIFO()
        {
            int num_data = 3;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = 0x01;
            buf[8] = 0x3A; //3A
            COM_Port_Send(buf, num_data + 6);
        }

        /// <summary>
        /// Same 9-byte frame, with 0x3D as the command byte.
        /// </summary>
        private void Send_SNOP()
        {
            int num_data = 3;//max 255  //should be 'real num data + 2' +6 for Serial data headers
            int pkt_type = 0x00;
            byte[] buf = new byte[num_data + 6];
            buf[0] = 0x26;
            buf[1] = (byte)(num_data / 256);
            buf[2] = (byte)num_data;
            buf[3] = (byte)(pkt_type / 256);
            buf[4] = (byte)pkt_type;
            buf[5] = SEND_NOW_TO_CC2500;
            buf[6] = 0x00;
            buf[7] = 0x01;
            buf[8] = 0x3D; //3D
            COM_Port_Send(buf, num_data + 6);
        }
        #endregion

        /// <summary>
        /// Bitwise CRC-16 step, most significant bit first, with no final XOR. Callers start from
        /// 0xFFFF and feed bytes in order. Running it over a frame followed by its own big-endian
        /// CRC gives 0, which is what Send_Read_Memory_Adress checks.
        /// </summary>
        public static ushort culCalcCRC(byte crcData, ushort crcReg) //mirror bit ordering of initial code
        {
            for (byte i = 0; i < 8; i++)
            {
                // Compares the top bit of the register with the top bit of the data. When they
                // differ, the shifted register is XORed with CRC16_POLY.
                if ((((crcReg & 0x8000) >> 8) ^ (crcData & 0x80)) == 0x80)
                {
                    crcReg = (ushort)((crcReg << 1) ^ CRC16_POLY);
                }
                else
                {
                    crcReg = (ushort)(crcReg << 1);
                }
                // Moves the next data bit into the top position for the following round.
                crcData <<= 1;
            }
            return crcReg;
        }

        #region firmware upgrade
        /// <summary>
        /// Sets entries 0 to 31 of CRC32_table to 1. The table must hold at least 32 entries.
        /// </summary>
        private void build_crc32_table()
        {
            for (int i = 0; i < 32; i++)
            {
                CRC32_table[i] = 1;
            }
        }
        #endregion

    }

}
