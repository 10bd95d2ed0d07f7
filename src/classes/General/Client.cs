/*
 * Represents a guest record and moves it to and from MySQL through stored procedures. Save chooses
 * between Insert and Update by whether id is still 0, and Insert writes the new id back so later
 * saves update the same row. The static loaders map rows of the first result table to Client
 * objects using the same column reading; only GetAll and GetAllActive also read updated_at.
 * Attachments live in a list that starts empty and is filled only by LoadAttachments, and
 * HasAttachment searches that in-memory list. The IMSS flag and the client type are both derived
 * from matricula rather than stored.
 */
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http.Headers;

namespace ZenneLix.Classes.General
{
    public class Client
    {
        public int id { get; set; }
        public string name { get; set; }
        public string matricula { get; set; }
        public string enrollment { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string postal_code { get; set; }
        public bool is_blacklisted { get; set; }
        public bool is_active { get; set; }
        public string notes { get; set; }
        public DateTime updated_at { get; set; }
        /// <summary>
        /// True exactly when matricula is neither null nor empty. The setter discards its value, so
        /// assigning it, as ConvertToClient in ClientSearch does, has no effect.
        /// </summary>
        public bool isImss
        {
            get
            {
                return !string.IsNullOrEmpty(this.matricula);
            }
            set
            {
                // no implementation
            }

        }

        /// <summary>
        /// Derived the same way as isImss: a null or empty matricula gives Turista and any other
        /// text gives IMSS. Assignments are discarded.
        /// </summary>
        public string client_type
        {
            get
            {
                return string.IsNullOrEmpty(this.matricula) ? "Turista" : "IMSS";
            }
            set
            {
                // No implementation
            }

        }

        /// <summary>
        /// Loaded on demand: the constructor sets an empty list, and only LoadAttachments replaces
        /// it with rows from the database.
        /// </summary>
        public List<Attachment> attachments { get; set; }

        /// <summary>
        /// A Client converts to text as its name, which is what appears wherever it is turned into
        /// a string.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }

        public Client()
        {
            this.attachments = new List<Attachment>();
        }

        /// <summary>
        /// Example: a new Client has id 0, so the first Save inserts and takes the generated id. A
        /// second Save on the same object then updates that row.
        /// </summary>
        public void Save()
        {
            if (this.id == 0)
            {
                this.Insert();
            }
            else
            {
                this.Update();
            }
        }

        /// <summary>
        /// Runs client_insert through a data adapter rather than ExecuteNonQuery because the
        /// procedure's result set carries the new id. is_active is not among the parameters sent.
        /// </summary>
        public void Insert()
        {
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("client_insert", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                dataAdapter.SelectCommand.Parameters.AddWithValue("_name", this.name);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_matricula", this.matricula);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_enrollment", this.enrollment);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_email", this.email);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_phone", this.phone);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_address", this.address);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_city", this.city);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_postal_code", this.postal_code);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_notes", this.notes);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_is_blacklisted", this.is_blacklisted);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                // Takes the id from the first row of the first result set. If the procedure
                // returns no row this throws and id stays 0, so a later Save would insert again.
                id = int.Parse(set.Tables[0].Rows[0]["id"].ToString());

