/*
 * Manages the client screen: a list of active clients, a name search, and a form for viewing,
 * creating, editing, deleting and blacklisting a client, plus uploading and opening its INE and
 * Tarjetón documents. A client picked from the main list or from the search results becomes
 * selectedClient and the DataContext, the form is locked, and its attachments are loaded to color
 * the two document icons. Editing and creating unlock the form and lock the list; saving validates
 * the fields, copies them into the client, saves and logs, and then resetForm reloads the list.
 * Admin-only controls are shown or hidden from the signed-in user's IsAdmin flag.
 */
using MySql.Data.MySqlClient;
using ZenneLix.Classes.General;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Interaction logic for ClientView.xaml
    /// </summary>
    public partial class ClientView : UserControl
    {
        /// <summary>
        /// The client the form is working on, shared by every handler. Either list sets it, or it
        /// becomes a new Client for registration, and the save, delete, attachment and document
        /// handlers read it. It is null until the first pick, and resetForm leaves it as it was.
        /// </summary>
        private Client selectedClient;
        public ClientView()
        {
            // enableForm(false) runs before resetForm, so the fields are read-only while resetForm
            // fills the list and sets IMSS as the default type.
            this.InitializeComponent();
            this.enableForm(false);
            this.resetForm();

            // Non-admins never see the delete button. Its enabled state is still toggled
            // elsewhere, but a hidden button can't be clicked.
            if(!User.AuthUser.IsAdmin)
            {
                bnEliminar.Visibility = Visibility.Hidden;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The blacklist checkbox and its list column share one visibility, so a non-admin sees
            // neither; Hidden keeps their space in the layout, unlike Collapsed.
            this.ckBlacklisted.Visibility = this.gdColBlacklisted.Visibility =
                MainWindow.AuthUser.IsAdmin ? Visibility.Visible : Visibility.Hidden;

            // The notes box and its label are shown to admins only as well.
            if(MainWindow.AuthUser.IsAdmin){
                this.tbNotes.Visibility = Visibility.Visible;
                this.lblNotes.Visibility = Visibility.Visible;
            } else {
                this.tbNotes.Visibility = Visibility.Hidden;
                this.lblNotes.Visibility = Visibility.Hidden;
            }
        }

        private void dagClientes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection of -1 means nothing is selected and takes the else branch. That branch
            // disables edit and save, hides the attachment panel and returns before any
            // attachments load.
            if (this.dagClientes.SelectedIndex > -1)
            {
                // Both icons start gray and turn green below only for a matching attachment, so a
                // client without documents never keeps the previous client's green icons.
                this.icTarjeton.Foreground = this.icINE.Foreground = Brushes.Gray;
                selectedClient = (Client)this.dagClientes.SelectedItem;
                this.DataContext = this.selectedClient;
                // The two radio buttons are set from isImss directly, as exclusive opposites.
                rbIsImss.IsChecked = this.selectedClient.isImss;
                rbIsTurista.IsChecked = !this.selectedClient.isImss;

                if (this.selectedClient.isImss)
                {
                    this.showImssFields();
                }
                else
                {
                    // For a tourist the IMSS labels and boxes are hidden; showImssFields is what
                    // shows them again.
                    lblMatricula.Visibility = Visibility.Hidden;
                    tbMatricula.Visibility = Visibility.Hidden;
                    lblAdscripcion.Visibility = Visibility.Hidden;
                    tbEnrollment.Visibility = Visibility.Hidden;
                }

                // Row height follows isImss: 40 pixels for an IMSS client, 0 for a tourist.
                this.rowMatricula.Height = new GridLength(this.selectedClient.isImss ? 40 : 0, GridUnitType.Pixel);
                this.boClientSearch.Visibility = Visibility.Collapsed;
                // Selecting a client only displays it. Editing needs bnEditar, whose
                // enableForm(true) then locks this list.
                this.enableForm(false);
                this.bnEditar.IsEnabled = true;
                this.bnEliminar.IsEnabled = true;
                this.stpAdjuntar.Visibility = Visibility.Visible;
            }
            else
            {
                this.bnEditar.IsEnabled = false;
                this.bnGuardar.IsEnabled = false;
                this.stpAdjuntar.Visibility = Visibility.Hidden;
                return;
            }

            // LoadAttachments refills selectedClient.attachments. Each entry's Type is matched
            // exactly, so "Tarjeton" and "INE" light their icons and any other type is ignored.
            selectedClient.LoadAttachments();
            foreach(Attachment attachment in selectedClient.attachments)
            {
                if(attachment.Type == "Tarjeton")
                {
                    this.icTarjeton.Foreground = Brushes.DarkGreen;
                }
                else if(attachment.Type == "INE")
                {
                    this.icINE.Foreground = Brushes.DarkGreen;
                }
            }
        }

        /// <summary>
        /// Takes the client highlighted in the search results. The button is enabled only while
        /// that grid has a selection, as set in dagClientSearch_SelectionChanged and
        /// bnBuscar_Click.
        /// </summary>
        private void bnSeleccionarCte_Click(object sender, RoutedEventArgs e)
        {
            this.icTarjeton.Foreground = this.icINE.Foreground = Brushes.Gray;
            selectedClient = (Client)this.dagClientSearch.SelectedItem;
            this.DataContext = this.selectedClient;
            this.showClientType();
            // Here the row height comes from the matrícula box's text after the DataContext
            // change, not from isImss: empty text gives 0 pixels, any text gives 40.
            this.rowMatricula.Height = new GridLength(string.IsNullOrEmpty(this.tbMatricula.Text) ? 0 : 40, GridUnitType.Pixel);
            this.boClientSearch.Visibility = Visibility.Collapsed;
            this.enableForm(false);
            // The main list is disabled so its own selection handler cannot replace the client
            // picked from the search; resetForm enables it again.
            this.dagClientes.IsEnabled = false;
            this.bnEditar.IsEnabled = true;
            this.bnEliminar.IsEnabled = true;
            selectedClient.LoadAttachments();
            this.stpAdjuntar.Visibility = Visibility.Visible;

            foreach (Attachment attachment in selectedClient.attachments)
            {
                if (attachment.Type == "Tarjeton")
                {
                    this.icTarjeton.Foreground = Brushes.DarkGreen;
                }
                else if (attachment.Type == "INE")
                {
                    this.icINE.Foreground = Brushes.DarkGreen;
                }
            }
        }

        /// <summary>
        /// Double-clicking a result does the same as bnSeleccionarCte_Click and also writes the
        /// client's name into the search box. A double click with no row selected does nothing.
        /// </summary>
        private void dagClientSearch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.dagClientSearch.SelectedIndex > -1)
            {
                this.boClientSearch.Visibility = Visibility.Collapsed;

                selectedClient = (Client)this.dagClientSearch.SelectedItem;
                tbBuscar.Text = selectedClient.name;

                this.DataContext = this.selectedClient;
                this.showClientType();
                this.rowMatricula.Height = new GridLength(string.IsNullOrEmpty(this.tbMatricula.Text) ? 0 : 40, GridUnitType.Pixel);
                this.boClientSearch.Visibility = Visibility.Collapsed;
                this.enableForm(false);
                this.dagClientes.IsEnabled = false;
                this.bnEditar.IsEnabled = true;
                this.bnEliminar.IsEnabled = true;
                selectedClient.LoadAttachments();
                this.stpAdjuntar.Visibility = Visibility.Visible;

                foreach (Attachment attachment in selectedClient.attachments)
                {
                    if (attachment.Type == "Tarjeton")
                    {
                        this.icTarjeton.Foreground = Brushes.DarkGreen;
                    }
                    else if (attachment.Type == "INE")
                    {
                        this.icINE.Foreground = Brushes.DarkGreen;
                    }
                }

            }
        }

        /// <summary>
        /// The select button follows whether a search row is selected.
        /// </summary>
        private void dagClientSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.bnSeleccionarCte.IsEnabled = dagClientSearch.SelectedIndex > -1;
        }

        /// <summary>
        /// Selecting all the text on focus or mouse capture lets a new query replace the previous
        /// one as soon as the user types.
        /// </summary>
        private void tbBuscar_GotFocus(object sender, RoutedEventArgs e)
        {
            tbBuscar.SelectAll();
        }

        private void tbBuscar_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            tbBuscar.SelectAll();
        }

        private void tbBuscar_GotMouseCapture(object sender, MouseEventArgs e)
        {
            tbBuscar.SelectAll();
        }

        private void tbBuscar_KeyUp(object sender, KeyEventArgs e)
        {
            // Search needs at least two characters: "Al" enables it, "A" disables it. Enter runs
            // the search straight away, but only when it is enabled.
            this.bnBuscar.IsEnabled = this.tbBuscar.Text.Length > 1;

            if (this.bnBuscar.IsEnabled && e.Key == Key.Return)
            {
                this.bnBuscar_Click(sender, e);
            }
        }

        /// <summary>
        /// The WaitCursor is disposed at the end of the using block, so the wait cursor lasts while
        /// Client.SearchByName runs and the results grid is filled.
        /// </summary>
        private void bnBuscar_Click(object sender, RoutedEventArgs e)
        {
            using(new classes.helpers.WaitCursor())
            {
                this.boClientSearch.Visibility = Visibility.Visible;
                this.dagClientSearch.ItemsSource = Client.SearchByName(tbBuscar.Text);
                // Select is enabled only for a non-empty result with a selected row. With zero
                // results its label becomes "Sin resultados" instead of "Seleccionar".
                this.bnSeleccionarCte.IsEnabled = this.dagClientSearch.Items.Count > 0 && this.dagClientSearch.SelectedIndex > -1;
                this.bnSeleccionarCte.Content = this.dagClientSearch.Items.Count == 0 ? "Sin resultados" : "Seleccionar";
            }
        }

        private void bnNuevoCte_Click(object sender, RoutedEventArgs e)
        {
            // A new Client goes into selectedClient before the form is cleared, so bnGuardar later
            // fills and saves this object.
            selectedClient = new Client();
            this.boClientSearch.Visibility = Visibility.Collapsed;
            this.enableForm(true);
            this.resetForm();
            // These lines come after resetForm because it disables save and enables the list and
            // search box. They turn save on and lock search and list while registering.
            this.bnGuardar.IsEnabled = true;
            this.tbBuscar.Clear();
            this.tbBuscar.IsEnabled = false;
            this.dagClientes.IsEnabled = false;
            this.lbbnGuardar.Content = "Registrar";
            this.tbMatricula.Focus();
        }

        /// <summary>
        /// The sender's Name tells the two radio buttons apart; any other name is handled as the
        /// tourist option.
        /// </summary>
        private void rbClientType_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as RadioButton).Name == "rbIsImss")
            {
                this.rowMatricula.Height = new GridLength(40, GridUnitType.Pixel);
                this.showImssFields();
                this.tbMatricula.Focus();
            }
            else
            {
                // The tourist branch collapses only the row and the Tarjetón button; choosing IMSS
                // again restores them through showImssFields.
                this.rowMatricula.Height = new GridLength(0, GridUnitType.Pixel);
                this.bnTarjeton.Visibility = Visibility.Collapsed;

                this.tbName.Focus();
            }
        }

        /// <summary>
        /// Replaces the INE document of selectedClient. An existing one is found with
        /// HasAttachment, which returns null when there is none, and then the user picks a PDF, JPG
        /// or PNG file to upload.
        /// </summary>
        private async void bnAttachmentINE(object sender, RoutedEventArgs e)
        {
            if (this.selectedClient == null)
            {
                System.Windows.Forms.MessageBox.Show("Seleccione primero un cliente.");
                return;
            }

            Attachment toDelete = this.selectedClient.HasAttachment("INE");

            if(toDelete != null)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("Este cliente ya tiene un archivo guardado ¿quiere eliminar el archivo actual y reemplazarlo?",
                "Some Title",
                System.Windows.Forms.MessageBoxButtons.YesNo);
                // Yes deletes the stored file and then goes on to pick a replacement. No stops
                // without touching anything. If the server delete throws, the error is shown and
                // nothing is uploaded.
                if(result == DialogResult.Yes)
                {
                    try
                    {
                        // The server delete is awaited before the local list and icon change, so a
                        // failed delete leaves both showing the old file.
                        await toDelete.Delete();
                        this.selectedClient.attachments.Remove(toDelete);
                        this.icINE.Foreground = Brushes.Gray;
                    }
                    catch(Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Error al eliminar archivo en el servidor");
                        return;
                    }
                    
                }
                else if(result == DialogResult.No)
                {
                    return;
                }
                
            }
            try
            {
                System.Windows.Forms.OpenFileDialog oFD = new System.Windows.Forms.OpenFileDialog();

                oFD.Filter = "Documento PDF|*.pdf|Imagenes |*.jpg; *.png";
                // Cancelling the file dialog returns with nothing uploaded. If the old file was
                // deleted above, the client now has no INE document and the icon stays gray.
                if (oFD.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The attachment records the chosen local path as FileName, the client's id, and
                // the type string that the icons and HasAttachment match on.
                Attachment attachment = new Attachment
                {
                    FileName = oFD.FileName,
                    ClientId = this.selectedClient.id,
                    Type = "INE"
                };

                // Upload is awaited before the attachment is added locally, so an upload failure
                // leaves the list and icon unchanged and shows the upload error.
                await attachment.Upload();

                this.selectedClient.attachments.Add(attachment);
                this.icINE.Foreground = Brushes.DarkGreen;
                System.Windows.Forms.MessageBox.Show("Archivo guardado con éxito");

            }
            catch(Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error al subir archivo al servidor.");
            }
        }
        /// <summary>
        /// Same flow as bnAttachmentINE, for the "Tarjeton" type and its icon.
        /// </summary>
        private async void bnAttachmentTarjeton(object sender, RoutedEventArgs e)
        {
            if (this.selectedClient == null)
            {
                System.Windows.Forms.MessageBox.Show("Seleccione primero un cliente.");
                return;
            }

            Attachment toDelete = this.selectedClient.HasAttachment("Tarjeton");

            if (toDelete != null)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("Este cliente ya tiene un archivo guardado ¿quiere eliminar el archivo actual y reemplazarlo?",
                "Some Title",
                System.Windows.Forms.MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        await toDelete.Delete();
                        this.selectedClient.attachments.Remove(toDelete);
                        this.icTarjeton.Foreground = Brushes.Gray;
                    }
                    catch(Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Error al eliminar archivo en el servidor");
                        return;
                    }
                }
                else if (result == DialogResult.No)
                {
                    return;
                }
            }
            try
            {
                System.Windows.Forms.OpenFileDialog oFD = new System.Windows.Forms.OpenFileDialog();

                oFD.Filter = "Documento PDF|*.pdf|Imagenes |*.jpg; *.png";
                if (oFD.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                Attachment attachment = new Attachment
                {
                    FileName = oFD.FileName,
                    ClientId = this.selectedClient.id,
                    Type = "Tarjeton"
                };

                await attachment.Upload();

                this.selectedClient.attachments.Add(attachment);
                this.icTarjeton.Foreground = Brushes.DarkGreen;
                System.Windows.Forms.MessageBox.Show("Archivo guardado con éxito");

            }
            catch(Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error al subir archivo al servidor.");
            }
        }

        private void bnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ValidarCliente throws with the failing field's name as its message, so an
                // invalid form stops here and the catch below shows that name, for example
                // "Email".
                this.ValidarCliente();
                this.selectedClient.name = this.tbName.Text;
                // A tourist is saved with no matrícula and no adscripción, as isImss reads the
                // matrícula.
                this.selectedClient.matricula = this.rbIsImss.IsChecked == true ? this.tbMatricula.Text : "";
                this.selectedClient.enrollment = this.rbIsImss.IsChecked == true ? this.tbEnrollment.Text : "";
                this.selectedClient.email = this.tbEmail.Text;
                this.selectedClient.phone = this.tbPhone.Text;
                this.selectedClient.address = this.tbAddress.Text;
                this.selectedClient.city = this.tbCity.Text;
                this.selectedClient.postal_code = this.tbPostalCode.Text;
                this.selectedClient.notes = this.tbNotes.Text;
                this.selectedClient.is_blacklisted = (bool)ckBlacklisted.IsChecked;
                // Save happens before the message and the log entry, so any exception from Save
                // skips both and is shown by the catch.
                this.selectedClient.Save();

                MessageBox.Show("Información del cliente ha sido guardada exitosamente", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // The log entry records the signed-in user's id and the client's id and name.
                Classes.helpers.Log.Event(
                    MainWindow.AuthUser.id, this.selectedClient.id
                    , null, null, "Cliente",
                    "Se registró/actualizó información del cliente " + this.selectedClient.name
                );
                // After a save the form is locked and reset, which also reloads the list with
                // Client.GetAllActive.
                this.enableForm(false);
                this.resetForm();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message != null ? ex.Message : "", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Unlocks the fields of the shown client and enables save in place of edit.
        /// enableForm(true) also disables the list, and search is turned off, so the client cannot
        /// be swapped mid-edit.
        /// </summary>
        private void bnEditar_Click(object sender, RoutedEventArgs e)
        {
            this.enableForm(true);
            this.bnEditar.IsEnabled = false;
            this.bnGuardar.IsEnabled = true;
            this.tbBuscar.IsEnabled = false;
            this.bnBuscar.IsEnabled = false;
        }

        /// <summary>
        /// Cancel locks and resets the form; this handler does not touch selectedClient.
        /// </summary>
        private void bnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.enableForm(false);
            this.resetForm();
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, so only one field is reported
        /// at a time. An IMSS client with an empty matrícula and an empty name reports "Matricula".
        /// Matrícula and adscripción are checked only for IMSS.
        /// </summary>
        private void ValidarCliente()
        {
            if (this.rbIsImss.IsChecked == true)
            {
                // Limits are matrícula 1–20 characters, adscripción 1–80, name 1–80, address
                // 1–100, email 1–80 and city 1–40. Phone, postal code and notes are not checked.
                if (this.tbMatricula.Text == "" || this.tbMatricula.Text.Length > 20)
                {
                    throw new System.Exception("Matricula");
                }
                else if (this.tbEnrollment.Text == "" || this.tbEnrollment.Text.Length > 80)
                {
                    throw new System.Exception("Adscripcion");
                }
            }
            if (this.tbName.Text == "" || this.tbName.Text.Length > 80)
            {
                throw new System.Exception("Nombre");
            }
            else if (this.tbAddress.Text == "" || this.tbAddress.Text.Length > 100)
            {
                throw new System.Exception("Direccion");
            }
            else if (this.tbEmail.Text == "" || this.tbEmail.Text.Length > 80)
            {
                throw new System.Exception("Email");
            }
            else if (this.tbCity.Text == "" || this.tbCity.Text.Length > 40)
            {
                throw new System.Exception("Ciudad");
            }
        }
        /// <summary>
        /// One flag sets every edit control, and the main list gets the opposite, so the list can
        /// be used only while the form is read-only.
        /// </summary>
        public void enableForm(bool toggle = true)
        {
            this.rbIsImss.IsEnabled = this.rbIsTurista.IsEnabled = this.tbMatricula.IsEnabled = this.tbName.IsEnabled = this.tbEnrollment.IsEnabled =
                this.tbPhone.IsEnabled = this.tbAddress.IsEnabled = this.tbCity.IsEnabled = this.tbPostalCode.IsEnabled =
                this.tbNotes.IsEnabled = this.tbEmail.IsEnabled = this.ckBlacklisted.IsEnabled = toggle;
            this.dagClientes.IsEnabled = !toggle;
        }

        /// <summary>
        /// Shows the matrícula and adscripción fields and the Tarjetón button, which a tourist
        /// hides.
        /// </summary>
        private void showImssFields()
        {
            lblMatricula.Visibility = tbMatricula.Visibility = lblAdscripcion.Visibility = tbEnrollment.Visibility =
                bnTarjeton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the client type options from isImss, as the list's selection does, and shows the
        /// IMSS fields for an IMSS client.
        /// </summary>
        private void showClientType()
        {
            rbIsImss.IsChecked = this.selectedClient.isImss;
            rbIsTurista.IsChecked = !this.selectedClient.isImss;
            if (this.selectedClient.isImss)
            {
                this.showImssFields();
            }
        }

        /// <summary>
        /// Returns the screen to its idle state: empty fields, IMSS type, the IMSS row at 40
        /// pixels, only new client and search available, and the list reloaded from
        /// Client.GetAllActive. The constructor, cancel, save and delete all call it.
        /// </summary>
        public void resetForm()
        {
            this.rbIsImss.IsChecked = true;
            this.tbMatricula.Clear();
            this.tbEmail.Clear();
            this.tbName.Clear();
            this.tbEnrollment.Clear();
            this.tbPhone.Clear();
            this.tbAddress.Clear();
            this.tbCity.Clear();
            this.tbPostalCode.Clear();
            this.tbNotes.Clear();
            this.tbBuscar.Clear();
            this.tbBuscar.IsEnabled = true;
            this.tbBuscar.Focus();
            this.ckBlacklisted.IsChecked = false;

            this.rowMatricula.Height = new GridLength(40, GridUnitType.Pixel);
            this.showImssFields();
            this.bnEditar.IsEnabled = false;
            this.bnGuardar.IsEnabled = false;
            this.bnEliminar.IsEnabled = false;
            this.lbbnGuardar.Content = "Guardar";
            this.bnNuevoCte.IsEnabled = true;
            this.tbBuscar.IsEnabled = true;
            this.bnBuscar.IsEnabled = true;
            this.tbBuscar.Clear();
            this.tbBuscar.Focus();
            this.dagClientes.IsEnabled = true;
            this.dagClientes.ItemsSource = Client.GetAllActive();
            // The count label reads Items after ItemsSource is set, so 12 active clients gives "12
            // Clientes en la lista".
            this.lblTitleHint.Content = this.dagClientes.Items.Count.ToString() + " Clientes en la lista";
            this.stpAdjuntar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens every stored attachment of the selected client with Process.Start, building each
        /// address from the attachment base string, "images/" and FileName.
        /// </summary>
        private void btnVerDocumentos_Click(object sender, RoutedEventArgs e)
        {
            if(selectedClient == null)
            {
                MessageBox.Show("No se ha seleccionado ningún cliente.");
                return;
            }

            if (selectedClient.attachments.Count > 0)
            {
                foreach (Attachment attachment in selectedClient.attachments)
                {
                    Process.Start(classes.helpers.Connection.GetAttachmentString() + "images/" + attachment.FileName);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Este cilente no tiene documentos guardados.");
            }
        }

        /// <summary>
        /// Marking the input as Handled drops it, so any typed text with a character outside digits
        /// and the listed punctuation is refused.
        /// </summary>
        private void tbPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9-()]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Removes the client after a Yes on the confirmation; nothing happens without a selected
        /// client.
        /// </summary>
        private void bnEliminar_Click(object sender, RoutedEventArgs e)
        {
            if (selectedClient == null) {
                return;
            }

            if (MessageBox.Show("¿Estás seguro de eliminar este cliente?", "Advertencia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
                this.selectedClient.Delete();
                MessageBox.Show("El cliente fue eliminado exitosamente.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The log still reads the deleted client's id and name from selectedClient, which
                // stays set after Delete.
                Classes.helpers.Log.Event(
                    MainWindow.AuthUser.id, this.selectedClient.id
                    , null, null, "Cliente",
                    "Se elimino al cliente " + this.selectedClient.name
                 );

                this.enableForm(false);
                this.resetForm();
                // After resetForm, the list source is cleared and set again from
                // Client.GetAllActive, and the count label is recomputed.
                this.dagClientes.ItemsSource = null;
                this.dagClientes.ItemsSource = Client.GetAllActive();
                this.lblTitleHint.Content = this.dagClientes.Items.Count.ToString() + " Clientes en la lista";
            }
        }

        /// <summary>
        /// Only ASCII letters plus ñ and Ñ get through; accented letters such as á are outside the
        /// class and are refused.
        /// </summary>
        private void tbName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^a-zA-ZñÑ]");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// The city box uses the same letter rule as the name box.
        /// </summary>
        private void tbCity_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^a-zA-ZñÑ]");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// The postal code box accepts digits only.
        /// </summary>
        private void tbPostalCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
