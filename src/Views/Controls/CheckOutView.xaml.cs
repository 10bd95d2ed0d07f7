/*
 * Lets staff pick an occupied room's stay and check it out, returning the deposit and, when nights
 * remain, part of the prepaid cost. RefreshCheckins loads two cached lists, active check-ins and
 * today's checkouts, and the radio buttons or the search box decide which one the grid shows.
 * Selecting a row stores the stay and fills selectedOut, depositAmount, DaysDiff and
 * costoRegresar, which ValidarSalida and bnGuardarSalida_Click later read, so a row must be
 * selected before saving. Saving validates, marks the stay finished, frees the room, logs money
 * movements and events, reloads the lists and prints a PDF.
 */
using ZenneLix.Classes.General;
using ZenneLix.classes.helpers;
using ZenneLix.Classes.helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Interaction logic for CheckOutView.xaml
    /// </summary>
    public partial class CheckOutView : UserControl
    {
        /// <summary>
        /// Stay chosen in the grid. Saving and the inventory button act on it.
        /// </summary>
        Checkout selectedOut;
        List<Checkout> activeCheckIns;
        List<Checkout> todayCheckOuts;
        /// <summary>
        /// Nights left before the scheduled end, set on selection. Values above 0 turn on the
        /// early-checkout refund path.
        /// </summary>
        int DaysDiff;
        /// <summary>
        /// Largest early-checkout refund allowed for the selected stay. ValidarSalida caps the
        /// typed refund at this value.
        /// </summary>
        int costoRegresar;
        int regresarTotal;
        /// <summary>
        /// Starts at 200 but is replaced by the stored deposit each time a row is selected.
        /// </summary>
        int depositAmount = 200;


        /// <summary>
        /// Hides the review panel and collapses both refund rows until a row is selected. The
        /// reviewer box lists active users whose role is "Revisor". Index 0 preselects the first of
        /// them, or nothing if the list is empty.
        /// </summary>
        public CheckOutView()
        {
            InitializeComponent();

            RefreshCheckins();

            cbRevision.ItemsSource = User.GetAll().Where(u => u.role == "Revisor" && u.is_active);
            cbRevision.SelectedIndex = 0;

            gdRevision.Visibility = Visibility.Hidden;
            stpRevisionFail.Visibility = Visibility.Hidden;
            rowSalidaAntes.Height = new GridLength(0, GridUnitType.Pixel);
            rowRegresarTotal.Height = new GridLength(0, GridUnitType.Pixel);
        }

        /// <summary>
        /// Runs the same setup, then looks up clientName among today's checkouts. If several stays
        /// match, the last one found is selected. If none match, nothing is selected.
        /// </summary>
        public CheckOutView(string clientName)
        {
            InitializeComponent();

            RefreshCheckins();

            cbRevision.ItemsSource = User.GetAll().Where(u => u.role == "Revisor" && u.is_active);
            cbRevision.SelectedIndex = 0;

            gdRevision.Visibility = Visibility.Hidden;
            stpRevisionFail.Visibility = Visibility.Hidden;
            rowSalidaAntes.Height = new GridLength(0, GridUnitType.Pixel);
            rowRegresarTotal.Height = new GridLength(0, GridUnitType.Pixel);

            Checkout checkItem = null;

            foreach (Checkout c in todayCheckOuts)
            {
                if (c.ClientName == clientName)
                {
                    checkItem = c;
                }
            }

            if (checkItem != null)
            {
                // Setting SelectedItem raises SelectionChanged, which fills the review panel for
                // that stay.
                dagActiveCheckins.SelectedItem = checkItem;
            }
        }

        /// <summary>
        /// Reloads both cached lists and shows the one that matches rbCheckoutToday. IsChecked is a
        /// nullable bool, so a null state counts as not checked.
        /// </summary>
        private void RefreshCheckins()
        {
            using (new WaitCursor())
            {
                activeCheckIns = Checkout.GetActiveCheckIns();
                todayCheckOuts = Checkout.GetTodayCheckOuts();
                dagActiveCheckins.ItemsSource = rbCheckoutToday.IsChecked == true ? todayCheckOuts : activeCheckIns;
                lblTitleHint.Content = rbCheckoutToday.IsChecked == true ? todayCheckOuts.Count + " habitaciones con salida hoy." : activeCheckIns.Count + " habitaciones ocupadas hoy.";
            }
        }

        private void dagActiveCheckins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example after the grid's source
            // changes. The panel is then hidden.
            if (dagActiveCheckins.SelectedIndex > -1)
            {
                gdRevision.Visibility = Visibility.Visible;
                selectedOut = (Checkout)dagActiveCheckins.SelectedItem;
                lbRoomNumber.Content = selectedOut.RoomNumber.ToString();

                // Loads the deposit stored for this check-in.
                depositAmount = Checkout.GetCheckinDepositById(selectedOut.CheckInId);

                // Prefills the full deposit, so by default all of it is returned.
                tbMontoDeposito.Text = depositAmount.ToString();
                // With no deposit the box is hidden, but its text stays "0", so saving parses and
                // logs 0.
                if (depositAmount == 0)
                {
                    txReturnDeposit.Text = $"- Depósito recibido por esta habitación es de ${depositAmount:N}";
                    tbMontoDeposito.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txReturnDeposit.Text = $"- Depósito recibido por esta habitación es de ${depositAmount}, indique la cantidad a regresar:";
                    tbMontoDeposito.Visibility = Visibility.Visible;
                }

                // Worked example: if EndsAt is two days after today, TotalDays is 2 and DaysDiff
                // is 2. An EndsAt with a time part, such as 1.5 days ahead, is truncated to 1.
                DaysDiff = (int)(selectedOut.EndsAt - DateTime.Today).TotalDays;

                if (DaysDiff > 0)
                {
                    // Cost times remaining nights, truncated to int. With Cost 500 and DaysDiff 2,
                    // costoRegresar is 1000, and with a 200 deposit regresarTotal is 1200.
                    costoRegresar = (int)(selectedOut.Cost * DaysDiff);
                    regresarTotal = costoRegresar + depositAmount;
                    // Each row is shown only when its amount is nonzero.
                    rowSalidaAntes.Height = (costoRegresar == 0 ? new GridLength(0, GridUnitType.Pixel) : new GridLength(1, GridUnitType.Auto));
                    rowRegresarTotal.Height = (regresarTotal == 0 ? new GridLength(0, GridUnitType.Pixel) : new GridLength(1, GridUnitType.Auto));
                    // Prefills the refund box with the largest allowed refund.
                    tbMontoRegresar.Text = costoRegresar.ToString();
                    tbMontoTotal.Text = regresarTotal.ToString();
                    txReturnDaysTxt.Text = $"- La habitación tiene salida programada para {DaysDiff} noche(s) más, " +
                                        $"si desea hacer checkout antes, puede regresar hasta {costoRegresar.ToString("C", new CultureInfo("es-MX"))}  del pago por salida anticipada, indique la cantidad a regresar:";

                }
                else
                {
                    // When the stay ends today or earlier, both rows collapse. The older
                    // costoRegresar and regresarTotal are left unchanged, but they are only read
                    // when DaysDiff > 0.
                    rowSalidaAntes.Height = new GridLength(0, GridUnitType.Pixel);
                    rowRegresarTotal.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                gdRevision.Visibility = Visibility.Hidden;
            }
        }

        private void tbBuscar_KeyUp(object sender, KeyEventArgs e)
        {
            // A search always switches to the all-rooms view, because it filters activeCheckIns.
            rbCheckoutAll.IsChecked = true;

            var cks = new List<Checkout>();

            // Filters the cached list from the last refresh without reloading it. ReservationId is
            // matched as text, so typing "12" also matches 120 or 312.
            for (int i = 0; i < activeCheckIns.Count; i++)
            {
                // Matricula can be null, so it is matched only when present. Like the name, it is
                // lowercased, so the search ignores case.
                if (activeCheckIns[i].Matricula != null)
                {
                    if (activeCheckIns[i].ClientName.ToLower().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckIns[i].ReservationId.ToString().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckIns[i].Matricula.ToLower().Contains(tbBuscar.Text.ToLower()))
                    {
                        cks.Add(activeCheckIns[i]);
                    }
                }
                else
                {
                    if (activeCheckIns[i].ClientName.ToLower().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckIns[i].ReservationId.ToString().Contains(tbBuscar.Text.ToLower()))
                    {
                        cks.Add(activeCheckIns[i]);
                    }
                }
            }

            dagActiveCheckins.ItemsSource = cks;
            // The count is read from Items after the new source is set, so it equals the number of
            // matches.
            lblTitleHint.Content = dagActiveCheckins.Items.Count.ToString() + " registros en ésta búsqueda.";
        }

        private void rbCheckoutToday_Click(object sender, RoutedEventArgs e)
        {
            // Switches the source without reloading. The panel is hidden because the old selection
            // no longer belongs to the shown list.
            dagActiveCheckins.ItemsSource = todayCheckOuts;
            lblTitleHint.Content = dagActiveCheckins.Items.Count.ToString() + " habitaciones con salida hoy.";
            gdRevision.Visibility = Visibility.Hidden;
            stpRevisionFail.Visibility = Visibility.Hidden;
        }

        private void rbCheckoutAll_Click(object sender, RoutedEventArgs e)
        {
            dagActiveCheckins.ItemsSource = activeCheckIns;
            lblTitleHint.Content = dagActiveCheckins.Items.Count.ToString() + " habitaciones ocupadas hoy.";
            gdRevision.Visibility = Visibility.Hidden;
            stpRevisionFail.Visibility = Visibility.Hidden;
        }

        private void rbRevision_Click(object sender, RoutedEventArgs e)
        {
            // Branches on the control's name. Any radio button other than rbRevisionOk shows the
            // failure panel.
            if ((sender as RadioButton).Name == "rbRevisionOk")
            {
                stpRevisionFail.Visibility = Visibility.Hidden;
            }
            else
            {
                stpRevisionFail.Visibility = Visibility.Visible;
            }
        }

        private void tbMontoDeposito_LostFocus(object sender, RoutedEventArgs e)
        {
            // TryParse leaves 0 on empty or non-numeric text, so a blank box adds nothing to the
            // total.
            int.TryParse(tbMontoDeposito.Text, out int montoDeposito);
            int.TryParse(tbMontoRegresar.Text, out int montoRegresar);
            tbMontoTotal.Text = (montoDeposito + montoRegresar).ToString();
        }

        private void bnGuardarSalida_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // ValidarSalida throws on bad input before any status, room or log change is
                // written, and the catch below shows its message.
                ValidarSalida();

                selectedOut.Status = "Terminado";
                // Appends the reviewer and notes to the notes already stored for the stay.
                selectedOut.Notes = $"{selectedOut.Notes}, revisión de salida por {cbRevision.Text}. {tbNotas.Text}";
                selectedOut.UpdateStatus();

                Room.UpdateStatus(selectedOut.RoomId, "Disponible");
                // The deposit is logged as a negative amount: a 200 return is written as -200. The
                // entry is written even when the amount is 0.
                Log.Movement(MainWindow.AuthUser.id, selectedOut.CheckInId, "Egreso Depósito", $"Devolución de depósito por checkout, habitación {selectedOut.RoomNumber}", int.Parse(tbMontoDeposito.Text) * -1);
                Log.Event(MainWindow.AuthUser.id, selectedOut.ClientId, selectedOut.CheckInId, null, "Checkout", $"Checkout habitación {selectedOut.RoomNumber}, revisión de salida por: {cbRevision.Text}. {tbNotas.Text}");

                // A failed review adds a second, separate event besides the regular checkout
                // event.
                if (rbRevisionFail.IsChecked == true)
                {
                    Log.Event(MainWindow.AuthUser.id, selectedOut.ClientId, selectedOut.CheckInId, null, "Mala entrega", $"Habitación {selectedOut.RoomNumber}, revisada por: {cbRevision.Text}, del cliente: {selectedOut.ClientName}, fué marcada no entregada bien: {tbNotas.Text}", true);
                }

                // Uses the DaysDiff computed on selection. The typed refund is logged as a
                // negative amount.
                if (DaysDiff > 0)
                {
                    Log.Movement(MainWindow.AuthUser.id, selectedOut.CheckInId, "Checkout anticipado", $"Checkout anticipado, habitación {selectedOut.RoomNumber} ({DaysDiff} noches)", int.Parse(tbMontoRegresar.Text) * -1);
                    Log.Event(MainWindow.AuthUser.id, selectedOut.ClientId, selectedOut.CheckInId, null, "Checkout anticipado", $"Checkout anticipado ({DaysDiff} noches) de {selectedOut.ClientName}, habitación {selectedOut.RoomNumber}, monto regresado: ${tbMontoRegresar.Text}");
                }

                MessageBox.Show($"Checkout de habitación {selectedOut.RoomNumber} realizado con exito", "Atención", MessageBoxButton.OK, MessageBoxImage.Information);

                dagActiveCheckins.ItemsSource = rbCheckoutToday.IsChecked == true ? Checkout.GetTodayCheckOuts() : Checkout.GetActiveCheckIns();
                // Reloads the cached lists so that search and the radio buttons see the saved
                // status.
                RefreshCheckins();
                gdRevision.Visibility = Visibility.Hidden;
                stpRevisionFail.Visibility = Visibility.Hidden;
                rbRevisionOk.IsChecked = true;
                tbNotas.Clear();

                // A refund receipt is printed only when at least one night remains and the stay is
                // not a courtesy. Otherwise the plain checkout PDF is printed. selectedOut still
                // refers to the saved stay here.
                if (DaysDiff >= 1 && !selectedOut.IsCourtesy)
                {
                    PDFGenerator.CheckoutConDevolucion(selectedOut, double.Parse(tbMontoRegresar.Text), cbRevision.Text, "", double.Parse(tbMontoDeposito.Text));
                }
                else
                {
                    PDFGenerator.Checkout(selectedOut, cbRevision.Text, "", double.Parse(tbMontoDeposito.Text));
                }


            }
            catch (Exception ex)
            {
                // Shows the message of any exception raised above, whether from validation or from
                // a failed parse.
                MessageBox.Show(ex.Message, "Atención", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Resets the panel and notes. The grid selection itself is left unchanged.
        /// </summary>
        private void bnCancelarSalida_Click(object sender, RoutedEventArgs e)
        {
            gdRevision.Visibility = Visibility.Hidden;
            stpRevisionFail.Visibility = Visibility.Hidden;
            tbNotas.Clear();
            rbRevisionOk.IsChecked = true;
        }

        /// <summary>
        /// Checks run in order, and the first failing check throws its message.
        /// </summary>
        private void ValidarSalida()
        {

            if (rbRevisionFail.IsChecked == true)
            {
                // The notes must be at least 10 characters long when the room fails review.
                if (tbNotas.Text == "" || tbNotas.Text.Length < 10)
                {
                    throw new Exception("Debe especificar detalladamente que problema hay al entregar la habitación, mínimo 10 palabras.");
                }
            }

            // Checks the nightly refund whenever nights remain, as saving logs it when DaysDiff > 0.
            if (DaysDiff > 0)
            {
                if (tbMontoRegresar.Text == "" || tbMontoRegresar.Text.Length < 1)
                {
                    throw new Exception("Debe especificar la cantidad a regresar por checkout anticipado.");
                }
                else if (int.Parse(tbMontoRegresar.Text) > costoRegresar)
                {
                    // Resets the box to the maximum and focuses it, so the user can save again
                    // right away. Example: with costoRegresar 1000, typing 1500 sets the box to
                    // 1000 and shows the error.
                    tbMontoRegresar.Text = costoRegresar.ToString();
                    tbMontoRegresar.Focus();
                    throw new Exception($"El monto a regresar no debe ser mayor a ${costoRegresar:N}");
                }
            }

            // Same clamp-and-throw rule for the deposit, capped at the deposit stored for the
            // stay.
            if (int.Parse(tbMontoDeposito.Text) > depositAmount)
            {
                tbMontoDeposito.Text = depositAmount.ToString();
                tbMontoDeposito.Focus();
                throw new Exception($"El monto del depósito a regresar no debe ser mayor a ${depositAmount:N}");
            }

            // The text is empty when no active "Revisor" user exists or none is chosen.
            if (cbRevision.Text == "")
            {
                throw new Exception("Debe especificar la persona que hace la revisión de salida para ésta habitación.");
            }
        }

        private void tbMontoDeposito_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text containing a non-digit is rejected, so signs and decimal points never
            // enter the amount box.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void tbMontoRegresar_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same digits-only filter for the refund box.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void bnGenerarInventario_Click(object sender, RoutedEventArgs e)
        {
            // Prints the inventory sheet for the currently selected stay and the chosen reviewer.
            PDFGenerator.InventarioCheckout(selectedOut, cbRevision.Text);
        }

    }
}
