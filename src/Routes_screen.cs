/*
 * A window holding one grid bound to the main window's BindingSource, so edits in the grid change
 * that shared list directly; closing it clears Main.Routes_screen_is_displayed.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    /// <summary>
    /// Shows the waypoints that routes are made of, on the main window's binding source.
    /// </summary>
    public class Routes_screen : Form
    {
        public Routes_screen(BindingSource waypoints, string language)
        {
            Text = (language == "Francais") ? "Voir ou créer des routes" : "See or make routes";
            ClientSize = new System.Drawing.Size(600, 500);
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            // The grid shows no blank row for new entries, so rows come only from the binding
            // source.
            grid.AllowUserToAddRows = false;
            grid.DataSource = waypoints;
            Controls.Add(grid);
            FormClosed += new FormClosedEventHandler(Routes_screen_FormClosed);
        }

        private void Routes_screen_FormClosed(object sender, FormClosedEventArgs e)
        {
            Main.Routes_screen_is_displayed = false;
        }
    }
}
