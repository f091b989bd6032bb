// Stand-in for the USB radio dongle and the device behind it, which are hardware and not part
// of this project. It plays both over a pseudo-terminal made with socat, linked as
// /dev/ttyUSB<n>, keeps the device's memory in a file, and raises Main.NSCOMport's
// DataReceived, which Mono's SerialPort never raises. It runs in the program's process: it
// starts the device side and that event pump, then calls the program's own Main.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;

namespace StandIn
{
    public class DeviceStandIn
    {
        // The device answers only while the dongle's frequency offset lies in this window.
        public const int Window_low = -20;
        public const int Window_high = 30;
        public const byte Device_address = 0xAA;
        public const string Boot_loader_ID = "STANDIN-BL-V01.4";
        public const string Device_ID = "STANDIN-DEVICE01";
        public static readonly byte[] Serial_number = { 0x53, 0x49, 0x00, 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF, 0x10 };

        private const byte FSCTRL0 = 0x0C;
        private const byte END_STREAM = 0xE0;

        // The device stops answering while Silent is set; the next Bad_crc_replies memory reads
        // arrive with their data garbled, as noise on the air would leave them.
        public volatile bool Silent;
        public volatile int Bad_crc_replies;
        public readonly byte[] Registers = new byte[0x2F];
        public readonly string Port_name;

        private readonly string memory_path;
        private readonly Process socat;
        private readonly Stream from_program;
        private readonly Stream to_program;
        private readonly FileStream slave_kept_open;

        public DeviceStandIn(string memory_path)
        {
            this.memory_path = Path.GetFullPath(memory_path);
            int n = 0;
            while (File.Exists("/dev/ttyUSB" + n))
            {
                n++;
            }
            Port_name = "/dev/ttyUSB" + n;
            ProcessStartInfo start = new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port_name + " STDIO");
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables.Remove("LD_PRELOAD");
            socat = Process.Start(start);
            from_program = socat.StandardOutput.BaseStream;
            to_program = socat.StandardInput.BaseStream;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Stop();
            for (int i = 0; i < 500 && !File.Exists(Port_name); i++)
            {
                Thread.Sleep(10);
            }
            // socat ends when the last holder of the terminal's program end closes it, which the
            // program does while it searches for the dongle.
            slave_kept_open = new FileStream(Port_name, FileMode.Open, FileAccess.Read);
            Start_thread(Listen);
        }

        public sbyte Frequency_offset
        {
            get { return (sbyte)Registers[FSCTRL0]; }
        }

