/*
 * Implements a front-desk dashboard that lists today's check-ins, check-outs, cash movements,
 * service deliveries and occupancy, plus a head count of guests. A 15-second timer reloads every
 * grid through refreshData until the control is unloaded. Two side forms share the layout by
 * resizing grid columns: one records the delivery of a selected service, the other records a
 * manual charge or refund for a client found by name search, logs it and prints a receipt. Grid
 * selections and summary buttons navigate by replacing the host element's DataContext with another
 * view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZenneLix.Classes.helpers;
using System.Text.RegularExpressions;
using ZenneLix.Classes.General;
using ZenneLix.classes.helpers;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Lógica de interacción para DashboardView.xaml
    /// </summary>
    public partial class DashboardView : UserControl
    {
        /// <summary>
        /// Service picked in dagServicios; the delivery form reads and updates this object, so a
        /// service must be selected before that form opens.
        /// </summary>
        DashboardCheckoutServicios SelectedCIService;
        readonly DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Replaced on every refresh and read only to fill the two head-count labels.
        /// </summary>
        DashboardPeopleCount peopleCount = new DashboardPeopleCount();
        const string ESTATUS_ENTREGADO = "Entregado";
        /// <summary>
        /// Client picked from the name search; ValidarAjuste refuses to save an adjustment while it
        /// is null. Editing the search text does not clear it, and only a new pick replaces it.
        /// </summary>
        ClientSearch movementClient;
        /// <summary>
        /// Host whose DataContext is swapped to navigate to other views.
        /// </summary>
        FrameworkElement parentContext;


        public DashboardView (FrameworkElement parentContext)
        {
            InitializeComponent();
            this.parentContext = parentContext;
            
              // Both side forms start closed; the show-form button is hidden as well because no
              // service is selected yet.
              ShowServiceForm(false);
               ShowMovementForm(false);
               bnShowServiceForm.Visibility = Visibility.Hidden;
               stpRevisionFail.Visibility = Visibility.Collapsed;
               timer.Tick += timer_Tick;
               // TimeSpan(0, 0, 15) is hours, minutes, seconds, so the grids reload every 15
               // seconds.
               timer.Interval = new TimeSpan(0, 0, 15);
               timer.Start();

               refreshData();
        }

        /// <summary>
        /// Reassigns every grid's ItemsSource, which drops any current selection. Each count label
        /// is read from the grid right after its source is set, so a check-in list of 7 rows shows
        /// "[ 7 ]"; the movements grid gets no count label.
        /// </summary>
        private void refreshData()
        {
            dagCheckins.ItemsSource = DashboardEntradas.GetToday();
            lbCheckins.Content = "[ " + dagCheckins.Items.Count.ToString() + " ]";
            dagCheckouts.ItemsSource = DashboardSalidas.GetToday();
            lbCheckouts.Content = "[ " + dagCheckouts.Items.Count.ToString() + " ]";
            dagMovimientos.ItemsSource = DashboardMovimientos.GetToday();
            dagServicios.ItemsSource = DashboardCheckoutServicios.GetToday();
            lbServicios.Content = "[ " + dagServicios.Items.Count.ToString() + " ]";
            // Raw occupancy rows are grouped by Vacancy.AgruparOcupacion before binding rather
            // than shown one per row.
            dagOcupacion.ItemsSource = Vacancy.AgruparOcupacion(DashboardOcupacion.GetToday());

            peopleCount  = DashboardPeopleCount.getPeopleCount();

            lblTotalCount.Content = "Personas hospedadas: " + peopleCount.total.ToString();
            lblDividedCount.Content = "Adultos: " + peopleCount.persons.ToString() + " Niños: " + peopleCount.kids.ToString();
        }

        private void timer_Tick (object sender, EventArgs e)
        {
            refreshData();
        }

        /// <summary>
        /// Only administrators get the notification counter refreshed when the dashboard loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (MainWindow.AuthUser.IsAdmin)
            {
                MainWindow.NotificationCount = Log.GetNotificationCount();
            }
        }


        private void dagServicios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dagServicios.SelectedIndex > -1)
            {
                SelectedCIService = (DashboardCheckoutServicios)dagServicios.SelectedItem;
                // Already-delivered services stay selectable, but the button that opens the
                // delivery form is disabled for them.
                bnShowServiceForm.IsEnabled = SelectedCIService.Status != ESTATUS_ENTREGADO;
                bnShowServiceForm.Visibility = Visibility.Visible;
            }
            else
            {
                bnShowServiceForm.Visibility = Visibility.Hidden;
            }
        }

        private void bnSalidaServicio_Click(object sender, RoutedEventArgs e)
        {
            ShowServiceForm();
            lbEntregaTitle.Content = "Registrar entrega: " + SelectedCIService?.ServiceName;
        }

        /// <summary>
        /// Validation runs first, so a failing note check leaves the service status untouched. The
        /// grid reload at the end sits outside the try block and runs after both success and
        /// failure.
        /// </summary>
        private void bnGuardarSalida_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidarEntrega();
                SelectedCIService.Status = ESTATUS_ENTREGADO;
                SelectedCIService.UpdateServiceStatus();

                // A failed revision is logged as an event with the typed notes, in addition to the
                // status change.
                if (rbRevisionFail.IsChecked == true)
                {
                    Log.Event(User.AuthUser.id, null, SelectedCIService.CheckInId, null, "Mala entrega servicio", "Servicio " + SelectedCIService.ServiceName + ", recibido por " + User.AuthUser.name + ", del cliente: " + SelectedCIService.ClientName + ", fué marcada no entregada bien: " + tbNotasEntrega.Text, true);
                }

                MessageBox.Show("La entrega del articulo ha sido registrada", "Gracias", MessageBoxButton.OK, MessageBoxImage.Information);
                ShowServiceForm(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Atención", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            dagServicios.ItemsSource = DashboardCheckoutServicios.GetToday();
        }

        private void bnCancelarSalida_Click(object sender, RoutedEventArgs e)
        {
            ShowServiceForm(false);
        }

        private void rbRevision_Click(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler; it tells them apart by control name, and only
            // the fail option reveals the notes panel.
            if ((sender as RadioButton).Name == "rbRevisionOk")
                stpRevisionFail.Visibility = Visibility.Collapsed;
            else
                stpRevisionFail.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// With true the delivery column gets one star of width, the services grid spans 3 columns,
        /// the movements grid collapses and the show button hides. With false the column shrinks to
        /// zero, the span drops to 2, and the button reappears only if a service is still selected.
        /// </summary>
        void ShowServiceForm(bool toggle = true)
        {
            columnCheckoutServicio.Width = new GridLength(toggle ? 1 : 0, GridUnitType.Star);
            bnShowServiceForm.Visibility = toggle || dagServicios.SelectedIndex < 0 ? Visibility.Hidden : Visibility.Visible;
            Grid.SetColumnSpan(gdServicios, toggle ? 3 : 2);

            gdMovimientos.Visibility = toggle ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Swaps which of the two columns is visible: true shows the adjustment form and hides the
        /// balance list, false does the reverse.
        /// </summary>
        void ShowMovementForm (bool toggle = true)
        {
            colAjuste.Width = new GridLength(toggle ? 1 : 0, GridUnitType.Star);
            colBalance.Width = new GridLength(toggle ? 0 : 1, GridUnitType.Star);
        }

        private void bnShowServiceForm_Click(object sender, RoutedEventArgs e)
        {
            ShowServiceForm();
        }

        private void tbBuscar_KeyUp(object sender, KeyEventArgs e)
        {
            // Searching needs at least two characters; Enter runs the search only when that holds.
            bnBuscar.IsEnabled = tbBuscar.Text.Length > 1;

            if (bnBuscar.IsEnabled && e.Key == Key.Return)
            {
                boClientSearch.Visibility = Visibility.Visible;
                bnBuscar_Click(sender, e);
            }
        }

        private void tbBuscar_GotFocus(object sender, RoutedEventArgs e)
        {
            boClientSearch.Visibility = Visibility.Collapsed;
            tbBuscar.SelectAll();
        }

        private void bnBuscar_Click(object sender, RoutedEventArgs e)
        {
            // WaitCursor is disposed when the block ends, so the busy cursor lasts only for the
            // search query.
            using (new WaitCursor())
            {
                boClientSearch.Visibility = Visibility.Visible;
                dagClientSearch.ItemsSource = ClientSearch.ByName(tbBuscar.Text);
                // The select button needs both results and a selected row; with no results its
                // caption changes to "Sin resultados".
                bnSeleccionarCte.IsEnabled = dagClientSearch.Items.Count > 0 && dagClientSearch.SelectedIndex > -1;
                bnSeleccionarCte.Content = dagClientSearch.Items.Count == 0 ? "Sin resultados" : "Seleccionar";
            }
        }

        private void dagClientSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bnSeleccionarCte.IsEnabled = dagClientSearch.SelectedIndex > -1;
        }

        /// <summary>
        /// Double-clicking a row picks the client without pressing the select button and writes the
        /// name back into the search box.
        /// </summary>
        private void dagClientSearch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dagClientSearch.SelectedIndex > -1)
            {
                boClientSearch.Visibility = Visibility.Collapsed;
                movementClient = (ClientSearch)dagClientSearch.SelectedItem;
                tbBuscar.Text = movementClient.name;
            }
        }

        private void bnSeleccionarCte_Click(object sender, RoutedEventArgs e)
        {
            boClientSearch.Visibility = Visibility.Collapsed;
            movementClient = (ClientSearch)dagClientSearch.SelectedItem;
            tbBuscar.Text = movementClient.name;
        }

        private void tbBuscar_GotFocus(object sender, MouseEventArgs e)
        {
            tbBuscar.SelectAll();
        }

        private void gdServicios_MouseLeave(object sender, MouseEventArgs e)
        {
            bnShowServiceForm.Visibility = Visibility.Hidden;
        }

        private void gdServicios_MouseEnter(object sender, MouseEventArgs e)
        {
            // The form needs a selected service, so the button shows only while one is selected.
            bnShowServiceForm.Visibility = dagServicios.SelectedIndex > -1 ? Visibility.Visible : Visibility.Hidden;
        }

        private void bnMovimientos_Click(object sender, RoutedEventArgs e)
        {
            ShowMovementForm();
        }

        private void bnCancelarAjuste_Click(object sender, RoutedEventArgs e)
        {
            rbCobro.IsChecked = rbDevolucion.IsChecked = false;
            tbMonto.Text = "0";
            tbNotasAjuste.Clear();
            ShowMovementForm(false);
        }

        /// <summary>
        /// Runs the validation chain, then logs the movement and event, reloads the movement grid,
        /// confirms, resets the form and finally prints the receipt; any exception along the way is
        /// shown in a single message box.
        /// </summary>
        private void bnGuardarAjuste_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidarAjuste();

                // The sign is applied to the logged amount: a refund of 250 is logged as -250, a
                // charge of 250 as 250.
                int multiplier = rbDevolucion.IsChecked == true ? -1 : 1;
                string tipo = rbDevolucion.IsChecked == true ? "Devolución" : "Cobro";
                string description = "Ajuste por " + tipo + " a " + movementClient.name;
                // Amount, refund flag and note are copied here because the form is cleared before
                // the receipt is generated below.
                double calc_monto = double.Parse(tbMonto.Text);
                bool isRefund = rbDevolucion.IsChecked.Value;
                string showNote = tbNotasAjuste.Text;

                Log.Movement(MainWindow.AuthUser.id, null, tipo, description, multiplier * int.Parse(tbMonto.Text));
                Log.Event(MainWindow.AuthUser.id, movementClient.id, null, null, tipo, description + ": " + tbNotasAjuste.Text, true);
                dagMovimientos.ItemsSource = DashboardMovimientos.GetToday();
                MessageBox.Show(string.Format("{0} realizado por ${1:N} ha sido guardado!", tipo, int.Parse(tbMonto.Text)), "Ajuste", MessageBoxButton.OK, MessageBoxImage.Information);

                rbDevolucion.IsChecked = rbCobro.IsChecked = false;
                tbMonto.Text = "0";
                tbNotasAjuste.Clear();
                ShowMovementForm(false);

                PDFGenerator.CrearReciboDevolucionCobro(movementClient.ConvertToClient(), calc_monto, isRefund, showNote);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error al guardar Ajuste", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// A failed revision needs notes of at least 10 characters; an OK revision needs no notes.
        /// </summary>
        void ValidarEntrega()
        {
            if (rbRevisionFail.IsChecked == true)
            {
                if (tbNotasEntrega.Text == "" || tbNotasEntrega.Text.Length < 10)
                {
                    throw new Exception("Debe especificar una razón del estatus de porque hay problema con esta entrega, mínimo 5 palabras...");
                }
            }

        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, moving focus to the field at
        /// fault: type, then amount of at least 1, then notes of at least 10 characters, then a
        /// chosen client. An empty amount makes int.Parse throw, and that exception's message is
        /// the one the user sees.
        /// </summary>
        void ValidarAjuste()
        {
            if (rbCobro.IsChecked == false && rbDevolucion.IsChecked == false)
            {
                throw new Exception("Debe indicar si desea hacer un cobro o una devolución");
            }
            else if (int.Parse(tbMonto.Text) < 1)
            {
                tbMonto.Focus();
                throw new Exception("Debe indicar una cantidad válida y mayor a cero");
            }
            else if (tbNotasAjuste.Text == "" || tbNotasAjuste.Text.Length < 10)
            {
                tbNotasAjuste.Focus();
                throw new Exception("Debe especificar más a detalle el motivo de este ajuste.");
            }
            else if (movementClient == null)
            {
                tbBuscar.Focus();
                throw new Exception("Debe seleccionar un cliente de la búsqueda.");
            }
        }

        /// <summary>
        /// Typed text containing any non-digit is rejected, so "5" is accepted while "-" or "." is
        /// not, keeping amounts whole and unsigned.
        /// </summary>
        private void tbMonto_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        private void btnEntradas_Click(object sender, RoutedEventArgs e)
        {
            // Navigation is done by giving the host a new view as its DataContext.
            parentContext.DataContext = new CheckInView();
        }

        private void dagCheckins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A refresh clears the selection and leaves no item.
            if (dagCheckins.SelectedItem is DashboardEntradas entrada)
            {
                parentContext.DataContext = new CheckInView(entrada.ClientName);
            }
        }

        private void dagCheckouts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cancelled departures stay in the grid but do not open the checkout screen; a refresh
            // clears the selection and leaves no item.
            if (dagCheckouts.SelectedItem is DashboardSalidas salida && salida.Status != "Cancelado")
            {
                // The client name of the chosen departure is passed to the checkout view.
                parentContext.DataContext = new CheckOutView(salida.ClientName);
            }
        }

        private void btnOcupacion_Click(object sender, RoutedEventArgs e)
        {
            parentContext.DataContext = new VacancyView();
        }

        private void btnSalidas_Click(object sender, RoutedEventArgs e)
        {
            parentContext.DataContext = new CheckOutView();
        }

        private void btnBalance_Click(object sender, RoutedEventArgs e)
        {
            parentContext.DataContext = new MovementView();
        }

        private void btnServicios_Click(object sender, RoutedEventArgs e)
        {
            parentContext.DataContext = new ServiceView();
        }

        /// <summary>
        /// Stops the periodic refresh so the timer no longer reloads grids for a dashboard that is
        /// off screen.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
        }
    }
}
