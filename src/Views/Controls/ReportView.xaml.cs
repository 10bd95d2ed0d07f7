/*
 * Lists stay records for a chosen date range and status, and exports the listed rows to an Excel
 * workbook. The search handler checks the dates, queries ReportHistory, binds the result to the
 * grid and enables export only when rows came back. The export reads its rows back from the grid's
 * ItemsSource, so it writes exactly what the last search listed, and any failure reaches the
 * export button's error box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using ZenneLix.Classes.General;
using MessageBox = System.Windows.Forms.MessageBox;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    ///     Lógica de interacción para ReportView.xaml
    /// </summary>
    public partial class ReportView : UserControl
    {
        public ReportView()
        {
            InitializeComponent();
            var items = new List<string>
                {"Todo", "Terminado", "Reservado", "Pagado", "Reservado Pagado", "Cancelado"};
            cbEstatus.ItemsSource = items;
            cbEstatus.SelectedIndex = 0;
        }

        private void bnBuscar_Click(object sender, RoutedEventArgs e)
        {
            if (!dpEntrada.SelectedDate.HasValue || !dpSalida.SelectedDate.HasValue)
            {
                MessageBox.Show("Seleccione un rango de fechas válido.", "Advertencia", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            var fechaEntrada = dpEntrada.SelectedDate.Value;
            var fechaSalida = dpSalida.SelectedDate.Value;
            // Equal dates are refused along with reversed ones, so a range must span at least one
            // day.
            if (fechaSalida <= fechaEntrada)
            {
                MessageBox.Show("Las fechas seleccionadas no son válidas.", "Advertencia", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            var status = (string) cbEstatus.SelectedItem;

            if (status == "Todo") status = "%%";

            var history = ReportHistory.GetReportList(fechaEntrada, fechaSalida, status);

            // Clearing ItemsSource first makes the grid rebind even if the same list instance came
            // back.
            dagReporte.ItemsSource = null;
            dagReporte.ItemsSource = history;
            lbStatus.Content = $"{history.Count}  registros listados.";
            bnExportar.IsEnabled = history.Count > 0;
        }

        private void bnExportar_Click(object sender, RoutedEventArgs e)
        {
            // Any failure inside Exportar, including the Excel automation calls, is shown here
            // with the full exception text.
            try
            {
                Exportar();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ha ocurrido un error\nInformación adicional:\n" + ex, "¡Error!",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void Exportar()
        {
            // The cast relies on the grid still holding the List<ReportHistory> set by the search
            // handler.
            var records = (List<ReportHistory>) dagReporte.ItemsSource;
            var excelApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook workbook = excelApp.Workbooks.Add();
            Worksheet worksheet = workbook.Worksheets.Add();
            worksheet.Name = "Hoja 1";

            var headers = new[]
            {
                "Matrícula", "Nombre", "IMSS", "Cortesía", "Habitación", "Fecha entrada", "Fecha salida", "Costo",
                "Estatus", "Notas"
            };

            for (var col = 0; col < headers.Length; col++)
                worksheet.Cells[1, col + 1] = headers[col];

            Range headerRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[1, headers.Length]];
            headerRange.Interior.Color = ColorTranslator.ToOle(Color.DarkGreen);
            headerRange.Font.Color = ColorTranslator.ToOle(Color.White);
            headerRange.Font.Bold = true;

            for (var i = 0; i < records.Count; i++)
            {
                // Excel cells are 1-based and row 1 holds the headers, so record 0 goes to row 2
                // and record 9 to row 11.
                int currentRow = i+2;
                worksheet.Cells[currentRow, 1] = records[i].Matricula;
                worksheet.Cells[currentRow, 2] = records[i].Name;
                worksheet.Cells[currentRow, 3] = records[i].IsImss ? "Si" : "No";
                worksheet.Cells[currentRow, 4] = records[i].IsCourtesy ? "Si" : "No";
                worksheet.Cells[currentRow, 5] = records[i].RoomNumber.ToString();
                worksheet.Cells[currentRow, 6] = records[i].StartDate.ToString("dd/MM/yyyy");
                worksheet.Cells[currentRow, 7] = records[i].EndDate.ToString("dd/MM/yyyy");
                // Dates and cost are written as text; "C" formats the cost in the current
                // culture's currency, e.g. 1500 becomes "$1,500.00" under a US-dollar culture.
                worksheet.Cells[currentRow, 8] = records[i].Cost.ToString("C");
                worksheet.Cells[currentRow, 9] = records[i].Status;
                worksheet.Cells[currentRow, 10] = records[i].Notes;
            }

            // The range covers the header row plus one row per record across all ten columns, so
            // AutoFit sizes every written column.
            worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[records.Count + 1, headers.Length]]
                .EntireColumn.AutoFit();

            string saveFileName = "";
            var saveDialog = new SaveFileDialog
            {
                Filter = "Excel |*.xlsx",
                DefaultExt = "xlsx"
            };


            if (saveDialog.ShowDialog() == true)
                saveFileName = saveDialog.FileName;
            else
            {
                // Closing with false discards the workbook unsaved, so cancelling the dialog
                // writes no file before Excel quits.
                workbook.Close(false);
                excelApp.Quit();
                return;
            }

            workbook.SaveAs(saveFileName);
            workbook.Close();
            excelApp.Quit();
            MessageBox.Show("Reporte guardado con éxito.");
        }
    }
}
