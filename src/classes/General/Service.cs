/*
 * Models a service in two roles: a catalogue entry with a name, type, three prices and an active
 * flag, and a line charged on a check-in with dates, quantity, agreed cost and notes, whose
 * subtotal comes from those line fields. Static methods run a stored procedure, fill a DataSet and
 * map each row of its first table into a new Service. The catalogue queries fill catalogue fields
 * and the check-in queries fill line fields, leaving the other role at its defaults. Save chooses
 * Insert or Update by whether id is still 0. The check-in writes report failure as false, while
 * catalogue writes and all reads throw to the caller.
 */
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace ZenneLix.Classes.General
{
    public class Service
    {
        //Propiedades
        public int id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// The three costs are the catalogue prices for the three rate kinds named in ToString; a
        /// check-in line instead carries the one price it was charged at, in currentCost.
        /// </summary>
        public double cost_imss { get; set; }
        public double cost_tourist { get; set; }
        public double cost_courtesy { get; set; }
        public bool is_active { get; set; }
        public DateTime updated_at { get; set; }
        /// <summary>
        /// Counts whole days between starts_at and ends_at, dropping any remainder: from the 1st at
        /// 14:00 to the 3rd at 12:00 is 1 day 22 hours, so days is 1. If ends_at is before
        /// starts_at the result is negative. The setter ignores what it is given, so assigning days
        /// has no effect.
        /// </summary>
        public int days
        {
            get
            {
                TimeSpan diff = this.ends_at.Subtract(this.starts_at);
                return diff.Days;
            }
            set { }
        }
        public DateTime starts_at { get; set; }
        public DateTime ends_at { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Price per unit for a check-in line, read from the cost column by the check-in queries
        /// and sent as _cost by the check-in writes.
        /// </summary>
        public double currentCost { get; set; }
        /// <summary>
        /// Charges per unit and per day, except for the service named exactly "Depósito", which is
        /// charged per unit only. A cost of 500 with quantity 2 over 3 days gives 3000, and a
        /// deposit of 1000 with quantity 1 gives 1000. A stay that starts and ends on the same day
        /// gives 0 for every service except the deposit.
        /// </summary>
        public double subtotal
        {
            get {
                if(name != "Depósito")
                    return this.currentCost * this.quantity * this.days;
                else
                    return this.currentCost * this.quantity;
            }
        }
        /// <summary>
        /// Notes for a check-in line; the check-in writes send it, but no query here fills it.
        /// </summary>
        public string CSnotes { get; set; }

        public override string ToString()
        {
            // The costs are formatted with the current culture's default number format.
            return string.Format("Servicio: {0}, tipo: {1} con costos de: {2} (imss), {3} (turista) y {4} (cortesía)", this.name, this.type, this.cost_imss, this.cost_tourist, this.cost_courtesy);
        }

        //Metodos

        //Metodo para guardar los cambios
        public void Save()
        {
            // An id of 0 marks a service that was never stored, since every loader sets id from
            // the database. Insert does not read back the new id, so saving the same object twice
            // inserts it twice.
            if (this.id == 0)
                this.Insert();
            else
                this.Update();
        }

        //Metodo para insertar un servicio
        public void Insert()
        {
            //Conexión
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                // Insert has no catch: a failure to connect or run the procedure reaches the
                // caller.
                connection.Open();
                MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("service_insert", connection)
                {
                    CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                };
                command.Parameters.AddWithValue("_name", this.name);
                command.Parameters.AddWithValue("_type", this.type);
                command.Parameters.AddWithValue("_notes", this.notes);
                command.Parameters.AddWithValue("_cost_imss", this.cost_imss);
                command.Parameters.AddWithValue("_cost_courtesy", this.cost_courtesy);
                command.Parameters.AddWithValue("_cost_tourist", this.cost_tourist);
                command.Parameters.AddWithValue("_is_active", this.is_active);

                command.ExecuteNonQuery();

                connection.Close();
            }
        }

        //Metodos para actualizar un servicio
        public void Update()
        {
            //Conexión
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("service_update", connection)
                {
                    CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                };
                // The id selects the row to change; every other catalogue field is overwritten
                // with this object's values.
                command.Parameters.AddWithValue("_id", this.id);
                command.Parameters.AddWithValue("_name", this.name);
                command.Parameters.AddWithValue("_type", this.type);
                command.Parameters.AddWithValue("_notes", this.notes);
                command.Parameters.AddWithValue("_cost_imss", this.cost_imss);
                command.Parameters.AddWithValue("_cost_courtesy", this.cost_courtesy);
                command.Parameters.AddWithValue("_cost_tourist", this.cost_tourist);
                command.Parameters.AddWithValue("_is_active", this.is_active);
                

                command.ExecuteNonQuery();

                connection.Close();
            }
        }

        /// <summary>
        /// Whether the name must match exactly or only in part is decided by the procedure.
        /// </summary>
        public static List<Service> SearchByName(string name)
        {
            List<Service> services = new List<Service>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                //Invocar el procedimiento almacenado
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("service_search_by_name", connection)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure
                    }
                };
                adapter.SelectCommand.Parameters.AddWithValue("_name", name);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Service service = new Service();
                    service.id = int.Parse(row["id"].ToString());
                    service.name = row["name"].ToString();
                    service.type = row["type"].ToString();
                    service.notes = row["notes"].ToString();
                    // A direct cast unboxes the value, so the column must arrive as a double; a
                    // DECIMAL column would arrive boxed as decimal and the cast would throw
                    // InvalidCastException.
                    service.cost_imss = (double)row["cost_imss"];
                    service.cost_courtesy = (double)row["cost_courtesy"];
                    service.cost_tourist = (double)row["cost_tourist"];
                    // Active only when the value's text is exactly "1"; a value whose text is
                    // "True" would map to false.
                    service.is_active = row["is_active"].ToString() == "1";
                    // A NULL updated_at arrives as DBNull, and the cast throws
                    // InvalidCastException.
                    service.updated_at = (DateTime)row["updated_at"];

                    services.Add(service);
                }
                connection.Close();
            }


            return services;
        }

        /// <summary>
        /// Same mapping as SearchByName, filtered by type in the procedure.
        /// </summary>
        public static List<Service> SearchByType(string type)
        {
            List<Service> services = new List<Service>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                //Invocar el procedimiento almacenado
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("service_search_by_type", connection)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure
                    }
                };
                adapter.SelectCommand.Parameters.AddWithValue("_type", type);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Service service = new Service();
                    service.id = int.Parse(row["id"].ToString());
                    service.name = row["name"].ToString();
                    service.type = row["type"].ToString();
                    service.notes = row["notes"].ToString();
                    service.cost_imss = (double)row["cost_imss"];
                    service.cost_courtesy = (double)row["cost_courtesy"];
                    service.cost_tourist = (double)row["cost_tourist"];
                    service.is_active = row["is_active"].ToString() == "1";
                    service.updated_at = (DateTime)row["updated_at"];

                    services.Add(service);
                }
                connection.Close();
            }


            return services;
        }

        /// <summary>
        /// Returns the whole catalogue as the procedure orders it; an empty table gives an empty
        /// list.
        /// </summary>
        public static List<Service> GetAll()
        {
            List<Service> services = new List<Service>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("service_get_all", connection);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Service service = new Service();
                    service.id = int.Parse(row["id"].ToString());
                    service.name = row["name"].ToString();
                    service.type = row["type"].ToString();
                    service.notes = row["notes"].ToString();
                    service.cost_imss = (double)row["cost_imss"];
                    service.cost_courtesy = (double)row["cost_courtesy"];
                    service.cost_tourist = (double)row["cost_tourist"];
                    service.is_active = row["is_active"].ToString() == "1";
                    service.updated_at = (DateTime)row["updated_at"];

                    services.Add(service);
                }

                connection.Close();
            }

            return services;
        }
        /// <summary>
        /// Reads the lines charged under a reservation, so checkin and its reservation must both be
        /// non-null. The connection is not opened here; Fill opens a closed connection itself and
        /// closes it afterwards.
        /// </summary>
        public static List<Service> SearchByReservationId(Checkin checkin)
        {
            List<Service> services = new List<Service>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("checkin_services_search_by_reservation", connection);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.AddWithValue("_id", checkin.reservation.id);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    // Only line fields are filled: the id comes from service_id, and the catalogue
                    // costs, type and active flag stay at their defaults, so subtotal works but
                    // ToString shows empty prices.
                    Service service = new Service()
                    {
                        id = int.Parse(row["service_id"].ToString()),
                        starts_at = DateTime.Parse(row["starts_at"].ToString()),
                        ends_at = DateTime.Parse(row["ends_at"].ToString()),
                        quantity = int.Parse(row["quantity"].ToString()),
                        currentCost = double.Parse(row["cost"].ToString()),
                        name = row["name"].ToString()
                    };

                    services.Add(service);
                }
            }

            return services;
        }

        /// <summary>
        /// Adds this object as a line on the given check-in, using its id, dates, quantity,
        /// currentCost and CSnotes; the status comes from the caller. Any exception is reported as
        /// false.
        /// </summary>
        public bool InsertCheckinService(int checkinId, string status)
        {
            try
            {
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
                {
                    
                    connection.Open();
                    MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("checkin_services_insert", connection)
                    {
                        CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                    };
                    command.Parameters.AddWithValue("_idCheckIn", checkinId);
                    command.Parameters.AddWithValue("_idService", this.id);
                    command.Parameters.AddWithValue("_startsAt", this.starts_at);
                    command.Parameters.AddWithValue("_endsAt", this.ends_at);
                    command.Parameters.AddWithValue("_quantity", this.quantity);
                    command.Parameters.AddWithValue("_cost", this.currentCost);
                    command.Parameters.AddWithValue("_status", status);
                    command.Parameters.AddWithValue("_CSnotes", this.CSnotes);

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
        /// Sends the same values as InsertCheckinService; the only keys passed are the check-in id
        /// and this service's id, with no separate id for the line.
        /// </summary>
        public bool UpdateCheckinService(int checkinId, string status)
        {
            try
            {
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
                {

                    connection.Open();
                    MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("checkin_services_update", connection)
                    {
                        CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                    };
                    command.Parameters.AddWithValue("_idCheckIn", checkinId);
                    command.Parameters.AddWithValue("_idService", this.id);
                    command.Parameters.AddWithValue("_startsAt", this.starts_at);
                    command.Parameters.AddWithValue("_endsAt", this.ends_at);
                    command.Parameters.AddWithValue("_quantity", this.quantity);
                    command.Parameters.AddWithValue("_cost", this.currentCost);
                    command.Parameters.AddWithValue("_status", status);
                    command.Parameters.AddWithValue("_CSnotes", this.CSnotes);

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
        /// The procedure takes no parameters, and the rows are mapped with the catalogue fields
        /// only, as in GetAll, so dates, quantity and currentCost stay at their defaults.
        /// </summary>
        public static List<Service> GetCheckinServices()
        {
            List<Service> services = new List<Service>();
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                //Invocar el procedimiento almacenado
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("get_all_checkin_services", connection);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Service service = new Service();
                    service.id = int.Parse(row["id"].ToString());
                    service.name = row["name"].ToString();
                    service.type = row["type"].ToString();
                    service.notes = row["notes"].ToString();
                    service.cost_imss = (double)row["cost_imss"];
                    service.cost_courtesy = (double)row["cost_courtesy"];
                    service.cost_tourist = (double)row["cost_tourist"];
                    service.is_active = row["is_active"].ToString() == "1";
                    service.updated_at = (DateTime)row["updated_at"];

                    services.Add(service);
                }

                connection.Close();
            }

            return services;
        }

        /// <summary>
        /// Works like SearchByReservationId but is keyed by checkin.id and also reads type; checkin
        /// must be non-null.
        /// </summary>
        public static List<Service> SearchByCheckinId(Checkin checkin)
        {
            List<Service> services = new List<Service>();
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                //Invocar el procedimiento almacenado
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("checkin_services_search_by_checkin_id", connection);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.AddWithValue("_id", checkin.id);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Service service = new Service()
                    {
                        id = int.Parse(row["service_id"].ToString()),
                        starts_at = DateTime.Parse(row["starts_at"].ToString()),
                        ends_at = DateTime.Parse(row["ends_at"].ToString()),
                        quantity = int.Parse(row["quantity"].ToString()),
                        currentCost = double.Parse(row["cost"].ToString()),
                        name = row["name"].ToString(),
                        type = row["type"].ToString()
                    };

                    services.Add(service);
                }
            }

            return services;
        }
    
        public static double GetPrice(int ServiceId, string priceType)
        {
            return 0;
        }
    }
    
}
