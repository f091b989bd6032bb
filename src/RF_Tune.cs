/*
 * A dialog of three side-by-side buttons, with French or English text. Clicking any button sets
 * that button's DialogResult to Yes and closes the form, so the caller learns the choice by
 * checking which public button holds Yes.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    /// <summary>
    /// Asks how to tune the wireless link: the clicked button's DialogResult becomes Yes.
    /// </summary>
    public class RF_Tune : Form
    {
        public Button button_RF_Start = new Button();
        public Button button_RF_Reset = new Button();
        public Button button_RF_Cancel = new Button();

        public RF_Tune(string language)
        {
            // Any language other than "Francais" gets the English texts.
            bool french = (language == "Francais");
            Text = french ? "Optimisation de la liaison sans fil" : "Wireless communication optimization";
            ClientSize = new System.Drawing.Size(420, 60);
            button_RF_Start.Text = french ? "Démarrer" : "Start";
            button_RF_Reset.Text = french ? "Retour au paramètre d'usine" : "Reset";
            button_RF_Cancel.Text = french ? "Annuler" : "Cancel";
            Button[] buttons = { button_RF_Start, button_RF_Reset, button_RF_Cancel };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Buttons 125 pixels wide at x = 10, 145 and 280 leave 10-pixel gaps; the last one
                // ends at 405, inside the 420-wide form.
                buttons[i].SetBounds(10 + 135 * i, 12, 125, 36);
                buttons[i].Click += new EventHandler(Button_Click);
                Controls.Add(buttons[i]);
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            ((Button)sender).DialogResult = DialogResult.Yes;
            // Closes directly; the form's own DialogResult is not used to pass the choice.
            Close();
        }
    }
}
