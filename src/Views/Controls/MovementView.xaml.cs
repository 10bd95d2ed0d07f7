using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using ZenneLix.Views.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneLix.Views.Controls
{
    /// <summary>
    /// Interaction logic for MovementView.xaml
    /// </summary>
    public partial class MovementView : UserControl
    {
        public MovementView()
        {
            InitializeComponent();
            resetForm();

            types.InsertRange(0, new List<string> { 
                "Todos", 
                "Ingreso Checkin",
                "Egreso Depósito",
                "Checkout anticipado", 
                "Cobro", 
                "Devolución", 
                "Ajuste",
                "Ingreso Servicio"
            });
            cbTipo.ItemsSource = types;
            // Only active users whose role is not "Revisor" are offered, sorted by username.
            users = User.GetAll().OrderBy(u => u.username).Where(u => u.role != "Revisor" && u.is_active ).Select(u => u.username).ToList();
            users.Insert(0, "Todos");
            cbUser.ItemsSource = users;

            lbSaldo.Content = $"$ {movements.Sum(m => m.amount):N}";
        }

        private List<Movement> movements = new List<Movement>();
        private List<Movement> filteredMovements = new List<Movement>();
        private List<string> types = new List<string>();
        private List<string> users = new List<string>();

        private void bnActualizar_Click(object sender, RoutedEventArgs e) {
            if (!dpDesde.SelectedDate.HasValue || !dpHasta.SelectedDate.HasValue) {
                System.Windows.MessageBox.Show("Debe indicar las fechas del filtro.");
                return;
            }
            movements = Movement.GetWithDate(dpDesde.SelectedDate.Value, dpHasta.SelectedDate.Value);
            // Both fields refer to the same list until a filter below builds a new one with
            // ToList.
            filteredMovements = movements;

            if (cbUser.SelectedIndex != 0) {
                // Only the movements of the user picked, not of any user whose name contains it.
                filteredMovements = filteredMovements.Where(m => m.username == cbUser.Text).ToList();
            }
            if (cbTipo.SelectedIndex != 0) {
                // The type filter is a substring match on the selected text.
                filteredMovements = filteredMovements.Where(m => m.type.Contains(cbTipo.Text)).ToList();
            }
            // This drops only movements whose type equals "Egreso Depósito" exactly. It applies
            // after the type filter.
            if (cbQuitarDepositos.IsChecked.Value) {
                filteredMovements = filteredMovements.Where(m => !m.type.Equals("Egreso Depósito")).ToList();
            }
            dagMovimientos.ItemsSource = filteredMovements;
            lbStatus.Content = dagMovimientos.Items.Count.ToString() + " movimientos";
            // The balance sums only the filtered movements, so it changes with the filters.
            lbSaldo.Content = $"$ {filteredMovements.Sum(m => m.amount):N}";
        }

        private void bnAjuste_Click(object sender, RoutedEventArgs e) {
            // Auto height shows the adjustment row, which resetForm hides by setting the height to
            // 0 pixels.
            rowAjuste.Height = new GridLength(1, GridUnitType.Auto);
        }        

        private void bnCancelar_Click(object sender, RoutedEventArgs e) {
            resetForm();
        }

        private void bnRegistrar_Click(object sender, RoutedEventArgs e) {
            try {
                // ValidarAjuste throws on bad input, and int.Parse throws on text like "-" or
                // "5-3". Either way the catch shows one generic message, and nothing is logged.
                ValidarAjuste();
                if (System.Windows.MessageBox.Show($"Esta seguro que desea registrar este ajuste: ${int.Parse(tbCantidad.Text):N}", "Confirmar operación", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK) {
                    // The movement is logged before the event. If the user cancels the
                    // confirmation, neither is written and the form keeps its values.
                    Log.Movement(MainWindow.AuthUser.id, null, "Ajuste", $"Ajuste manual en movimientos por ${int.Parse(tbCantidad.Text)}", int.Parse(tbCantidad.Text));
                    Log.Event(MainWindow.AuthUser.id, null, null, null, "Ajuste", $"Ajuste en movimientos por ${int.Parse(tbCantidad.Text):N}. Notas: {tbDescripcion.Text}", true);
                    System.Windows.MessageBox.Show("Ajuste realizado con éxito.");
                    resetForm();
                }
            } catch {
                System.Windows.MessageBox.Show("Hubo un error al validar los datos, verifique nuevamente...");
            }

        }

        private void tbCantidad_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // The handler rejects any typed text that contains a character other than a digit or
            // '-'. A minus sign can still land in any position, and int.Parse in bnRegistrar_Click
            // rejects the result.
            Regex regex = new Regex("[^0-9-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void dpDesde_SelectedDateChanged(object sender, SelectionChangedEventArgs e) {
            // This keeps Desde on or before Hasta by moving the other picker. When either date is
            // null, the lifted comparison is false and nothing changes.
            if (dpDesde.SelectedDate > dpHasta.SelectedDate) {
                dpHasta.SelectedDate = dpDesde.SelectedDate;
            }
        }

        private void dpHasta_SelectedDateChanged(object sender, SelectionChangedEventArgs e) {
            if (dpHasta.SelectedDate < dpDesde.SelectedDate) {
                dpDesde.SelectedDate = dpHasta.SelectedDate;
            }
        }

        private void bnFiltroReset_Click(object sender, RoutedEventArgs e) {
            resetForm();
        }

        public void resetForm() {
            dpDesde.SelectedDate = DateTime.Today;
            dpHasta.DisplayDateEnd = dpHasta.SelectedDate = DateTime.Today;
            dpDesde.DisplayDateEnd = DateTime.Today;
            dpHasta.DisplayDateEnd = DateTime.Today;
            cbQuitarDepositos.IsChecked = false;
            // This uses the single-date overload of GetWithDate, unlike the date-range call in
            // bnActualizar_Click.
            movements = Movement.GetWithDate(DateTime.Today.Date);
            filteredMovements = movements;
            dagMovimientos.ItemsSource = movements;
            lbStatus.Content = dagMovimientos.Items.Count.ToString() + " movimientos";
            lbSaldo.Content = $"$ {movements.Sum(m => m.amount):N}";
            tbCantidad.Text = "0";
            rowAjuste.Height = new GridLength(0, GridUnitType.Pixel);
            cbUser.SelectedIndex = 0;
            cbTipo.SelectedIndex = 0;
        }

        private void ValidarAjuste() {
            // The rule counts characters, not words: the description needs at least 11 characters.
            // The exception text is not shown, because the caller's catch discards it.
            if (tbDescripcion.Text == "" || tbDescripcion.Text.Length <= 10) {
                throw new Exception("El especificar el motivo del ajuste, mínimo 5 palabras");
            } else if (tbCantidad.Text == "" || tbCantidad.Text.Length < 1) {
                throw new Exception("Debe especificar la cantidad del ajuste y debe ser una cantidad válida");
            }
        }

        private void bnExcel_Click(object sender, RoutedEventArgs e) {
            DataTable dtCustomResults;
            Microsoft.Office.Interop.Excel.Application xlexcel = null;
            try {
                xlexcel = new Microsoft.Office.Interop.Excel.Application();
                Microsoft.Office.Interop.Excel.Workbook xlWorkBook = xlexcel.Workbooks.Add(Type.Missing);
                Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkBook.ActiveSheet;
                // The table gets one column per Movement property, in TypeDescriptor order.
                dtCustomResults = ConvertToDataTable(filteredMovements);
                xlWorkSheet.Name = "Eventos";
                // With N columns, the first call removes column N-2 and the second removes the
                // original N-3, so the last column survives. The third call removes column 2. For
                // example, nine columns 0–8 become 0, 1, 3, 4, 5, 8, giving six columns to match
                // headers A–F.
                dtCustomResults.Columns.RemoveAt(dtCustomResults.Columns.Count - 2);
                dtCustomResults.Columns.RemoveAt(dtCustomResults.Columns.Count - 2);
                dtCustomResults.Columns.RemoveAt(2);
                int iRow = 1;
                xlWorkSheet.Cells[1, 1] = "ID Movimiento";
                xlWorkSheet.Cells[1, 2] = "Usuario";
                xlWorkSheet.Cells[1, 3] = "Tipo";
                xlWorkSheet.Cells[1, 4] = "Descripción";
                xlWorkSheet.Cells[1, 5] = "Cantidad";
                xlWorkSheet.Cells[1, 6] = "Fecha";
                xlWorkSheet.Range["A1:F1"].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.White);
                xlWorkSheet.Range["A1:F1"].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.DarkGreen);

                foreach (DataRow dr in dtCustomResults.Rows) {
                    iRow++;
                    for (int iCol = 0; iCol < dtCustomResults.Columns.Count; iCol++) {
                        // Every value is written as text through ToString.
                        xlWorkSheet.Cells[iRow, iCol + 1] = dr[iCol].ToString();
                    }
                }

                xlWorkSheet.Range[xlWorkSheet.Cells[1, 1], xlWorkSheet.Cells[iRow, dtCustomResults.Columns.Count]].EntireColumn.AutoFit();

                string savePath = "";
                System.Windows.Forms.SaveFileDialog fileBrowser = new System.Windows.Forms.SaveFileDialog();
                fileBrowser.Filter = "Excel |*.xlsx";
                fileBrowser.DefaultExt = "xlsx";
                if (fileBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    savePath = fileBrowser.FileName;
                } else {
                    xlWorkBook.Close(false, Type.Missing, Type.Missing);
                    xlexcel.Quit();
                    return;
                }

                xlWorkBook.SaveAs(savePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                xlWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                xlexcel.Quit();
            } catch {
                // Any failure only shuts down Excel, if it was started. No message is shown.
                xlexcel?.Quit();
            }
        }

        private DataTable ConvertToDataTable(List<Movement> data) {
            PropertyDescriptorCollection props =
                TypeDescriptor.GetProperties(typeof(Movement));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++) {
                PropertyDescriptor prop = props[i];
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            // An empty list gives a table with the columns but no rows.
            foreach (Movement movement in data) {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in props) {
                    row[prop.Name] = prop.GetValue(movement) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
