/*
 * Loads the movements recorded for the current local date through the stored procedure
 * movements_get_from_day. Each row of the first result table becomes one object holding its id,
 * time, type, description and amount.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardMovimientos
    {
        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int Amount { get; set; }

        public static List<DashboardMovimientos> GetToday()
        {
            List<DashboardMovimientos> value = new List<DashboardMovimientos>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("movements_get_from_day", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                // The date is sent as text in the fixed pattern of four-digit year, two-digit
                // month and two-digit day, so the value does not depend on the machine's culture.
                // It is taken at the moment the call runs.
                adaptador.SelectCommand.Parameters.AddWithValue( "_date", DateTime.Today.ToString( "yyyy-MM-dd" ) );
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DashboardMovimientos val = new DashboardMovimientos();
                    val.Id = int.Parse(row["id"].ToString());
                    val.CreatedAt = Convert.ToDateTime( row["time"].ToString());
                    val.Type = row["type"].ToString();
                    val.Description = row["description"].ToString();
                    // Amount is parsed as a whole number, so text with a fractional part throws
                    // FormatException.
                    val.Amount = int.Parse( row["amount"].ToString() );
                    value.Add(val);
                }
                conn.Close();
            }
            return value;
        }
    }
}
