/*
 * Lists activity-log records in a grid, lets the user narrow them by date range, user and type,
 * shows one record's details in a collapsible form row, and exports the current filtered list to
 * an Excel workbook. The record list is loaded by resetForm, which the constructor, the reset
 * button and marking a record as read all call. The refresh button re-queries and filters into
 * logsFiltered, which is the list the export reads. Selecting a grid row sets selectedLog, which
 * the mark-as-read button uses.
 */
using FontAwesome.Sharp;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Lógica de interacción para ActivityView.xaml
    /// </summary>
    public partial class ActivityView : UserControl
    {
        /// <summary>
        /// Records for the default date range, loaded by resetForm; the type combo's choices are
        /// built from these.
        /// </summary>
        private List<Log> logsList = new List<Log>();
        /// <summary>
        /// The list currently shown and the one exported. resetForm refills this same instance,
        /// while the constructor and refresh replace it.
        /// </summary>
        private List<Log> logsFiltered = new List<Log>();
        /// <summary>
        /// Last row picked in the grid; a cleared selection does not reset it.
        /// </summary>
        private Log selectedLog;


        /// <summary>
        /// With filtrarNotificaciones true, the grid opens showing only notification records from
        /// the default last-seven-days load.
        /// </summary>
        public ActivityView(bool filtrarNotificaciones = false)
        {
            InitializeComponent();

            resetForm();

            if (filtrarNotificaciones)
            {
                // Filters the already loaded list rather than querying again, so only
                // notifications within today and the previous seven days appear.
                logsFiltered = logsList.Where(l => l.IsNotification).ToList();
                dagEventos.ItemsSource = logsFiltered;
                lbStatus.Content = dagEventos.Items.Count.ToString() + " registros en éste filtro.";
            }


        }

        private void bnActualizar_Click(object sender, RoutedEventArgs e)
        {
            // An empty combo text matches every row. The user must be the one picked, not any
            // whose name contains it; the type is a substring match.
            logsFiltered = Log.GetBetween(dpDesde.SelectedDate, dpHasta.SelectedDate).Where(l => cbUser.Text == "" || l.AuthUser.name == cbUser.Text).Where(l => l.Type.Contains(cbTipo.Text)).ToList();
            // The status count is read from the grid after the new source is bound, so it matches
            // the filtered rows.
            dagEventos.ItemsSource = logsFiltered;
            lbStatus.Content = dagEventos.Items.Count.ToString() + " registros en éste filtro.";
        }

        /// <summary>
        /// Builds the whole workbook in Excel before asking for a file name, so cancelling the
        /// dialog discards the finished sheet.
        /// </summary>
        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            DataTable dataTable;

            Microsoft.Office.Interop.Excel.Application excelApp = null;
            try
            {
                // Crear una instancia de Excel mediante COM
                excelApp = new Microsoft.Office.Interop.Excel.Application();

                // Add a new Excel Workbook.
                excelApp.Workbooks.Add();

                // The first worksheet of the Excel Workbook.
                Microsoft.Office.Interop.Excel.Worksheet workSheet = excelApp.ActiveSheet;
                // Exports logsFiltered rather than the grid's source, so it reflects the last
                // refresh, reset or notification filter.
                dataTable = ConvertToDataTable(logsFiltered);

                // Name the first worksheet of the Excel Workbook.
                workSheet.Name = "Eventos";

                // Iterating the DataColumns of the DataTable.
                int excelRowIndex = 1;
                // Row 1 holds the column names, so data rows start at row 2: excelRowIndex is
                // incremented before each row is written.
                for (int dataColumnIndex = 0; dataColumnIndex < dataTable.Columns.Count; dataColumnIndex++)
                {
                    // Setting the first row of the Excel worksheet from the DataColumns of the DataTable.
                    workSheet.Cells[1, dataColumnIndex + 1] = dataTable.Columns[dataColumnIndex].ColumnName;
                }

                // Iterating the DataRows of the DataTable.
                foreach (DataRow row in dataTable.Rows)
                {
                    // Taking the next row of the Excel worksheet to fill with data from DataRow.
                    excelRowIndex++;

                    // Iterating the DataColumns of the DataTable.
                    for (int dataColumnIndex = 0; dataColumnIndex < dataTable.Columns.Count; dataColumnIndex++)
                    {
                        // Index 3 is "Checkin Id" in ConvertToDataTable's column order; a value of
                        // 0 is written as an empty cell. For example, check-in 0 appears blank,
                        // while 15 appears as "15".
                        if (dataColumnIndex == 3)
                            if (row[dataColumnIndex].ToString() == "0")
                                workSheet.Cells[excelRowIndex, dataColumnIndex + 1] = "";
                            else
                                workSheet.Cells[excelRowIndex, dataColumnIndex + 1] = row[dataColumnIndex].ToString();
                        else
                            workSheet.Cells[excelRowIndex, dataColumnIndex + 1] = row[dataColumnIndex].ToString();
                    }
                }

                // Header Estilos
                workSheet.Range["A1:G1"].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.White);
                // A1:G1 covers exactly the seven columns that ConvertToDataTable creates; adding a
                // column needs a wider range here.
                workSheet.Range["A1:G1"].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.DarkGreen);

                // Autoformatear columnas por contenido
                workSheet.Range[workSheet.Cells[1, 1], workSheet.Cells[excelRowIndex, dataTable.Columns.Count]].EntireColumn.AutoFit();

                // Save the Excel worksheet.
                string path = "";
                // A Windows Forms dialog is used even though this is a WPF control.
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Filter = "Excel |*.xlsx";
                sfd.DefaultExt = "xlsx";
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = sfd.FileName;
                }
                // An empty path means the dialog was cancelled or gave no name; the workbook is
                // closed without saving, and Excel quits.
                if (string.IsNullOrEmpty(path))
                {
                    excelApp.ActiveWorkbook.Close(false, Type.Missing, Type.Missing);
                    excelApp.Quit();
                    return;
                }
                excelApp.ActiveWorkbook.SaveAs(path, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing);

                // Closing after SaveAs leaves the workbook already saved, so no save prompt is
                // expected.
                excelApp.ActiveWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);

                // Quit Excel and release the ExcelApp
                excelApp.Quit();
            }
            catch
            {
                // Excel may not have started if creating the COM object failed, hence the
                // null-conditional quit.
                excelApp?.Quit();
                MessageBox.Show("No fue posible exportar el archivo", "Excel", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Column order is fixed and relied on by the export: index 3 must stay "Checkin Id", and
        /// seven columns map to A through G. Each log must have AuthUser and Client set, since
        /// their fields are read directly.
        /// </summary>
        private DataTable ConvertToDataTable(List<Log> data)
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("Usuario", typeof(string)));
            dataTable.Columns.Add(new DataColumn("Cliente", typeof(string)));
            dataTable.Columns.Add(new DataColumn("Matricula", typeof(string)));
            dataTable.Columns.Add(new DataColumn("Checkin Id", typeof(int)));
            dataTable.Columns.Add(new DataColumn("Tipo", typeof(string)));
            dataTable.Columns.Add(new DataColumn("Descripcion", typeof(string)));
            dataTable.Columns.Add(new DataColumn("Fecha", typeof(DateTime)));

            foreach (Log log in data)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow["Usuario"] = log.AuthUser.name;
                dataRow["Cliente"] = log.Client.name;
                dataRow["Matricula"] = log.Client.matricula;
                dataRow["Checkin Id"] = log.CheckInId;
                dataRow["Tipo"] = log.Type;
                dataRow["Descripcion"] = log.Description;
                dataRow["Fecha"] = log.CreatedAt;
                dataTable.Rows.Add(dataRow);
            }

            return dataTable;
        }

        /// <summary>
        /// Blacks out, on the end picker, every date up to and including the chosen start date, and
        /// pushes the end date forward when it falls before the start. Ranges accumulate with each
        /// change.
        /// </summary>
        private void dpDesde_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared start date makes the cast throw; that exception, like any other here,
                // ends in the "out of range" message.
                dpHasta.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, (DateTime)dpDesde.SelectedDate));
                if (dpDesde.SelectedDate > dpHasta.SelectedDate)
                    dpHasta.SelectedDate = dpDesde.SelectedDate;

            }
            catch
            {
                MessageBox.Show("Fecha fuera de rango", "Error");
            }

        }

        /// <summary>
        /// Mirrors the start-date handler: the start picker loses every date from the chosen end
        /// date onward, and an earlier end date pulls the start date back.
        /// </summary>
        private void dpHasta_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                dpDesde.BlackoutDates.Add(new CalendarDateRange((DateTime)dpHasta.SelectedDate, DateTime.MaxValue));
                if (dpHasta.SelectedDate < dpDesde.SelectedDate)
                    dpDesde.SelectedDate = dpHasta.SelectedDate;

            }
            catch
            {
                MessageBox.Show("Fecha fuera de rango", "Error");
            }

        }

        private void bnFiltroReset_Click(object sender, RoutedEventArgs e)
        {
            resetForm();

        }

        /// <summary>
        /// Restores the defaults: the form row is hidden, the range runs from seven days ago to
        /// today, the data is reloaded, and both combos are cleared.
        /// </summary>
        private void resetForm()
        {
            rowFormulario.Height = new GridLength(0, GridUnitType.Pixel);

            // Setting the start date here raises dpDesde_SelectedDateChanged before the end date
            // is assigned.
            dpDesde.SelectedDate = DateTime.Today.AddDays(-7);
            dpHasta.DisplayDateEnd = dpHasta.SelectedDate = DateTime.Today;
            dpDesde.DisplayDateEnd = DateTime.Today;
            dpHasta.DisplayDateEnd = DateTime.Today;

            // Example: if today is a Friday, the query runs from the previous Friday to today.
            logsList = Log.GetBetween(dpDesde.SelectedDate, dpHasta.SelectedDate);

            // Type choices come only from types present in the loaded range, sorted and with
            // duplicates removed.
            cbTipo.ItemsSource = logsList.OrderBy(l => l.Type).Select(l => l.Type).Distinct().ToList();
            // Offers usernames of active users, excluding the "Revisor" role. The refresh filter
            // compares the combo text against AuthUser.name.
            cbUser.ItemsSource = User.GetAll().OrderBy(u => u.username).Where(u => u.role != "Revisor" && u.is_active).Select(u => u.username).ToList();

            dagEventos.ItemsSource = logsList;
            lbStatus.Content = dagEventos.Items.Count.ToString() + " registros en la bitácora.";

            cbUser.SelectedIndex = -1;
            cbTipo.SelectedIndex = -1;

            // Refilling instead of reassigning keeps logsFiltered the same list object, so export
            // matches the reloaded list.
            logsFiltered.Clear();
            logsFiltered.AddRange(logsList);
        }

        /// <summary>
        /// With no row ever selected, selectedLog is null; the resulting exception shows the error
        /// message instead.
        /// </summary>
        private void bnRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                selectedLog.MarkAsRead();
                rowFormulario.Height = new GridLength(0, GridUnitType.Pixel);
                MessageBox.Show("Este mensaje fue manrcado como leido, ya no aparecerá como notificación", "Mensaje Leído", MessageBoxButton.OK, MessageBoxImage.Information);
                // Reloads so that the record read state change is reflected and the filters return
                // to their defaults.
                resetForm();
                
            }
            catch
            {
                MessageBox.Show("No fue posible marcar como leida a ésta notificación", "Notificaciones", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void bnCerrarForm_Click(object sender, RoutedEventArgs e)
        {
            rowFormulario.Height = new GridLength(0, GridUnitType.Pixel);
        }

        /// <summary>
        /// The form row opens at auto height only when a row is selected. Otherwise it collapses to
        /// zero pixels.
        /// </summary>
        private void dagEventos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (dagEventos.SelectedIndex > -1)
                rowFormulario.Height = new GridLength(1, GridUnitType.Auto);
            else
                rowFormulario.Height = new GridLength(0, GridUnitType.Pixel);
        }

        /// <summary>
        /// Fills the detail form from the picked row; a cleared selection leaves the previous
        /// contents and selectedLog unchanged.
        /// </summary>
        private void dagEventos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dagEventos.SelectedIndex > -1)
            {
                selectedLog = (Log)dagEventos.SelectedItem;
                // The format gives the weekday, day, month name and year, using the current
                // culture.
                lbFecha.Content = string.Format("{0:dddd, dd MMMM yyyy}", selectedLog.CreatedAt);
                lbUsuario.Content = "Usuario: " + selectedLog.AuthUser.name;
                lbCliente.Content = "Cliente: " + selectedLog.Client.name;
                txDescripcion.Text = selectedLog.Description;
                // Only notification records can be marked as read.
                bnRead.IsEnabled = selectedLog.IsNotification;
            }
        }
    }
}
