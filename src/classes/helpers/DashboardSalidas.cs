/*
 * Lists the reservations that the stored procedure dashboard_checkouts returns, one object per row
 * of its first result table, with the same columns and conversions as the list built from
 * dashboard_checkins.
 */
using System.Collections.Generic;
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardSalidas
    {
        public int ReservationId { get; set; }
        public string ClientName { get; set; }
        public string Status { get; set; }
        public bool IsCourtesy { get; set; }
        public int RoomCount { get; set; }

        public static List<DashboardSalidas> GetToday()
        {
            List<DashboardSalidas> value = new List<DashboardSalidas>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("dashboard_checkouts", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DashboardSalidas val = new DashboardSalidas();
                    // ReservationId and RoomCount are parsed with int.Parse from the column text,
                    // so a NULL in either throws FormatException and the whole call fails.
                    val.ReservationId = int.Parse(row["ReservationId"].ToString());
                    val.ClientName = row["ClientName"].ToString();
                    val.Status = row["Status"].ToString();
                    // Only the exact text "1" marks a courtesy reservation; every other value,
                    // including NULL, is read as false.
                    val.IsCourtesy = row["IsCourtesy"].ToString() == "1";
                    val.RoomCount = int.Parse(row["RoomCount"].ToString());
                    value.Add(val);
                }
                conn.Close();
            }
            return value;
        }
    }
}
