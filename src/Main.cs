/*
 * Moves data between this form and the connected device over the serial link. It packs the
 * waypoint list into 12-byte records and writes them to device memory in two 600-byte blocks. It
 * also writes blank waypoint or route tables, encodes and decodes a 19-byte settings record from
 * the setup combo boxes, and sweeps the radio frequency offset to find the range where the device
 * answers. Every memory transfer stops Timer2 first, discards the port buffers before the request,
 * and restarts Timer2 afterward. Rx_Retry with Check_Retry_Counter bounds each run of repeated
 * requests. The setup save and load handlers share one byte layout, so changing an offset or
 * encoding in one means changing the other.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;



using Lorvatra.Types;

using WindowsFormsApplication.Properties;



namespace WindowsFormsApplication1
{
    public partial class Main : Form
    {

        //
        //  SAVE WP TO NS360
        //
        private void Button_SaveWPtodevice(object sender, EventArgs e)
        {
            // Both the USB link and the device link must report CONNECTED; otherwise the click
            // does nothing at all.
            if ((Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED) &&
                (NS_Device_Communication_State == LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {
                int Bindingsourcecount = WPBindingSource.Count;


                // Each waypoint occupies 12 bytes starting at 12 * i.
                // Bytes 0-3 hold the latitude, 4-7 the longitude and 8 onward the name. The buffer
                // is sized larger than the 1200 bytes that are sent.
                byte[] WPData = new byte[1500];

                // Timer2 stays stopped for the whole transfer. It is restarted only at the end,
                // after the input buffer has been discarded once more.
                Stop_Timer2();



                progressBarWP.Value = 0;
                progressBarWP.Visible = true;

                // Up to 100 entries are read from the binding source; the entries past its end
                // are sent as zeros.
                for (int i = 0; i < 100 && i < Bindingsourcecount; i++)
                {
                    // The converted latitude is multiplied by 10 here and by 1000000 below, then
                    // stored as a 32-bit little-endian integer. For example, if the converter
                    // returned 45.5, the integer is 455000000 (0x1B1EBFC0), written as C0 BF 1E 1B
                    // at offsets 0-3 of the record.
                    double? valueLatitudefloat =
                          Wp_Convertlatitudetodegdecimal( (this.WPBindingSource[i] as Waypoint).Wp_Latitude) * 10;

                    double? valueLongitudefloat =
                        Wp_Convertlongitudetodegdecimal((this.WPBindingSource[i] as Waypoint).Wp_Longitude) * 10;

                   

                    // A null from the converter stays null through the multiplication above. It is
                    // replaced by 0 here because casting a null double? to int would throw.
                    if (valueLatitudefloat == null)
                    {
                        valueLatitudefloat = 0;
                    }

                    if (valueLongitudefloat == null)
                    {
                        valueLongitudefloat = 0;
                    }

                    // Each byte takes the next 8 bits of the same integer, lowest first, so offset
                    // 0 holds bits 0-7 and offset 3 holds bits 24-31; the product is recomputed
                    // for every byte.
                    WPData[12*i + 0] =
                                        (byte)(int)(valueLatitudefloat * 1000000);
                    WPData[1 + 12*i] =
                                        (byte)((int)(valueLatitudefloat * 1000000) >> 8);
                    WPData[2 + 12*i] =
                                        (byte)((int)(valueLatitudefloat * 1000000) >> 16);
                    WPData[3 + 12*i] =
                                        (byte)((int)(valueLatitudefloat * 1000000) >> 24);

                    WPData[4 + 12*i] =
                                        (byte)(int)(valueLongitudefloat * 1000000);
                    WPData[5 + 12*i] =
                                        (byte)((int)(valueLongitudefloat * 1000000) >> 8);
                    WPData[6 + 12*i] =
                                        (byte)((int)(valueLongitudefloat * 1000000) >> 16);
                    WPData[7 + 12*i] =
                                        (byte)((int)(valueLongitudefloat * 1000000) >> 24);

                    // Only the first four characters are copied, into offsets 8-11. A shorter name
                    // leaves the remaining bytes at 0, and each character keeps only its low 8
                    // bits.
                    for (int j = 0; j < (this.WPBindingSource[i] as Waypoint).Wp_Name.Length; j++)
                    {
                        if (j > 3)
                        {
                            break;
                        }
                       

                        // Adding into a freshly zeroed buffer acts as plain assignment here,
                        // because each name offset of a record is written exactly once.
                        WPData[8+j + 12 * i] +=
                            (byte)((this.WPBindingSource[i] as Waypoint).Wp_Name.ToCharArray()[j]);
                    }
                }

                // Rx_Retry is reset before each block, so each block gets its own retry budget.
                // The write-acknowledgement flag is cleared before the first request.
                Rx_Retry = 3;
                COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;

                bool First_block_written = false;
                // Each pass discards both port buffers and sends the first 600 bytes (waypoints
                // 0-49). It then either stops when Check_Retry_Counter returns true, leaving
                // First_block_written false, or waits up to 3000 ms for the write acknowledgement
                // and repeats if none came.
                do
                {
                    NSCOMport_DiscardInBuffer();
                    NSCOMport_DiscardOutBuffer();
                    Send_Write_Memory_Adress(EEPROM_WRITE_WP_START_ADDR, WPData, 600);   //  1ST 50 WAYPOINT 600bytes

                    if (Check_Retry_Counter() == true)
                    {
                        break;
                    }
                    First_block_written = Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(3000);
                } while (First_block_written == false);
                
                // The second block is attempted only if the first one was acknowledged; otherwise
                // the handler goes straight to cleanup.
                if (First_block_written == true)
                {
                    // Send_Write_Memory_Adress is given the array and a length, with no offset.
                    // Bytes 600-1199 (waypoints 50-99) are therefore moved to the front before the
                    // second request, which goes to the start address plus 600.
                    for (int i = 0; i <= 599; i++)
                    {
                        WPData[i] = WPData[i + 600];
                    }

                    Rx_Retry = 3;
                    COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;
                    do
                    {
                        NSCOMport_DiscardInBuffer();
                        NSCOMport_DiscardOutBuffer();
                        
                        // This uses the same send-then-wait pattern as the first block, but the
                        // outcome isn't stored, so the cleanup below runs the same way whether or
                        // not this block was acknowledged.
                        Send_Write_Memory_Adress(EEPROM_WRITE_WP_START_ADDR + 600, WPData, 600);   //  2ND 50 WAYPOINT
                    } while ((Check_Retry_Counter() == false) &&
                               (Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(3000) == false));
                }

                progressBarWP.Visible = false;




                NSCOMport_DiscardInBuffer();
                Start_Timer2();
            }
        }


        /////////////////////////////////////
        //  ERASE WP FROM NS360
        /////////////////////////////////////
        private void Button_Erase_WP(object sender, EventArgs e)
        {
            // The same two connection states gate the erase. The user must confirm before anything
            // is sent.
            if ((Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED) &&
                (NS_Device_Communication_State == LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                DialogResult result;
                // The prompt text follows param_user.language: only the exact string "Francais"
                // selects French, and any other value gets English.
                if (param_user.language == "Francais")
                {

                    result
                         = MessageBox.Show("Etes vous sûr?", "Confirmation effacement des Waypoints", buttons);
                }
                else
                {
                    result
                        = MessageBox.Show("Are you sure?", "Waypoints data erase confirmation", buttons);
                }
                // The device is written only when the answer is Yes; No leaves Timer2 and the
                // progress bar untouched.
                if (result == DialogResult.Yes)
                {
                    Stop_Timer2();
                    progressBarWP.Value = 0;
                    progressBarWP.Visible = true;

                    COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;


                    // Each 12-byte waypoint is reset to a zero position. The name bytes at offsets
                    // 8, 9, 10 and 11 are set to 0x2D.
                    byte[] WPData = new byte[1200];                 // 100 waypoints, 12 bytes each

                    for (int i = 0; i < 1200; i++)
                    {
                        WPData[i] = 0;
                    }

                    // Stepping by 12 from 8 reaches offset 8 of every record: 8, 20, 32, ... 1196.
                    // The next three loops do the same from 9, 10 and 11, the last reaching 1199,
                    // so every record ends up with a zero position and the same four name bytes.
                    for (int i = 8; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x2D;
                    }

                    for (int i = 9; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x2D;
                    }
                    for (int i = 10; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x2D;
                    }
                    for (int i = 11; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x2D;
                    }

                    Rx_Retry = 3;
                    COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;

                    // This uses the same two-block protocol as the save handler: 600 bytes at the
                    // start address, then the second half moved to the front and sent at start
                    // plus 600. For each block Rx_Retry is reset to 3 and each attempt waits 3000
                    // ms.
                    bool First_block_written = false;
                    do
                    {
                        NSCOMport_DiscardInBuffer();
                        NSCOMport_DiscardOutBuffer();
                        Send_Write_Memory_Adress(EEPROM_WRITE_WP_START_ADDR, WPData, 600);   //  1ST 50 WAYPOINT 600bytes

                        if (Check_Retry_Counter() == true)
                        {
                            break;
                        }
                        First_block_written = Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(3000);
                    } while (First_block_written == false);




                    if (First_block_written == true)
                    {



                        // This copy has the same purpose as in the save handler: the send call
                        // always reads from index 0, so waypoints 50-99 must sit at the front.
                        for (int i = 0; i < 600; i++)
                        {
                            WPData[i] = WPData[i + 600];
                        }



                        Rx_Retry = 3;
                        COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;

                        bool Second_block_written = false;
                        do
                        {
                            NSCOMport_DiscardInBuffer();
                            NSCOMport_DiscardOutBuffer();



                            Send_Write_Memory_Adress(EEPROM_WRITE_WP_START_ADDR + 600, WPData, 600);   //  2ND 50 WAYPOINT

                            if (Check_Retry_Counter() == true)
                            {
                                break;
                            }
                            Second_block_written = Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(3000);
                        } while (Second_block_written == false);

                        // The bar shows 100 for 200 ms only when both blocks were acknowledged. In
                        // every case it is hidden afterwards and Timer2 is restarted.
                        if (Second_block_written == true)
                        {
                            NSCOMport_DiscardOutBuffer();


                            progressBarWP.Value = 100;
                            Wait_ms(200);
                        }
                    }



                    progressBarWP.Visible = false;

                    NSCOMport_DiscardInBuffer();
                    Start_Timer2();




                }
            }
        }









        /////////////////////////////////////////
        //See Route or Create Route
        ////////////////////////////////////
        private void Routes_Button_click(object sender, EventArgs e)
        {
            // The route screen opens only when the binding source holds exactly 100 entries, which
            // is the full table. Any other count, including 0, shows a prompt to load waypoints
            // instead.
            if (WPBindingSource.Count == 100)
            { 

                // Routes_screen_is_displayed is set before the modal ShowDialog call and isn't
                // cleared in this handler. While it stays true, further clicks open no new screen.
                if (Routes_screen_is_displayed == false)
                {
                    
                    // The screen is built from the waypoint binding source and the current
                    // language string.
                    Routes_screen routes_form = new Routes_screen(this.WPBindingSource, param_user.language);
                    Routes_screen_is_displayed = true;

                    routes_form.ShowDialog();
                }
            }
            else
            {
                
                if (param_user.language == "Francais")
                {

                    MessageBox.Show("Charger les Waypoints");
                    return;
                }
                else
                {
                    MessageBox.Show("Load Waypoints first");
                }
            }
        }

        /////////////////////////////////////
        //  ERASE ROUTE FROM NS360
        /////////////////////////////////////
        private void Button_Erase_Route(object sender, EventArgs e)
        {
            // The same connection gate and the same confirmation wording as the waypoint erase are
            // used here.
            if ((Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED) &&
                (NS_Device_Communication_State == LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                DialogResult result;
                if (param_user.language == "Francais")
                {

                    result
                         = MessageBox.Show("Etes vous sûr?", "Confirmation effacement des Waypoints", buttons);
                }
                else
                {
                    result
                        = MessageBox.Show("Are you sure?", "Waypoints data erase confirmation", buttons);
                }
                if (result == DialogResult.Yes)
                {
                    Stop_Timer2();
                    progressBarWP.Value = 0;
                    progressBarWP.Visible = true;

                    COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;


                    // Every record gets a zero position and the name bytes at offsets 8-10 set as
                    // marked below. Offset 11 stays 0 from the array's initial contents.
                    byte[] WPData = new byte[1200];                 // 100 waypoints, 12 bytes each

                    for (int i = 0; i < 1200; i++)
                    {
                        WPData[i] = 0;
                    }

                    for (int i = 8; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x4E;       //N
                    }

                    for (int i = 9; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x65;   //e
                    }
                    for (int i = 10; i < 1200; i = i + 12)
                    {
                        WPData[i] = 0x77; // w
                    }

                    // This sends all 1200 bytes in one request and repeats until acknowledged,
                    // waiting 5 s each time, within the Rx_Retry budget.
                    Rx_Retry = 3;
                    do
                    {
                        NSCOMport_DiscardInBuffer();
                        NSCOMport_DiscardOutBuffer();
                        Send_Write_Memory_Adress(EEPROM_WRITE_WP_START_ADDR, WPData, 1200);
                    }
                      while ((Check_Retry_Counter() == false) && (Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(5000) == false));
                    // The buffers are discarded and the bar is shown at 100 for 200 ms whether the
                    // loop ended by acknowledgement or by running out of retries.
                    NSCOMport_DiscardInBuffer();
                    NSCOMport_DiscardOutBuffer();


                    progressBarWP.Value = 100;
                    Wait_ms(200);


                    progressBarWP.Visible = false;
                    Start_Timer2();
                }
            }
        }

        /////////////////////////
        //  SETUP SAVE TO NS360
        /////////////////////////
        private void setupsavetodevice(object sender, EventArgs e)
        {
            // The settings are written only when both links are connected.
            if ((Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED) &&
                (NS_Device_Communication_State == LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {

                Stop_Timer2();
                progressBarSetup.Value = 0;
                progressBarSetup.Visible = true;

                // This write gets a retry budget of 6 with a 500 ms wait per attempt, against 3
                // and 3000 ms for the waypoint blocks.
                Rx_Retry = 6;
                COM_Port_Received_WRITE_MEMORY_ADRESS_FROM = false;



                // The layout here must match the byte offsets decoded in setuploadfromdevice.
                byte[] setupdata = new byte[19];                 // 19 setup bytes

                // Route threshold indices 0-9 map to 50-500 in steps of 50, stored little-endian
                // in bytes 0-1. For example, index 5 is 44 + 1*256 = 300. Any other index,
                // including -1 for no selection, falls to 500 (244 + 256). The load path maps
                // these values back and sends anything unrecognized to index 9.
                if (comboBoxRoute.SelectedIndex == 0)
                {
                    setupdata[0] = 50;
                    setupdata[1] = 0;
                }
                else if (comboBoxRoute.SelectedIndex == 1)
                {
                    setupdata[0] = 100;
                    setupdata[1] = 0;
                }
                else if (comboBoxRoute.SelectedIndex == 2)
                {
                    setupdata[0] = 150;
                    setupdata[1] = 0;
                }
                else if (comboBoxRoute.SelectedIndex == 3)
                {
                    setupdata[0] = 200;
                    setupdata[1] = 0;
                }
                else if (comboBoxRoute.SelectedIndex == 4)
                {
                    setupdata[0] = 250;
                    setupdata[1] = 0;
                }
                else if (comboBoxRoute.SelectedIndex == 5)
                {
                    setupdata[0] = 44;
                    setupdata[1] = 1;
                }
                else if (comboBoxRoute.SelectedIndex == 6)
                {
                    setupdata[0] = 94;
                    setupdata[1] = 1;
                }
                else if (comboBoxRoute.SelectedIndex == 7)
                {
                    setupdata[0] = 144;
                    setupdata[1] = 1;
                }
                else if (comboBoxRoute.SelectedIndex == 8)
                {
                    setupdata[0] = 194;
                    setupdata[1] = 1;
                }
                else
                {
                    setupdata[0] = 244;
                    setupdata[1] = 1;
                }





                // Convert.ToByte throws OverflowException for an int outside 0-255. These combo
                // boxes therefore need a selection, since an index of -1 would throw.
                setupdata[2] = Convert.ToByte(comboBoxWPheading.SelectedIndex);      // Heading

                setupdata[3] = Convert.ToByte(comboBoxWPspeed.SelectedIndex);       // Speed


                setupdata[4] = Convert.ToByte(comboBoxWPdistance.SelectedIndex);        // Alert distance

                // Calibration mode 2 is sent only after the user confirms. Answering No hides the
                // bar, restarts Timer2 and returns before anything is written; modes 1 and 0 need
                // no confirmation.
                if (comboBoxCalib.SelectedIndex == 2)
                {
                    setupdata[5] = 2;
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    DialogResult result;
                    if (param_user.language == "Francais")
                    {
                        result
                           = MessageBox.Show("Le calibrage manuel du compas doit avoir été préalablement fait. Continuer?",
                           "Confirmation", buttons);
                    }
                    else
                    {
                        result
                            = MessageBox.Show("The manual calibration of the compass must have been previously done. Continue?",
                            "Confirmation", buttons);
                    }

                    if (result == DialogResult.No)
                    {
                        progressBarSetup.Visible = false;
                        Start_Timer2();
                        return;
                    }
                }
                else if (comboBoxCalib.SelectedIndex == 1)
                {
                    setupdata[5] = 1;
                }
                else
                {
                    setupdata[5] = 0;
                }
                setupdata[6] = Convert.ToByte(comboBoxWPDiffheading.SelectedIndex);       // alert heading

                // Byte 7 stores the GPS timing index plus one, so index 0 is sent as 1. The load
                // path accepts 1-30 and subtracts one.
                setupdata[7] = Convert.ToByte(comboBoxLoggerGPS.SelectedIndex + 1);     //  GPS timing

                setupdata[8] = Convert.ToByte(comboBoxLoggerGPScondition.SelectedIndex);     //  GPS Heading mode  //Default 0
                // Byte 8 packs the heading mode in the low bits and the Bluetooth mode in bits
                // 6-7: 128 for index 1, 64 for index 2 and 192 for index 3. Masking to 2 bits
                // keeps the mode from spilling into those bits.
                setupdata[8] = (byte)(setupdata[8] & 3);

                if (comboBoxBluetooth.SelectedIndex == 1)
                {
                    setupdata[8] = (byte)(setupdata[8] | 128);
                }
                else if (comboBoxBluetooth.SelectedIndex == 2)
                {
                    setupdata[8] = (byte)(setupdata[8] | 64);
                }
                else if (comboBoxBluetooth.SelectedIndex == 3)
                {
                    setupdata[8] = (byte)(setupdata[8] | 192);
                }

                // The magnetic variation index is shifted by 45 and stored as a 16-bit
                // little-endian value. The read side subtracts the same amount.
                setupdata[9] = (byte)((comboBoxMagVar.SelectedIndex + 45) & 0xFF);
                // For index 10 the stored value is 55: byte 9 is 55 and byte 10 is 0. The load
                // path accepts stored values 45-135.
                setupdata[10] = (byte)((comboBoxMagVar.SelectedIndex + 45) / 256);

                // The deviation offset is the index minus 179, giving -179 to 180 for indices
                // 0-359, stored as a 16-bit two's complement little-endian value. For index 100,
                // 100 - 179 = -79 = 0xFFB1, so byte 11 is 0xB1 and byte 12 is 0xFF; the sbyte and
                // ushort casts keep exactly those bits.
                setupdata[11] = (byte)((sbyte)(comboBoxDevOffset.SelectedIndex - 179) & 0xFF);
                setupdata[12] = (byte)((ushort)((short)comboBoxDevOffset.SelectedIndex - 179) / 256);

                // The SLD offset index is stored unshifted in bytes 13-14. The load path accepts
                // 0-200.
                setupdata[13] = (byte)(comboBoxSLDOffset.SelectedIndex & 0xFF);
                setupdata[14] = (byte)(comboBoxSLDOffset.SelectedIndex / 256);


                setupdata[15] = Convert.ToByte(comboBoxTIMExit.SelectedIndex);
                setupdata[16] = Convert.ToByte(comboBoxSLDExit.SelectedIndex);


                setupdata[17] = Convert.ToByte(comboBoxBarGraph.SelectedIndex);


                //
                //  Byte 18 
                //
                setupdata[18] = Convert.ToByte(comboBoxMAGGPS_Head.SelectedIndex);     // HDG SENTENCE NMEA

                // Bit 7 of byte 18 carries the SLD activation choice, next to the NMEA heading
                // index in the low bits. The load path splits them again with 0x7F and 128.
                if (comboBoxlabelTIMactivateSLD.SelectedIndex == 1)
                {
                    setupdata[18] = (byte)(setupdata[18] | 128);
                }


                // All 19 bytes go to 0x80000 plus EEPROM_ADD_Route_WP_Threshold. The request
                // repeats until acknowledged within 500 ms or until Check_Retry_Counter reports
                // the budget spent.
                do
                {
                    NSCOMport_DiscardInBuffer();
                    NSCOMport_DiscardOutBuffer();
                   Send_Write_Memory_Adress((0x80000 + EEPROM_ADD_Route_WP_Threshold), setupdata, 19);
                } while ((Check_Retry_Counter() == false) &&
                         (Wait_For_COM_PORT_RX_WRITE_MEMORY_ADRESS_FROM(500) == false));

                NSCOMport_DiscardInBuffer();

                Start_Timer2();

                // The bar is set to 100 and hidden at once. This happens whether or not the write
                // was acknowledged.
                progressBarSetup.Value = 100;
                progressBarSetup.Visible = false;
            }

        }// private void setupsavetodevice(object sender, EventArgs e)


        /////////////////////////////
        // SETUP UPLOAD FROM NS360
        /////////////////////////////
        private int _2U8toU16(byte[] temp, int index)
        {
            // Joins two bytes little-endian: temp[index] is the low byte and temp[index + 1] the
            // high byte, so {0x2C, 0x01} gives 300. The result is 0-65535, never negative, so
            // callers needing a signed value cast it to short. index + 1 must be inside the array.
            return ((temp[index + 1] << 8) | temp[index]);
        }

        /// <summary>
        /// Reads the 19-byte settings record and sets each combo box from its field. A value
        /// outside the accepted range is replaced by a fixed default index for that box.
        /// </summary>
        private void setuploadfromdevice(object sender, EventArgs e)
        {
            if ((Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED) &&
                (NS_Device_Communication_State == LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {

                byte[] RXdata;

                Stop_Timer2();
                // Both buffers are emptied before the read, so the bytes returned belong to this
                // request.
                NSCOMport_DiscardInBuffer();
                NSCOMport_DiscardOutBuffer();
                progressBarSetup.Value = 0;
                progressBarSetup.Visible = true;

                // Reads 19 bytes from EEPROM_ADD_Route_WP_Threshold, with 200 passed as the third
                // argument. Success is judged below from Rx_Retry, not from RXdata.
                RXdata = Send_Read_Memory_Adress(
                    EEPROM_ADD_Route_WP_Threshold,
                    19,
                    200);
                // If Rx_Retry is no longer positive after the read, no combo box is touched. The
                // bar is hidden and Timer2 restarted on both paths.
                if (Rx_Retry > 0)
                {
                    progressBarSetup.Value = 100;
                    int temp;
                    // Byte 9 is where the save path writes the magnetic variation. Out-of-range
                    // values fall back to index 45.
                    temp = _2U8toU16(RXdata, 9);
                    // Stored values 45-135 give indices 0-90; for example, 55 gives index 10.
                    // Anything else, including 0 from an all-zero record, selects index 45.
                    if (temp < 45 || temp > 135)
                    {
                        comboBoxMagVar.SelectedIndex = 45;
                    }
                    else
                    {
                        comboBoxMagVar.SelectedIndex = temp - 45;
                    }

                    temp = _2U8toU16(RXdata, 11);

                    // The cast to short reinterprets the 16-bit value as signed, so 0xFFB1 (65457)
                    // becomes -79, which maps to index 100. Values outside -179 to 180 select
                    // index 179, the zero offset.
                    temp = (short)temp;
                    if (temp < -179 || temp > 180)
                    {
                        comboBoxDevOffset.SelectedIndex = 179;
                    }
                    else
                    {
                        comboBoxDevOffset.SelectedIndex = temp + 179;
                    }




                    // Only the exact values 50, 100, ... 450 map to indices 0-8. Every other
                    // value, 500 included, selects index 9.
                    temp = _2U8toU16(RXdata, 0);
                    if (temp == 50)
                    {
                        comboBoxRoute.SelectedIndex = 0;
                    }
                    else if (temp == 100)
                    {
                        comboBoxRoute.SelectedIndex = 1;
                    }
                    else if (temp == 150)
                    {
                        comboBoxRoute.SelectedIndex = 2;
                    }
                    else if (temp == 200)
                    {
                        comboBoxRoute.SelectedIndex = 3;
                    }
                    else if (temp == 250)
                    {
                        comboBoxRoute.SelectedIndex = 4;
                    }
                    else if (temp == 300)
                    {
                        comboBoxRoute.SelectedIndex = 5;
                    }
                    else if (temp == 350)
                    {
                        comboBoxRoute.SelectedIndex = 6;
                    }
                    else if (temp == 400)
                    {
                        comboBoxRoute.SelectedIndex = 7;
                    }
                    else if (temp == 450)
                    {
                        comboBoxRoute.SelectedIndex = 8;
                    }
                    else
                    {
                        comboBoxRoute.SelectedIndex = 9;
                    }



                    temp = _2U8toU16(RXdata, 13);
                    // Offsets above 200 fall back to index 0. A ushort result can't be below 0, so
                    // that half of the test never applies.
                    if (temp < 0 || temp > 200)
                    {
                        comboBoxSLDOffset.SelectedIndex = 0;
                    }
                    else
                    {
                        comboBoxSLDOffset.SelectedIndex = temp;
                    }



                    // Each single-byte field has its own limit and default: bar graph 0-5 else 3,
                    // TIM exit 0-4 else 4, the four waypoint alert fields 0-10 else 4, and SLD
                    // exit 0-4 else 0.
                    temp = RXdata[17];
                    if (temp < 0 || temp > 5)
                    {
                        comboBoxBarGraph.SelectedIndex = 3;
                    }
                    else
                    {
                        comboBoxBarGraph.SelectedIndex = temp;
                    }




                    //
                    //  Byte 18 = HDG SENTENCE NMEA
                    //
                    temp = RXdata[18];

                    // The low 7 bits give the NMEA heading index, and only 0 or 1 is accepted,
                    // with 0 as the default. Bit 7 is read separately below.
                    temp = (byte)(temp & 0X7F);
                    if (temp < 0 || temp > 1)
                    {
                        comboBoxMAGGPS_Head.SelectedIndex = 0;
                    }
                    else
                    {
                        comboBoxMAGGPS_Head.SelectedIndex = temp;
                    }



                    temp = RXdata[18];
                    // Only bit 7 is kept here: any nonzero result means the SLD activation option
                    // was saved as index 1.
                    temp = (byte)(temp & 128);



                    if (temp == 0)
                    {
                        comboBoxlabelTIMactivateSLD.SelectedIndex = 0;
                    }
                    else
                    {

                        comboBoxlabelTIMactivateSLD.SelectedIndex = 1;
                    }






                    temp = RXdata[15];
                    if (temp < 0 || temp > 4)
                    {
                        comboBoxTIMExit.SelectedIndex = 4;
                    }
                    else
                    {
                        comboBoxTIMExit.SelectedIndex = temp;
                    }




                    temp = RXdata[2];
                    if (temp < 0 || temp > 10)
                    {
                        comboBoxWPheading.SelectedIndex = 4;
                    }
                    else
                    {
                        comboBoxWPheading.SelectedIndex = temp;
                    }




                    temp = RXdata[3];
                    if (temp < 0 || temp > 10)
                    {
                        comboBoxWPspeed.SelectedIndex = 4;
                    }
                    else
                    {
                        comboBoxWPspeed.SelectedIndex = temp;
                    }


                    temp = RXdata[4];
                    if (temp < 0 || temp > 10)
                    {
                        comboBoxWPdistance.SelectedIndex = 4;
                    }
                    else
                    {
                        comboBoxWPdistance.SelectedIndex = temp;
                    }
                    temp = RXdata[6];
                    if (temp < 0 || temp > 10)
                    {
                        comboBoxWPDiffheading.SelectedIndex = 4;
                    }
                    else
                    {
                        comboBoxWPDiffheading.SelectedIndex = temp;
                    }



                    temp = RXdata[16];
                    if (temp < 0 || temp > 4)
                    {
                        comboBoxSLDExit.SelectedIndex = 0;
                    }
                    else
                    {
                        comboBoxSLDExit.SelectedIndex = temp;
                    }




                    temp = RXdata[5];
                    // Value 2 rebuilds the calibration list with three entries in the current
                    // language before selecting index 2. Values 1 and 0 keep whatever items the
                    // box already holds.
                    if (temp == 2)
                    {
                        {
                            string[] objectCalib;
                            if (param_user.language == "Francais")
                            {
                               
                                objectCalib=new string[] {"Calibrage d'origine LORVATRA", "Lancement du calibrage manuel à la prochaine mise en route", "Calibrage utilisateur manuel"};
                                comboBoxCalib.Items.Clear();
                                comboBoxCalib.Items.AddRange(objectCalib);
                                 

                               
                            }
                            else
                            {
                                objectCalib=new string[] {"Default LORVATRA calibration", "Launch user calibration at next power on", "User calibration"};
                                comboBoxCalib.Items.Clear();
                                comboBoxCalib.Items.AddRange(objectCalib);
                            }
                            comboBoxCalib.Refresh();
                            comboBoxCalib.SelectedIndex = 2;
                        }
                    }
                    else if (temp == 1)
                    {
                        comboBoxCalib.Refresh();
                        comboBoxCalib.SelectedIndex = 1;
                    }
                    else
                    {
                        comboBoxCalib.Refresh();
                        comboBoxCalib.SelectedIndex = 0;
                    }




                    // Bytes 7 and 8 are read together. The low byte is the GPS timing, which must
                    // be between 1 and 30 and otherwise defaults to index 2. The high
                    // byte is the packed mode byte written as setupdata[8].
                    temp = _2U8toU16(RXdata, 7);
                    // temp holds byte 7 in its low 8 bits and byte 8 in its high 8 bits. With byte
                    // 7 = 5 and byte 8 = 0x81, temp is 0x8105, which gives timing index 4, heading
                    // mode 1 and Bluetooth index 1.
                    if ((temp & 0x7F) < 1 || ((temp & 0x7F) > 30))
                    {
                        comboBoxLoggerGPS.SelectedIndex = 2;
                    }
                    else
                    {
                        comboBoxLoggerGPS.SelectedIndex = (temp & 0x7F) - 1;
                    }



                    // The heading mode comes from the low 6 bits of byte 8. Only 1 and 2 are
                    // recognized, and any other value, 3 included, selects 0.
                    if (((temp >> 8) & 0x3F) == 2)
                    {
                        comboBoxLoggerGPScondition.SelectedIndex = 2;
                    }
                    else if (((temp >> 8) & 0x3F) == 1)
                    {
                        comboBoxLoggerGPScondition.SelectedIndex = 1;
                    }
                    else
                    {
                        comboBoxLoggerGPScondition.SelectedIndex = 0;
                    }







                    // Bits 6-7 of byte 8 give the Bluetooth mode. This must match the 128, 64
                    // and 192 values used when saving.
                    if (((temp >> 8) & 0xC0) == 0xC0)
                    {
                        comboBoxBluetooth.SelectedIndex = 3;
                    }
                    else if (((temp >> 8) & 0xC0) == 64)
                    {
                        comboBoxBluetooth.SelectedIndex = 2;
                    }
                    else if (((temp >> 8) & 0xC0) == 128)
                    {
                        comboBoxBluetooth.SelectedIndex = 1;
                    }
                    else
                    {
                        comboBoxBluetooth.SelectedIndex = 0;
                    }
                }

                // Reached whether or not the read succeeded, so the bar never stays visible and
                // Timer2 is always restarted.
                progressBarSetup.Visible = false;
                Start_Timer2();
            }
        }// private void setuploadfromdevice(object sender, EventArgs e)












        ///////////////////////////////////////
        //  RADIO TUNE
        ///////////////////////////////////////
        private void Click_RF(object sender, EventArgs e)
        {
            short RF_tune;
            byte Device_address;
            // buffer has one entry per tuning value at index RF_tune + 127, which is 0-254 for
            // -127 to 127. Entries start at 0; each visited step gets the RSSI reading, or 32767
            // for no reply.
            short[] buffer= new short[255];



            // Only the USB link must be connected here, unlike the memory handlers, which also
            // need the device link.
            if (Communication_State == USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
            {

                RF_Tune rf_tune_form = new RF_Tune(param_user.language);
                rf_tune_form.ShowDialog();

                // The dialog's outcome is read from the DialogResult property of its buttons,
                // checked in the order Cancel, Reset, Start. If none of them is Yes, the handler
                // does nothing more.
                if (rf_tune_form.button_RF_Cancel.DialogResult == DialogResult.Yes)
                {

                    return;

                }

                if (rf_tune_form.button_RF_Reset.DialogResult == DialogResult.Yes)
                {

                    // Reset writes 0 to FSCTRL0 through Send_CC2500_Data with length 2. It then
                    // saves 0 as the stored offset and shows it in the tool tip.
                    byte[] transmitBytes = new byte[] {CCxxx0_FSCTRL0, 0};

                    Stop_Timer2();
                    Wait_ms(50);
                    Send_CC2500_Data(2, transmitBytes);

                    param_user.RF_Dongle_frequency_offset = 0;
                    param_user.Save();

                    Wait_ms(50);
                    Start_Timer2();
                    if (param_user.language == "Francais")
                    {
                        MessageBox.Show("Retour au paramètre d'usine effectuée");
                        toolTip1.SetToolTip(this.button_RF_Tune, "Optimisation de la liaison sans fil (" + param_user.RF_Dongle_frequency_offset + ")");
                    }
                    else
                    {

                        MessageBox.Show("Operation completed");
                        toolTip1.SetToolTip(this.button_RF_Tune, "Wireless communication optimization (" + param_user.RF_Dongle_frequency_offset + ")");
                    }


                    return;
                }



                // Device_address is replaced by CC2500_NS_DEVICE_ADDRESS at the first reply and is
                // only compared after that, so this starting value never takes part in a
                // comparison.
                Device_address = 59;


                if (rf_tune_form.button_RF_Start.DialogResult == DialogResult.Yes)
                {


                    progressBarSetup.Value = 0;
                    progressBarSetup.Visible = true;

                    // The tab control is disabled for the sweep and re-enabled on both the
                    // not-detected path and the completed path.
                    tabControl.Enabled = false;


                    bool Device_detected = false;

                    // Sweeps the signed offset from -127 to 127. The loop variable also changes
                    // inside the body: back 10 at the first reply, back 2 in the re-addressing
                    // case, and one extra step forward after each step with no reply.
                    for (RF_tune = -127; RF_tune <= 127; RF_tune++)
                    {

                        // Casting a negative short to byte keeps its two's complement low byte, so
                        // -1 is sent as 0xFF and -127 as 0x81.
                        byte[] transmitBytes = new byte[] {CCxxx0_FSCTRL0, (byte)RF_tune };
                        Stop_Timer2();
                        Send_CC2500_Data(2, transmitBytes);//FSCTRL0 for CC2500
                        Wait_ms(30);
                        // The pairing flag is cleared after the register write and before the wait
                        // below, and that wait is where this handler reads it.
                        PAIRING_RF_TUNE = false;

                        // Once a device has answered, CC2500_NS_DEVICE_ADDRESS is checked against
                        // the address recorded at the first reply. If it differs, it is set back
                        // to that address, and for negative offsets the sweep steps back two more,
                        // clamped at -127.
                        if (Device_detected == true)
                        {

                            if ( Device_address!= CC2500_NS_DEVICE_ADDRESS)
                            {
                                CC2500_NS_DEVICE_ADDRESS = Device_address;

                                if (RF_tune < 0)
                                {
                                    RF_tune = (short)(RF_tune - 2);
                                    if (RF_tune < -127)
                                    {
                                        RF_tune = -127;
                                    }
                                }

                            }

                        }






                        // Timer2 runs during the wait below, while the register write above was
                        // made with it stopped.
                        Start_Timer2();
                       

                        // Waits in 80 ms steps, at most four of them (320 ms), and leaves early
                        // once PAIRING_RF_TUNE is true; setting j to 4 ends the loop.
                        for (short j=0;j<4;j++)
                        {
                            
                            Wait_ms(80);
                            if (PAIRING_RF_TUNE == true)
                            {
                                j=4;
                            }

                        }




                        if (PAIRING_RF_TUNE == true)
                        {
                            // The first reply steps the sweep back by 10, clamped to
                            // -127, so the lower edge of the reception window is measured rather
                            // than overshot.
                            buffer[RF_tune + 127] = (short)RSSI_Level;

                            if (Device_detected == false)
                            {
                                Device_address = CC2500_NS_DEVICE_ADDRESS;
                                RF_tune = (short)(RF_tune - 10);
                                if (RF_tune < -127)
                                {
                                    RF_tune = -127;
                                }
                                Device_detected = true;


                            }




                        }
                        else
                        {
                            // With no reply the next offset is also marked 32767 and skipped, so
                            // the sweep advances two per silent step. At 127 there is no next
                            // offset to mark.
                            buffer[RF_tune + 127] = 32767; // No signal

                            if (RF_tune <= 126)
                            {
                                RF_tune++;
                                buffer[RF_tune + 127] = 32767;

                            }   
                        }
                        // Maps the current offset to 0-99. For example, offset 0 gives 127 * 100 /
                        // 255 = 49, and offset 127 gives 254 * 100 / 255 = 99.
                        progressBarSetup.Value = ((RF_tune + 127) * 100) / 255;

                    }

                    // Finds the lowest and highest indices whose entry isn't 32767; both loops end
                    // early by pushing i past their bounds. The working window then runs from
                    // start_bar to stop_bar.
                    short start_bar = 32767;
                    short stop_bar = 32767;
                    for (int i = 0; i <= (254); i++)
                    {
                        if (buffer[i] != 32767)
                        {
                            start_bar = (short)i;
                            i = 255;
                        }
                    }

                    for (int i = 255; i >0; i--)
                    {
                        if (buffer[i - 1] != 32767)
                        {
                            stop_bar = (short)(i - 1);
                            i = 0;
                        }
                    }

                    // If every entry is 32767, no reply was seen. The previously saved offset is
                    // written back to the radio, the user is told, and nothing new is saved.
                    if (start_bar == 32767 || stop_bar == 32767)
                    {
                        progressBarSetup.Visible = false;

                        byte[] transmitBytes = new byte[] {CCxxx0_FSCTRL0, (byte)param_user.RF_Dongle_frequency_offset 
                        
                       
                        };

                        Stop_Timer2();

                        Wait_ms(100);

                        Send_CC2500_Data(2, transmitBytes);
                        Wait_ms(150);
                        Start_Timer2();
                        if (param_user.language == "Francais")
                        {
                            MessageBox.Show("NS360.Pro non détecté");
                        }
                        else
                        {
                            MessageBox.Show("NS360.Pro not detected");
                        }
                        progressBarSetup.Visible = false;
                        tabControl.Enabled = true;
                        return;
                    }
                    else
                    {

                        // The new offset is the centre of the window, converted back to a signed
                        // value. With start_bar 100 and stop_bar 140, (100 + 140) / 2 - 127 = -7,
                        // which is sent as 0xF9.
                        param_user.RF_Dongle_frequency_offset = (sbyte)(( start_bar +  stop_bar)/2 - 127);
                        param_user.Save();
                        if (param_user.language == "Francais")
                        {
                            toolTip1.SetToolTip(this.button_RF_Tune,
                                "Optimisation de la liaison sans fil (" + ((start_bar + stop_bar) / 2 - 127) +
                                ")");
                        }
                        else
                        {

                            toolTip1.SetToolTip(this.button_RF_Tune,
                                "Wireless communication optimization (" + ((start_bar + stop_bar) / 2 - 127) +
                                ")");
                        }
                    }

                    // The chosen offset is written to FSCTRL0 with the same timer stop and the
                    // same 100 ms and 150 ms waits as the not-detected path.
                    byte[] transmitBytes1 = new byte[] {CCxxx0_FSCTRL0, (byte)param_user.RF_Dongle_frequency_offset
                        
                       
                    };

                    Stop_Timer2();
                    Wait_ms(100);
                    Send_CC2500_Data(2, transmitBytes1);
                    Wait_ms(150);
                    Start_Timer2();




                    progressBarSetup.Visible = false;
                    tabControl.Enabled = true;
                    if (param_user.language == "Francais")
                    {
                        MessageBox.Show("Opération effectuée");
                        return;
                    }
                    else
                    {
                        MessageBox.Show("Operation completed");
                    }
                   
                }
            }
        }// private void Click_RF(object sender, EventArgs e)






    }// public partial class Main : Form
}// namespace WindowsFormsApplication1
