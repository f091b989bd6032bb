/*
 * Switches the main window between French and English at run time. Switch_to_Language stores the
 * chosen language in param_user and rewrites the text of the tabs, buttons, labels, grid columns
 * and tooltips. It also rebuilds the option combo boxes in the new language. Each rebuilt combo
 * box keeps its setting: the selected index is read before the list is cleared and written back
 * after the translated list is added, and each pair of lists has the same length and order.
 * timer3_active is false while the controls are rebuilt and is set back to true at the end, and
 * update_text_box_GPS runs last over Navigations.
 */
namespace WindowsFormsApplication1
{
    using Lorvatra.Types;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO.Ports;
    using System.Threading;
    using System.Windows.Forms;

    public partial class Main : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only the exact string "Francais" selects French. Any other value, including null or
        /// "French", runs the English branch, so param_user.language only ever ends up as
        /// "Francais" or "English". The two branches mirror each other step by step. Any list added
        /// to, removed from or reordered in one branch must change the same way in the other, or
        /// restoring a saved index after a later switch can land on the wrong option or go out of
        /// range.
        /// </summary>
        private void Switch_to_Language(string language)
        {
            // Loop variable for the start line offset lists. Because it is a float, the 0.1 steps
            // build up rounding error, which the Math.Round calls hide when the entries are
            // printed.
            float meters;

            // Stays false for the whole relabeling and is set back to true only at the end of the
            // method. Code that checks this flag therefore sees false while lists are cleared and
            // selections are briefly -1.
            timer3_active = false;

            // Runs before the language branch, so the timezone text is restored from param_user
            // the same way for both languages.
            timezonecomboBox.Text = param_user.timezone;

            // k drives the French loops and l the English ones. Each is reset by its own loop
            // header before use, so neither carries a value between branches.
            int k;
            int l;

            string test;
            // temp to temp3 hold SelectedIndex values saved before a combo box is cleared. temp is
            // reused for one control after another, so each save has to be restored before temp is
            // overwritten by the next section.
            int temp;
            int temp1;
            int temp2;
            int temp3;

            if (language == "Francais")
            {
                // The language is stored before any control is touched, so the stored value
                // already matches the new language while the method is still running.
                param_user.language = "Francais";

                // Exactly one of label5 and label6 is visible at a time, and the English branch
                // swaps them back.
                label5.Visible = false;
                label6.Visible = true;

                // Both English status texts lead to a call with "Disconnected". What label4 then
                // shows depends on Set_Connected_Device_ID_Label4. Any other status text, such as
                // a device ID, is left as it is.
                if (Device_upgrade_label4.Text == "Disconnected") Set_Connected_Device_ID_Label4("Disconnected");
                if (Device_upgrade_label4.Text == "Please update") Set_Connected_Device_ID_Label4("Disconnected");

                // The header text starts with spaces, and the count differs between the two
                // languages.
                dataGridViewTextBoxColumn2.HeaderText = "  Nom du waypoint";
                // Tabs are found by position. The form needs at least five pages in this order, or
                // TabPages throws ArgumentOutOfRangeException.
                tabControl.TabPages[0].Text = "Waypoints";
                tabControl.TabPages[1].Text = "Données GPS";
                tabControl.TabPages[2].Text = "Paramètres NS360.Pro";
                tabControl.TabPages[3].Text = "Mise à jour du produit";
                tabControl.TabPages[4].Text = "Enregistrement & A propos";
                GPS_readdevice_button.Text = "Extraire les données GPS du NS360.Pro";
                GPS_erasedevice_button.Text = "Effacer les données GPS dans le NS360.Pro";
                GPS_openfile_button.Text = "Ouvrir un fichier";
                GPS_savetofile_button.Text = "Sauver un fichier";
                GPS_print_button.Text = "Imprimer";
                GPS_exportgoogle_button.Text = "Exporter";
                WP_readfromdevice_button.Text = "Extraire les Waypoints du NS360.Pro";
                WP_save_to_device_button.Text = "Sauver les Waypoints dans le NS360.Pro";
                WP_erase_WP_from_device_button.Text = "Effacer les Waypoints dans le NS360.Pro";
                WP_openfile_button.Text = "Ouvrir/Importer fichier";
                WP_savetofile_button.Text = "Sauver/Exporter fichier";
                WP_print_button.Text = "Imprimer";
                Timezone_label.Text = "Fuseau horaire";
                Altitude_label.Text = "Altitude";
                Distance_label.Text = "Distance";
                // Only the two known English states are translated. Any other text in the label is
                // left unchanged.
                if (labelUSB_connectivity.Text == "Disconnected") Set_Text_labelUSB_connectivity("Déconnecté");
                if (labelUSB_connectivity.Text == "Connected") Set_Text_labelUSB_connectivity("Connecté");
                label1.Text = "Bluetooth";
                dataGridViewTextBoxColumn6.HeaderText = "Nom du Waypoint";
                // The saved unit names are assigned before the lists below are replaced. The
                // switch statements further down then set the French display names.
                altitudecomboBox.Text = param_user.altitude;
                distancecomboBox.Text = param_user.distance;
                toolTip1.SetToolTip(this.Timezone_label, "Sélection de votre fuseau horaire pour la synchronisation de l'heure GPS UTC");
                toolTip1.SetToolTip(this.Distance_label, "Sélection de l'unité à afficher pour les données GPS");
                toolTip1.SetToolTip(this.Altitude_label, "Sélection de l'unité à afficher pour les données GPS");
                // The offset value is built into the tooltip text when this line runs. The text
                // changes only when this method, or other code, calls SetToolTip again.
                toolTip1.SetToolTip(this.button_RF_Tune, "Optimisation de la liaison sans fil (" + param_user.RF_Dongle_frequency_offset + ")");
                dataGridViewTextBoxColumn6.ToolTipText = "Max 3 caractères";
                dataGridViewTextBoxColumn8.ToolTipText = "Degrés minutes décimales, ex: S12°34.567'";
                dataGridViewTextBoxColumn7.ToolTipText = "Degrés minutes décimales, ex: E123°45.678'";
                button13.Text = "Chargement fichier pour mise à jour du NS360.Pro";
                Device_upgrade_label3.Text = "LORVATRA NS360.Pro";

                // The handler is detached while the list is cleared and refilled, so the selection
                // changes caused by Clear and the index restore do not run
                // AltitudecomboBox_SelectedIndexChanged. Removing with a new EventHandler works
                // because delegates with the same target and method compare as equal.
                altitudecomboBox.SelectedIndexChanged -= new EventHandler(AltitudecomboBox_SelectedIndexChanged);
                temp = altitudecomboBox.SelectedIndex;
                // Clearing the items resets SelectedIndex to -1, which is why the index was read
                // on the line above.
                altitudecomboBox.Items.Clear();
                altitudecomboBox.Items.AddRange(item_altitude_french);
                // Restoring by index needs item_altitude_french to have as many entries as the
                // list it replaces. A saved -1 leaves the box with no selection.
                altitudecomboBox.SelectedIndex = temp;
                altitudecomboBox.SelectedIndexChanged += new EventHandler(AltitudecomboBox_SelectedIndexChanged);

                // Here the index is read before the handler is detached. Reading SelectedIndex
                // raises no event, so this order is harmless.
                temp = distancecomboBox.SelectedIndex;
                distancecomboBox.SelectedIndexChanged -= new EventHandler(DistancecomboBox_SelectedValueChanged);
                distancecomboBox.Items.Clear();
                distancecomboBox.Items.AddRange(item_distance_french);
                distancecomboBox.SelectedIndex = temp;
                // The distance box's SelectedIndexChanged event is wired to
                // DistancecomboBox_SelectedValueChanged, and that same pairing must be used when
                // detaching and reattaching.
                distancecomboBox.SelectedIndexChanged += new EventHandler(DistancecomboBox_SelectedValueChanged);

                // Each case accepts both the English and the French name, so a unit saved in
                // either language maps to the French one. For example, a stored "Feet" becomes
                // "Pieds". Any other value leaves the Text unchanged.
                test = param_user.altitude;
                switch (test)
                {
                    case "Meters":
                    case "Mètres":
                        {
                            altitudecomboBox.Text = "Mètres";
                            break;
                        }
                    case "Feet":
                    case "Pieds":
                        {
                            altitudecomboBox.Text = "Pieds";
                            break;
                        }
                }

                test = param_user.distance;
                switch (test)
                {
                    case "Meters":
                    case "Mètres":
                        {
                            distancecomboBox.Text = "Mètres";
                            break;
                        }
                    case "Nautical Miles":
                    case "Miles Nautiques":
                        {
                            distancecomboBox.Text = "Miles Nautiques";
                            break;
                        }
                }

                temp = comboBoxMagVar.SelectedIndex;
                comboBoxMagVar.Items.Clear();
                labelMAGVAR.Text = "Déclinaison magnétique";
                // Builds a symmetric list from 45 degrees West to 45 degrees East, which gives 91
                // entries with "0 degré" at index 45. The singular forms for 1 are added by hand.
                for (k = 45; k > 1; k--)
                {
                    // The French text puts the number before the direction. Index i stands for i −
                    // 45 degrees, where negative means West: index 0 is 45 West, 44 is 1 West, 46
                    // is 1 East and 90 is 45 East.
                    comboBoxMagVar.Items.Add(k + " degrés Ouest");
                }
                comboBoxMagVar.Items.Add("1 degré Ouest");
                comboBoxMagVar.Items.Add("0 degré");
                comboBoxMagVar.Items.Add("1 degré Est");
                for (k = 2; k <= 45; k++)
                {
                    comboBoxMagVar.Items.Add(k + " degrés Est");
                }
                // The English branch builds 91 entries in the same order, so this index picks the
                // same variation after a language switch.
                comboBoxMagVar.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelMAGVAR, "Parce que la déclinaison magnétique varie en fonction de la position géographique sur la planète, ce paramètre permet d'ajuster la compensation à effectuter pour obtenir une parfaite synchronisation entre les fonctions GPS et le compas magnétique");
                toolTip1.SetToolTip(this.comboBoxMagVar, "Parce que la déclinaison magnétique varie en fonction de la position géographique sur la planète, ce paramètre permet d'ajuster la compensation à effectuter pour obtenir une parfaite synchronisation entre les fonctions GPS et le compas magnétique");

                temp = comboBoxDevOffset.SelectedIndex;
                comboBoxDevOffset.Items.Clear();
                labelDEVOffset.Text = "Angle d'installation du produit";
                // The first loop adds −179 to −2, which is 178 entries at indexes 0 to 177. Then
                // come −1, 0 and +1 at indexes 178 to 180, and +2 to +180 at indexes 181 to 359.
                // That makes 360 entries, with index i standing for i − 179 degrees: for example,
                // index 179 is 0 and index 359 is +180. There is no −180 entry.
                for (k = -179; k < -1; k++)
                {
                    comboBoxDevOffset.Items.Add(k + " degrés");
                }
                // These three are added by hand to get the singular "degré" and an explicit "+" on
                // 1.
                comboBoxDevOffset.Items.Add("-1 degré");
                comboBoxDevOffset.Items.Add("0 degré");
                comboBoxDevOffset.Items.Add("+1 degré");
                for (k = 2; k <= 180; k++)
                {
                    // Positive values get an explicit "+" sign. Negative numbers carry their own
                    // minus sign from the number-to-string conversion.
                    comboBoxDevOffset.Items.Add("+" + k + " degrés");
                }
                comboBoxDevOffset.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelDEVOffset, "Si votre NS360.Pro n’est pas installé dans l’axe du bateau, vous pouvez compenser ce décalage à l'aide de ce paramètre");
                toolTip1.SetToolTip(this.comboBoxDevOffset, "Si votre NS360.Pro n’est pas installé dans l’axe du bateau, vous pouvez compenser ce décalage à l'aide de ce paramètre");

