/*
 * Lists the check-ins that are currently active and lets the user filter and pick one. It then
 * builds a list of extra services for that stay, saves them, logs them and creates a PDF.
 * tableServices holds the grid rows. servicesInDB is the stored snapshot taken when a stay is
 * selected. addServicesToDB and updateServiceToDB hold the pending inserts and updates, and
 * previousServices holds the ids already present in the table. A check-in must be selected before
 * adding or saving, because those handlers read selectedCheckIn.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Lógica de interacción para ServiceView.xaml
    /// </summary>
    public partial class ServiceView : UserControl
    {
        /// <summary>
        /// Rows shown in dgServicios: the stay's stored services plus those added in this session;
        /// UpdateTotal sums this list.
        /// </summary>
        List<Service> tableServices = new List<Service>();
        /// <summary>
        /// New services waiting to be inserted on save; created in the constructor and cleared on
        /// each check-in selection.
        /// </summary>
        List<Service> addServicesToDB;
        /// <summary>
        /// Stored services of the selected stay, loaded on selection; ValidateExistence uses it to
        /// tell updates from inserts, and GuardarLogsMovimientos uses it to compute quantity
        /// differences.
        /// </summary>
        List<Service> servicesInDB = new List<Service>();
        /// <summary>
        /// Stored services whose quantity changed in this session; saved with UpdateCheckinService
        /// instead of being inserted.
        /// </summary>
        List<Service> updateServiceToDB = new List<Service>();
        List<Checkin> activeCheckins = new List<Checkin>();
        /// <summary>
        /// Set only by dgCheckins_SelectionChanged; adding, saving, logging and the valet parking
        /// case all read it.
        /// </summary>
        Checkin selectedCheckIn;
        List<int> previousServices = new List<int>();  // Permite el registro de Ids de historial, que fueron agregados previamente a la reservación
        /// <summary>
        /// Row last picked in dgServicios, which is the target of bnDeleteService_Click.
        /// </summary>
        Service selectedService;
        double total;
    
        public ServiceView()
        {            
            InitializeComponent();
            // The search handler filters this list without querying again, so it stays the full
            // set for the control's lifetime.
            activeCheckins = Checkin.getActiveCheckins(); // Rellenado inicial de checkins aptos

            dagActiveCheckins.ItemsSource = activeCheckins;  // Asignación de lista al dataGrid
            lbStatus.Content = activeCheckins.Count.ToString() + " clientes hospedados actualmente.";

            cbTipoServicio.ItemsSource = Service.GetCheckinServices();
            cbTipoServicio.SelectedIndex = 0;

            addServicesToDB = new List<Service>();
            // The services panel stays hidden until a check-in is picked, and the delete button
            // until a service row is picked.
            gdServicios.Visibility = Visibility.Collapsed;
            bnDeleteService.Visibility = Visibility.Hidden;

            lbTotal.Content = "$ 0";
        }
        /// <summary>
        /// Matches case-insensitively on the client name, on the reservation id as text and, when
        /// present, on matricula. The null branch avoids calling ToLower on a missing matricula.
        /// Example: typing "12" keeps reservations 123 and 512, and empty text keeps every entry
        /// because Contains("") is true.
        /// </summary>
        private void tbBuscar_KeyUp(object sender, KeyEventArgs e)
        {
            List<Checkin> activeCheckinsFiltered = new List<Checkin>();

            for (int i = 0; i < activeCheckins.Count; i++)
            {
                if (activeCheckins[i].client.matricula == null)
                {
                    if (activeCheckins[i].client.name.ToLower().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckins[i].reservation.id.ToString().Contains(tbBuscar.Text.ToLower()))
                    {
                        activeCheckinsFiltered.Add(activeCheckins[i]);
                    }
                } else
                {
                    if (activeCheckins[i].client.name.ToLower().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckins[i].reservation.id.ToString().Contains(tbBuscar.Text.ToLower()) ||
                        activeCheckins[i].client.matricula.ToLower().Contains(tbBuscar.Text.ToLower()))
                    {
                        activeCheckinsFiltered.Add(activeCheckins[i]);
                    }
                }                            
            }

            // The grid gets a new filtered list and activeCheckins stays whole, so deleting
            // characters widens the results again.
            dagActiveCheckins.ItemsSource = activeCheckinsFiltered;            
            lbStatus.Content= dagActiveCheckins.Items.Count.ToString()+" registros en ésta búsqueda.";
        }
        private void dgCheckins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection after a save raises this event with nothing selected, and
            // this guard ignores it.
            if (dagActiveCheckins.SelectedItems.Count > 0)
            {
                Checkin checkinSelected = (Checkin)dagActiveCheckins.SelectedItem;
                gdServicios.Visibility = Visibility.Visible;

                selectedCheckIn = checkinSelected;
                // All pending lists are reset so nothing from a previously selected stay carries
                // over into this one.
                updateServiceToDB.Clear();
                previousServices.Clear();

                addServicesToDB.Clear();
                tableServices.Clear();
                servicesInDB.Clear();

                // servicesInDB stays the reference for what is stored, while tableServices is
                // edited by ValidateExistence and by deletions.
                servicesInDB = Service.SearchByCheckinId(checkinSelected);
                tableServices = Service.SearchByCheckinId(checkinSelected);

                dgServicios.ItemsSource = tableServices;

                RestartDatePickers(checkinSelected);                
                // The check-in grid and the search box are locked so selectedCheckIn cannot change
                // while work is pending; Regresar, Cancelar and a successful save unlock them.
                dagActiveCheckins.IsEnabled = false;
                tbBuscar.IsEnabled = false;

                // Ids already stored for this stay; ValidateExistence uses them to merge further
                // additions of the same service.
                foreach (Service serv in tableServices)
                {
                    previousServices.Add(serv.id);
                }

                UpdateTotal();

                cbTipoServicio.SelectedIndex = 0;
                txtBoxCantidad.Text = "";
            }
        }
        /// <summary>
        /// Only hides the panel and unlocks selection; pending lists are kept until the next
        /// selection clears them.
        /// </summary>
        private void bnRegresar_Click(object sender, RoutedEventArgs e)
        {
            gdServicios.Visibility = Visibility.Collapsed;
            
            dagActiveCheckins.IsEnabled = true;
            tbBuscar.IsEnabled = true;
        }
        /// <summary>
        /// Copies the catalogue entry and validates quantity and dates. It then picks the price for
        /// this stay, blocks a second deposit, merges the entry with any existing row, rebinds the
        /// grid and recomputes the total.
        /// </summary>
        private void bnAgregar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each addition gets a Service of its own with the catalogue entry's fields, so
                // adding the same service again merges two rows instead of one object with itself.
                Service entry = (Service)cbTipoServicio.SelectedItem;
                Service selectedService = new Service
                {
                    id = entry.id,
                    name = entry.name,
                    type = entry.type,
                    notes = entry.notes,
                    cost_imss = entry.cost_imss,
                    cost_tourist = entry.cost_tourist,
                    cost_courtesy = entry.cost_courtesy,
                    is_active = entry.is_active,
                    updated_at = entry.updated_at
                };

                if (txtBoxCantidad.Text.Length > 0)
                {
                    if (!fechaInicio.SelectedDate.HasValue || !fechaTermino.SelectedDate.HasValue)
                    {
                        MessageBox.Show("Verifica los datos ingresados: Fechas y cantidades deben estar correctas.", "Falta información", MessageBoxButton.OK, MessageBoxImage.Warning);
                        // Each validation failure shows its message and leaves the handler; the
                        // catch below reports any other error.
                        return;
                    }
                    // The quantity box accepts only typed digits, but an empty-looking or
                    // overflowing value still makes int.Parse throw, and the catch reports it.
                    selectedService.quantity = int.Parse(txtBoxCantidad.Text);
                    selectedService.starts_at = fechaInicio.SelectedDate.Value;
                    selectedService.ends_at = fechaTermino.SelectedDate.Value;
                    selectedService.CSnotes = txtNotas.Text;

                    // Price priority: a courtesy reservation wins over an IMSS client, and anyone
                    // else pays the tourist price. Example: an IMSS client on a courtesy
                    // reservation gets cost_courtesy.
                    if (selectedCheckIn.reservation.is_courtesy)
                    {
                        selectedService.currentCost = selectedService.cost_courtesy;
                    }
                    else
                    {
                        if (selectedCheckIn.client.isImss)
                        {
                            selectedService.currentCost = selectedService.cost_imss;
                        }
                        else
                        {
                            selectedService.currentCost = selectedService.cost_tourist;
                        }
                    }
                    if (selectedService.name == "Depósito")
                    {                        
                        // The table is seeded from stored services, so a deposit saved earlier for
                        // this stay also blocks a new one.
                        if (tableServices.Where(p => p.id.Equals(selectedService.id)).ToList().Count > 0)
                        {
                            MessageBox.Show("Solamente se puede tener un depósito por cuarto", "Depósito", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }

                    ValidateExistence(selectedService);

                    // A List does not notify the grid of changes, so detaching and reattaching
                    // ItemsSource forces the rows to redraw.
                    dgServicios.ItemsSource = null;
                    dgServicios.Items.Clear();
                    dgServicios.ItemsSource = tableServices;

                    txtNotas.Clear();
                    UpdateTotal();
                }

                else
                {
                    MessageBox.Show("Verifica los datos ingresados: Fechas y cantidades deben estar correctas.", "Falta información", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Reached only after a successful addition; the validation returns above skip it,
                // so the user's input stays for correction.
                cbTipoServicio.SelectedIndex = 0;
                txtBoxCantidad.Text = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show("No fue posible agregar el servicio: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void bnImprimirCheckin_Click(object sender, RoutedEventArgs e)
        {
            // Saving does nothing unless there is at least one pending insert or update.
            if (addServicesToDB.Count > 0 || updateServiceToDB.Count > 0)
            {
                bool success = true;
                // Every call runs even after a failure because &= does not short-circuit, and
                // success ends true only if all of them returned true. Example: if the second
                // insert fails, the third still runs, and no logs or PDF are produced.
                foreach (Service service in addServicesToDB) { success &= service.InsertCheckinService(selectedCheckIn.id, "Prestado"); }
                foreach (Service service in updateServiceToDB) { success &= service.UpdateCheckinService(selectedCheckIn.id, "Prestado"); }

                if (success)
                {
                    MessageBoxResult result = MessageBox.Show("Servicio agregado con exito", "Exito", MessageBoxButton.OK);

                    // Logs are written before the PDF is built from the same two lists.
                    GuardarLogsMovimientos();

                    List<Service> serviceFormat = new List<Service>();
                    serviceFormat.AddRange(addServicesToDB); serviceFormat.AddRange(updateServiceToDB);
                    
                    // txtNotas is cleared after each addition, so the PDF gets only the notes
                    // typed after the last addition.
                    PDFGenerator.CrearFormatoServicioExtra(serviceFormat, selectedCheckIn.reservation.id.ToString(), selectedCheckIn, txtNotas.Text );

                    if (result == MessageBoxResult.OK)
                    {
                        gdServicios.Visibility = Visibility.Collapsed;                        
                        txtBoxCantidad.Text = "";
                        fechaInicio.SelectedDate = null;
                        fechaTermino.SelectedDate = null;
                        cbTipoServicio.SelectedIndex = 0;
                        dagActiveCheckins.IsEnabled = true;
                        tbBuscar.IsEnabled = true;
                        // Clearing the selection raises dgCheckins_SelectionChanged with nothing
                        // selected, which it ignores; the pending lists are reset on the next
                        // selection.
                        dagActiveCheckins.SelectedItem = null;
                    }
                }

                else
                {
                    MessageBox.Show("Hubo un error al guardar el servicio", "Advertencia", MessageBoxButton.OK);
                }
            }

            else
            {
                MessageBox.Show("No se ha agregado un nuevo servicio a la lista", "Advertencia", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Discards all pending work and the table, then unlocks check-in selection.
        /// </summary>
        private void bnCancelar_Click(object sender, RoutedEventArgs e)
        {
            gdServicios.Visibility = Visibility.Collapsed;
            
            addServicesToDB.Clear();
            tableServices.Clear();
            updateServiceToDB.Clear();
            servicesInDB.Clear();
            previousServices.Clear(); 

            dagActiveCheckins.IsEnabled = true;
            tbBuscar.IsEnabled = true;
        }
        private void txtBoxCantidad_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed chunk containing a non-digit is rejected, so minus signs and decimal
            // points cannot be typed.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Empties the table rows, the pending additions and the total.
        /// </summary>
        private void Restart()
        {
            if (tableServices.Count != 0) { tableServices.Clear(); }
            if (addServicesToDB.Count != 0) { addServicesToDB.Clear(); }
            dgServicios.Items.Clear();
            total = 0;
        }
        /// <summary>
        /// Recomputes the total from scratch. Rows typed "Deposito" count cost × quantity; every
        /// other row also multiplies by days. Example: cost 150, quantity 2, 3 days gives 900, and
        /// a 500 deposit of quantity 1 adds 500. The "N" format applies the current culture's group
        /// separators and two decimals.
        /// </summary>
        private void UpdateTotal()
        {
            total = 0;
            foreach (Service service in tableServices)
            {
                if (service.type == "Deposito")
                {
                    total = total + (service.currentCost * service.quantity);
                }
                else { 
                    total = total + (service.currentCost * service.quantity * service.days);
                }                
            }
            lbTotal.Content = "$ " + total.ToString("N");            
        }
        /// <summary>
        /// Merges a new entry with any row of the same id. If the id is already known, the
        /// quantities are summed into the new object and the old row is dropped. The new object
        /// then replaces any pending update, for stored rows, or any pending insert, for rows added
        /// in this session. Otherwise it becomes a new pending insert. Example: stored quantity 2
        /// plus 3 gives a row of 5 in updateServiceToDB, and adding 1 more gives 6, replacing that
        /// update. The merged row takes the dates, notes and price of the latest addition.
        /// </summary>
        private void ValidateExistence(Service service)
        {
            if (previousServices.Contains(service.id))
            {   //Si ya lo había agregado previamente
                Service previousTableService = tableServices.Where(p => p.id.Equals(service.id)).FirstOrDefault(); //Obtenemos item de la tabla
                service.quantity = service.quantity + previousTableService.quantity; //Actualizamos cantidad en el item
                tableServices.Remove(previousTableService);  //Retiramos el item de la tabla


                previousTableService = servicesInDB.Where(p => p.id.Equals(service.id)).FirstOrDefault();  //Item registrado en la base de datos
                if (previousTableService != null)   //Si existe en la base de datos
                {
                    Service currentService = updateServiceToDB.Where(p => p.id.Equals(service.id)).FirstOrDefault();  //Se trata de buscar entre los registros de la servicios actualizados
                    if (currentService != null)    //Si en los servicios actualizados ya existe un cambio, lo borra
                    { 
                        updateServiceToDB.Remove(currentService);
                    }
                    updateServiceToDB.Add(service);  //Agrega el nuevo cambio
                }


                Service pendingService = addServicesToDB.Where(p => p.id.Equals(service.id)).FirstOrDefault();
                if (pendingService != null)
                {
                    addServicesToDB.Remove(pendingService);
                    addServicesToDB.Add(service);
                }               
            }

            else
            {
                addServicesToDB.Add(service);
                previousServices.Add(service.id);
            }

            // Every path ends with the new object in the table, so each id appears in it once.
            tableServices.Add(service);
        }
        /// <summary>
        /// Limits both pickers to the stay's days by blacking out everything before starts_at and
        /// after ends_at, then preselects that span. Example: for a stay from the 10th to the 14th,
        /// the 9th and earlier and the 15th and later are blocked. Selections are cleared first
        /// because a blackout range may not cover the selected date, and any exception shows the
        /// message in the catch.
        /// </summary>
        private void RestartDatePickers(Checkin selected)
        {
            try
            {
                fechaInicio.SelectedDate = null;
                fechaTermino.SelectedDate = null;
                fechaInicio.BlackoutDates.Clear();
                fechaTermino.BlackoutDates.Clear();

                fechaInicio.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, selected.starts_at.AddDays(-1)));
                fechaTermino.BlackoutDates.Add(new CalendarDateRange(selected.ends_at.AddDays(1), DateTime.MaxValue));

                fechaInicio.BlackoutDates.Add(new CalendarDateRange(selected.ends_at.AddDays(1), DateTime.MaxValue));
                fechaTermino.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, selected.starts_at.AddDays(-1)));

                fechaInicio.SelectedDate = selected.starts_at;
                fechaTermino.SelectedDate = selected.ends_at;
            } catch {
                MessageBox.Show("Seleccione una fecha válida");       // Seleccionar una fecha inicial que sea antes que la fecha de término
            }

          }
        private void cbTipoServicio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // The lowercased name fixes the inputs. Plancha is one unit for today only, and valet
            // parking is one unit for the whole stay. A deposit takes a typed amount dated today,
            // and any other service leaves quantity and dates free.
            switch ((comboBox.SelectedItem as Service).name.ToLower())
            {
                case "plancha":
                    txtBoxCantidad.IsEnabled = false;
                    txtBoxCantidad.Text = "1";

                    fechaInicio.IsEnabled = false;
                    fechaTermino.IsEnabled = false;
                    fechaInicio.SelectedDate = DateTime.Today;
                    fechaTermino.SelectedDate = DateTime.Today;

                    break;

                case "valet parking":
                    txtBoxCantidad.IsEnabled = false;
                    txtBoxCantidad.Text = "1";

                    fechaInicio.IsEnabled = false;
                    fechaTermino.IsEnabled = false;
                    // This case reads selectedCheckIn, so it depends on a stay having been
                    // selected first.
                    fechaInicio.SelectedDate = selectedCheckIn.starts_at;
                    fechaTermino.SelectedDate = selectedCheckIn.ends_at;

                    break;

                case "depósito":
                    txtBoxCantidad.IsEnabled = true;
                    txtBoxCantidad.Text = "";

                    fechaInicio.IsEnabled = false;
                    fechaTermino.IsEnabled = false;
                    fechaInicio.SelectedDate = DateTime.Today;
                    fechaTermino.SelectedDate = DateTime.Today;
                    break;

                default:
                    txtBoxCantidad.IsEnabled = true;
                    txtBoxCantidad.Text = "";

                    fechaInicio.IsEnabled = true;
                    fechaTermino.IsEnabled = true;
                    fechaInicio.SelectedDate = null;
                    fechaTermino.SelectedDate = null;
                    break;
            }
        }
        private void bnDeleteService_Click(object sender, RoutedEventArgs e)
        {
            if (selectedService != null)
            {
                // Only rows still pending insertion can be removed; stored rows, and rows merged
                // into stored ones, are refused.
                if (addServicesToDB.Contains(selectedService))
                {
                    addServicesToDB.Remove(selectedService);
                    // The id goes too, so adding the service again makes a new row.
                    previousServices.Remove(selectedService.id);
                    dgServicios.ItemsSource = null;
                    tableServices.Remove(selectedService);
                    dgServicios.ItemsSource = tableServices;
                }
                else
                {
                    MessageBox.Show("No es posible eliminar el servicio que ya ha sido pagado", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                Console.WriteLine("No seleccionaste nada?");
            }

            // The button hides after every attempt, and selecting a row shows it again.
            bnDeleteService.Visibility = Visibility.Hidden;
            UpdateTotal();
        }
        /// <summary>
        /// Each pending update is paired with the stored row of the same name whose quantity
        /// differs, and only the difference is logged. Example: stored 2, now 5, logs 3 units. New
        /// additions are logged with their full quantity. A money movement of cost × quantity,
        /// without days, is written only for entries whose cost is above zero. An event is written
        /// for every entry.
        /// </summary>
        private void GuardarLogsMovimientos()
        {
            List<Service> movement = new List<Service>();

            foreach (Service servicioUpdate in updateServiceToDB)
            {
                foreach (Service servicioExist in servicesInDB)
                {
                    if (servicioUpdate.name == servicioExist.name && servicioUpdate.quantity != servicioExist.quantity)
                    {
                        Service servicio = servicioUpdate;
                        servicio.quantity = servicioUpdate.quantity - servicioExist.quantity; // Cantidad nueva menos la que ya existe
                        movement.Add(servicio);
                        break;
                    }
                }
            }

            movement.AddRange(addServicesToDB);
            foreach (Service servicio in movement)
            {
                if(servicio.currentCost > 0)
                {
                    Log.Movement(User.AuthUser.id, selectedCheckIn.id, "Ingreso Servicio", "Servicio de " + servicio.name + " para habitación "+selectedCheckIn.room.room_number, (servicio.currentCost * servicio.quantity));
                }

                Log.Event(User.AuthUser.id, selectedCheckIn.client.id, selectedCheckIn.id, null, "Ingreso servicio", "Servicio de " + servicio.name + " para habitación " + selectedCheckIn.room.room_number, false);
            }
            
        }
        private void dgServicios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinding the grid to null briefly leaves SelectedIndex at -1; the guard keeps
            // selectedService unchanged in that case.
            if (dgServicios.SelectedIndex > -1)
            {
                selectedService = (Service)dgServicios.SelectedItem;
                bnDeleteService.Visibility = Visibility.Visible;
                Console.WriteLine(string.Format("Servicio seleccionado: {0} con id: {1}", selectedService.name, selectedService.id));
            }
        }
    }
}