                cnn.Close();
            }
        }

        /// <summary>
        /// Sends every editable field keyed by id. id must already belong to a saved row, because
        /// this method does not check it against 0.
        /// </summary>
        public void Update()
        {
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                var cmd = new MySqlCommand("client_update", cnn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("_id", this.id);
                cmd.Parameters.AddWithValue("_name", this.name);
                cmd.Parameters.AddWithValue("_matricula", this.matricula);
                cmd.Parameters.AddWithValue("_enrollment", this.enrollment);
                cmd.Parameters.AddWithValue("_email", this.email);
                cmd.Parameters.AddWithValue("_phone", this.phone);
                cmd.Parameters.AddWithValue("_address", this.address);
                cmd.Parameters.AddWithValue("_city", this.city);
                cmd.Parameters.AddWithValue("_postal_code", this.postal_code);
                cmd.Parameters.AddWithValue("_notes", this.notes);
                cmd.Parameters.AddWithValue("_is_blacklisted", this.is_blacklisted);

                cmd.ExecuteNonQuery();

                cnn.Close();
            }
        }

        /// <summary>
        /// Deletes by id only. The object's fields, including id, are left as they were.
        /// </summary>
        public void Delete()
        {
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                var cmd = new MySqlCommand("client_delete", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("_id", this.id);
                cmd.ExecuteNonQuery();

                cnn.Close();
            }
        }

        /// <summary>
        /// Replaces attachments with a list built from attachments_select_by_client for this id.
        /// The new list is assigned only after every row parses, so a failure leaves the previous
        /// list in place.
        /// </summary>
        public void LoadAttachments()
        {
            List<Attachment> attachs = new List<Attachment>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("attachments_select_by_client", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_client_id", this.id);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Attachment attach = new Attachment();
                    attach.Id = int.Parse(row["id"].ToString());
                    attach.FileName = row["filename"].ToString();
                    attach.ClientId = int.Parse(row["client_id"].ToString());
                    attach.Type = row["type"].ToString();

                    attachs.Add(attach);

                }

                cnn.Close();
            }

            this.attachments = attachs;
        }

        /// <summary>
        /// Passes name unchanged to client_search_by_name; how it matches is decided by the
        /// procedure. On the results, updated_at and is_active keep their default values.
        /// </summary>
        public static List<Client> SearchByName(string name)
        {
            List<Client> clients = new List<Client>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("client_search_by_name", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_name", name);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Client c = new Client();
                    c.id = int.Parse(row["id"].ToString());
                    c.name = row["name"].ToString();
                    c.matricula = row["matricula"].ToString();
                    c.enrollment = row["enrollment"].ToString();
                    c.email = row["email"].ToString();
                    c.phone = row["phone"].ToString();
                    c.address = row["address"].ToString();
                    c.city = row["city"].ToString();
                    c.postal_code = row["postal_code"].ToString();
                    // Only the exact text 1 counts as blacklisted. Any other text gives false,
                    // including a NULL, which becomes an empty string.
                    c.is_blacklisted = row["is_blacklisted"].ToString() == "1";
                    c.notes = row["notes"].ToString();

                    clients.Add(c);

                }

                cnn.Close();
            }

            return clients;
        }

        /// <summary>
        /// Returns null when the procedure yields no row. If it yields several, the loop rebuilds c
        /// for each one and the last row wins.
        /// </summary>
        public static Client SearchById(int id)
        {
            Client c = null;
            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("client_search_by_id", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_id", id);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    c = new Client();
                    c.id = int.Parse(row["id"].ToString());
                    c.name = row["name"].ToString();
                    c.matricula = row["matricula"].ToString();
                    c.enrollment = row["enrollment"].ToString();
                    c.email = row["email"].ToString();
                    c.phone = row["phone"].ToString();
                    c.address = row["address"].ToString();
                    c.city = row["city"].ToString();
                    c.postal_code = row["postal_code"].ToString();
                    c.is_blacklisted = row["is_blacklisted"].ToString() == "1";
                    c.notes = row["notes"].ToString();
                }

                cnn.Close();
            }
            return c;
        }

        /// <summary>
        /// Uses the same row mapping as SearchByName and also reads updated_at.
        /// </summary>
        public static List<Client> GetAll()
        {
            var clients = new List<Client>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("client_get_all", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Client c = new Client();
                    c.id = int.Parse(row["id"].ToString());
                    c.name = row["name"].ToString();
                    c.matricula = row["matricula"].ToString();
                    c.enrollment = row["enrollment"].ToString();
                    c.email = row["email"].ToString();
                    c.phone = row["phone"].ToString();
                    c.address = row["address"].ToString();
                    c.city = row["city"].ToString();
                    c.postal_code = row["postal_code"].ToString();
                    c.is_blacklisted = row["is_blacklisted"].ToString() == "1";
                    c.notes = row["notes"].ToString();
                    // This is a direct cast, not a parse. The column must arrive as a DateTime,
                    // and a NULL arrives as DBNull and throws InvalidCastException.
                    c.updated_at = (DateTime)row["updated_at"];

                    clients.Add(c);

                }

                cnn.Close();
            }

            return clients;
        }

        /// <summary>
        /// Identical to GetAll apart from the client_get_all_active procedure. is_active is still
        /// not read from the row.
        /// </summary>
        public static List<Client> GetAllActive()
        {
            var clients = new List<Client>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("client_get_all_active", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Client c = new Client();
                    c.id = int.Parse(row["id"].ToString());
                    c.name = row["name"].ToString();
                    c.matricula = row["matricula"].ToString();
                    c.enrollment = row["enrollment"].ToString();
                    c.email = row["email"].ToString();
                    c.phone = row["phone"].ToString();
                    c.address = row["address"].ToString();
                    c.city = row["city"].ToString();
                    c.postal_code = row["postal_code"].ToString();
                    c.is_blacklisted = row["is_blacklisted"].ToString() == "1";
                    c.notes = row["notes"].ToString();
                    c.updated_at = (DateTime)row["updated_at"];

                    clients.Add(c);

                }

                cnn.Close();
            }

            return clients;
        }

        /// <summary>
        /// Returns the first loaded attachment whose Type contains type as a case-sensitive
        /// substring, or null. Example: type id matches an attachment of Type photo_id. It only
        /// sees what LoadAttachments put in the list, so on a fresh Client it returns null.
        /// </summary>
        public Attachment HasAttachment(string type)
        {
            try
            {
                var found = this.attachments.Where(attach => attach.Type.Contains(type));

                return found.Count() > 0 ? found.ElementAt(0) : null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Reads the same procedure as LoadAttachments, but for any client id, and returns the list
        /// without touching an instance.
        /// </summary>
        private static List<Attachment> GetClientAttachments(int id)
        {

            List<Attachment> attachs = new List<Attachment>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("attachments_select_by_client", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                dataAdapter.SelectCommand.Parameters.AddWithValue("_client_id", id);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    Attachment attach = new Attachment();
                    attach.Id = int.Parse(row["id"].ToString());
                    attach.FileName = row["filename"].ToString();
                    attach.ClientId = int.Parse(row["client_id"].ToString());
                    attach.Type = row["type"].ToString();

                    attachs.Add(attach);

                }

                cnn.Close();

                // Returning inside the using block still disposes the connection.
                return attachs;
            }


        }
    }
}
