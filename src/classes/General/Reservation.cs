/*
 * Holds reservation fields and looks up when a reservation was created. GetCreatedAt is the only
 * code here that reads the database, and it fills none of the instance properties.
 */
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;
using System;
using System.Data;
using System.Net.Http.Headers;

namespace ZenneLix.Classes.General
{
    public class Reservation
    {
        public int id { get; set; }
        public bool is_courtesy { get; set; }
        public int room_id { get; set; }
        public bool is_imss { get; set; }
        public string notes { get; set; }

        public DateTime createdAt { get; set; }

        /// <summary>
        /// Sends folio as _idReservacion and parses created_at from the first row. With no row,
        /// Rows[0] throws and nothing catches it, though the using block still disposes the
        /// connection.
        /// </summary>
        public static DateTime GetCreatedAt(int folio) 
        {
            DateTime date;
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("reservations_get_createdAt", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_idReservacion", folio);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                date = DateTime.Parse(set.Tables[0].Rows[0]["created_at"].ToString());

                cnn.Close();
            }

            return date;
        }
    }
}
