/*
 * Loads and saves rooms through MySQL stored procedures, and each room carries a nested Service
 * built from the same result row. The static loaders open a new connection, fill a DataSet from a
 * procedure and turn every row of its first table into a Room. GetAll fills every field, while
 * GetAllAvailable fills only identity, location and two service costs. Save and Update send the
 * room's own fields plus its service's name, and Update also sends both ids; they turn any
 * exception into a false result, whereas UpdateStatus and the loaders let exceptions reach the
 * caller.
 */
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace ZenneLix.Classes.General
{
    /// <summary>
    /// One room row together with the service it is linked to; the same object is read through
    /// GetAll or GetAllAvailable and written back through Save or Update.
    /// </summary>
    public class Room
    {
        //Properties
        public int id { get; set; }
        public string room_number { get; set; }
        public string floor { get; set; }
        public int capacity { get; set; }
        public string status { get; set; }
        public string notes { get; set; }
        public bool is_active { get; set; }

        //Object properties
        public Service service { get; set; }

        //Constructor
        public Room()
        {
            // Starting with an empty Service lets Save and Update read service.name and service.id
            // on a new room without a null reference, unless a caller later sets service to null.
            service = new Service();
        }

        //Methods
       public static List<Room> GetAll()
        {
            List<Room> items = new List<Room>();

            // The using block disposes the connection even when Fill or a parse throws; GetAll has
            // no catch, so such exceptions reach the caller.
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("room_get_all", connection);
                // Without StoredProcedure the procedure name would be sent as plain SQL text and
                // the query would fail.
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                // Only the first result table is read. Each row holds joined room and service
                // columns, so the service's own notes and active flag arrive under the aliases
                // serviceNotes and activeService, apart from the room's notes and is_active.
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    // Numbers are read by parsing the column's text, so a NULL column, whose text
                    // is empty, makes int.Parse or double.Parse throw FormatException;
                    // Convert.ToBoolean accepts a bool or a number, where any nonzero value gives
                    // true.
                    Room room = new Room()
                    {
                        id = int.Parse(row["id"].ToString()),
                        service = new Service()
                        {
                            id = int.Parse(row["service_id"].ToString()),
                            name = row["name"].ToString(),
                            type = row["type"].ToString(),
                            notes = row["serviceNotes"].ToString(),
                            cost_imss = double.Parse(row["cost_imss"].ToString()),
                            cost_tourist = double.Parse( row["cost_tourist"].ToString()),
                            cost_courtesy = double.Parse(row["cost_courtesy"].ToString()),
                            is_active = Convert.ToBoolean(row["activeService"])
                            
                        },
                        room_number = row["room_number"].ToString(),
                        floor = row["floor"].ToString(),
                        capacity = int.Parse(row["capacity"].ToString()),
                        notes = row["notes"].ToString(),
                        is_active = Convert.ToBoolean(row["is_active"]),
                        status = row["status"].ToString(),
                    };

                    items.Add(room);
                }

                connection.Close();
            }

            return items;
        }

        public static List<Room> GetAllAvailable(DateTime? start, DateTime? end)
        {
            List<Room> items = new List<Room>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                // The procedure receives the requested period and returns the rooms it reports as
                // free in that period.
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("room_get_vacancy_between", connection);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // A null start or end boxes to a null parameter value rather than a date.
                adapter.SelectCommand.Parameters.AddWithValue("_starts_at", start);
                adapter.SelectCommand.Parameters.AddWithValue("_ends_at", end);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    // Only some fields are filled: the key comes from room_id here, not id, and
                    // capacity, status, notes and is_active keep their defaults (0, null, null,
                    // false). Calling Update on such an object would therefore write those
                    // defaults back.
                    Room room = new Room()
                    {
                        id = int.Parse(row["room_id"].ToString()),
                        service = new Service()
                        {
                            id = int.Parse(row["service_id"].ToString()),
                            name = row["service_name"].ToString(),
                            cost_imss = double.Parse(row["cost_imss"].ToString()),
                            cost_tourist = double.Parse(row["cost_tourist"].ToString()),
                        },
                        room_number = row["room_number"].ToString(),
                        floor = row["floor"].ToString(),
                    };

                    items.Add(room);
                }

                connection.Close();
            }

            return items;
        }

        /// <summary>
        /// Sets only the status of one room by id, without loading it first; there is no catch, so
        /// database errors reach the caller.
        /// </summary>
        public static void UpdateStatus(int id, string status)
        {
            using(MySql.Data.MySqlClient.MySqlConnection connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand("room_update_status", connection) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("_id", id);
                cmd.Parameters.AddWithValue("_status", status);
                // The affected row count is not checked, so an id that matches no room returns
                // normally.
                cmd.ExecuteNonQuery();

                connection.Close();
            }
        }

        /// <summary>
        /// Inserts this object as a new room. Its id is not sent, and the service is passed only by
        /// name, not by id. Any failure, from opening the connection to running the procedure,
        /// returns false with the exception discarded.
        /// </summary>
        public bool Save()
        {
            try
            {
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
                {
                    connection.Open();
                    MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("room_insert", connection)
                    {
                        CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                    };
                    // Parameters are bound by name, so each name must match the procedure's
                    // parameter list; the insert uses _notesRoom and _isActiveRoom, while
                    // room_update uses _notes and _isActive.
                    command.Parameters.AddWithValue("_roomNumber", this.room_number);
                    command.Parameters.AddWithValue("_floor", this.floor);
                    command.Parameters.AddWithValue("_capacity", this.capacity);
                    command.Parameters.AddWithValue("_status", this.status);
                    command.Parameters.AddWithValue("_notesRoom", this.notes);
                    command.Parameters.AddWithValue("_isActiveRoom", this.is_active);
                    command.Parameters.AddWithValue("_name", this.service.name);

                    command.ExecuteNonQuery();

                    connection.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes every room field back to the row chosen by this.id, along with the linked
        /// service's id and name; like Save, it reports any exception as false.
        /// </summary>
        public bool Update()
        {
            try
            {
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
                {
                    connection.Open();
                    MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("room_update", connection)
                    {
                        CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                    };
                    command.Parameters.AddWithValue("_roomNumber", this.room_number);
                    command.Parameters.AddWithValue("_floor", this.floor);
                    command.Parameters.AddWithValue("_capacity", this.capacity);
                    command.Parameters.AddWithValue("_status", this.status);
                    command.Parameters.AddWithValue("_notes", this.notes);
                    command.Parameters.AddWithValue("_isActive", this.is_active);
                    command.Parameters.AddWithValue("_idRoom", this.id);
                    // Both ids come from the object, so the service must hold a real id, as it
                    // does when loaded by GetAll or GetAllAvailable; a fresh Service from the
                    // constructor sends 0.
                    command.Parameters.AddWithValue("_idService", this.service.id);
                    command.Parameters.AddWithValue("_name", this.service.name);

                    command.ExecuteNonQuery();

                    connection.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
