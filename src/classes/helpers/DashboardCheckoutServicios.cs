/*
 * Reads the current day's service lines for check-out from the stored procedure
 * checkout_services_get_today, and writes a changed status back for one line. GetToday opens its
 * own connection and fills a DataSet. It then maps each row of the first result table to a new
 * instance by converting every column from its text form. UpdateServiceStatus sends only the
 * CheckInServiceId and Status of the instance it is called on. A caller therefore changes Status
 * on an object taken from GetToday and then calls UpdateServiceStatus on that object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardCheckoutServicios
    {
        public int CheckInServiceId { get; set; }
        public int ReservationId { get; set; }
        public int CheckInId  { get; set; }
        public int ServiceId  { get; set; }
        public DateTime EndsAt { get; set; }
        public string ClientName  { get; set; }
        public int RoomNumber  { get; set; }
        public string ServiceName  { get; set; }
        public int Quantity { get; set; }
        public int Cost { get; set; }
        public string Status { get; set; }

        public static List<DashboardCheckoutServicios> GetToday()
        {
            List<DashboardCheckoutServicios> value = new List<DashboardCheckoutServicios>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("checkout_services_get_today", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                // Only the first result table is read; a procedure that returns no rows gives an
                // empty list.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    DashboardCheckoutServicios val = new DashboardCheckoutServicios();
                    // Each number goes through ToString and int.Parse. A NULL column gives empty
                    // text, and a value with a decimal point such as "12.50" is not a whole
                    // number; either one throws FormatException, and no list is returned.
                    val.ReservationId = int.Parse(row["ReservationId"].ToString());
                    val.CheckInServiceId = int.Parse(row["CheckInServiceId"].ToString());
                    val.CheckInId = int.Parse(row["CheckInId"].ToString());
                    val.ServiceId = int.Parse(row["ServiceId"].ToString());
                    // The date passes through text first, so Convert.ToDateTime parses it with the
                    // current culture.
                    val.EndsAt = Convert.ToDateTime( row["EndsAt"].ToString() );
                    val.ClientName = row["ClientName"].ToString();
                    val.RoomNumber = int.Parse(row["RoomNumber"].ToString());
                    val.ServiceName = row["ServiceName"].ToString();
                    val.Quantity = int.Parse(row["Quantity"].ToString());
                    val.Cost = int.Parse(row["Cost"].ToString());
                    val.Status = row["Status"].ToString();
                    value.Add(val);
                }
                conn.Close();
            }
            return value;
        }

        /// <summary>
        /// No other property is sent. An object still holding the default CheckInServiceId of 0
        /// runs the procedure with id 0.
        /// </summary>
        public void UpdateServiceStatus()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlCommand consult = new MySqlCommand("checkin_services_update_status", conn) { CommandType = CommandType.StoredProcedure };
                consult.Parameters.AddWithValue("_id", this.CheckInServiceId);
                consult.Parameters.AddWithValue("_status", this.Status);
                consult.ExecuteNonQuery();
                conn.Close();
            }
        }
    }
}
