/*
 * Carries client search results with the same fields and derived IMSS values as Client, but with
 * no persistence and no attachments. ByName runs the same client_search_by_name procedure and
 * column reading as Client.SearchByName. ConvertToClient turns a chosen result into a full Client
 * that can then be saved or have its attachments loaded.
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
    public class ClientSearch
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
        /// Derived from matricula exactly as in Client; the setter discards its value.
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
        /// Turista for a null or empty matricula and IMSS otherwise; assignments are discarded.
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

        public override string ToString()
        {
            return this.name;
        }

        /// <summary>
        /// In the results, is_active stays false and updated_at stays at DateTime.MinValue, since
        /// neither column is read. Both values carry over through ConvertToClient.
        /// </summary>
        public static List<ClientSearch> ByName(string name)
        {
            List<ClientSearch> clients = new List<ClientSearch>();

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
                    ClientSearch c = new ClientSearch();
                    c.id = int.Parse(row["id"].ToString());
                    c.name = row["name"].ToString();
                    c.matricula = row["matricula"].ToString();
                    c.enrollment = row["enrollment"].ToString();
                    c.email = row["email"].ToString();
                    c.phone = row["phone"].ToString();
                    c.address = row["address"].ToString();
                    c.city = row["city"].ToString();
                    c.postal_code = row["postal_code"].ToString();
                    // Same rule as in Client: only the text 1 means blacklisted.
                    c.is_blacklisted = row["is_blacklisted"].ToString() == "1";
                    c.notes = row["notes"].ToString();

                    clients.Add(c);

                }

                cnn.Close();
            }

            return clients;
        }

        /// <summary>
        /// Copies every field into a new Client. The isImss and client_type assignments land in
        /// empty setters, so the Client recomputes both from matricula. Its attachments list starts
        /// empty from the Client constructor, so call LoadAttachments before HasAttachment.
        /// </summary>
        public Client ConvertToClient()
        {
            return new Client()
            {
                name = this.name,
                id = this.id,
                matricula = this.matricula,
                enrollment = this.enrollment,
                email = this.email,
                phone = this.phone,
                address = this.address,
                city = this.city,
                postal_code = this.postal_code,
                is_blacklisted = this.is_blacklisted,
                is_active = this.is_active,
                notes = this.notes,
                updated_at = this.updated_at,
                isImss = this.isImss,
                client_type = this.client_type
            };
        }
    }
}