                temp = comboBoxSLDOffset.SelectedIndex;
                comboBoxSLDOffset.Items.Clear();
                labelSLD.Text = "Offset pour la distance à la ligne";
                // Values below 2 use the singular "mètre" and the second loop uses the plural. The
                // English branch uses "meters" for both loops, but the values are the same, so the
                // counts match.
                for (meters = 0; meters < 2.0; meters += 0.1f)
                {
                    // meters is widened to double for Math.Round, which cuts it to one decimal.
                    // String concatenation formats the number with the current culture, so the
                    // decimal separator follows the system settings, for example "0,5" or "0.5".
                    comboBoxSLDOffset.Items.Add(Math.Round(meters, 1) + " mètre");
                }
                // The loop starts again from the exact 2.0f, so drift from the first loop is not
                // carried over. The bound sits a tenth above 20, so the step near 20.0 still
                // passes even if the accumulated error pushes it slightly above 20.
                for (meters = 2.0f; meters <= 20.1; meters += 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(meters, 1) + " mètres");
                }
                // The number of entries depends on float rounding near the bounds. Both branches
                // run identical loops, so the counts agree and the saved index stays valid.
                comboBoxSLDOffset.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelSLD, "Correspond à la distance entre l’avant du bateau et le NS360.Pro");
                toolTip1.SetToolTip(this.comboBoxSLDOffset, "Correspond à la distance entre l’avant du bateau et le NS360.Pro");

                temp = comboBoxTIMExit.SelectedIndex;
                comboBoxTIMExit.Items.Clear();
                labelTIMExit.Text = "Timer : mode de sortie";
                // The same five modes in the same order as objectSLDExit and as the English lists,
                // so the index means the same mode in either language.
                object[] objectTIMExit = { "MH - Compas", "SLD - distance à la ligne", "Wxx - Waypoint", "Rxx - Route", "SP - Vitesse" };
                comboBoxTIMExit.Items.AddRange(objectTIMExit);
                comboBoxTIMExit.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelTIMExit, "Après le départ le mode compte à rebours passe automatiquement au mode choisi");
                toolTip1.SetToolTip(this.comboBoxTIMExit, "Après le départ le mode compte à rebours passe automatiquement au mode choisi");

                temp = comboBoxSLDExit.SelectedIndex;
                comboBoxSLDExit.Items.Clear();
                labelSLDExit.Text = "Distance à la ligne : mode de sortie";
                object[] objectSLDExit = { "MH - Compas", "SLD - distance à la ligne", "Wxx - Waypoint", "Rxx - Route", "SP - Vitesse" };
                comboBoxSLDExit.Items.AddRange(objectSLDExit);
                comboBoxSLDExit.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelSLDExit, "Après le départ le mode distance à la ligne passe automatiquement au mode choisi");
                toolTip1.SetToolTip(this.comboBoxSLDExit, "Après le départ le mode distance à la ligne passe automatiquement au mode choisi");

                temp = comboBoxRoute.SelectedIndex;
                comboBoxRoute.Items.Clear();
                labelRoute.Text = "Mode Route : basculement Waypoint suivant";
                toolTip1.SetToolTip(this.comboBoxRoute, "Sélection de la distance maximale au Waypoint en cours pour valider le passage au suivant");
                // Ten thresholds in 50 m steps. Index i stands for (i + 1) × 50 metres, so index 3
                // is 200 metres.
                object[] objectRoute = { "50 mètres", "100 mètres", "150 mètres", "200 mètres", "250 mètres", "300 mètres", "350 mètres", "400 mètres", "450 mètres", "500 mètres" };
                comboBoxRoute.Items.AddRange(objectRoute);
                comboBoxRoute.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelRoute, "Distance maximale jusqu'au point GPS cible (waypoint) courant pour valider le basculement sur le suivant");
                toolTip1.SetToolTip(this.comboBoxRoute, "Distance maximale jusqu'au point GPS cible (waypoint) courant pour valider le basculement sur le suivant");

                temp = comboBoxBarGraph.SelectedIndex;
                comboBoxBarGraph.Items.Clear();
                labelBarGraph.Text = "Résolution du Bargraphe central";
                // Index 0 is OFF and index n stands for n degrees per segment, up to 5.
                object[] objectresolution = { "OFF", "1 degré", "2 degrés", "3 degrés", "4 degrés", "5 degrés" };
                comboBoxBarGraph.Items.AddRange(objectresolution);
                comboBoxBarGraph.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelBarGraph, "Sélection de la résolution pour chaque brique affichée dans le bargraphe central");
                toolTip1.SetToolTip(this.comboBoxBarGraph, "Sélection de la résolution pour chaque brique affichée dans le bargraphe central");

                // All four indexes are saved before any list is cleared, so clearing one box
                // cannot affect another box's saved value.
                temp = comboBoxWPheading.SelectedIndex;
                temp1 = comboBoxWPspeed.SelectedIndex;
                temp2 = comboBoxWPdistance.SelectedIndex;
                temp3 = comboBoxWPDiffheading.SelectedIndex;
                comboBoxWPheading.Items.Clear();
                comboBoxWPspeed.Items.Clear();
                comboBoxWPdistance.Items.Clear();
                comboBoxWPDiffheading.Items.Clear();
                groupBoxWP.Text = "Menu Waypoint : durées d'affichage";
                // One array fills all four boxes. Index n stands for n seconds, and 0 is OFF.
                object[] objectWP = { "OFF", "1 sec", "2 sec", "3 sec", "4 sec", "5 sec", "6 sec", "7 sec", "8 sec", "9 sec", "10 sec" };
                comboBoxWPheading.Items.AddRange(objectWP);
                comboBoxWPspeed.Items.AddRange(objectWP);
                comboBoxWPdistance.Items.AddRange(objectWP);
                comboBoxWPDiffheading.Items.AddRange(objectWP);
                comboBoxWPheading.SelectedIndex = temp;
                comboBoxWPspeed.SelectedIndex = temp1;
                comboBoxWPdistance.SelectedIndex = temp2;
                comboBoxWPDiffheading.SelectedIndex = temp3;
                labelHeading.Text = "Cap";
                labelDiffHeading.Text = "Diff. Cap";
                labelSpeed.Text = "Vitesse";
                labelDistance.Text = "Distance";
                toolTip1.SetToolTip(this.groupBoxWP, "Si toutes les durées selectionées sont nulles, le mode Waypoint est désactivé");
                toolTip1.SetToolTip(this.comboBoxWPheading, "Durée d'affichage du cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.comboBoxWPDiffheading, "Durée d'affichage de la différence de cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.comboBoxWPspeed, "Durée d'affichage de la vitesse de rapprochement vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.comboBoxWPdistance, "Durée d'affichage de la distance vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.labelHeading, "Durée d'affichage du cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.labelDiffHeading, "Durée d'affichage de la différence de cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.labelSpeed, "Durée d'affichage de la vitesse de rapprochement vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(this.labelDistance, "Durée d'affichage de la distance vers le point GPS cible en mode Waypoint");

                temp = comboBoxCalib.SelectedIndex;
                labelCalib.Text = "Calibrage du compas";
                // The item count is checked before Clear. A box that currently lists the third
                // option ("user calibration") keeps it after the switch, and any other count gets
                // only the first two options. The saved index therefore stays in range.
                if (comboBoxCalib.Items.Count == 3)
                {
                    String[] objectCalib = { "Calibrage d'origine LORVATRA", "Lancement du calibrage manuel à la prochaine mise en route", "Calibrage utilisateur manuel" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(objectCalib);
                }
                else
                {
                    String[] objectCalib = { "Calibrage d'origine LORVATRA", "Lancement du calibrage manuel à la prochaine mise en route" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(objectCalib);
                }
                // With two options, a saved index of 0 or 1 restores directly. Index 2 can only
                // have been saved when three items were present, and then three are put back.
                comboBoxCalib.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelCalib, "Permet de choisir si le compas magnétique utilise les valeurs d'usine ou utilisateur suite à un calibrage manuel, ou de lancer une procédure de calibrage lors de la prochaine mise en route du NS360.Pro");
                toolTip1.SetToolTip(this.comboBoxCalib, "Permet de choisir si le compas magnétique utilise les valeurs d'usine ou utilisateur suite à un calibrage manuel, ou de lancer une procédure de calibrage lors de la prochaine mise en route du NS360.Pro");

                temp = comboBoxLoggerGPS.SelectedIndex;
                comboBoxLoggerGPS.Items.Clear();
                labelLoggerGPS.Text = "Trace GPS : temps entre chaque point et déclenchement";
                // One entry per second from 1 to 30, so index i stands for i+1
                // seconds.
                for (k = 1; k <= 30; k++)
                {
                    comboBoxLoggerGPS.Items.Add(k + " sec");
                }
                comboBoxLoggerGPS.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelLoggerGPS, "Permet de définir le temps entre chaque point GPS et la condition de déclenchement de l'enregistrement");
                toolTip1.SetToolTip(this.comboBoxLoggerGPS, "Permet de définir le temps entre chaque point GPS enregistré");

                temp = comboBoxLoggerGPScondition.SelectedIndex;
                comboBoxLoggerGPScondition.Items.Clear();
                // Three start conditions: index 0 means no recording, 1 means recording is always
                // on, and 2 means recording starts at the end of the countdown.
                object[] objectcomboBoxLoggerGPScondition = { "Pas d'enregistrement", "Enregistrement trace GPS toujours active", "Enregistrement trace GPS sur fin du compte à rebours" };
                comboBoxLoggerGPScondition.Items.AddRange(objectcomboBoxLoggerGPScondition);
                comboBoxLoggerGPScondition.SelectedIndex = temp;
                toolTip1.SetToolTip(this.comboBoxLoggerGPScondition, "Permet de définir si la trace GPS est désactivée, commence automatiquement à la mise en route du produit ou bien lorsque le compte à rebours passe par 0:00 (la couverture satellite doit être suffisante)");

                // These two button texts are plain text changes with no stored state.
                buttonsetuploadfromdevice.Text = "Extraire les paramètres du NS360.Pro";
                buttonsetupsavetodevice.Text = "Sauver les paramètres dans le NS360.Pro";

                temp = comboBoxMAGGPS_Head.SelectedIndex;
                comboBoxMAGGPS_Head.Items.Clear();
                labelMAGGPS_Head.Text = "Enregistrement cap trace GPS";
                // Index 0 is magnetic heading and index 1 is GPS course over ground. The English
                // list has the same order.
                object[] objectMAGGPS_Head = { "Cap magnétique", "Cap GPS (COG)" };
                comboBoxMAGGPS_Head.Items.AddRange(objectMAGGPS_Head);
                comboBoxMAGGPS_Head.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelMAGGPS_Head, "Permet de choisir si l'affichage du cap se base sur le cap magnétique ou le cap GPS");
                toolTip1.SetToolTip(this.comboBoxMAGGPS_Head, "Permet de choisir si l'affichage du cap se base sur le cap magnétique ou le cap GPS");

                // Both branches give the menu item the same size.
                helpToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
                helpToolStripMenuItem.Text = "Mode d'emploi";

                labelTIMactivateSLD.Text = "SLD affiché sur démarrage chrono";
                // SelectedIndex is read before Text is set, since setting Text can change which
                // item is selected.
                temp = comboBoxlabelTIMactivateSLD.SelectedIndex;
                // The Text assigned here is replaced when the restored index below selects an item
                // from the new list.
                comboBoxlabelTIMactivateSLD.Text = "Désactivé";
                toolTip1.SetToolTip(this.labelTIMactivateSLD, "Permet d'activer ou de désactiver l'affichage de la distance à la ligne lorsque le chrono est enclenché");
                comboBoxlabelTIMactivateSLD.Items.Clear();
                object[] objectTIMactivateSLD = { "Désactivé", "Activé" };
                comboBoxlabelTIMactivateSLD.Items.AddRange(objectTIMactivateSLD);
                // With the two-entry list, index 0 is disabled and index 1 is enabled. A saved -1
                // leaves nothing selected.
                comboBoxlabelTIMactivateSLD.SelectedIndex = temp;

                button4.Text = "Enregistrement du produit";
                linkLabel1.Text = "(Mises à jour)";

                temp = comboBoxBluetooth.SelectedIndex;
                comboBoxBluetooth.Items.Clear();
                labelBluetoothLive.Text = "Données NMEA temps réel vers PC/MAC + communication vers smartphone/montre par Bluetooth";
                // Four choices: 0 turns both off, 1 is NMEA to the computer, 2 is the
                // smartphone/watch link, and 3 turns on both options of 1 and 2.
                object[] objectcomboBoxBluetooth = { "Désactivés", "Envoi des données NMEA temps réel vers PC/MAC activé", "Communication par Bluetooth vers smartphone/montre activée", "Envoi des données NMEA temps réel + communication vers smartphone/montre activés" };
                comboBoxBluetooth.Items.AddRange(objectcomboBoxBluetooth);
                comboBoxBluetooth.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelBluetoothLive, "Permet d'activer ou de désactiver l'envoi de données en temps réel par Bluetooth (désactiver tout ou partie si non nécessaire)");
                toolTip1.SetToolTip(this.comboBoxBluetooth, "Permet d'activer ou de désactiver l'envoi de données en temps réel par Bluetooth (désactiver tout ou partie si non nécessaire)");

            }
            else
            {
                // Reached for any language value other than "Francais", so English is also the
                // fallback.
                param_user.language = "English";

                label6.Visible = false;
                label5.Visible = true;

                // The French status texts are mapped back through the same call with
                // "Disconnected". Texts other than these two are left as they are.
                if (Device_upgrade_label4.Text == "Déconnecté") Set_Connected_Device_ID_Label4("Disconnected");
                if (Device_upgrade_label4.Text == "Mettre à jour") Set_Connected_Device_ID_Label4("Disconnected");

                dataGridViewTextBoxColumn2.HeaderText = "    Waypoint name";
                tabControl.TabPages[0].Text = "Waypoints";
                tabControl.TabPages[1].Text = "GPS Data";
                tabControl.TabPages[2].Text = "NS360.Pro Setup";
                tabControl.TabPages[3].Text = "Device upgrade";
                tabControl.TabPages[4].Text = "About & registration";
                GPS_readdevice_button.Text = "Read GPS data from the NS360.Pro";
                GPS_erasedevice_button.Text = "Erase GPS data stored in the NS360.Pro";
                GPS_openfile_button.Text = "Open file";
                GPS_savetofile_button.Text = "Save to file";
                GPS_print_button.Text = "Print";
                GPS_exportgoogle_button.Text = "Export";
                WP_readfromdevice_button.Text = "Read Waypoints from the NS360.Pro";
                WP_save_to_device_button.Text = "Save Waypoints to the NS360.Pro";
                WP_erase_WP_from_device_button.Text = "Erase Waypoints stored in the NS360.Pro";
                WP_openfile_button.Text = "Open/Import file";
                WP_savetofile_button.Text = "Save/Export file";
                WP_print_button.Text = "Print";
                Timezone_label.Text = "Timezone";
                Altitude_label.Text = "Altitude";
                Distance_label.Text = "Distance";
                // Only the two French states are translated back. Other texts in the label are not
                // touched.
                if (labelUSB_connectivity.Text == "Déconnecté") Set_Text_labelUSB_connectivity("Disconnected");
                if (labelUSB_connectivity.Text == "Connecté") Set_Text_labelUSB_connectivity("Connected");
                label1.Text = "Bluetooth";
                dataGridViewTextBoxColumn6.HeaderText = "Waypoint name";
                dataGridViewTextBoxColumn6.ToolTipText = "Max 3 characters";
                dataGridViewTextBoxColumn8.ToolTipText = "Degrees minutes decimal, eg: S12°34.567'";
                dataGridViewTextBoxColumn7.ToolTipText = "Degrees minutes decimal, eg: E123°45.678'";
                toolTip1.SetToolTip(this.Timezone_label, "Enter your timezone for GPS UTC time synchronization");
                toolTip1.SetToolTip(this.Distance_label, "GPS data display set accordingly");
                toolTip1.SetToolTip(this.Altitude_label, "GPS data display set accordingly");
                // As in the French branch, the offset shown in the tooltip is the value held at
                // the time of the switch.
                toolTip1.SetToolTip(this.button_RF_Tune, "Wireless communication optimization (" + param_user.RF_Dongle_frequency_offset + ")");
                button13.Text = "Program device image file into the NS360.Pro";
                Device_upgrade_label3.Text = "LORVATRA NS360.Pro";

                // In this branch the unit switches run while the altitude and distance lists still
                // hold their previous items. The lists are swapped near the end of the branch,
                // with the saved index carried over.
                test = param_user.altitude;
                switch (test)
                {
                    case "Meters":
                    case "Mètres":
                        {
                            altitudecomboBox.Text = "Meters";
                            break;
                        }
                    case "Feet":
                    case "Pieds":
                        {
                            altitudecomboBox.Text = "Feet";
                            break;
                        }
                }

                test = param_user.distance;
                switch (test)
                {
                    case "Meters":
                    case "Mètres":
                        {
                            distancecomboBox.Text = "Meters";
                            break;
                        }
                    case "Nautical Miles":
                    case "Miles Nautiques":
                        {
                            distancecomboBox.Text = "Nautical Miles";
                            break;
                        }
                }

                temp = comboBoxMagVar.SelectedIndex;
                comboBoxMagVar.Items.Clear();
                labelMAGVAR.Text = "Magnetic variation";
                // Same 91 entries and order as the French list, with the direction before the
                // number. Index i stands for i − 45 degrees, where negative means West.
                for (l = 45; l > 1; l--)
                {
                    comboBoxMagVar.Items.Add("West " + l + " degrees");
                }
                comboBoxMagVar.Items.Add("West 1 degree");
                comboBoxMagVar.Items.Add("0 degree");
                comboBoxMagVar.Items.Add("East 1 degree");
                for (l = 2; l <= 45; l++)
                {
                    comboBoxMagVar.Items.Add("East " + l + " degrees");
                }
                comboBoxMagVar.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelMAGVAR, "The magnetic variation varies with respect to the geographic position; the NS360.Pro can be adjusted according to your specific location");
                toolTip1.SetToolTip(this.comboBoxMagVar, "The magnetic variation varies with respect to the geographic position; the NS360.Pro can be adjusted according to your specific location");

                temp = comboBoxDevOffset.SelectedIndex;
                comboBoxDevOffset.Items.Clear();
                labelDEVOffset.Text = "Product installation offset";
                // Same 360 entries as the French list: index i stands for i − 179 degrees, from
                // −179 to +180.
                for (l = -179; l < -1; l++)
                {
                    comboBoxDevOffset.Items.Add(l + " degrees");
                }
                comboBoxDevOffset.Items.Add("-1 degree");
                comboBoxDevOffset.Items.Add("0 degree");
                comboBoxDevOffset.Items.Add("+1 degree");
                for (l = 2; l <= 180; l++)
                {
                    comboBoxDevOffset.Items.Add("+" + l + " degrees");
                }
                comboBoxDevOffset.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelDEVOffset, "If the NS360.Pro isn’t facing the same direction as the boat you can compensate the difference with this parameter");
                toolTip1.SetToolTip(this.comboBoxDevOffset, "If the NS360.Pro isn’t facing the same direction as the boat you can compensate the difference with this parameter");

                temp = comboBoxSLDOffset.SelectedIndex;
                comboBoxSLDOffset.Items.Clear();
                labelSLD.Text = "Start line distance offset";
                // English uses the plural "meters" for every entry. The count matches the French
                // list because the loops are identical.
                for (meters = 0; meters < 2.0; meters += 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(meters, 1) + " meters");
                }
                for (meters = 2.0f; meters <= 20.1; meters += 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(meters, 1) + " meters");
                }
                // A saved index from the French list lands on the same offset here, because both
                // lists hold the same values in the same order.
                comboBoxSLDOffset.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelSLD, "Corresponds to the distance from the front of the boat to the NS360.Pro");
                toolTip1.SetToolTip(this.comboBoxSLDOffset, "Corresponds to the distance from the front of the boat to the NS360.Pro");

                temp = comboBoxTIMExit.SelectedIndex;
                comboBoxTIMExit.Items.Clear();
                labelTIMExit.Text = "Timer exit mode";
                // Same five modes and order as the French list.
                object[] objectTIMExit = { "MH - Compass", "SLD - Start line distance", "Wxx - Waypoint", "Rxx - Route", "SP - Speed" };
                comboBoxTIMExit.Items.AddRange(objectTIMExit);
                comboBoxTIMExit.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelTIMExit, "The NS360.Pro will switch automatically to the selected mode at the end of the timer down-counting");
                toolTip1.SetToolTip(this.comboBoxTIMExit, "The NS360.Pro will switch automatically to the selected mode at the end of the timer down-counting");

                temp = comboBoxSLDExit.SelectedIndex;
                comboBoxSLDExit.Items.Clear();
                labelSLDExit.Text = "Start line distance exit mode";
                object[] objectSLDExit = { "MH - Compass", "SLD - Start line distance", "Wxx - Waypoint", "Rxx - Route", "SP - Speed" };
                comboBoxSLDExit.Items.AddRange(objectSLDExit);
                comboBoxSLDExit.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelSLDExit, "The NS360.Pro will switch automatically to the selected mode when the start line mode is over");
                toolTip1.SetToolTip(this.comboBoxSLDExit, "The NS360.Pro will switch automatically to the selected mode when the start line mode is over");

                temp = comboBoxRoute.SelectedIndex;
                comboBoxRoute.Items.Clear();
                labelRoute.Text = "Route mode : next Waypoint switching threshold";
                toolTip1.SetToolTip(this.comboBoxRoute, "Maximum distance to the target Waypoint before switching to the next Waypoint");
                // Index i again stands for (i + 1) × 50 metres, the same as the French list.
                object[] objectRoute = { "50 meters", "100 meters", "150 meters", "200 meters", "250 meters", "300 meters", "350 meters", "400 meters", "450 meters", "500 meters" };
                comboBoxRoute.Items.AddRange(objectRoute);
                comboBoxRoute.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelRoute, "Route GPS points switching context : maximum distance to the current waypoint before switching to the next one");
                toolTip1.SetToolTip(this.comboBoxRoute, "Route GPS points switching context : maximum distance to the current waypoint before switching to the next one");

                temp = comboBoxBarGraph.SelectedIndex;
                comboBoxBarGraph.Items.Clear();
                labelBarGraph.Text = "Bargraph resolution";
                toolTip1.SetToolTip(this.comboBoxBarGraph, "Selection of the resolution for each brick displayed in the cantral bargraph");
                // Index 0 is OFF and index n stands for n degrees, as in the French list.
                object[] objectresolution = { "OFF", "1 degree", "2 degrees", "3 degrees", "4 degrees", "5 degrees" };
                comboBoxBarGraph.Items.AddRange(objectresolution);
                comboBoxBarGraph.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelBarGraph, "Resolution of each segment of the bar graph");
                toolTip1.SetToolTip(this.comboBoxBarGraph, "Resolution of each segment of the bar graph");

                temp = comboBoxWPheading.SelectedIndex;
                temp1 = comboBoxWPspeed.SelectedIndex;
                temp2 = comboBoxWPdistance.SelectedIndex;
                temp3 = comboBoxWPDiffheading.SelectedIndex;
                comboBoxWPheading.Items.Clear();
                comboBoxWPspeed.Items.Clear();
                comboBoxWPdistance.Items.Clear();
                comboBoxWPDiffheading.Items.Clear();
                groupBoxWP.Text = "Waypoint menu : display time";
                // Eleven entries where index n stands for n seconds, matching the French list.
                object[] objectWP = { "OFF", "1 sec", "2 sec", "3 sec", "4 sec", "5 sec", "6 sec", "7 sec", "8 sec", "9 sec", "10 sec" };
                comboBoxWPheading.Items.AddRange(objectWP);
                comboBoxWPspeed.Items.AddRange(objectWP);
                comboBoxWPdistance.Items.AddRange(objectWP);
                comboBoxWPDiffheading.Items.AddRange(objectWP);
                comboBoxWPheading.SelectedIndex = temp;
                comboBoxWPspeed.SelectedIndex = temp1;
                comboBoxWPdistance.SelectedIndex = temp2;
                comboBoxWPDiffheading.SelectedIndex = temp3;
                toolTip1.SetToolTip(this.groupBoxWP, "If all durations are set to 0, the Waypoint mode will be disabled on the NS360.Pro");
                toolTip1.SetToolTip(this.comboBoxWPheading, "Waypoint mode : display time for the heading to waypoint");
                toolTip1.SetToolTip(this.comboBoxWPDiffheading, "Waypoint mode : display time for the heading difference to waypoint");
                toolTip1.SetToolTip(this.comboBoxWPspeed, "Waypoint mode : display time for the speed to waypoint");
                toolTip1.SetToolTip(this.comboBoxWPdistance, "Waypoint mode : display time for the distance to waypoint");
                toolTip1.SetToolTip(this.labelHeading, "Waypoint mode : display time for the heading to waypoint");
                toolTip1.SetToolTip(this.labelDiffHeading, "Waypoint mode : display time for the heading difference to waypoint");
                toolTip1.SetToolTip(this.labelSpeed, "Waypoint mode : display time for the speed to waypoint");
                toolTip1.SetToolTip(this.labelDistance, "Waypoint mode : display time for the distance to waypoint");
                labelHeading.Text = "Heading";
                labelDiffHeading.Text = "Diff.Heading";
                labelSpeed.Text = "Speed";
                labelDistance.Text = "Distance";

                temp = comboBoxCalib.SelectedIndex;
                labelCalib.Text = "Compass calibration";
                // As in the French branch, the third calibration option is kept only if the box
                // lists it now.
                if (comboBoxCalib.Items.Count == 3)
                {
                    String[] objectCalib = { "Default LORVATRA calibration", "Launch user calibration at next power on", "User calibration" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(objectCalib);
                }
                else
                {
                    String[] objectCalib = { "Default LORVATRA calibration", "Launch user calibration at next power on" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(objectCalib);
                }
                comboBoxCalib.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelCalib, "User selection of : the factory default settings for the magnetic compass calibration values, user self calibration values, launch of manual calibration at the next power on");
                toolTip1.SetToolTip(this.comboBoxCalib, "User selection of : the factory default settings for the magnetic compass calibration values, user self calibration values, launch of manual calibration at the next power on");

                temp = comboBoxLoggerGPS.SelectedIndex;
                comboBoxLoggerGPS.Items.Clear();
                labelLoggerGPS.Text = "GPS Logger : time in between each point";
                // Thirty entries where index i stands for i + 1 seconds, as in the French list.
                for (l = 1; l <= 30; l++)
                {
                    comboBoxLoggerGPS.Items.Add(l + " sec");
                }
                comboBoxLoggerGPS.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelLoggerGPS, "GPS logger : define the time in between each point and the start condition for the record");
                toolTip1.SetToolTip(this.comboBoxLoggerGPS, "Setup the time in between each point");

                temp = comboBoxLoggerGPScondition.SelectedIndex;
                comboBoxLoggerGPScondition.Items.Clear();
                // Three conditions in the same order as the French list: none, always on, and
                // start at the end of the countdown.
                object[] objectcomboBoxLoggerGPScondition = { "No record", "GPS trace record always ON", "GPS trace record at end of timer down" };
                comboBoxLoggerGPScondition.Items.AddRange(objectcomboBoxLoggerGPScondition);
                comboBoxLoggerGPScondition.SelectedIndex = temp;
                toolTip1.SetToolTip(this.comboBoxLoggerGPScondition, "Define if the GPS log is disabled, starts when the NS360.Pro is powered or when the NS360.Pro timer starts up-counting (the satellite coverage must be good enough)");

                buttonsetuploadfromdevice.Text = "Load parameters from the NS360.Pro";
                buttonsetupsavetodevice.Text = "Save parameters to the NS360.Pro";

                // Same detach, refill and reattach pattern as in the French branch. Here it comes
                // after the unit text was assigned above, so that text is replaced when the
                // restored index selects an item from item_altitude_english.
                altitudecomboBox.SelectedIndexChanged -= new EventHandler(AltitudecomboBox_SelectedIndexChanged);
                temp = altitudecomboBox.SelectedIndex;
                altitudecomboBox.Items.Clear();
                altitudecomboBox.Items.AddRange(item_altitude_english);
                altitudecomboBox.SelectedIndex = temp;
                altitudecomboBox.SelectedIndexChanged += new EventHandler(AltitudecomboBox_SelectedIndexChanged);

                temp = distancecomboBox.SelectedIndex;
                distancecomboBox.SelectedIndexChanged -= new EventHandler(DistancecomboBox_SelectedValueChanged);
                distancecomboBox.Items.Clear();
                distancecomboBox.Items.AddRange(item_distance_english);
                // Requires item_distance_english to hold as many entries as the list it replaces,
                // or the restore goes out of range.
                distancecomboBox.SelectedIndex = temp;
                distancecomboBox.SelectedIndexChanged += new EventHandler(DistancecomboBox_SelectedValueChanged);

                temp = comboBoxMAGGPS_Head.SelectedIndex;
                comboBoxMAGGPS_Head.Items.Clear();
                labelMAGGPS_Head.Text = "Trace record heading type";
                // Index 0 is magnetic and index 1 is GPS course over ground, as in the French
                // list.
                object[] objectMAGGPS_Head = { "Magnetic heading", "GPS heading (COG)" };
                comboBoxMAGGPS_Head.Items.AddRange(objectMAGGPS_Head);
                comboBoxMAGGPS_Head.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelMAGGPS_Head, "Allow to choose if the heading is based on the magnetic sensor or the GPS");
                toolTip1.SetToolTip(this.comboBoxMAGGPS_Head, "Allow to choose if the heading is based on the magnetic sensor or the GPS");

                helpToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
                helpToolStripMenuItem.Text = "Online manual";

                labelTIMactivateSLD.Text = "SLD displayed on Timer activation";
                // The index is read before Text is set, for the same reason as in the French
                // branch.
                temp = comboBoxlabelTIMactivateSLD.SelectedIndex;
                comboBoxlabelTIMactivateSLD.Text = "Disabled";
                toolTip1.SetToolTip(this.labelTIMactivateSLD, "Allow to enable or disable the automatic display of the start line distance function when the timer is started");
                comboBoxlabelTIMactivateSLD.Items.Clear();
                object[] objectTIMactivateSLD = { "Disabled", "Enabled" };
                comboBoxlabelTIMactivateSLD.Items.AddRange(objectTIMactivateSLD);
                // Index 0 is Disabled and index 1 is Enabled, matching the French order.
                comboBoxlabelTIMactivateSLD.SelectedIndex = temp;

                button4.Text = "Click to register your product";
                linkLabel1.Text = "(Check for updates)";

                temp = comboBoxBluetooth.SelectedIndex;
                comboBoxBluetooth.Items.Clear();
                labelBluetoothLive.Text = "Bluetooth live data communication (NMEA) + Bluetooth communication with smartphone/watch";
                // Same four choices and order as the French list. Index 3 turns on both options of
                // 1 and 2.
                object[] objectcomboBoxBluetooth = { "Disabled", "Enable Bluetooth live data communication (NMEA)", "Enable Bluetooth communication with smartphone/watch", "Enable Bluetooth live data communication (NMEA) + communication with smartphone/watch" };
                comboBoxBluetooth.Items.AddRange(objectcomboBoxBluetooth);
                comboBoxBluetooth.SelectedIndex = temp;
                toolTip1.SetToolTip(this.labelBluetoothLive, "Allow to disable or enable live NMEA data and/or commnication with a smartphone/watch through Bluetooth (disable to save battery if not needed)");
                toolTip1.SetToolTip(this.comboBoxBluetooth, "Allow to disable or enable live NMEA data and/or commnication with a smartphone/watch through Bluetooth (disable to save battery if not needed)");

            }

            // Runs once for either language, after all the relabeling above and while
            // timer3_active is still false.
            update_text_box_GPS(Navigations);

            // Setting the flag last means it becomes true only after every list has its selection
            // restored.
            timer3_active=true;
        }
    }
}
