/*
 * Runs the check-in and reservation flow of one screen. A guest's folio is picked from today's
 * list or the upcoming list, or a new folio is started by finding or creating a client. After the
 * client data is confirmed, btnNext opens the room panel. There the two dates load the available
 * rooms, and rooms are added to the folio, swapped or removed. The folio is then either saved as a
 * reservation or marked paid, with receipts printed. The handlers share state through fields:
 * selectedClient, checkins (every row shown in the room grid), checkinsToDb (rows added in this
 * session and not yet inserted), and cuartosCambiados plus diferenciaCosto for room swaps. Panels
 * are switched by setting grid row heights, and ResetForm reloads the lists and clears the session
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using ZenneLix.classes.helpers;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Interaction logic for CheckInView.xaml
    /// </summary>
    public partial class CheckInView : UserControl
    {
        /// <summary>
        /// Option codes for bloquearFecha; each one picks which calendar's blackout dates are
        /// rebuilt.
        /// </summary>
        private const int fechaEntradaSet = 1;
        private const int fechaSalidaSet = 2;
        private const int defaultFecha = 3;

        /// <summary>
        /// The client the form and room panel work on. It is set from the check-in grid, the client
        /// search, or a save in bnGuardarCte, and read for pricing, validation and receipts.
        /// </summary>
        public Client selectedClient;
        /// <summary>
        /// True after Editar; bnGuardarCte then updates selectedClient instead of inserting a new
        /// client, and sets it back to false afterwards.
        /// </summary>
        private bool clientHasChanged;
        private bool clientIsNew;
        /// <summary>
        /// True when the folio was started with Nuevo; setCheckinRooms then begins with an empty
        /// list instead of loading an existing reservation.
        /// </summary>
        private bool nuevoFolio;
        /// <summary>
        /// Once a courtesy room is on the folio, every later room added or swapped is priced at
        /// courtesy cost. It is cleared when the room list empties or on ResetForm.
        /// </summary>
        private bool folioCortesia;
        /// <summary>
        /// Set when a row of the room grid is selected; while true, the room combos can offer the
        /// Cambiar cuarto button.
        /// </summary>
        private bool cuartoEditado;
        /// <summary>
        /// Position in checkins of the row selected in the room grid; btnCambiarCuarto_Click edits
        /// checkins at this index.
        /// </summary>
        private int selectedCheckinIndex;
        /// <summary>
        /// Running money difference from room swaps on paid rows: above zero is owed back to the
        /// guest, below zero is owed by the guest. It is settled and zeroed in
        /// bnImprimirCheckin_Click.
        /// </summary>
        private double diferenciaCosto;
        /// <summary>
        /// Every row of the current folio as shown in dagHabitaciones, both saved rows and rows
        /// added in this session. It is null between ResetForm and setCheckinRooms.
        /// </summary>
        public ObservableCollection<Checkin> checkins;
        /// <summary>
        /// Rows added in this session and not yet inserted. These are also in checkins;
        /// Checkin.Save inserts them, and separarCheckins uses them to pick out the saved rows.
        /// </summary>
        public ObservableCollection<Checkin> checkinsToDb;
        public ObservableCollection<Checkin> updateCheckins = new ObservableCollection<Checkin>();
        /// <summary>
        /// Rooms free for the chosen dates; the type, floor and number combos are filtered views of
        /// this list.
        /// </summary>
        public List<Room> cuartos;
        /// <summary>
        /// Ids of rooms swapped out of the folio; they are set to Disponible when the folio is
        /// paid.
        /// </summary>
        public List<int> cuartosCambiados = new List<int>();
        /// <summary>
        /// Filled by ResetForm. todayCheckins backs the "today" view, and checkinsFromNow backs the
        /// "all" view and the text search.
        /// </summary>
        private List<Checkin> todayCheckins = new List<Checkin>();
        private List<Checkin> checkinsFromNow = new List<Checkin>();
        private List<Client> clientList = new List<Client>();
        /// <summary>
        /// Row picked in the room grid, used for deletion; it keeps its last value when the
        /// selection clears.
        /// </summary>
        private Checkin selectedCheckin;
        /// <summary>
        /// Row picked in the main check-in grid; its reservation id decides which rows
        /// setCheckinRooms loads.
        /// </summary>
        private Checkin selectedDagCheckin;

        /// <summary>
        /// Default start: ResetForm loads the lists and shows today's check-ins. Room controls stay
        /// disabled until both dates are chosen.
        /// </summary>
        public CheckInView()
        {
            InitializeComponent();
            ResetForm();
            checkinsToDb = new ObservableCollection<Checkin>();
            roomControlsEnable(false);
            folioCortesia = false;
        }

        /// <summary>
        /// Opens the screen with the named guest's check-in preselected. The name is compared
        /// exactly against todayCheckins, which ResetForm has just loaded, and with several matches
        /// the last one wins. Setting SelectedItem raises the grid's selection handler, which opens
        /// the client form. With no match the screen stays on today's list.
        /// </summary>
        public CheckInView(string name)
        {
            InitializeComponent();
            ResetForm();
            checkinsToDb = new ObservableCollection<Checkin>();
            roomControlsEnable(false);
            folioCortesia = false;
            Checkin selectedCheck = null;

            foreach (Checkin item in todayCheckins)
            {
                if (item.client.name == name)
                {
                    selectedCheck = item;
                }
            }
            if (selectedCheck != null)
            {
                dagCheckins.SelectedItem = selectedCheck;
            }
            
        }

        #region CHECKIN/RESERVA
        /// <summary>
        /// Filters checkinsFromNow as the user types and switches the view to "all". A row matches
        /// when the text is a case-insensitive substring of the client name or the reservation id,
        /// or of the matricula when the client has one. For example, "12" matches reservations 312
        /// and 1205.
        /// </summary>
        private void txbBuscarCheckin_KeyUp(object sender, KeyEventArgs e)
        {
            rbCheckinTodos.IsChecked = true;
            List<Checkin> cks = new List<Checkin>();
            for (int i = 0; i < checkinsFromNow.Count; i++)
            {
                // The null check keeps ToLower from being called on a missing matricula; those
                // clients match on name and id alone.
                if (checkinsFromNow[i].client.matricula == null)
                {
                    if (checkinsFromNow[i].client.name.ToLower().Contains(txbBuscarCheckin.Text.ToLower())
                        || checkinsFromNow[i].reservation.id.ToString().Contains(txbBuscarCheckin.Text.ToLower()))
                    {
                        cks.Add(checkinsFromNow[i]);
                    }
                }
                else
                {
                    if (checkinsFromNow[i].client.name.ToLower().Contains(txbBuscarCheckin.Text.ToLower())
                        || checkinsFromNow[i].reservation.id.ToString().Contains(txbBuscarCheckin.Text.ToLower())
                        || checkinsFromNow[i].client.matricula.ToLower().Contains(txbBuscarCheckin.Text.ToLower()))
                    {
                        cks.Add(checkinsFromNow[i]);
                    }
                }
            }
            dagCheckins.ItemsSource = cks;
            // The count is read from the grid after the new source is bound, so it matches the
            // filtered result.
            lbStatus.Content = dagCheckins.Items.Count.ToString() + " registros en ésta búsqueda.";
        }

        /// <summary>
        /// Shared by both view radio buttons and told apart by Name: rbCheckinTodos shows
        /// checkinsFromNow, any other shows todayCheckins. The search text is cleared so it does
        /// not disagree with the list shown.
        /// </summary>
        private void rbCheckinDia(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            txbBuscarCheckin.Clear();
            if (btn.Name == "rbCheckinTodos")
            {
                dagCheckins.ItemsSource = checkinsFromNow;
                lbStatus.Content = dagCheckins.Items.Count.ToString() + " elementos en la lista.";
            }
            else
            {
                dagCheckins.ItemsSource = todayCheckins;
                lbStatus.Content = dagCheckins.Items.Count.ToString() + " Checkins hoy";
            }
        }

        /// <summary>
        /// Opening a check-in hides the list and the client search row and shows the client form.
        /// The client is read again by id, so the form shows the stored record rather than the copy
        /// inside the check-in row. nuevoFolio is set to false so that btnNext loads this
        /// reservation's rows.
        /// </summary>
        private void dagCheckins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dagCheckins.SelectedIndex != -1)
            {
                txbBuscarCheckin.Clear();
                rowCheckin.Height = new GridLength(0);
                rowFormulario.Height = GridLength.Auto;
                rowBuscarCte.Height = new GridLength(0);
                Checkin checkin = (Checkin)dagCheckins.SelectedItems[0];
                Client cliente = Client.SearchById(checkin.client.id);
                selectedClient = cliente;
                nuevoFolio = false;
                selectedDagCheckin = checkin;
                setFormData(cliente);
                
                // The folio's courtesy state comes from the stored reservation, so rooms added
                // later keep courtesy pricing.
                folioCortesia = checkin.reservation.is_courtesy;
            }
            else
            {
                // A cleared selection returns the screen to its starting state.
                ResetForm();
            }
           
        }

        /// <summary>
        /// Copies a client into the form and shows the fields for its type. IMSS clients get the
        /// matricula, enrollment and Tarjeton controls. For tourists these are set to Hidden, which
        /// keeps their layout space. It also enables the document buttons and shows Editar and
        /// Next, so every path that picks a client goes through here.
        /// </summary>
        private void setFormData(Client cliente) {
            
            selectedClient = cliente;
            if (cliente.isImss)
            {
                txbMatricula.Text = cliente.matricula;
                txbEnrollment.Text = cliente.enrollment;
                rbIsImss.IsChecked = true;
                rbIsTurista.IsChecked = false;
                txbMatricula.Visibility = Visibility.Visible;
                txbEnrollment.Visibility = Visibility.Visible;
                lblAdscripcion.Visibility = Visibility.Visible;
                lblMatricula.Visibility = Visibility.Visible;
                bnTarjeton.Visibility = Visibility.Visible;
            }
            else
            {
                rbIsImss.IsChecked = false;
                rbIsTurista.IsChecked = true;
                txbMatricula.Visibility = Visibility.Hidden;
                txbEnrollment.Visibility = Visibility.Hidden;
                lblAdscripcion.Visibility = Visibility.Hidden;
                lblMatricula.Visibility = Visibility.Hidden;
                bnTarjeton.Visibility = Visibility.Hidden;
            }
            bnTarjeton.IsEnabled = true;
            bnIfe.IsEnabled = true;
            bnEditarCte.Visibility = Visibility.Visible;
            btnNext.Visibility = Visibility.Visible;
            txbName.Text = cliente.name;
            txbPhone.Text = cliente.phone;
            txbEmail.Text = cliente.email;
            txbAddress.Text = cliente.address;
            txbCity.Text = cliente.city;
            txbPostalCode.Text = cliente.postal_code;
            // Both icons start gray, and each type the client has stored turns its own green.
            icTarjeton.Foreground = icINE.Foreground = Brushes.Gray;
            foreach (Attachment item in selectedClient.attachments)
            {
                if (item.Type == "Tarjeton")
                {
                    icTarjeton.Foreground = Brushes.DarkGreen;
                }

                if (item.Type == "INE")
                {
                    icINE.Foreground = Brushes.DarkGreen;
                }

            }
        }


        #endregion

        #region HABITACION

        /// <summary>
        /// Builds checkins for the room panel. For an existing folio it loads every check-in, keeps
        /// those of this client and of the selected reservation, and takes the notes from the first
        /// one. That step needs the reservation to have at least one row. The courtesy checkbox is
        /// hidden there because courtesy comes from the stored reservation. A new folio starts
        /// empty and shows Reservar.
        /// </summary>
        public void setCheckinRooms()
        {
            if (!nuevoFolio)
            {
                var lista = Checkin.GetAllCheckins().Where(x => x.client.id == selectedClient.id).Where(x => x.reservation.id == selectedDagCheckin.reservation.id);
                checkins = new ObservableCollection<Checkin>(lista);
                txbNotasCheckin.Text = checkins[0].reservation.notes;
                cbxCortesia.Visibility = Visibility.Hidden;

            }
            else
            {
                checkins = new ObservableCollection<Checkin>();
                bnReservar.Visibility = Visibility.Visible;
            }
            // Rows added before Regresar and not saved yet are shown again.
            foreach (Checkin item in checkinsToDb)
            {
                checkins.Add(item);
            }
            // Refreshes the total and deposit labels from the rebuilt list.
            calcularTotal();
        }

        /// <summary>
        /// Toggles the IMSS-only fields by the clicked button's Name and moves focus to the first
        /// field that button's client type has to fill.
        /// </summary>
        private void rbClientType_Click(object sender, RoutedEventArgs e)
        {
            string name = (sender as RadioButton).Name;
            switch (name)
            {
                case "rbIsImss":
                    bnTarjeton.Visibility = Visibility.Visible;
                    txbMatricula.Visibility = Visibility.Visible;
                    txbEnrollment.Visibility = Visibility.Visible;
                    lblAdscripcion.Visibility = Visibility.Visible;
                    lblMatricula.Visibility = Visibility.Visible;
                    txbMatricula.Focus();
                    break;
                case "rbIsTurista":
                    bnTarjeton.Visibility = Visibility.Hidden;
                    txbMatricula.Visibility = Visibility.Hidden;
                    txbEnrollment.Visibility = Visibility.Hidden;
                    lblAdscripcion.Visibility = Visibility.Hidden;
                    lblMatricula.Visibility = Visibility.Hidden;
                    txbName.Focus();
                    break;
            }
        }

        /// <summary>
        /// Computes what is still owed on the folio and writes the labels. Only rows in reservado,
        /// en proceso or por pagar count (case-insensitive), so paid or finished rows add nothing.
        /// A counted row adds its Subtotal, plus one deposit when tieneDeposito is set. Example:
        /// two rows with subtotals 800 and 1000, the second with a deposit of 200, give a total of
        /// 2000 and a deposit label of 200 for 1 room.
        /// </summary>
        private void calcularTotal()
        {
            // Expects at least one service named Deposito; its first match gives the deposit
            // prices, and an empty result makes the index below throw.
            List<Service> deposito = Service.SearchByName("Deposito");

            double costoDeposito = (selectedClient.isImss) ? deposito[0].cost_imss : deposito[0].cost_tourist;
            double Total = 0;
            int depositoCount = 0;
            if (checkins.Count > 0)
            {
                foreach (Checkin checkin in checkins)
                {
                    // After the first courtesy row, the courtesy deposit price stays in effect for
                    // the rest of the loop and for the deposit label.
                    if (checkin.reservation.is_courtesy)
                    {
                        costoDeposito = deposito[0].cost_courtesy;
                    }

                    switch (checkin.status.ToLower())
                    {
                        case "reservado":
                        case "en proceso":
                        case "por pagar":
                            if (checkin.tieneDeposito)
                            {
                                Total += checkin.Subtotal + costoDeposito;
                                depositoCount++;
                            }
                            else
                            {
                                Total += (checkin.Subtotal);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            lbDepositoCount.Content = String.Format("Depósito {0} cuarto(s):", depositoCount);
            // The deposit label uses the last value of costoDeposito for every counted deposit.
            labelDeposito.Content = String.Format("$ {0:N}", costoDeposito * depositoCount);
            labelTotal.Content = String.Format("$ {0:N}", Total);
            lbStatus.Content = dagHabitaciones.Items.Count.ToString() + " habitacion(es) en este check in.";
        }
        #endregion

        #region FORMULARIO Y BOTONES PRINCIPALES
        /// <summary>
        /// Starts a new folio. It shows the client form with the search row, clears the client
        /// fields, and loads all active clients under a wait cursor. clientList is then the cache
        /// that tbBuscarCte_KeyUp filters, so the database is queried once per new folio.
        /// </summary>
        private void bnNuevoCheckIn_Click(object sender, RoutedEventArgs e)
        {
            nuevoFolio = true;
            rowCheckin.Height = new GridLength(0);
            rowFormulario.Height = GridLength.Auto;
            rowBuscarCte.Height = GridLength.Auto;
            txbName.Text = "";
            txbPhone.Text = "";
            txbEmail.Text = "";
            txbAddress.Text = "";
            txbCity.Text = "";
            txbPostalCode.Text = "";
            txbMatricula.Text = "";
            txbEnrollment.Text = "";
            tbBuscarCte.IsEnabled = true;
            using (WaitCursor wait = new WaitCursor()) {
                clientList = Client.GetAllActive();
                dagClientSearch.ItemsSource = clientList;
            }
        }

        /// <summary>
        /// Picks a client from the search results. setFormData runs before LoadAttachments, so the
        /// loop below repaints the document icons from the freshly loaded attachments. The name is
        /// echoed in the search box and the attach panel is shown.
        /// </summary>
        private void dagClientSearch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            if (dagClientSearch.SelectedIndex > -1)
            {
                boClientSearch.Visibility = Visibility.Collapsed;
                selectedClient = (Client)dagClientSearch.SelectedItem;
                setFormData(selectedClient);
                tbBuscarCte.Text = selectedClient.name;

                selectedClient.LoadAttachments();
                stpAdjuntar.Visibility = Visibility.Visible;
                foreach (Attachment item in selectedClient.attachments)
                {
                    if (item.Type == "Tarjeton")
                    {
                        icTarjeton.Foreground = Brushes.DarkGreen;
                    }
                    else if (item.Type == "INE")
                    {
                        icINE.Foreground = Brushes.DarkGreen;
                    }
                }
            }
        }

        /// <summary>
        /// Filters the cached clientList by a case-insensitive substring of the name on each key
        /// release. Seleccionar turns on only when there are results and one of them is selected,
        /// and its caption says "Sin resultados" when the list is empty.
        /// </summary>
        private void tbBuscarCte_KeyUp(object sender, KeyEventArgs e)
        {
            boClientSearch.Visibility = Visibility.Visible;
            dagClientSearch.ItemsSource = clientList.Where(c => c.name.ToLower().Contains(tbBuscarCte.Text.ToLower())).ToList();
            bnSeleccionarCte.IsEnabled = dagClientSearch.Items.Count > 0 && dagClientSearch.SelectedIndex > -1;
            bnSeleccionarCte.Content = (dagClientSearch.Items.Count == 0) ? "Sin resultados" : "Seleccionar";
        }

        private void dagClientSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bnSeleccionarCte.IsEnabled = dagClientSearch.SelectedIndex > -1;
        }

        /// <summary>
        /// Prepares the form for a client not in the list. Fields are enabled and Guardar is shown.
        /// As long as clientHasChanged is false, Guardar inserts a new client rather than updating
        /// one. The search box is disabled so the typed data is not replaced by a search pick.
        /// </summary>
        private void bnNuevoCte_Click(object sender, RoutedEventArgs e)
        {
            bnGuardarCte.Visibility = Visibility.Visible;
            boClientSearch.Visibility = Visibility.Collapsed;
            habilitarFormulario(true);
            bnTarjeton.IsEnabled = true;
            bnIfe.IsEnabled = true;
            clientIsNew = true;
            tbBuscarCte.Text = "";
            tbBuscarCte.IsEnabled = false;
            txbMatricula.Focus();
        }

        /// <summary>
        /// Unlocks the form for changing the current client. Editar and Next stay disabled until
        /// Guardar succeeds, so the room panel cannot be opened with unsaved edits.
        /// clientHasChanged makes Guardar update selectedClient.
        /// </summary>
        private void bnEditarCte_Click(object sender, RoutedEventArgs e)
        {
            habilitarFormulario(true);
            bnEditarCte.IsEnabled = false;
            btnNext.IsEnabled = false;
            bnGuardarCte.Visibility = Visibility.Visible;
            rowBuscarCte.Height = new GridLength(0);
            clientHasChanged = true;
            txbName.Focus();
        }

        /// <summary>
        /// Saves the client form. It validates first and, on failure, leaves every control as it
        /// was. On success it locks the form and restores Editar and Next. It then updates the
        /// current client when editing, or otherwise inserts a new one and makes it the selected
        /// client.
        /// </summary>
        private void bnGuardarCte_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidarInfoCliente())
            {
                MessageBox.Show("Información de cliente no valida, favor de verificar los datos.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            bnEditarCte.IsEnabled = true;
            bnEditarCte.Visibility = Visibility.Visible;
            bnGuardarCte.Visibility = Visibility.Hidden;
            btnNext.IsEnabled = true;
            btnNext.Visibility = Visibility.Visible;
            tbBuscarCte.IsEnabled = true;
            habilitarFormulario(false);
            if (clientHasChanged)
            {
                selectedClient.name = txbName.Text;
                selectedClient.matricula = txbMatricula.Text;
                selectedClient.enrollment = txbEnrollment.Text;
                selectedClient.email = txbEmail.Text;
                selectedClient.phone = txbPhone.Text;
                selectedClient.address = txbAddress.Text;
                selectedClient.city = txbCity.Text;
                selectedClient.postal_code = txbPostalCode.Text;
                // Only the text fields are copied here; the client type is not written to the
                // record.
                selectedClient.Save();
            }
            else
            {
                Client newClient = new Client()
                {
                    name = txbName.Text,
                    matricula = txbMatricula.Text,
                    enrollment = txbEnrollment.Text,
                    email = txbEmail.Text,
                    phone = txbPhone.Text,
                    address = txbAddress.Text,
                    city = txbCity.Text,
                    postal_code = txbPostalCode.Text,
                    is_blacklisted = false
                };
                newClient.Insert();
                // Later steps such as pricing and receipts use the inserted client from here on.
                selectedClient = newClient;
            }
            clientHasChanged = false;

            // Once a client has been saved, creating another is no longer offered on this folio.
            bnNuevoCte.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// IMSS clients need a matricula. Every client needs a name of at least 3 characters after
        /// trimming and a phone that is not blank. For example, "Al" fails and " Ana " passes.
        /// </summary>
        private bool ValidarInfoCliente()
        {
            if ((bool)rbIsImss.IsChecked && txbMatricula.Text.Trim() == "")
            {
                return false;
            }
            if (txbName.Text.Trim().Length < 3 || txbPhone.Text.Trim() == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Goes back from the room panel to the client form and reopens both dates. checkins and
        /// checkinsToDb are kept, so pressing Next again shows the same rows.
        /// </summary>
        private void bnRegresar_Click(object sender, RoutedEventArgs e)
        {
            rowFormulario.Height = GridLength.Auto;
            rowHabitacion.Height = new GridLength(0);
            fechaEntrada.IsEnabled = true;
            fechaSalida.IsEnabled = true;
        }

        /// <summary>
        /// Leaves the client form and returns to the check-in list, dropping unsaved work.
        /// </summary>
        private void btnClienteAtras_Click(object sender, RoutedEventArgs e)
        {
            ResetForm();
        }

        /// <summary>
        /// Returns the screen to its start. It reloads today's and upcoming check-ins, shows
        /// today's list, and clears every piece of folio state: the rows, pending inserts, swapped
        /// rooms, cost difference, courtesy and new-folio flags. It also collapses every panel but
        /// the list. It runs after every save, cancel or deselection.
        /// </summary>
        public void ResetForm()
        {
            dagCheckins.ItemsSource = null;
            todayCheckins = Checkin.GetTodayCheckins();
            checkinsFromNow = Checkin.GetCheckInsFromNow();
            dagCheckins.ItemsSource = todayCheckins;
            // checkins is null until setCheckinRooms runs, so handlers that read it depend on Next
            // having been pressed first.
            checkins = null;
            cuartoEditado = false;
            checkinsToDb = new ObservableCollection<Checkin>();
            cuartosCambiados = new List<int>();
            diferenciaCosto = 0;
            lbStatus.Content = dagCheckins.Items.Count.ToString() + " Checkins hoy";
            rbCheckinHoy.IsChecked = true;
            rbCheckinTodos.IsChecked = false;
            rowCheckin.Height = new GridLength(1, GridUnitType.Star);
            rowFormulario.Height = new GridLength(0, GridUnitType.Pixel);
            rowBuscarCte.Height = new GridLength(40, GridUnitType.Pixel);
            habilitarFormulario(false);
            rowHabitacion.Height = new GridLength(0, GridUnitType.Pixel);
            // A new folio starts with no exit date; its rooms load once both dates are chosen.
            fechaSalida.SelectedDate = null;
            // Today is not after today, so the entry-date handler skips its check of checkins,
            // which is null at this point; with no exit date, it also loads no rooms.
            fechaEntrada.SelectedDate = DateTime.Today;
            // Clears any entry-date limit left by a previous exit date, keeping only past days
            // blocked.
            bloquearFecha(defaultFecha);
            bnEditarCte.Visibility = Visibility.Hidden;
            bnGuardarCte.Visibility = Visibility.Hidden;
            btnNext.Visibility = Visibility.Hidden;
            btnEliminarCheckin.Visibility = Visibility.Hidden;
            btnCambiarCuarto.Visibility = Visibility.Hidden;
            txbNotasCheckin.Clear();
            txtPersonas.Clear();
            txtKids.Clear();
            nuevoFolio = false;
            folioCortesia = false;
        }

        /// <summary>
        /// Enables or disables every client field together; the form is editable only while
        /// creating or editing a client.
        /// </summary>
        public void habilitarFormulario(bool toggle)
        {
            rbIsImss.IsEnabled = toggle;
            rbIsTurista.IsEnabled = toggle;
            txbMatricula.IsEnabled = toggle;
            txbEmail.IsEnabled = toggle;
            txbName.IsEnabled = toggle;
            txbEnrollment.IsEnabled = toggle;
            txbPhone.IsEnabled = toggle;
            txbAddress.IsEnabled = toggle;
            txbCity.IsEnabled = toggle;
            txbPostalCode.IsEnabled = toggle;
        }

        /// <summary>
        /// Enables or disables every control used to add a room. These are on only while both dates
        /// are set and no calendar is open, and they are turned off again after each room is added.
        /// </summary>
        public void roomControlsEnable(bool toggle)
        {
            cbRoomType.IsEnabled = toggle;
            cbRoomNumber.IsEnabled = toggle;
            cbFloor.IsEnabled = toggle;
            bnAgregar.IsEnabled = toggle;
            cbxValetParking.IsEnabled = toggle;
            cbxDeposito.IsEnabled = toggle;
            txtPersonas.IsEnabled = toggle;
            txtKids.IsEnabled = toggle;
        }
        #endregion

        #region AGREGAR HABITACION
        /// <summary>
        /// Opens the room panel for the selected client. A blacklisted client gets a generic "no
        /// rooms" message and stays on the form. For a folio whose first row is saved, it loads the
        /// rooms free over that row's dates. The dates are locked when the folio is courtesy or has
        /// any paid row, and Cancelar reserva is offered only when the first row is "Reservado". A
        /// new folio gets open dates and no cancel option.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (selectedClient.is_blacklisted) MessageBox.Show("No hay cuartos disponibles", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            else
            {
                setCheckinRooms();
                if (checkins.Count > 0 && checkins[0].id != 0 && checkins != null)
                {
                    cuartos = Room.GetAllAvailable(checkins[0].starts_at, checkins[0].ends_at);
                    cbRoomType.ItemsSource = Service.SearchByType("Cuarto");
                    cbRoomType.SelectedIndex = 0;
                    // Groups the rooms by floor through wrapper<string> and turns each group into
                    // a Room that carries only the floor, sorted, to list one entry per floor.
                    cbFloor.ItemsSource = cuartos.GroupBy(c => new wrapper<string>(c.floor)).OrderBy(x => x.Key.floor).Select(x => new Room() { floor = x.Key.floor }).ToList();
                    cbFloor.SelectedIndex = 0;
                    cbRoomNumber.ItemsSource = cuartos.OrderBy(c => c.room_number);
                    cbRoomNumber.SelectedIndex = 0;
                    Checkin pagado = checkins.Where(x => x.status == "Pagado" 
                        || x.status == "Reservado Pagado").FirstOrDefault();
                    if (checkins[0].reservation.is_courtesy || pagado != null)
                    {
                        fechaEntrada.IsEnabled = false;
                        fechaSalida.IsEnabled = false;
                    }
                    else
                    {
                        fechaEntrada.IsEnabled = true;
                        fechaSalida.IsEnabled = true;
                    }

                    if (checkins[0].status != "Reservado")
                    {
                        btnCancelarReserva.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        btnCancelarReserva.Visibility = Visibility.Visible;
                    }
                    

                    
                }
                else
                {
                    fechaEntrada.IsEnabled = true;
                    fechaSalida.IsEnabled = true;
                    btnCancelarReserva.Visibility = Visibility.Hidden;
                }
                rowFormulario.Height = new GridLength(0);
                rowHabitacion.Height = GridLength.Auto;

                // Binding the live collection lets added or removed rows show up in the grid
                // without rebinding.
                dagHabitaciones.ItemsSource = checkins;
                // Lists active users with the role "Revisor" for the receipt, preselecting the
                // first.
                cbRevision.ItemsSource = User.GetAll().Where(u => u.role == "Revisor" && u.is_active);
                cbRevision.SelectedIndex = 0;
                // Room controls wait for both dates to be set again, through the date handlers or
                // a calendar closing.
                roomControlsEnable(false);
            }
            lbStatus.Content = dagHabitaciones.Items.Count.ToString() + " habitacion(es) en este check in.";
        }


        /// <summary>
        /// Adds the room chosen in the combos to the folio. Adults and kids must parse as integers;
        /// an empty or non-numeric box shows a warning and stops. A room already on the folio is
        /// refused. The new row joins the folio's saved reservation when the first row is saved,
        /// with status "Por Pagar". Otherwise it gets a new Reservation and "En proceso". Both
        /// dates must be set.
        /// </summary>
        private void bnAgregar_Click(object sender, RoutedEventArgs e)
        {
            int cantidadAdultos;
            try
            {
                cantidadAdultos = int.Parse(txtPersonas.Text);
            }
            catch
            {
                MessageBox.Show("Número de adultos en habitación no válido.", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            int cantidadKids;
            try
            {
                cantidadKids = int.Parse(txtKids.Text);
            }
            catch
            {
                MessageBox.Show("Número de niños en habitación no válido.", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Looks up the full room record in cuartos by the room number shown in the combo.
            Room cuarto = cuartos.Find(c => c.room_number == (cbRoomNumber.SelectedItem as Room).room_number);
            Service tipoCuarto = cuarto.service;
            Reservation nuevaReservación = new Reservation();

            Checkin checkinTemporal = new Checkin();
            if (checkins.Count > 0)
            {
                checkinTemporal = checkins.First();
            }

            double cost = 0;

            // The courtesy choice is folio-wide. Ticking it, or an earlier courtesy room, prices
            // this room at courtesy cost and locks the checkbox. Otherwise the checkbox is hidden,
            // and the price follows the client type: IMSS or tourist.
            if (cbxCortesia.IsChecked.Value || folioCortesia)
            {
                cost = tipoCuarto.cost_courtesy;
                folioCortesia = true;
                cbxCortesia.IsEnabled = false;
            }
            else
            {
                cbxCortesia.Visibility = Visibility.Hidden;
                folioCortesia = false;
                cost = (selectedClient.isImss) ? tipoCuarto.cost_imss : tipoCuarto.cost_tourist;
            }

            if (checkins.Count > 0)
            {
                foreach (Checkin item in checkins)
                {
                    if (cuarto.id == item.room.id)
                    {
                        MessageBox.Show("Ya tiene ese cuarto seleccionado en la lista", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
            }
            if (fechaEntrada.SelectedDate != null)
            {
                if (fechaSalida.SelectedDate != null)
                {
                    Checkin checkinManage = new Checkin()
                    {
                        starts_at = (DateTime)fechaEntrada.SelectedDate,
                        ends_at = (DateTime)fechaSalida.SelectedDate,
                        user = new User() { id = User.AuthUser.id },
                        client = selectedClient,
                        reservation = (checkins.Count > 0 && checkinTemporal.id != 0) ? checkinTemporal.reservation : nuevaReservación,
                        room = cuarto,
                        cost = cost,
                        status = (checkins.Count > 0 && checkinTemporal.id != 0) ? "Por Pagar" : "En proceso",
                        hasValetParking = (bool)cbxValetParking.IsChecked,
                        tieneDeposito = (bool)cbxDeposito.IsChecked,
                        Persons = cantidadAdultos,
                        Kids = cantidadKids

                    };
                    // The flag is written on the reservation object the row points to, which for a
                    // saved folio is the one shared with its first row.
                    checkinManage.reservation.is_courtesy = folioCortesia;
                    // The row goes to checkinsToDb, to be inserted on Reservar or Imprimir, and to
                    // checkins, for the grid and the total.
                    checkinsToDb.Add(checkinManage);
                    checkins.Add(checkinManage);
                    calcularTotal();
                    cbxCortesia.IsChecked = false;
                    cbxValetParking.IsChecked = false;
                    cbxDeposito.IsChecked = false;
                    // Another room can be added only after a date calendar is closed with both
                    // dates set.
                    roomControlsEnable(false);
                }
                else
                {
                    MessageBox.Show("Selecciona fecha de entrada y de salida para ésta habitación", "Datos incompletos");
                }
            }
            else
            {
                MessageBox.Show("Selecciona fecha de entrada y de salida para ésta habitación", "Datos incompletos");
            }
            lbStatus.Content = dagHabitaciones.Items.Count.ToString() + " habitacion(es) en este check in.";
        }

        /// <summary>
        /// Restricts the floor list to floors that have free rooms of the chosen room type.
        /// Selecting floor 0 then triggers cbFloor_SelectionChanged, which fills the room numbers.
        /// With no type selected, the floor list stays empty.
        /// </summary>
        private void cbRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Service tipoHabitacion = (sender as ComboBox).SelectedItem as Service;
            cbFloor.ItemsSource = null;
            if (tipoHabitacion != null)
            {
                cbFloor.ItemsSource = cuartos.Where(c => c.service.id == tipoHabitacion.id)
                    .GroupBy(c => new wrapper<string>(c.floor)).OrderBy(c => c.Key.floor)
                    .Select(x => new Room() { floor = x.Key.floor }).ToList();
                cbFloor.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lists free rooms of the chosen type on the chosen floor. While a grid row is being
        /// edited, Cambiar cuarto is shown when the folio's first row, not the selected one, is
        /// reserved or paid.
        /// </summary>
        private void cbFloor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Room piso = (sender as ComboBox).SelectedItem as Room;
            Service tipoHabitacion = cbRoomType.SelectedItem as Service;
            cbRoomNumber.ItemsSource = null;
            if (piso != null && tipoHabitacion != null)
            {
                cbRoomNumber.ItemsSource = cuartos.Where(c => c.floor == piso.floor).Where(c => c.service.id == tipoHabitacion.id);
                cbRoomNumber.SelectedIndex = 0;

                if (cuartoEditado)
                {
                    string status = checkins[0].status;
                    if (status.Equals("Reservado") || status.Equals("Reservado Pagado") || status.Equals("Pagado"))
                    {
                        btnCambiarCuarto.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a new entry date. Exit dates up to the entry date are blocked. For an entry
        /// after today, Reservar is shown only when no row on the folio starts exactly at today's
        /// midnight. When both dates are set, the free rooms are reloaded and the combos reset, so
        /// rooms are always picked for the current range.
        /// </summary>
        private void fechaEntrada_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            bool tieneHabitacionHoy = false;
            // This call casts the entry date to DateTime, so it relies on the entry date never
            // being cleared.
            bloquearFecha(fechaEntradaSet);
            if (fechaEntrada.SelectedDate > DateTime.Today)
            {
                if (checkins.Count > 0)
                {
                    foreach (var item in checkins)
                    {
                        if (item.starts_at == DateTime.Today)
                        {
                            tieneHabitacionHoy = true;
                        }
                    }
                    bnReservar.Visibility = tieneHabitacionHoy ? Visibility.Hidden : Visibility.Visible;
                }
            }
            if (fechaEntrada.SelectedDate != null && fechaSalida.SelectedDate != null)
            {
                cuartos = Room.GetAllAvailable(fechaEntrada.SelectedDate, fechaSalida.SelectedDate);
                cbRoomType.ItemsSource = Service.SearchByType("Cuarto");
                cbRoomType.SelectedIndex = 0;
                cbFloor.ItemsSource = cuartos.GroupBy(c => new wrapper<string>(c.floor)).OrderBy(x => x.Key.floor).Select(x => new Room() { floor = x.Key.floor }).ToList();
                cbFloor.SelectedIndex = 0;
                cbRoomNumber.ItemsSource = cuartos.OrderBy(c => c.room_number);
                cbRoomNumber.SelectedIndex = 0;
                roomControlsEnable(true);
            }
        }

        /// <summary>
        /// Reacts to a new exit date. Entry dates from the exit date on are blocked. When both
        /// dates are set, the free rooms and combos are reloaded as for the entry date.
        /// </summary>
        private void fechaSalida_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fechaSalida.SelectedDate != null)
            {
                bloquearFecha(fechaSalidaSet);
            }
            if (fechaEntrada.SelectedDate != null && fechaSalida.SelectedDate != null)
            {
                cuartos = Room.GetAllAvailable(fechaEntrada.SelectedDate, fechaSalida.SelectedDate);
                cbRoomType.ItemsSource = Service.SearchByType("Cuarto");
                cbRoomType.SelectedIndex = 0;
                cbFloor.ItemsSource = cuartos.GroupBy(c => new wrapper<string>(c.floor)).OrderBy(x => x.Key.floor).Select(x => new Room() { floor = x.Key.floor }).ToList();
                cbFloor.SelectedIndex = 0;
                cbRoomNumber.ItemsSource = cuartos.OrderBy(c => c.room_number);
                cbRoomNumber.SelectedIndex = 0;
                roomControlsEnable(true);
            }
        }

        /// <summary>
        /// Removes the selected room row. A saved row that is paid, reserved-paid or finished is
        /// refused with a message. Any other saved row is removed from the list and deleted from
        /// the database. A row added in this session is only dropped from both lists. The grid is
        /// unbound first and rebound at the end so it redraws. An empty folio reopens the courtesy
        /// choice.
        /// </summary>
        private void btnEliminarCheckin_Click(object sender, RoutedEventArgs e)
        {
            dagHabitaciones.ItemsSource = null;
            if (selectedCheckin != null)
            {
                if (selectedCheckin.id != 0)
                {
                    try
                    {
                        // Statuses are compared in lower case, so "Pagado" and "pagado" are
                        // refused alike.
                        switch (selectedCheckin.status.ToLower())
                        {
                            case "pagado":
                                MessageBox.Show("Este cuarto ya esta siendo ocupado, en todo caso cambie de habitacion en pantalla de cuartos o haga checkout anticipado para devolver el dinero", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                break;
                            case "reservado pagado":
                                MessageBox.Show("Este cuarto ya ha sido pagado, si prefiere, puede cambiar de habitacion o hacer checkout anticipado", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                break;
                            case "terminado":
                                MessageBox.Show("El cuarto ya ha sido entregado en la fecha especificada (o antes), por lo que no se puede borrar el registro", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                break;

                            default:
                                checkins.Remove(selectedCheckin);
                                selectedCheckin.Delete();
                                btnEliminarCheckin.Visibility = Visibility.Hidden;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // A failed delete on a finished row shows the finished message; any other
                        // failure shows a bare error.
                        if (selectedCheckin.status.ToLower() == "terminado")
                        {
                            MessageBox.Show("El cuarto ya ha sido entregado en la fecha especificada (o antes), por lo que no se puede borrar el registro", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        else
                        {
                            MessageBox.Show("Error", "Error", MessageBoxButton.OK);
                        }
                    }

                }
                if (checkinsToDb.Contains(selectedCheckin))
                {
                    checkins.Remove(selectedCheckin);
                    checkinsToDb.Remove(selectedCheckin);
                }
            }
            dagHabitaciones.ItemsSource = checkins;
            btnEliminarCheckin.Visibility = Visibility.Hidden;
            // The grid is reloaded with no row selected, so no room is being edited.
            cuartoEditado = false;
            if (checkins.Count < 1)
            {
                cbxCortesia.Visibility = Visibility.Visible;
                cbxCortesia.IsEnabled = true;
                folioCortesia = false;
            }
            calcularTotal();
        }

        /// <summary>
        /// Keeps the entry date before the exit date. With entry day D set, the exit calendar
        /// blocks the past plus today through D, so D+1 is the first possible exit. With exit day E
        /// set, the entry calendar blocks the past and E onward. The default option clears only the
        /// entry limits back to past days.
        /// </summary>
        public void bloquearFecha(int opcion)
        {
            switch (opcion)
            {
                case fechaEntradaSet:
                    fechaSalida.BlackoutDates.Clear();
                    fechaSalida.BlackoutDates.AddDatesInPast();
                    fechaSalida.BlackoutDates.Add(new CalendarDateRange(DateTime.Today, (DateTime)fechaEntrada.SelectedDate));
                    break;

                case fechaSalidaSet:
                    fechaEntrada.BlackoutDates.Clear();
                    fechaEntrada.BlackoutDates.AddDatesInPast();
                    fechaEntrada.BlackoutDates.Add(new CalendarDateRange((DateTime)fechaSalida.SelectedDate, DateTime.MaxValue));
                    break;

                case defaultFecha:
                    fechaEntrada.BlackoutDates.Clear();
                    fechaEntrada.BlackoutDates.AddDatesInPast();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Remembers the picked row and its index for delete and room change, and opens the room
        /// combos so a replacement can be chosen. A cleared selection leaves these values as they
        /// were.
        /// </summary>
        private void dagHabitaciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dagHabitaciones.SelectedIndex > -1)
            {
                btnEliminarCheckin.Visibility = Visibility.Visible;
                cuartoEditado = true;
                cbRoomType.IsEnabled = true;
                cbFloor.IsEnabled = true;
                cbRoomNumber.IsEnabled = true;
                selectedCheckin = (Checkin)dagHabitaciones.SelectedItem;
                selectedCheckinIndex = dagHabitaciones.SelectedIndex;
            }
        }

        /// <summary>
        /// Pays and prints the folio. It checks the client fields and requires at least one room.
        /// New rows are marked paid and inserted, and swapped rooms are released. A swap difference
        /// is logged as a refund or charge with its own receipt, and the previously saved rows are
        /// marked paid and updated with the notes. An income is logged for a nonzero total, and the
        /// receipts follow.
        /// </summary>
        private void bnImprimirCheckin_Click(object sender, RoutedEventArgs e)
        {
            // The total is read back from its label: "$ 2,000.00" loses the "$" and parses as
            // 2000, using the same culture that formatted it.
            double Total = double.Parse(labelTotal.Content.ToString().Replace("$", ""));
            int folio = 0;
            User revisor = (User)cbRevision.SelectedItem;
            // Every client field must be filled, except the IMSS-only fields for a client that is
            // not IMSS; validarTextBox decides this.
            if (validarTextBox(txbMatricula) && validarTextBox(txbEmail)
                && validarTextBox(txbName) && validarTextBox(txbEnrollment)
                && validarTextBox(txbPhone) && validarTextBox(txbAddress)
                && validarTextBox(txbCity) && validarTextBox(txbPostalCode))
            {
                if ((bool)rbIsImss.IsChecked || (bool)rbIsTurista.IsChecked)
                {
                    if (checkins.Count > 0)
                    {
                        // The status before anything is marked paid decides which receipt
                        // generarPDF prints.
                        string statusPrevio = checkins[0].status;
                        if (checkinsToDb.Count > 0)
                        {
                            // Marking before the insert stores the new rows as Pagado or Reservado
                            // Pagado, and Save returns the folio number.
                            statusPagado(checkinsToDb);
                            folio = Checkin.Save(checkinsToDb, txbNotasCheckin.Text);
                        }
                        for (int i = 0; i < cuartosCambiados.Count; i++)
                        {
                            // Free every room swapped out during this session, whatever the
                            // difference. The list is then emptied so the rooms are not released
                            // twice.
                            Room.UpdateStatus(cuartosCambiados[i], "Disponible");
                        }
                        cuartosCambiados = new List<int>();
                        if (diferenciaCosto != 0)
                        {
                            // The sign of diferenciaCosto picks the direction: above zero is a
                            // refund, logged as a negative movement, below zero is an extra
                            // charge. The receipt prints the absolute amount.
                            string opcion = (diferenciaCosto > 0) ? "Devolución" : "Cobro";
                            bool resta = diferenciaCosto > 0;
                            string description = opcion + " por cambio de habitación";
                            Log.Movement(MainWindow.AuthUser.id, checkins[0].id, opcion, description, -diferenciaCosto);
                            Log.Event(MainWindow.AuthUser.id, selectedClient.id, checkins[0].id, null, opcion, "Cambio de habitación", true);
                            PDFGenerator.CrearReciboDevolucionCobro(selectedClient, Math.Abs(diferenciaCosto), resta, "Ajuste por cambio de habitación");
                            diferenciaCosto = 0;
                            // Mark every room still on the folio as occupied.
                            for (int i = 0; i < checkins.Count; i++)
                            {
                                Room.UpdateStatus(checkins[i].room.id, "Ocupado");
                            }
                        }
                        // CREA CHECKIN PARA RECIBO INDIVIDUAL
                        folio = (folio.Equals(0)) ? checkins[0].reservation.id : folio;
                        // Copy of every row taken before separarCheckins takes the new rows out of
                        // checkins, so the receipt still lists the whole folio.
                        ObservableCollection<Checkin> checkinsLocal = new ObservableCollection<Checkin>();
                        foreach (Checkin item in checkins)
                        {
                            checkinsLocal.Add(item);
                        }
                        // CREA CHECKINS PARA ACTUALIZAR
                        separarCheckins();
                        statusPagado(checkins);
                        Checkin.Update(checkins, txbNotasCheckin.Text);

                        // The total is what calcularTotal counted as owed. When it is zero, only a
                        // receipt event is logged and no income is recorded.
                        if (Total != 0)
                        {
                            Log.Movement(MainWindow.AuthUser.id, null, "Ingreso Checkin", "Checkin a " + selectedClient.name, Total);
                            Log.Event(MainWindow.AuthUser.id, selectedClient.id, null, null, "Checkin/Recibo", String.Format("Checkin/Recibo folio: {0}, revisión por: {1}", folio, revisor.name), false);
                        }
                        else
                        {
                            Log.Event(MainWindow.AuthUser.id, selectedClient.id, null, null, "Recibo", String.Format("Recibo para Folio: {0}", folio), false);
                        }


                        generarPDF(checkinsLocal, statusPrevio, folio, revisor.name);
                        MessageBox.Show("Operación completada correctamente", "Éxito", MessageBoxButton.OK, MessageBoxImage.Information);
                        ResetForm();
                    }
                    else
                    {
                        MessageBox.Show("Asegúrese de agregar cuartos", "No hay cuartos seleccionados", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("Es necesario asegurarse que la información del cliente este completa", "Falta información", MessageBoxButton.OK);
                }
            }
            else
            {
                MessageBox.Show("Es necesario asegurarse que la información del cliente este completa", "Falta información", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Saves the rows added in this session as a reservation. They are set to "Reservado" and
        /// inserted, the number from Save is shown, and a reservation PDF is printed listing all
        /// rows on the folio. Only the client name is required here. Previously saved rows are not
        /// changed.
        /// </summary>
        private void bnReservar_Click(object sender, RoutedEventArgs e)
        {
            if (checkins.Count > 0)
            {
                string statusPrevio = checkins[0].status;
                if (validarTextBox(txbName))
                {
                    if (checkinsToDb.Count > 0)
                    {
                        statusReservado(checkinsToDb);
                        int reservationNumber = Checkin.Save(checkinsToDb, txbNotasCheckin.Text);
                        MessageBox.Show(String.Format("El número de reservación es: {0}", reservationNumber), "Reserva exitosa", MessageBoxButton.OK);
                        PDFGenerator.Reservacion(selectedClient, checkins, txbNotasCheckin.Text, reservationNumber);
                        ResetForm();
                    }
                    else
                    {
                        MessageBox.Show("Por favor, selecciona los cuartos que quieres reservar", "Error", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("Selecciona un usuario o introduce su nombre");
                }
            }
            else
            {
                MessageBox.Show("Por favor, selecciona los cuartos que quieres reservar", "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// A field passes when it has any text, even spaces only. Matricula and enrollment always
        /// pass for a client whose stored isImss flag is false; the radio buttons are not
        /// consulted.
        /// </summary>
        public bool validarTextBox(TextBox item)
        {
            if (!selectedClient.isImss && (item.Name == "txbEnrollment" || item.Name == "txbMatricula"))
            {
                return true;
            }
            else if (String.IsNullOrEmpty(item.Text))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes out of checkins every row that is also in checkinsToDb; checkinsToDb keeps its
        /// rows.
        /// </summary>
        public void separarCheckins()
        {
            for (int i = 0; i < checkinsToDb.Count; i++)
            {
                checkins.Remove(checkinsToDb[i]);
            }
        }
        #endregion

        /// <summary>
        /// Drops the folio being built and returns to the check-in list.
        /// </summary>
        private void bnCancelar_Click(object sender, RoutedEventArgs e)
        {
            ResetForm();
        }

        /// <summary>
        /// Room controls are off while either calendar is open, so a room cannot be added for a
        /// range that is still changing.
        /// </summary>
        private void fechaEntrada_CalendarOpened(object sender, RoutedEventArgs e)
        {
            roomControlsEnable(false);
        }

        private void fechaSalida_CalendarOpened(object sender, RoutedEventArgs e)
        {
            roomControlsEnable(false);
        }

        /// <summary>
        /// Reopens the room controls only when both dates are set.
        /// </summary>
        private void fechaEntrada_CalendarClosed(object sender, RoutedEventArgs e)
        {
            if (fechaEntrada.SelectedDate != null && fechaSalida.SelectedDate != null)
            {
                roomControlsEnable(true);
            }
        }

        /// <summary>
        /// Same rule as closing the entry calendar.
        /// </summary>
        private void fechaSalida_CalendarClosed(object sender, RoutedEventArgs e)
        {
            if (fechaEntrada.SelectedDate != null && fechaSalida.SelectedDate != null)
            {
                roomControlsEnable(true);
            }
        }

        /// <summary>
        /// Selecting all the text on any kind of focus lets a new search replace the old one.
        /// </summary>
        private void tbBuscarCte_GotFocus(object sender, RoutedEventArgs e)
        {
            tbBuscarCte.SelectAll();
        }

        private void tbBuscarCte_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            tbBuscarCte.SelectAll();
        }
        private void tbBuscarCte_GotMouseCapture(object sender, MouseEventArgs e)
        {
            tbBuscarCte.SelectAll();
        }

        /// <summary>
        /// Stores the client's Tarjeton file. An existing one is first offered for replacement: No
        /// stops, and Yes deletes it on the server and from the list. The user then picks a PDF,
        /// JPG or PNG file. Closing the dialog stops. After the upload succeeds, the attachment is
        /// added and its icon turns green. Any upload error shows a message and leaves the list as
        /// it was.
        /// </summary>
        private async void bnTarjeton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedClient == null)
            {
                MessageBox.Show("Seleccione primero un cliente.");
                return;
            }

            Attachment toDelete = selectedClient.HasAttachment("Tarjeton");
            if (toDelete != null)
            {
                MessageBoxResult res = MessageBox.Show("Este cliente ya tiene un archivo guardado ¿quiere eliminar el archivo actual y reemplazarlo?", "Some Title", MessageBoxButton.YesNo);
                if (res == MessageBoxResult.Yes)
                {
                    try
                    {
                        // The old file is removed from the server before the new one is uploaded.
                        // A failed delete uploads nothing.
                        await toDelete.Delete();
                        selectedClient.attachments.Remove(toDelete);
                        icTarjeton.Foreground = Brushes.Gray;
                    }
                    catch
                    {
                        MessageBox.Show("Error al eliminar archivo en el servidor");
                        return;
                    }
                }
                else if(res == MessageBoxResult.No)
                {
                    return;
                }
            }
            try
            {
                // The picker comes from Windows Forms; only an OK result continues.
                System.Windows.Forms.OpenFileDialog openfileDialog = new System.Windows.Forms.OpenFileDialog();
                openfileDialog.Filter = "Documento PDF|*.pdf|Imagenes (jpg, png)|*.jpg; *.png";
                if (openfileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                Attachment attachment = new Attachment()
                {
                    FileName = openfileDialog.FileName,
                    ClientId = selectedClient.id,
                    Type = "Tarjeton"
                };
                await attachment.Upload();
                selectedClient.attachments.Add(attachment);
                icTarjeton.Foreground = Brushes.DarkGreen;
                MessageBox.Show("Archivo guardado con éxito");
            }
            catch
            {
                MessageBox.Show("Error al subir archivo al servidor.");
            }
        }

        /// <summary>
        /// Same replace-then-upload flow as bnTarjeton_Click, for the "INE" document type and its
        /// icon.
        /// </summary>
        private async void bnIfe_Click(object sender, RoutedEventArgs e)
        {
            if (selectedClient == null)
            {
                MessageBox.Show("Seleccione primero un cliente.");
                return;
            }
            Attachment toDelete = selectedClient.HasAttachment("INE");
            if (toDelete != null)
            {
                MessageBoxResult res = MessageBox.Show("Este cliente ya tiene un archivo guardado ¿quiere eliminar el archivo actual y reemplazarlo?", "Some Title", MessageBoxButton.YesNo);
                if (res == MessageBoxResult.Yes)
                {
                    try
                    {
                        await toDelete.Delete();
                        selectedClient.attachments.Remove(toDelete);
                        icINE.Foreground = Brushes.Gray;
                    }
                    catch
                    {
                        MessageBox.Show("Error al eliminar archivo en el servidor");
                        return;
                    }
                }
                else if (res == MessageBoxResult.No)
                {
                    return;
                }
            }
            try
            {
                System.Windows.Forms.OpenFileDialog openfileDialog = new System.Windows.Forms.OpenFileDialog();
                openfileDialog.Filter = "Documento PDF|*.pdf|Imagenes (jpg, png)|*.jpg; *.png";
                if (openfileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                Attachment attachment = new Attachment()
                {
                    FileName = openfileDialog.FileName,
                    ClientId = selectedClient.id,
                    Type = "INE"
                };
                await attachment.Upload();
                selectedClient.attachments.Add(attachment);
                icINE.Foreground = Brushes.DarkGreen;
                MessageBox.Show("Archivo guardado con éxito");
            }
            catch
            {
                MessageBox.Show("Error al subir archivo al servidor.");
            }
        }

        /// <summary>
        /// Typed text containing any character outside the pattern's allowed set is dropped, so the
        /// phone box takes digits and the listed punctuation only.
        /// </summary>
        private void txbPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex rg = new Regex("[^0-9-()]+");
            e.Handled = rg.IsMatch(e.Text);
        }

        /// <summary>
        /// Shows Cambiar cuarto after a new room number is picked for an edited row, on the same
        /// rule as the floor handler: the folio's first row must be reserved, reserved-paid or
        /// paid.
        /// </summary>
        private void cbRoomNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cuartoEditado)
            {
                string status = checkins[0].status;
                if (status.Equals("Reservado") || status.Equals("Reservado Pagado") || status.Equals("Pagado"))
                {
                    btnCambiarCuarto.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Only ASCII letters plus ñ and Ñ get through; any other typed character is dropped.
        /// </summary>
        private void txbName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex rg = new Regex("[^a-zA-ZñÑ]");
            e.Handled = rg.IsMatch(e.Text);
        }

        /// <summary>
        /// Only digits reach the postal code box.
        /// </summary>
        private void txbPostalCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex rg = new Regex("[^0-9]+");
            e.Handled = rg.IsMatch(e.Text);
        }

        /// <summary>
        /// Same letter rule as the name box.
        /// </summary>
        private void txbCity_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex rg = new Regex("[^a-zA-ZñÑ]");
            e.Handled = rg.IsMatch(e.Text);
        }

        /// <summary>
        /// After confirmation, cancels every check-in of the folio's reservation, logs the
        /// cancellation with the folio number, and resets the screen.
        /// </summary>
        private void btnCancelarReserva_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("¿Está seguro que desea cancelar esta reserva?", "Cancelación", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                Checkin.cancelCheckins(checkins[0].reservation.id);
                // Rooms are released right away only when the stay starts today.
                if (checkins[0].starts_at.Date == DateTime.Today)
                {
                    for (int i = 0; i < checkins.Count; i++)
                    {
                        Room.UpdateStatus(checkins[i].room.id, "Disponible");
                    }
                }

                Log.Event(MainWindow.AuthUser.id, selectedClient.id, checkins[0].reservation.id, null, "Cancelación", String.Format("Se canceló el folio: {0}", checkins[0].reservation.id), false);
                MessageBox.Show("La reserva ha sido cancelada");
                ResetForm();
            }
        }

        /// <summary>
        /// Moves the selected row to the room chosen in the combos and prices it anew at courtesy
        /// or client-type cost. The row keeps its dates and status. The old room id is queued so it
        /// is freed when Imprimir runs, and the change reaches the database only through that
        /// method's Checkin.Update. The combos lock again until another row is selected.
        /// </summary>
        private void btnCambiarCuarto_Click(object sender, RoutedEventArgs e)
        {
            dagHabitaciones.ItemsSource = null;
            Room cuarto = cuartos.Find(c => c.room_number == (cbRoomNumber.SelectedItem as Room).room_number);
            // The old room id has to be taken before the row's room is replaced.
            cuartosCambiados.Add(checkins[selectedCheckinIndex].room.id);
            checkins[selectedCheckinIndex].room = cuarto;
            cuartoEditado = true;

            Service tipoCuarto = cuarto.service;
            double cost = 0;
            double costoPrevio = 0;
            // Taken before the new cost is written, so the difference compares the old price with
            // the new one.
            costoPrevio = checkins[selectedCheckinIndex].Subtotal;

            if (folioCortesia)
            {
                cost = tipoCuarto.cost_courtesy;
            }
            else
            {
                cost = (selectedClient.isImss) ? tipoCuarto.cost_imss : tipoCuarto.cost_tourist;
            }

            checkins[selectedCheckinIndex].cost = cost;
            // Positive means the new room is cheaper and the guest gets money back. For example, a
            // previous subtotal of 1200 and a new one of 900 adds +300, which later prints as a
            // "Devolución". It accumulates over several room changes until payment or ResetForm clears it. Only a
            // row already paid has a difference; an unpaid one is charged its new price in full.
            if (checkins[selectedCheckinIndex].status == "Pagado" || checkins[selectedCheckinIndex].status == "Reservado Pagado")
            {
                diferenciaCosto += costoPrevio - checkins[selectedCheckinIndex].Subtotal;
            }
            updateCheckins.Add(checkins[selectedCheckinIndex]);
            // Rebinding after the in-place edit makes the grid show the new room and price.
            dagHabitaciones.ItemsSource = checkins;
            calcularTotal();
            cbRoomType.IsEnabled = false;
            cbRoomNumber.IsEnabled = false;
            cbFloor.IsEnabled = false;
            btnCambiarCuarto.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens every stored document of the client by passing Process.Start the attachment
        /// location from Connection plus "images/" and the file name, one call per file.
        /// </summary>
        private void btnVerDocumentos_Click(object sender, RoutedEventArgs e)
        {
            if (selectedClient == null)
            {
                MessageBox.Show("No se ha seleccionado ningún cliente.");
                return;
            }
            if (selectedClient.attachments.Count > 0)
            {
                foreach (Attachment attachment in selectedClient.attachments)
                {
                    System.Diagnostics.Process.Start(Connection.GetAttachmentString() + "images/" + attachment.FileName);
                }
            }
            else
            {
                MessageBox.Show("Este cilente no tiene documentos guardados.");
            }
        }

        /// <summary>
        /// Same pick as the double-click, but attachments are loaded before setFormData, so the
        /// icons are painted from them there.
        /// </summary>
        private void bnSeleccionarCte_Click(object sender, RoutedEventArgs e)
        {
            selectedClient = (Client)dagClientSearch.SelectedItem;
            selectedClient.LoadAttachments();
            setFormData(selectedClient);
            boClientSearch.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Marks rows paid according to when the stay starts. A row starting today becomes
        /// "Pagado", and any other becomes "Reservado Pagado"; for example, a stay starting
        /// tomorrow becomes "Reservado Pagado". Rows already "terminado" are left alone.
        /// </summary>
        public void statusPagado(ObservableCollection<Checkin> chk)
        {
            foreach (Checkin item in chk)
            {
                if (item.status.ToLower() != "terminado")
                {
                    if (item.starts_at.Date == DateTime.Today)
                    {
                        item.status = "Pagado";
                    }
                    else
                    {
                        item.status = "Reservado Pagado";
                    }
                }
            }
        }

        /// <summary>
        /// Sets every given row to "Reservado", whatever its status was.
        /// </summary>
        public void statusReservado(ObservableCollection<Checkin> chk)
        {
            foreach (Checkin item in chk)
            {
                item.status = "Reservado";
            }
        }

        /// <summary>
        /// Prints the receipt that fits the folio. A courtesy folio gets the courtesy receipt.
        /// Otherwise, a folio that was already paid gets the prepaid receipt, and a "Reservado" one
        /// gets the receipt with payment. Any other folio, such as a new one, is split: rows
        /// starting today or earlier get a receipt with payment, and rows starting later get a
        /// reservation PDF.
        /// </summary>
        public void generarPDF(ObservableCollection<Checkin> checkinsLocal, string statusPrevio, int folio, string revision)
        {
            DateTime createdAt = Reservation.GetCreatedAt(folio);
            // Counts deposits over every row in the copy; in the split case, the payment receipt
            // gets this full count.
            int countDeposito = 0;
            for (int i = 0; i < checkinsLocal.Count; i++)
            {
                if (checkinsLocal[i].tieneDeposito)
                {
                    countDeposito++;
                }
            }
            if (!folioCortesia)
            {
                if (statusPrevio == "Reservado Pagado" || statusPrevio == "Pagado")
                {
                    PDFGenerator.CheckInPrepagado(selectedClient, checkinsLocal, txbNotasCheckin.Text, revision, createdAt, folio, countDeposito);
                }
                else if (statusPrevio == "Reservado")
                {
                    PDFGenerator.CheckInConPago(selectedClient, checkinsLocal, txbNotasCheckin.Text, revision, createdAt, folio, countDeposito);
                }
                else
                {
                    ObservableCollection<Checkin> checkinsEntrante = new ObservableCollection<Checkin>();
                    ObservableCollection<Checkin> checkinsSaliente = new ObservableCollection<Checkin>();
                    foreach (Checkin item in checkinsLocal)
                    {
                        if (item.starts_at > DateTime.Today)
                        {
                            checkinsSaliente.Add(item);
                        }
                        else
                        {
                            checkinsEntrante.Add(item);
                        }
                    }
                    if (checkinsEntrante.Count > 0)
                    {
                        PDFGenerator.CheckInConPago(selectedClient, checkinsEntrante, txbNotasCheckin.Text, revision, createdAt, folio, countDeposito);
                    }
                    if (checkinsSaliente.Count > 0)
                    {
                        PDFGenerator.Reservacion(selectedClient, checkinsSaliente, txbNotasCheckin.Text, folio);
                    }
                }
            }
            else {
                if (folioCortesia)
                {
                    PDFGenerator.CheckInCortesia(selectedClient, checkinsLocal, txbNotasCheckin.Text, revision, createdAt, folio);
                }
            }
        }
    }
}
