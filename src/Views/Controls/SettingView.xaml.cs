/*
 * A WPF control that edits the service catalogue and hotel option values through two separate
 * grid-and-form flows. For services, selecting a row copies its fields into the form, and New or
 * Edit unlocks the form while locking the grid through enableForm. Save then validates the fields,
 * parses the costs, persists the service, logs the change, and relocks the form. For options,
 * selecting a row shows its value, Edit format unlocks the value box, and Save validates, updates,
 * logs and resets. selectedService and selectedSetting carry the chosen objects from the selection
 * handlers to the save handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Lógica de interacción para SettingView.xaml
    /// </summary>
    public partial class SettingView : UserControl
    {
        /// <summary>
        /// The object the save handler fills and persists; New replaces it with a fresh Service so
        /// the next save does not write onto the last selected row.
        /// </summary>
        private Service selectedService;
        private Setting selectedSetting;
        public SettingView()
        {
            InitializeComponent();
            selectedService = new Service();
            selectedSetting = new Setting();
            // Locks the fields first; resetForm then clears them and loads the type list and both
            // grids.
            enableForm(false);
            resetForm();
        }

        private void dagServices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is -1 when resetForm clears the selection, and then only New stays
            // enabled.
            if (dagServices.SelectedIndex > -1)
            {
                selectedService = (Service)dagServices.SelectedItem;
                
                tbNombre.Text       = selectedService.name;
                tbNotas.Text        = selectedService.notes;
                // Costs are doubles shown with ToString and read back with Double.Parse on save,
                // so both steps use the current culture's number format.
                tbCostoImss.Text    = selectedService.cost_imss.ToString();
                tbCostoTurista.Text = selectedService.cost_tourist.ToString();
                tbCostoCortesia.Text    = selectedService.cost_courtesy.ToString();
                cbTipo.Text         = selectedService.type;
                ckIsActive.IsChecked= selectedService.is_active;

                bnNuevo.IsEnabled= true;
                bnEditar.IsEnabled = true;
            }
            else
            {
                bnNuevo.IsEnabled = true;
                bnEditar.IsEnabled = false;
            }


        }

        private void dagSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            if (dagSettings.SelectedIndex > -1)
            {
                selectedSetting = (Setting)dagSettings.SelectedItem;
                tbValorOpcion.Text = selectedSetting.value;

                bnEditarFormato.IsEnabled = true;
                // Saving an option requires pressing Edit format first, so its save button stays
                // off on selection.
                bnGuardarFormato.IsEnabled = false;
            }
            else
            {
                bnEditarFormato.IsEnabled = false;
                bnGuardarFormato.IsEnabled = false;
            }

         
        }

        private void bnNuevo_Click(object sender, RoutedEventArgs e)
        {

            selectedService = new Service();
            enableForm(true);
            resetForm();
            
            // Costs start at "0" so the empty-field checks pass and Double.Parse receives a
            // number.
            tbCostoImss.Text = "0";
            tbCostoTurista.Text = "0";
            tbCostoCortesia.Text = "0";
            
            
            bnGuardar.IsEnabled = true;
            dagServices.IsEnabled = false;
            lbbnGuardar.Content = "Guardar";
            cbTipo.Focus();
            
        }

        private void bnEditar_Click(object sender, RoutedEventArgs e)
        {

            enableForm(true);
            
            // A "Deposito" service cannot change type: the combo is hidden and its text forced to
            // "Deposito", which is what gets saved; resetForm makes it visible again.
            if(selectedService.type == "Deposito")
            {
                cbTipo.Visibility = Visibility.Hidden;
                cbTipo.Text = "Deposito";
                tbNombre.Focus();
            }
            else
            { 
                cbTipo.Visibility = Visibility.Visible;
                cbTipo.Focus();
            }
            
        }

        private void bnGuardar_Click(object sender, RoutedEventArgs e)
        {
            // A validation message, a FormatException from a non-numeric cost, or a failure in
            // Save all land in the catch, and the form stays unlocked for correction.
            try
            {
                ValidarServicio();
                selectedService.name = tbNombre.Text;
                selectedService.type = cbTipo.Text;
                selectedService.cost_imss = Double.Parse(tbCostoImss.Text);
                selectedService.cost_tourist = Double.Parse(tbCostoTurista.Text);
                selectedService.cost_courtesy = Double.Parse(tbCostoCortesia.Text);
                selectedService.notes = tbNotas.Text;
                selectedService.is_active = ckIsActive.IsChecked.Value;

                selectedService.Save();

                // Logged only after Save returns without throwing.
                Log.Event(MainWindow.AuthUser.id, null, null, null, "Servicios", "Se actualizó la información del servicio " + selectedService.name, false);

                MessageBox.Show("Información del servicio ha sido guardada exitosamente", "Atención", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                enableForm(false);
                resetForm();

            }
            catch (Exception ex){
                MessageBox.Show(ex.Message, "Atención", MessageBoxButton.OK, MessageBoxImage.Error);
                Console.WriteLine(ex.Message);
            }
            

        }

        private void bnCancelar_Click(object sender, RoutedEventArgs e)
        {
            enableForm(false);
            resetForm();
        }

        private void bnEditarSetting_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes selectedSetting from the grid; the form is left unchanged.
            selectedSetting = (Setting)dagSettings.SelectedItem;
        }


        /// <summary>
        /// Switches between browse and edit mode: fields and Guardar follow toggle, while the grid,
        /// New and Edit get the opposite. For example, enableForm(false) disables the fields and
        /// Guardar and enables the grid, New and Edit.
        /// </summary>
        public void enableForm(bool toggle = true)
        {
            tbNombre.IsEnabled      =
            tbNotas.IsEnabled       =
            tbCostoImss.IsEnabled   =
            tbCostoTurista.IsEnabled =
            tbCostoCortesia.IsEnabled=
            ckIsActive.IsEnabled    =
            cbTipo.IsEnabled        = toggle;

            //Despues de activar, inhabilitar opciones del datagrid y los botones de nuevo y editar
            dagServices.IsEnabled   = !toggle;
            bnNuevo.IsEnabled       = !toggle;
            bnEditar.IsEnabled      = !toggle;
            bnGuardar.IsEnabled     = toggle;
        }
        /// <summary>
        /// Clears the service and option inputs, sets Active checked by default, and re-queries
        /// every data source on each call so the grids show saved changes. It never re-enables
        /// dagSettings.
        /// </summary>
        public void resetForm()
        {
            tbNombre.Text      = tbNotas.Text       = tbCostoImss.Text   = tbCostoCortesia.Text= 
            tbCostoTurista.Text= tbValorOpcion.Text= "";
            ckIsActive.IsChecked    = true;
            cbTipo.SelectedIndex    = -1;
            tbValorOpcion.IsEnabled = false;
            cbTipo.Visibility       = Visibility.Visible;
            //Botones

                bnNuevo.IsEnabled   = true;
            bnEditar.IsEnabled      =
            bnEditarFormato.IsEnabled= 
            bnGuardarFormato.IsEnabled= false;

            // Clearing the selection can raise dagServices_SelectionChanged, which leaves New
            // enabled and Edit disabled.
            dagServices.SelectedIndex= -1;
            dagServices.IsEnabled    = true;

            lbbnGuardar.Content = "Guardar";
            
            cbTipo.ItemsSource      = Setting.GetOption("SERVICE_TYPE");
            dagSettings.ItemsSource = Setting.GetOption("HOTEL");
            dagServices.ItemsSource = Service.GetAll();
        }

        private void bnCancelarFormato_Click(object sender, RoutedEventArgs e)
        {
            resetForm();
            // resetForm does not touch the settings grid, so the lock set by Edit format is
            // released here.
            dagSettings.IsEnabled = true;
            txFormato.Text = "Texto:";
        }

        private void bnEditarFormato_Click(object sender, RoutedEventArgs e)
        {
            bnEditarFormato.IsEnabled = false;
            bnGuardarFormato.IsEnabled = true;
            tbValorOpcion.IsEnabled = true;
            dagSettings.IsEnabled = false;
            // Edit format is enabled only after a settings row is selected, so selectedSetting
            // here is the chosen option.
            txFormato.Text = "Texto para " + selectedSetting.field_description + ":";
        }

        private void bnGuardarFormato_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidarOpcion();
                selectedSetting.value = tbValorOpcion.Text;
                selectedSetting.Update();
                Log.Event(MainWindow.AuthUser.id, null, null, null, "Formato", "Se actualizó la información del formato " + selectedSetting.field_description + " a: " + selectedSetting.value, false);
                MessageBox.Show("Información del formato ha sido guardada exitosamente", "Atención", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Reuses the cancel handler to reset the form, unlock the settings grid and
                // restore the label.
                bnCancelarFormato_Click(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Atención", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            

        }

        private void ValidarServicio()
        {
            if(cbTipo.Text == "")
            {
                throw new Exception("Debe indicar el tipo de servicio, seleccione uno de la lista");
            }
            // "abcd" (4 characters) throws and "abcde" (5) passes; the length test also covers
            // empty text.
            if (tbNombre.Text == "" || tbNombre.Text.Length < 5)
            {
                throw new Exception("El nombre del servicio es requerido y debe ser mayor a 5 caracteres.");
            }
            // Notes need at least 10 characters, so "nine chars" passes because it is exactly 10
            // long.
            if (tbNotas.Text == "" || tbNotas.Text.Length < 10)
            {
                throw new Exception("Las notas para este servicio son requeridas y se imprimirán en las condiciones del recibo, favor de indicarlas.");
            }
            // Costs are only checked for emptiness here; text such as "abc" passes and then fails
            // in Double.Parse, which the same catch reports.
            if (tbCostoImss.Text == "")
            {
                throw new Exception("Debe indicar el costo de este servicio para empleados IMSS");
            }
            if (tbCostoTurista.Text == "")
            {
                throw new Exception("Debe indicar el costo de este servicio para turistas");
            }
            if (tbCostoCortesia.Text == "")
            {
                throw new Exception("Debe indicar el costo de este servicio para cortesías, puede ser 0.");
            }
        }
        
        private void ValidarOpcion()
        {
            // Only empty text is rejected; whitespace passes and is saved as the option value.
            if (tbValorOpcion.Text == "")
            {
                throw new Exception("El campo Valor paara esta opcion no puede estar vacio");
            }
        }
    }
}
