/*
 * Shows room occupancy for a date range in a grid with availability counts, and lets the user
 * filter it by service type and status. It also moves a selected guest to another free room of the
 * same service. resetForm loads today's occupancy, fills the choice lists and shows the filter
 * panel, while bnBuscar reloads for the picked dates and applies the filters. Selecting a row with
 * a client enables the relocation panel, which puts that check-in's dates in the same pickers and
 * lists rooms free for them. Saving validates, confirms, calls Vacancy.Update, logs the event and
 * resets the form.
 */
using ZenneLix.Classes.helpers;
using ZenneLix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Lógica de interacción para VacancyView.xaml
    /// </summary>
    public partial class VacancyView : UserControl
    {
        /// <summary>
        /// roomList is the last unfiltered query result, filteredRoomList is what bnBuscar shows,
        /// and selectedVacancy stays set after the grid is cleared and is read by the relocation
        /// handlers.
        /// </summary>
        private List<Vacancy> roomList;
        private List<Vacancy> filteredRoomList;
        private Vacancy selectedVacancy;

        public VacancyView()
        {
            InitializeComponent();
            resetForm();
        }

        private void dagCuartos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dagCuartos.SelectedIndex > -1) {
                selectedVacancy = (Vacancy)dagCuartos.SelectedItem;

                // Relocation is offered only for rows whose client has a non-empty name.
                bnVerCambio.IsEnabled = !String.IsNullOrEmpty(selectedVacancy.client.name);
            }
            else
                bnVerCambio.IsEnabled = false;
        }

        public void resetForm()
        {
            roomList = Vacancy.GetRoomOccupancy(DateTime.Today, DateTime.Today);

            //Despleigue de información de ocupación
            dagCuartos.ItemsSource = roomList;
            // Both "Disponible" and "Entregada" count as available, while any status containing
            // "Reservado" counts as reserved.
            int Disponibles = roomList.Where(r => r.room.status == "Disponible" || r.room.status == "Entregada").Count();
            int Reservadas = roomList.Where(r => r.room.status.Contains("Reservado")).Count();
            int Ocupadas = roomList.Where(r => r.room.status == "Ocupada").Count();
            lbStatus.Content = $"{Disponibles} habitaciones disponibles, {Reservadas} reservadas, {Ocupadas} ocupadas.";


            cbTipo.ItemsSource = roomList.OrderBy(r => r.service.name).Select(r => r.service.name).Distinct().ToList();
            cbEstatus.ItemsSource = roomList.OrderBy(r => r.room.status).Select(r => r.room.status).Distinct().ToList();
            // Until a row is chosen, the target-room list holds rooms free today; bnVerCambio
            // replaces it with rooms free for the guest's dates.
            cbCambioCuarto.ItemsSource = roomList.Where(r => r.room.status == "Disponible").Select(r => r.room.room_number).Distinct().ToList();

            //Estado inicial del UI
            cbTipo.SelectedIndex = -1;
            cbEstatus.SelectedIndex = -1;
            dagCuartos.SelectedIndex = -1;
            dagCuartos.IsEnabled = true;
            // A zero-pixel row hides the relocation panel, and an Auto row shows the filters;
            // bnVerCambio swaps the two.
            rowCambio.Height = new GridLength(0, GridUnitType.Pixel);
            rowFiltros.Height = new GridLength(1, GridUnitType.Auto);
            dpEntrada.SelectedDate = dpSalida.SelectedDate = DateTime.Today;
        }

        private void bnBuscar_Click(object sender, RoutedEventArgs e)
        {
            roomList = Vacancy.GetRoomOccupancy(dpEntrada.SelectedDate, dpSalida.SelectedDate);

            //Filtrar por tipo y status
            if (cbTipo.Text == "") {
                // With no status chosen, cbEstatus.Text is empty and Contains("") is true for
                // every status, so only the type filter narrows the list.
                filteredRoomList = roomList.Where(v => v.room.status.Contains(cbEstatus.Text)).ToList();
            }
            else {
                filteredRoomList = roomList.Where(v => v.service.name == cbTipo.Text && v.room.status.Contains(cbEstatus.Text)).ToList();
            }

            //Desplegar lo que entiende como disponible o no para el rango de fechas.
            dagCuartos.ItemsSource = filteredRoomList;
            int Disponibles = filteredRoomList.Where(r => r.room.status == "Disponible" || r.room.status == "Entregada").Count();
            int Reservadas = filteredRoomList.Where(r => r.room.status.Contains("Reservado")).Count();
            int Ocupadas = filteredRoomList.Where(r => r.room.status == "Ocupada").Count();
            lbStatus.Content = $"{Disponibles} habitaciones disponibles, {Reservadas} reservadas, {Ocupadas} ocupadas en este filtro.";

        }

        private void bnVerCambio_Click(object sender, RoutedEventArgs e)
        {
            // Setting the start date first can fire dpEntrada_SelectedDateChanged, which pulls the
            // end date forward before it is set.
            dpEntrada.SelectedDate = selectedVacancy.checkin.starts_at;
            dpSalida.SelectedDate = selectedVacancy.checkin.ends_at;

            //Mostar UI de disponibilidad
            cbCambioCuarto.ItemsSource = Vacancy.GetRoomOccupancy(dpEntrada.SelectedDate, dpSalida.SelectedDate)
                                              .Where(r => r.room.status == "Disponible" && r.service.name == selectedVacancy.service.name)
                                              .Select(r => r.room.room_number).Distinct().ToList();


            lbMotivo.Content = $"Motivo de la reubicación de {selectedVacancy.client.name}: ";
            rowCambio.Height = new GridLength(1, GridUnitType.Auto);
            rowFiltros.Height = new GridLength(0, GridUnitType.Pixel);
            // Disabling the grid stops selectedVacancy from changing while a relocation is being
            // prepared; resetForm enables it again.
            dagCuartos.IsEnabled = false;
        }

        private void bnGuardarCambio_Click(object sender, RoutedEventArgs e)
        {
            try {
                ValidarCambio();

                // The range shown in the message starts no earlier than today; e.g. a check-in
                // starting 1 Mar, viewed on 5 Mar, reads from 5 Mar.
                DateTime? from = selectedVacancy.checkin.starts_at > DateTime.Today ? selectedVacancy.checkin.starts_at : DateTime.Today;

                string description = $"Reubicar a {selectedVacancy.client.name} de la habitación {selectedVacancy.room.room_number} a la habitación {cbCambioCuarto.Text}" +
                                     $" ({selectedVacancy.service.name}) para las fechas {from:dd MMM yyyy} al {selectedVacancy.checkin.ends_at:dd MMM yyyy}";

                if (MessageBox.Show("Esta seguro que desea " + description, "Confirmar", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                    selectedVacancy.Update(cbCambioCuarto.Text);
                    // The same description text the user confirmed is stored in the log entry.
                    Log.Event(MainWindow.AuthUser.id, selectedVacancy.client.id, selectedVacancy.checkin.id, null, "Reubicación", description, false);

                    MessageBox.Show("Reubicación realizada con éxito!", "Reubicación", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Reloading restores the filter panel and refreshes the counts so they show
                    // the new room assignment.
                    resetForm();
                }

            }
            catch (Exception ex) {
                // Validation failures and errors from Update or Log both end here, and the form
                // stays as it was so the user can correct it.
                MessageBox.Show(ex.Message, "Error al guardar", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void bnFiltroReset_Click(object sender, RoutedEventArgs e)
        {
            resetForm();
        }

        private void ValidarCambio()
        {
            if (cbCambioCuarto.Text == "") {
                throw new Exception("Debe especificar un cuarto para hacer el movimiento");
            }

            // Any reason shorter than 10 characters, including an empty one, is rejected.
            if (tbCambioMotivo.Text == "" || tbCambioMotivo.Text.Length < 10) {
                throw new Exception("Debe especificar un motivo porque se hace el cambio...");
            }

        }

        private void dpEntrada_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each picker drags the other along so the start is never after the end; e.g. moving
            // the start to 10 Mar when the end is 8 Mar sets the end to 10 Mar.
            if (dpEntrada.SelectedDate > dpSalida.SelectedDate)
                dpSalida.SelectedDate = dpEntrada.SelectedDate;
        }

        private void dpSalida_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpSalida.SelectedDate < dpEntrada.SelectedDate)
                dpEntrada.SelectedDate = dpSalida.SelectedDate;
        }
    }
}
