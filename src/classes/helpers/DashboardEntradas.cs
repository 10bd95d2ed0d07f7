/*
 * Lists the reservations that the stored procedure dashboard_checkins returns, one object per row
 * of its first result table, using a connection that is disposed when the method ends.
 */
using System.Collections.Generic;
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardEntradas
    {
        public int ReservationId { get; set; }
        public string ClientName { get; set; }
        public string Status { get; set; }
        public bool IsCourtesy { get; set; }
        public int RoomCount { get; set; }

        public static List<DashboardEntradas> GetToday()
        {
            List<DashboardEntradas> value = new List<DashboardEntradas>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("dashboard_checkins", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DashboardEntradas val = new DashboardEntradas();
                    // ReservationId and RoomCount use int.Parse on the column text, so a NULL
                    // value in either column throws FormatException.
                    val.ReservationId = int.Parse(row["ReservationId"].ToString());
                    val.ClientName = row["ClientName"].ToString();
                    val.Status = row["Status"].ToString();
                    // IsCourtesy is true only when the column text is exactly "1"; "0", the empty
                    // text from NULL, or any other text gives false.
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
