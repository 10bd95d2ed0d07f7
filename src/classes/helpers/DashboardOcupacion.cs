/*
 * Reads one count per pair of room status and room type name from the stored procedure
 * room_get_vacancy. Vacancy.AgruparOcupacion later matches these rows by the exact texts
 * "Disponible" and "Ocupado" and by the type name.
 */
using System.Collections.Generic;
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardOcupacion
    {
        public string Status { get; set; }
        public string RoomType { get; set; }
        public int Count { get; set; }

        public static List<DashboardOcupacion> GetToday()
        {
            List<DashboardOcupacion> value = new List<DashboardOcupacion>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("room_get_vacancy", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DashboardOcupacion val = new DashboardOcupacion();
                    val.Status = row["status"].ToString();
                    val.RoomType = row["name"].ToString();
                    // The count comes from the column named cuenta and the type from the column
                    // named name; a NULL count throws FormatException.
                    val.Count = int.Parse(row["cuenta"].ToString());
                    value.Add(val);
                }
                conn.Close();
            }
            return value;
        }
    }
}
