/*
 * Loads the program's pictures from resources embedded in the assembly, found by name plus ".png";
 * each property read builds a fresh Bitmap from that stream.
 */
using System.Drawing;

namespace WindowsFormsApplication.Properties
{
    /// <summary>
    /// The program's pictures, shipped in the program as blank placeholders.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The manifest name must match exactly, with no namespace prefix. A missing name gives a
        /// null stream, which the Bitmap constructor rejects with an exception.
        /// </summary>
        private static Bitmap Picture(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name + ".png"));
        }

        /// <summary>
        /// A new Bitmap is built on every read, so each caller owns the copy it gets.
        /// </summary>
        public static Bitmap NS360_Pro { get { return Picture("NS360_Pro"); } }
        public static Bitmap RF_0_bar { get { return Picture("RF_0_bar"); } }
        public static Bitmap RF_1_bar { get { return Picture("RF_1_bar"); } }
        public static Bitmap RF_2_bars { get { return Picture("RF_2_bars"); } }
        public static Bitmap RF_3_bars { get { return Picture("RF_3_bars"); } }
        public static Bitmap RF_4_bars { get { return Picture("RF_4_bars"); } }
        public static Bitmap RF_5_bars { get { return Picture("RF_5_bars"); } }
    }
}