        public void Stop()
        {
            try
            {
                socat.Kill();
                slave_kept_open.Dispose();
                File.Delete(Port_name);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Sends bytes to the program as the dongle would.
        /// </summary>
        public void Write(byte[] data)
        {
            lock (to_program)
            {
                to_program.Write(data, 0, data.Length);
                to_program.Flush();
            }
        }

        public byte[] Read_memory(int address, int count)
        {
            byte[] data = new byte[count];
            using (FileStream memory = new FileStream(memory_path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                memory.Seek(address, SeekOrigin.Begin);
                memory.Read(data, 0, count);
            }
            return data;
        }

        public void Write_memory(int address, byte[] data, int offset, int count)
        {
            using (FileStream memory = new FileStream(memory_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                memory.Seek(address, SeekOrigin.Begin);
                memory.Write(data, offset, count);
            }
        }

        private static void Start_thread(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Start();
        }

        private byte Next()
        {
            int value = from_program.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException("socat ended");
            }
            return (byte)value;
        }

        private byte[] Next(int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = Next();
            }
            return data;
        }

        private void Say(string text)
        {
            Console.WriteLine("stand-in: " + text);
        }

        #region Dongle

        private void Listen()
        {
            try
            {
                while (true)
                {
                    byte request = Next();
                    switch (request)
                    {
                        case 0x25:          // stream start: 0x25 0x12 and two keys
                            Next(3);
                            Write(Encoding.ASCII.GetBytes("NovaBT360PRO"));
                            Say("dongle: stream started, NovaBT360PRO");
                            break;
                        case 0x4E:          // "NS", pairing confirmed
                            Next();
                            break;
                        case 0x1B:
                            Write(new byte[] { 0x1B, (byte)'0', (byte)'1', (byte)'2' });
                            Say("dongle: firmware version 012");
                            break;
                        case 0x9C:
                            Write(new byte[] { 0x9C, (byte)'0', (byte)'0', (byte)'5' });
                            Say("dongle: boot-loader version 005");
                            break;
                        case 0xF2:          // NMEA channel
                            Next();
                            break;
                        case END_STREAM:
                            Say("dongle: end of stream");
                            break;
                        case 0x26:
                            byte[] header = Next(7);
                            byte[] body = Next(header[5] * 256 + header[6]);
                            if (body.Length > 0 && body[0] == 0x7F)
                            {
                                Radio_packet(body);
                            }
                            else if (header[4] == 0xF2 && body.Length > 0)
                            {
                                // CC2500 access: an address (0x40 = burst) then the values of the
                                // registers from that address on; one byte alone is a strobe.
                                int register = body[0] & 0x3F;
                                for (int i = 1; i < body.Length && register + i - 1 < Registers.Length; i++)
                                {
                                    Registers[register + i - 1] = body[i];
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                Say(exc.Message);
            }
        }

        #endregion

        #region Device

        public static ushort Crc16(byte data, ushort crc)
        {
            crc ^= (ushort)(data << 8);
            for (int i = 0; i < 8; i++)
            {
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x8005) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>
        /// 0x7F, length, address, command, data, then the CRC-16 of all from the length on.
        /// </summary>
        private void Radio_packet(byte[] packet)
        {
            if (Silent || Frequency_offset < Window_low || Frequency_offset > Window_high || packet.Length < 6 || packet[2] != Device_address)
            {
                return;
            }
            ushort crc = 0xFFFF;
            for (int i = 1; i < packet.Length; i++)
            {
                crc = Crc16(packet[i], crc);
            }
            if (crc != 0)
            {
                Say("device: bad CRC, request ignored");
                return;
            }
            byte command = packet[3];
            int address = ((packet.Length > 9) ? (packet[4] << 16 | packet[5] << 8 | packet[6]) : 0) & 0x7FFFF;
            int count = (packet.Length > 9) ? packet[7] * 256 + packet[8] : 0;
            switch (command)
            {
                case 0x85:
                    Reply(command, Encoding.ASCII.GetBytes(Boot_loader_ID + Device_ID));
                    Say("device: ID " + Device_ID);
                    break;
                case 0xB2:
                    Reply(command, Serial_number);
                    Say("device: serial number");
                    break;
                case 0xB7:
                    Write_memory(address, packet, 9, count - 9);
                    Reply(command, new byte[0]);
                    Say("device: wrote " + (count - 9) + " bytes at " + address);
                    break;
                case 0xCD:
                    Reply_memory(address, count);
                    Say("device: read " + count + " bytes at " + address);
                    break;
                default:
                    Reply(command, new byte[0]);
                    Say("device: request 0x" + command.ToString("X2"));
                    break;
            }
        }

        /// <summary>
        /// 0xE6, total length (little-endian), command, data, then RSSI and link quality.
        /// </summary>
        private void Reply(byte command, byte[] data)
        {
            int length = data.Length + 6;
            byte[] frame = new byte[length];
            frame[0] = 0xE6;
            frame[1] = (byte)length;
            frame[2] = (byte)(length >> 8);
            frame[3] = command;
            data.CopyTo(frame, 4);
            frame[length - 2] = 20;
            frame[length - 1] = 0x80;
            Write(frame);
        }

        /// <summary>
        /// A status byte and the memory, then their CRC-16, begun on the length, the device
        /// address and the length's high byte.
        /// </summary>
        private void Reply_memory(int address, int count)
        {
            byte[] data = new byte[count + 3];
            Read_memory(address, count).CopyTo(data, 1);
            ushort crc = Crc16((byte)(count + 7 <= 256 ? count + 6 : Device_address), 0xFFFF);
            crc = Crc16(Device_address, crc);
            crc = Crc16((byte)((count + 6) / 256), crc);
            crc = Crc16(0xCD, crc);
            for (int i = 0; i < count + 1; i++)
            {
                crc = Crc16(data[i], crc);
            }
            data[count + 1] = (byte)(crc >> 8);
            data[count + 2] = (byte)crc;
            if (Bad_crc_replies > 0)
            {
                Bad_crc_replies--;
                for (int i = 1; i <= count; i++)
                {
                    data[i] ^= 0xFF;
                }
            }
            Reply(0xCD, data);
        }

        #endregion

        #region Event pump

        /// <summary>
        /// Raises Main.NSCOMport's DataReceived whenever bytes wait, as the serial driver would.
        /// </summary>
        public static void Start_event_pump()
        {
            MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance,
                null, new Type[] { typeof(SerialDataReceivedEventArgs) }, null);
            object[] args = { Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance,
                null, new object[] { SerialData.Chars }, null) };
            Start_thread(() =>
            {
                while (true)
                {
                    try
                    {
                        SerialPort port = WindowsFormsApplication1.Main.NSCOMport;
                        if (port != null && port.IsOpen && port.BytesToRead > 0)
                        {
                            raise.Invoke(port, args);
                            continue;
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.GetBaseException().GetType().Name);
                    }
                    Thread.Sleep(2);
                }
            });
        }

        #endregion

        /// <summary>
        /// stubs/run mono DeviceStandIn.exe [memory file]: type "silent" to make the device stop
        /// answering, "answer" to make it answer again.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            DeviceStandIn stand_in = new DeviceStandIn(args.Length > 0 ? args[0] : "device-memory.bin");
            Console.WriteLine("stand-in: dongle on " + stand_in.Port_name);
            Start_event_pump();
            Start_thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    stand_in.Silent = (line.Trim() == "silent") || (stand_in.Silent && line.Trim() != "answer");
                    Console.WriteLine("stand-in: device " + (stand_in.Silent ? "silent" : "answering"));
                }
            });
            WindowsFormsApplication1.Program.Main();
        }
    }
}
