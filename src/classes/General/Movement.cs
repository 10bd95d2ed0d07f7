/*
 * Reads money movements for a single day or for a range of days from MySQL into Movement objects.
 * Both GetWithDate overloads send only the date part as yyyy-MM-dd text and map each row of the
 * first result table the same way. The stored date and time arrive as separate values, and
 * createdAt joins them into one timestamp.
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
    public class Movement
    {
        public int id { get; set; }
        public string username { get; set; }
        public int checkin_id { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public double amount { get; set; }
        public DateTime date { get; set; }
        public DateTime time { get; set; }

        /// <summary>
        /// Combines the calendar day of date with the time of day of time. Example: date at
        /// midnight of a given day and a time whose TimeOfDay is 14:30:00 give that day at 14:30.
        /// The setter discards its value.
        /// </summary>
        public DateTime createdAt { 
            get 
            {
                return this.date.Date.Add(this.time.TimeOfDay);
            } 
            set 
            {
                // no implementation
            }
                
        }

        public static List<Movement> GetWithDate(DateTime start)
        {
            var movements = new List<Movement>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("movements_get_from_day", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Any time of day in start is dropped before the value is sent.
                dataAdapter.SelectCommand.Parameters.AddWithValue("_date", start.Date.ToString("yyyy-MM-dd"));


                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Movement m = new Movement();
                    m.id = int.Parse(row["id"].ToString());
                    // Both values go to text and back under the current culture. createdAt uses
                    // only the TimeOfDay of time, so whatever date part that parse produces does
                    // not matter.
                    m.date = Convert.ToDateTime(row["date"].ToString());
                    m.time = Convert.ToDateTime(row["time"].ToString());
                    m.type = row["type"].ToString();
                    m.description = row["description"].ToString();
                    m.username = row["username"].ToString();
                    // A NULL amount becomes an empty string and makes double.Parse throw, which
                    // abandons the whole list.
                    m.amount = double.Parse(row["amount"].ToString());

                    movements.Add(m);

                }

                cnn.Close();
            }

            return movements;
        }
        /// <summary>
        /// Range overload. Both ends are sent as dates only, and whether the end day is included is
        /// decided by movements_get_between_days.
        /// </summary>
        public static List<Movement> GetWithDate(DateTime start, DateTime end)
        {
            var movements = new List<Movement>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("movements_get_between_days", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_start", start.Date.ToString("yyyy-MM-dd"));
                dataAdapter.SelectCommand.Parameters.AddWithValue("_end", end.Date.ToString("yyyy-MM-dd"));


                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Movement m = new Movement();
                    m.id = int.Parse(row["id"].ToString());
                    m.date = Convert.ToDateTime(row["date"].ToString());
                    m.time = Convert.ToDateTime(row["time"].ToString());
                    m.type = row["type"].ToString();
                    m.description = row["description"].ToString();
                    m.username = row["username"].ToString();
                    m.amount = double.Parse(row["amount"].ToString());

                    movements.Add(m);

                }

                cnn.Close();
            }

            return movements;
        }
    }
}
