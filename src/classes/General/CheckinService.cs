/*
 * Holds one service charge linked to a check-in and writes or lists such rows through MySQL stored
 * procedures. Save sends every field except id to checkout_service_insert, while GetAllStartAt
 * calls checkin_service_get_all and fills only id, leaving the other fields at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;

namespace ZenneLix.Classes.General
{
    public class CheckinService
    {
        public int id { get; set; }
        public int checkin_id { get; set; }
        public int service_id { get; set; }
        public DateTime starts_at { get; set; }
        public DateTime ends_at { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Whole-number cost, unlike the double cost used by Checkin, so fractional amounts cannot
        /// be held here.
        /// </summary>
        public int cost { get; set; }
        public string status { get; set; }

        /// <summary>
        /// Opens its own connection for each call. id is neither sent nor updated afterward, so it
        /// keeps whatever value it held.
        /// </summary>
        public void Save()
        {
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlCommand("checkout_service_insert", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddWithValue("_checkin_id", this.checkin_id);
                command.Parameters.AddWithValue("_service_id", this.service_id);
                command.Parameters.AddWithValue("_starts_at", this.starts_at);
                command.Parameters.AddWithValue("_ends_at", this.ends_at);
                command.Parameters.AddWithValue("_quantity", this.quantity);
                command.Parameters.AddWithValue("_cost", this.cost);
                command.Parameters.AddWithValue("_status", this.status);
                command.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Returns one object per row of the first result table with only id parsed; a NULL id
        /// makes int.Parse throw, and an empty result gives an empty list.
        /// </summary>
        public static List<CheckinService> GetAllStartAt()
        {
            var checkinservice = new List<CheckinService>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkin_service_get_all", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    CheckinService cs = new CheckinService
                    {
                        id = int.Parse(r["id"].ToString())
                    };
                    checkinservice.Add(cs);
                }
                conn.Close();
            }

            return checkinservice;
        }
    }
}
