/*
 * Starts the program: it turns on visual styles, then runs the Main window's message loop on this
 * thread until that window closes.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs such as SaveFileDialog.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Main());
        }
    }
}
