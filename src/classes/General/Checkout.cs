/*
 * Loads check-in rows from MySQL stored procedures into Checkout objects and writes a finished
 * status back. Each static loader opens its own connection, fills a DataSet from one procedure and
 * maps every row of the first result table field by field. GetActiveCheckIns and GetTodayCheckOuts
 * use the same column mapping. GetCheckinDepositById reads one deposit amount for a check-in. The
 * instance method UpdateStatus closes out the check-in identified by CheckInId and stores the
 * object's Notes with it. Nothing is shared between calls except what the database holds.
 */
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http.Headers;

namespace ZenneLix.Classes.General
{
    /// <summary>
    /// One row of a check-in joined with its reservation, client, room and service; the same shape
    /// is used both for active stays and for today's departures.
    /// </summary>
    public class Checkout
    {
        /// <summary>
        /// Status text that UpdateStatus writes; it is the only status value this class sends to
        /// the database.
        /// </summary>
        private static readonly string ESTATUS_TERMINADO = "Terminado";

        public int CheckInId { get; set; }
        public int ReservationId { get; set; }
        public DateTime StartsAt { get; set; }
        public DateTime EndsAt { get; set; }
        public bool IsImss { get; set; }
        public bool IsCourtesy { get; set; }
        public int ClientId { get; set; }
        public string ClientName { get; set; }
        public int RoomId { get; set; }
        public int RoomNumber { get; set; }
        public int RoomFloor { get; set; }
        public string ServiceName { get; set; }
        public double Cost { get; set; }
        public string ReservationNotes { get; set; }
        public string Status { get; set; }
        public int ServiceCount { get; set; }
        /// <summary>
        /// Filled from the CheckInNotes column and sent back as _notes by UpdateStatus, so whatever
        /// it holds at that call is what gets stored.
        /// </summary>
        public string Notes { get; set; }
        public string Matricula { get; set; }

        public static List<Checkout> GetActiveCheckIns()
        {
            List<Checkout> Checkouts = new List<Checkout>();

            // A fresh connection is opened for each call. The using block disposes it even when
            // Fill or a parse throws, so the explicit Close below only runs on the success path.
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("checkins_get_active", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataSet set = new DataSet();
                // Fill runs the procedure and loads its first result set into Tables[0]. With no
                // rows the loop is skipped and an empty list is returned.
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Checkout inCheckout = new Checkout();
                    // Each value goes through ToString and then a parse. A NULL column becomes an
                    // empty string, which makes int.Parse, double.Parse or DateTime.Parse throw
                    // and abandons the whole list rather than skipping the row.
                    inCheckout.CheckInId = int.Parse(row["CheckInId"].ToString());
                    inCheckout.ReservationId = int.Parse(row["ReservationId"].ToString());
                    // The date is turned into text and parsed back, both under the current
                    // culture.
                    inCheckout.StartsAt = DateTime.Parse(row["StartsAt"].ToString());
                    inCheckout.EndsAt = DateTime.Parse(row["EndsAt"].ToString());
                    // Convert.ToBoolean takes the boxed column value directly: a bool or any
                    // nonzero number gives true, and a NULL throws.
                    inCheckout.IsCourtesy = Convert.ToBoolean(row["IsCourtesy"]);
                    inCheckout.IsImss = Convert.ToBoolean(row["IsImss"]);
                    inCheckout.ClientId = int.Parse(row["ClientId"].ToString());
                    inCheckout.ClientName = row["ClientName"].ToString();
                    inCheckout.RoomId = int.Parse(row["RoomId"].ToString());
                    inCheckout.RoomNumber = int.Parse(row["RoomNumber"].ToString());
                    inCheckout.RoomFloor = int.Parse(row["RoomFloor"].ToString());
                    inCheckout.ServiceName = row["ServiceName"].ToString();
                    inCheckout.Cost = double.Parse(row["Cost"].ToString());
                    inCheckout.ReservationNotes = row["ReservationNotes"].ToString();
                    inCheckout.Status = row["Status"].ToString();
                    inCheckout.Notes = row["CheckInNotes"].ToString();
                    inCheckout.Matricula = row["matricula"].ToString();
                    Checkouts.Add(inCheckout);
                }

                cnn.Close();
            }

            return Checkouts;

        }

        /// <summary>
        /// Same mapping as GetActiveCheckIns, but from the procedure for today's departures.
        /// </summary>
        public static List<Checkout> GetTodayCheckOuts()
        {
            List<Checkout> Checkouts = new List<Checkout>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("checkouts_get_today", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Checkout inCheckout = new Checkout();
                    // This loop is kept identical to the one in GetActiveCheckIns, so a column
                    // added or renamed in one procedure needs the matching edit in both places.
                    inCheckout.CheckInId = int.Parse(row["CheckInId"].ToString());
                    inCheckout.ReservationId = int.Parse(row["ReservationId"].ToString());
                    inCheckout.StartsAt = DateTime.Parse(row["StartsAt"].ToString());
                    inCheckout.EndsAt = DateTime.Parse(row["EndsAt"].ToString());
                    inCheckout.IsCourtesy = Convert.ToBoolean(row["IsCourtesy"]);
                    inCheckout.IsImss = Convert.ToBoolean(row["IsImss"]);
                    inCheckout.ClientId = int.Parse(row["ClientId"].ToString());
                    inCheckout.ClientName = row["ClientName"].ToString();
                    inCheckout.RoomId = int.Parse(row["RoomId"].ToString());
                    inCheckout.RoomNumber = int.Parse(row["RoomNumber"].ToString());
                    inCheckout.RoomFloor = int.Parse(row["RoomFloor"].ToString());
                    inCheckout.ServiceName = row["ServiceName"].ToString();
                    inCheckout.Cost = double.Parse(row["Cost"].ToString());
                    inCheckout.ReservationNotes = row["ReservationNotes"].ToString();
                    inCheckout.Status = row["Status"].ToString();
                    inCheckout.Notes = row["CheckInNotes"].ToString();
                    inCheckout.Matricula = row["matricula"].ToString();
                    Checkouts.Add(inCheckout);
                }

                cnn.Close();
            }

            return Checkouts;

        }

        /// <summary>
        /// Returns Cost times quantity from the first row that the procedure returns for
        /// _checkin_id. Example: Cost 500 and quantity 2 give 1000.
        /// </summary>
        public static int GetCheckinDepositById(int checkinId)
        {
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("checkin_service_get_deposit", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_checkin_id", checkinId);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                // Any failure while reading the first row becomes 0. That covers no rows, a NULL
                // column, or a value with a decimal part such as 150.50, which int.Parse does not
                // accept.
                try
                {
                    int cost = int.Parse(set.Tables[0].Rows[0]["Cost"].ToString());
                    int quantity = int.Parse(set.Tables[0].Rows[0]["quantity"].ToString());
                    return cost * quantity;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Marks the check-in identified by CheckInId as finished, sets its end to today and stores
        /// Notes. CheckInId must be set first, since a default of 0 is sent as is.
        /// </summary>
        public void UpdateStatus()
        {
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                var cmd = new MySqlCommand("checkout_update_status", cnn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("_id", this.CheckInId);
                cmd.Parameters.AddWithValue("_status", ESTATUS_TERMINADO);
                // Only the date is sent, as yyyy-MM-dd text from the local clock, so no time of
                // day is passed.
                cmd.Parameters.AddWithValue("_ends_at", DateTime.Today.ToString("yyyy-MM-dd"));
                cmd.Parameters.AddWithValue("_notes", Notes);
                cmd.ExecuteNonQuery();

                cnn.Close();
            }
        }
    }
}
