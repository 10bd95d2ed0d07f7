/*
 * Manages the room catalogue with a form beside a grid of rooms: selecting a row loads it into the
 * inputs, Nuevo clears them for a new room, Editar unlocks them for the selected one, and Guardar
 * creates or updates depending on flagNew. enableForm switches between browsing, where the grid,
 * Nuevo and Editar are usable, and editing, where the inputs and Guardar are usable. resetForm
 * reloads rooms and room types from storage and puts every control back into the browsing state,
 * and it runs after each successful save and each cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    ///     Lógica de interacción para RoomView.xaml
    /// </summary>
    public partial class RoomView : UserControl
    {
        /// <summary>
        /// Rooms from the last resetForm; the grid is bound to this same list.
        /// </summary>
        private List<Room> listRooms;
        /// <summary>
        /// Room shown in the form; when editing, Guardar writes the input values directly into this
        /// object.
        /// </summary>
        private Room      selectedRoom;

        /// <summary>
        /// True while Guardar should create a new room, false while it should update selectedRoom;
        /// resetForm clears it.
        /// </summary>
        bool flagNew = false;

        public RoomView()
        {
            InitializeComponent();
            resetForm();
            enableForm(false);
        }

        private void dagCuartos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, including right after resetForm clears
            // the selection, and then only Nuevo stays visible.
            if (dagCuartos.SelectedIndex > -1)
            {
                selectedRoom = (Room) dagCuartos.SelectedItem;
                
                bnNuevo.Visibility = Visibility.Visible;
                bnEditar.Visibility = Visibility.Visible;
                bnGuardar.Visibility = Visibility.Hidden;
                // Selecting the type by name works because cbTipo's items are the service names
                // loaded in resetForm.
                cbTipo.SelectedValue = selectedRoom.service.name;
                tbHabitacion.Text = selectedRoom.room_number;
                tbCapacidad.Text = selectedRoom.capacity.ToString();
                tbPiso.Text = selectedRoom.floor;
                ckIsActive.IsChecked = selectedRoom.is_active;
            }
            else
            {
                bnNuevo.Visibility = Visibility.Visible;
                bnEditar.Visibility = Visibility.Hidden;
                bnGuardar.Visibility = Visibility.Hidden;
            }
        }

        private void tbHabitacion_TextChanged(object sender, TextChangedEventArgs e)
        {
            errorRoomNumber.Text = tbHabitacion.Text.Length > 0 ? " " : "Introduce un numero de habitacion"; 
        }

        private void tbPiso_TextChanged(object sender, TextChangedEventArgs e)
        {
            errorFloorNumber.Text = tbPiso.Text.Length > 0 ? "" : "Introduce un numero de piso";
        }

        private void tbHabitacion_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var reg = new Regex("[^0-9]+");
            // Setting Handled to true cancels the typed text, so any input holding a non-digit is
            // refused whole: "7" passes, "7a" or "-" does not.
            e.Handled = reg.IsMatch(e.Text);
        }
        
        void bnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling reloads from storage, so values typed into the inputs but not saved are
            // dropped.
            enableForm(false);
            resetForm();
        }


        private void bnNuevo_Click(object sender, RoutedEventArgs e)
        {
            flagNew = true;
            enableForm();
            tbCapacidad.Clear();
            tbHabitacion.Clear();
            tbPiso.Clear();
            // Index 0 preselects the first room type, so a new room does not start without one.
            cbTipo.SelectedIndex = 0;
            cbTipo.Focus();
            bnGuardar.Visibility = Visibility.Visible;
            bnCancel.Visibility = Visibility.Visible;
        }

        private void bnEditar_Click(object sender, RoutedEventArgs e)
        {
            flagNew = false;
            enableForm();
            bnGuardar.Visibility = Visibility.Visible;
            bnCancel.Visibility = Visibility.Visible;
            selectedRoom = (Room) dagCuartos.SelectedItem;
            cbTipo.Focus();
        }

        private void bnGuardar_Click(object sender, RoutedEventArgs e)
        {
            if (!flagNew)
            {
                // An empty or oversized capacity is refused before the bound room is changed.
                if (!int.TryParse(tbCapacidad.Text, out int capacity))
                {
                    MessageBox.Show("Hubo un error, verifica los datos ingresados e intenta de nuevo", "Atención",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // These assignments change the Room instance the grid displays, so the grid shows
                // the new values even if Update then fails, until the next resetForm reloads the
                // list.
                selectedRoom.service.name = cbTipo.SelectedValue.ToString();
                selectedRoom.room_number = tbHabitacion.Text;
                selectedRoom.floor = tbPiso.Text;
                selectedRoom.capacity = capacity;
                selectedRoom.is_active = Convert.ToBoolean(ckIsActive.IsChecked);

                if (selectedRoom.Update())
                {
                    MessageBox.Show("Información de este cuarto se ha sido guardado exitosamente", "Atención",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    // The log entry is written only after Update reports success.
                    Log.Event(MainWindow.AuthUser.id, null, null, null, "Cuarto", "Inforamción del cuarto "+selectedRoom.room_number+" tipo "+selectedRoom.service.name+" ha sido editada.");
                    enableForm(false);
                    resetForm();
                    
                    
                }
                else
                {
                    MessageBox.Show("Hubo un error al guardar los datos", "Atención", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                flagNew = false;
            }
            else
            {
                try
                {
                    // int.Parse throws on an empty, non-numeric or out-of-range capacity such as
                    // "99999999999", and the catch below turns that into the generic error with
                    // nothing saved; service = {name = ...} is a nested initializer that sets name
                    // on the service object the new Room already holds rather than creating a new
                    // one.
                    var newRoom = new Room
                    {
                        room_number = tbHabitacion.Text,
                        floor       = tbPiso.Text,
                        capacity    = int.Parse(tbCapacidad.Text),
                        is_active   = Convert.ToBoolean(ckIsActive.IsChecked),
                        status      = "Disponible",
                        service     = {name = cbTipo.SelectedValue.ToString()}
                    };

                    if (newRoom.Save())
                    {
                        MessageBox.Show("Información de este cuarto se ha sido guardado exitosamente", "Atención",
                            MessageBoxButton.OK, MessageBoxImage.Information);
                        enableForm(false);
                        resetForm();
                    }
                    else
                    {
                        MessageBox.Show("Hubo un error al guardar los datos", "Atención", MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }

                    flagNew = false;
                }
                catch
                {
                    MessageBox.Show("Hubo un error, verifica los datos ingresados e intenta de nuevo", "Atención",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public void enableForm(bool toggle = true)
        {
            tbHabitacion.IsEnabled = tbPiso.IsEnabled = tbCapacidad.IsEnabled = cbTipo.IsEnabled = ckIsActive.IsEnabled = toggle;
            // With toggle true the inputs and Guardar are enabled while the grid, Nuevo and Editar
            // are disabled, so the selection cannot change mid-edit; false reverses every flag.
            dagCuartos.IsEnabled = !toggle;
            bnNuevo.IsEnabled = !toggle;
            bnEditar.IsEnabled = !toggle;
            bnGuardar.IsEnabled = toggle;
        }

        public void resetForm()
        {
            flagNew = false;
            // Reloading from Room.GetAll discards any edits left in memory after a failed save.
            listRooms = Room.GetAll();
            dagCuartos.ItemsSource = listRooms;
            // The types are the room-type services, as check-in lists them, so a type that no room
            // uses yet can get its first room.
            var services = Service.SearchByType("Cuarto").Select(p => p.name).ToList();
            cbTipo.ItemsSource = services;
            cbTipo.SelectedIndex = -1;

            tbPiso.Clear();
            tbHabitacion.Clear();
            tbCapacidad.Clear();
            cbTipo.SelectedIndex = -1;
            ckIsActive.IsChecked = true;
            // All buttons are re-enabled here; which ones the user sees is then decided by the
            // Visibility settings below and by the selection handler.
            bnNuevo.IsEnabled    = bnEditar.IsEnabled = bnCancel.IsEnabled = bnGuardar.IsEnabled = true;
            bnNuevo.Visibility = Visibility.Visible;
            bnEditar.Visibility = Visibility.Hidden;
            bnGuardar.Visibility = Visibility.Hidden;
            bnCancel.Visibility = Visibility.Hidden;
            dagCuartos.SelectedIndex = -1;
            dagCuartos.IsEnabled = true;
            lbbnGuardar.Content = "Guardar";
        }

        /// <summary>
        /// Floor and capacity use the same digits-only filter as the room number.
        /// </summary>
        private void tbPiso_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var reg = new Regex("[^0-9]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        private void tbCapacidad_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var reg = new Regex("[^0-9]+");
            e.Handled = reg.IsMatch(e.Text);
        }
    }
}
