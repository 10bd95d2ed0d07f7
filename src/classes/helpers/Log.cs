/*
 * Writes money movements and general events through the stored procedures log_movement and
 * log_event, and reads the event log back. GetBetween fills Log objects for a date range,
 * replacing missing user, client, check-in and movement data with empty texts or 0.
 * GetNotificationCount returns a single count. MarkAsRead works on an instance and sends only its
 * Id, so it fits objects loaded by GetBetween. Each method creates and disposes its own
 * connection, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;
using ZenneLix.Classes.General;

namespace ZenneLix.Classes.helpers
{
    class Log
    {
        public int Id { get; set; }
        public User AuthUser { get; set; }
        public Client Client { get; set; }
        public int? CheckInId { get; set; }
        public int? MovementId { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int? Amount { get; set; }
        public bool IsNotification { get; set; }
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// User and Client are created up front so that GetBetween can assign their fields directly
        /// without creating them first.
        /// </summary>
        public Log()
        {
            this.AuthUser = new User();
            this.Client = new Client();
        }

        /// <summary>
        /// amount is a double here, unlike the whole-number Amount property, so a fractional value
        /// reaches the procedure intact.
        /// </summary>
        public static void Movement(int auth_user_id, int? checkin_id, string type, string description, double amount)
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlCommand consult = new MySqlCommand("log_movement", conn) { CommandType = CommandType.StoredProcedure };
                consult.Parameters.AddWithValue("_auth_user_id", auth_user_id);
                consult.Parameters.AddWithValue("_checkin_id", checkin_id);
                consult.Parameters.AddWithValue("_type", type);
                consult.Parameters.AddWithValue("_description", description);
                consult.Parameters.AddWithValue("_amount", amount);
                consult.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// is_notification defaults to false, so a caller must pass true for the entry to be
        /// flagged as a notification.
        /// </summary>
        public static void Event(int? auth_user_id, int? client_id, int? checkin_id, int? movement_id, string type, string description, bool is_notification = false)
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlCommand consult = new MySqlCommand("log_event", conn) { CommandType = CommandType.StoredProcedure };
                consult.Parameters.AddWithValue("_auth_user_id", auth_user_id);
                consult.Parameters.AddWithValue("_client_id", client_id);
                consult.Parameters.AddWithValue("_checkin_id", checkin_id);
                consult.Parameters.AddWithValue("_movement_id", movement_id);
                consult.Parameters.AddWithValue("_type", type);
                consult.Parameters.AddWithValue("_description", description);
                consult.Parameters.AddWithValue("_is_notification", is_notification);
                consult.ExecuteNonQuery();
                conn.Close();
            }
        }

        public static List<Log> GetBetween(DateTime? startsAt, DateTime? endsAt)
        {
            List<Log> logs = new List<Log>();

            // With no start, the range begins at midnight seven days before today; with no end, it
            // stops at the midnight that starts tomorrow. Called with both null, it covers the
            // past seven days plus all of today, eight calendar days in total.
            if (startsAt == null)
            {
                startsAt = DateTime.Today.AddDays(-7);
            }

            if (endsAt == null)
            {
                endsAt = DateTime.Today.AddDays(1);
            }

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                // The connection is never opened here, because DataAdapter.Fill opens a closed
                // connection itself and closes it again afterwards.
                MySqlDataAdapter adaptador = new MySqlDataAdapter("log_get_between", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                adaptador.SelectCommand.Parameters.AddWithValue("_starts_at", startsAt);
                adaptador.SelectCommand.Parameters.AddWithValue("_ends_at", endsAt);
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    Log log = new Log();
                    log.Id = int.Parse(row["id"].ToString());
                    // user_id is parsed without a NULL check, so a row with no user throws
                    // FormatException. The other nullable columns fall back to an empty text or 0.
                    log.AuthUser.id = int.Parse(row["user_id"].ToString());
                    log.AuthUser.name = row["userName"].Equals(DBNull.Value) ? "" : row["userName"].ToString();
                    log.Client.id = row["client_id"].Equals(DBNull.Value) ? 0 : int.Parse(row["client_id"].ToString());
                    log.Client.matricula = row["matricula"].Equals(DBNull.Value) ? "" : row["matricula"].ToString();
                    log.Client.name = row["clientName"].Equals(DBNull.Value) ? "" : row["clientName"].ToString();
                    // A missing check-in or movement becomes 0 rather than null, so after loading,
                    // 0 marks a missing id.
                    log.CheckInId = row["checkin_id"].Equals(DBNull.Value) ? 0 : int.Parse(row["checkin_id"].ToString());
                    log.MovementId = row["movement_id"].Equals(DBNull.Value) ? 0 : int.Parse(row["movement_id"].ToString());
                    log.Type = row["type"].ToString();
                    log.Description = row["description"].ToString();
                    // Only the text "1" sets IsNotification.
                    log.IsNotification = row["is_notification"].ToString() == "1";
                    log.CreatedAt = Convert.ToDateTime(row["created_at"]);
                    logs.Add(log);
                }
            }

            return logs;
        }

        /// <summary>
        /// Returns the notification_count of the last row read, or 0 when there are no rows.
        /// Returning inside the using block still disposes the connection.
        /// </summary>
        public static int GetNotificationCount()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                MySqlDataAdapter adaptador = new MySqlDataAdapter("log_get_notification_count", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);
                int notifications = 0;

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    notifications = int.Parse(row["notification_count"].ToString());
                }

                return notifications;
            }
        }

        /// <summary>
        /// Sends only Id; a Log built with the default constructor has Id 0.
        /// </summary>
        public void MarkAsRead()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlCommand consult = new MySqlCommand("log_mark_as_read", conn) { CommandType = CommandType.StoredProcedure };
                consult.Parameters.AddWithValue("_id", this.Id);
                consult.ExecuteNonQuery();
                conn.Close();
            }
        }
    }
}
