using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using StandIn;
using WindowsFormsApplication.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs test bodies on one thread that owns every window, as the program's own UI thread.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Bodies waiting for the UI thread, which takes them in the order they were added, one at
        /// a time.
        /// </summary>
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            // This single consumer loop lasts for the life of the process, so windows created by
            // one body stay on the same thread for later bodies and for their event handlers.
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            // Windows Forms needs an STA thread for its windows and dialogs.
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, this never-ending loop does not keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Blocks the calling test thread until body has run on the UI thread; an exception from
        /// body is caught there and rethrown here with its original stack trace, so the test
        /// framework reports the real failure.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { body(); }
                catch (Exception exc) { error = exc; }
                // done is set after the catch, so the caller wakes whether body failed or not.
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>
    /// The main window as Program.Main opens it, beside the shared device stand-in.
    /// </summary>
    public sealed class App : IDisposable
    {
        private static DeviceStandIn stand_in;
        private static bool pumping;
        public static string Memory_file = Path.Combine(Path.GetTempPath(), "device-memory-tests.bin");
        public readonly WindowsFormsApplication1.Main Main;

        public static DeviceStandIn StandIn
        {
            get
            {
                if (stand_in == null)
                {
                    stand_in = new DeviceStandIn(Memory_file);
                    if (!pumping)
                        DeviceStandIn.Start_event_pump();
                    pumping = true;
                }
                return stand_in;
            }
        }

        public static void Stop_stand_in()
        {
            if (stand_in != null)
                stand_in.Stop();
            stand_in = null;
        }

        /// <summary>
        /// Settings are reset, then only these values are written and saved before Main is built,
        /// so the window starts from defaults plus them, as a saved configuration would give it;
        /// Silent is set first too, so the window's first polls already see it.
        /// </summary>
        public App(bool connected = false, string language = "English", bool silent = false, sbyte offset = 0, string altitude = "Meters", string distance = "Meters")
        {
            Settings.Default.Reset();
            Settings.Default.language = language;
            Settings.Default.altitude = altitude;
            Settings.Default.distance = distance;
            Settings.Default.RF_Dongle_frequency_offset = offset;
            Settings.Default.Save();
            StandIn.Silent = silent;
            Main = new WindowsFormsApplication1.Main();
            Main.Show();
            if (connected)
                Assert.True(Wait_for(() => Get<Label>("Device_upgrade_label4").Text == DeviceStandIn.Device_ID && Get("NS_Device_Communication_State").ToString() == "CONNECTED", 10000), "device not connected");
        }

        public void Dispose()
        {
            // Sets exit_GUI and then pumps messages for 600 ms, since the condition is always
            // false, so the window's handlers run with the flag set before the static port is
            // closed and the window disposed.
            Set("exit_GUI", true);
            Wait_for(() => false, 600);
            WindowsFormsApplication1.Main.NSCOMport.Close();
            Main.Dispose();
        }

        /// <summary>
        /// Matches a field of any visibility, instance or static; with no such name it returns
        /// null, so Get and Set then throw NullReferenceException.
        /// </summary>
        private static FieldInfo Field(string name)
        {
            return typeof(WindowsFormsApplication1.Main).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        public object Get(string name) { return Field(name).GetValue(Main); }

        public T Get<T>(string name) { return (T)Get(name); }

        public void Set(string name, object value) { Field(name).SetValue(Main, value); }

        public object Call(string name, params object[] args)
        {
            // Only non-public instance methods are found, and Invoke wraps an exception thrown by
            // the method in TargetInvocationException.
            return typeof(WindowsFormsApplication1.Main).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Main, args);
        }

        /// <summary>
        /// Clicks a button or menu item as a user does, on its own tab.
        /// </summary>
        public void Click(string name)
        {
            object item = Get(name);
            if (item is ToolStripItem)
            {
                ((ToolStripItem)item).PerformClick();
                return;
            }
            Control control = (Control)item;
            // Makes each TabPage ancestor the selected tab and lets DoEvents apply the switch, so
            // the button is on screen when PerformClick runs, as for a user; a control that is not
            // a Button throws InvalidCastException.
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
                if (parent is TabPage)
                    Get<TabControl>("tabControl").SelectedTab = (TabPage)parent;
            Application.DoEvents();
            ((Button)control).PerformClick();
        }

        /// <summary>
        /// Polls the condition, pumping messages and sleeping 5 ms between checks; it returns true
        /// as soon as the condition holds, even on the first check with no pumping, and false once
        /// ms have passed. With an always false condition, Wait_for(() =&gt; false, 200) simply
        /// pumps the UI for 200 ms.
        /// </summary>
        public static bool Wait_for(Func<bool> condition, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// Answers each dialog that opens while the body runs; returns the message boxes' texts.
        /// </summary>
        public static string[] Answering(Func<Form, bool> answer, Action body)
        {
            ConcurrentQueue<string> texts = new ConcurrentQueue<string>();
            // A Windows Forms timer ticks on this thread's message loop, so dialogs are answered
            // only while body pumps messages, through a modal dialog, Wait_for or DoEvents.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Skips the main window, hidden forms and forms already tagged, so each dialog
                    // is answered once; a form whose answer returned false stays untagged and is
                    // offered again 50 ms later.
                    if (form is WindowsFormsApplication1.Main || !form.Visible || form.Tag != null)
                        continue;
                    // A form with a private msgbox_text field reports that text, and any other
                    // form reports its caption.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    string message = (text != null) ? (string)text.GetValue(form) : form.Text;
                    if (!answer(form))
                        continue;
                    form.Tag = "answered";
                    texts.Enqueue(message);
                }
            };
            timer.Start();
            try { body(); }
            finally { timer.Dispose(); }
            return texts.ToArray();
        }

        public static Func<Form, bool> Reply(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            return form => { form.DialogResult = result; return true; };
        }
    }

    /// <summary>
    /// Closes a window of another process as its close box does (WM_DELETE_WINDOW).
    /// </summary>
    public static class X11
    {
        /// <summary>
        /// Sequential layout that mirrors Xlib's client message event: IntPtr stands for the C long
        /// and pointer fields, bool marshals as a 4-byte int like Xlib's Bool, and l0 to l4 are the
        /// five longs of the data union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XClientMessageEvent
        {
            public int type;
            public IntPtr serial;
            public bool send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr message_type;
            public int format;
            public IntPtr l0, l1, l2, l3, l4;
        }

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool only_if_exists);
        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent e);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Opens the default display, lists the direct children of the root window and sends each
        /// one whose name equals title exactly a WM_PROTOCOLS message carrying the WM_DELETE_WINDOW
        /// atom, as a close box does. Every match gets the message, and the result is true when at
        /// least one window matched.
        /// </summary>
        public static bool Close_window(string title)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            IntPtr root, parent, children;
            int count;
            bool closed = false;
            XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
            for (int i = 0; i < count; i++)
            {
                IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                IntPtr name;
                // A window for which XFetchName returns 0 has no name and is skipped.
                if (XFetchName(display, window, out name) == 0 || Marshal.PtrToStringAnsi(name) != title)
                    continue;
                XClientMessageEvent e = new XClientMessageEvent();
                e.type = 33;
                e.window = window;
                e.message_type = XInternAtom(display, "WM_PROTOCOLS", false);
                // Format 32 makes the receiver read the data as 32-bit items, so l0 carries the
                // delete atom.
                e.format = 32;
                e.l0 = XInternAtom(display, "WM_DELETE_WINDOW", false);
                XSendEvent(display, window, false, IntPtr.Zero, ref e);
                closed = true;
            }
            XCloseDisplay(display);
            return closed;
        }
    }
}
