/*
 * Fetches how many adults and children the stored procedure people_count reports, and exposes
 * their sum.
 */
using System.Windows;
using ZenneLix.classes.helpers;
using MySql.Data.MySqlClient;
using System.Data;

namespace ZenneLix.Classes.helpers
{
    public class DashboardPeopleCount
    {
        public int persons { get; set; }
        public int kids { get; set; }
        /// <summary>
        /// total is kids plus persons, computed on each read; the empty setter discards any value
        /// assigned to it.
        /// </summary>
        public int total {get => kids + persons; set{} }
        
        public static DashboardPeopleCount getPeopleCount()
        {
            DashboardPeopleCount people = new DashboardPeopleCount();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlDataAdapter adaptador = new MySqlDataAdapter("people_count", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                // Each row overwrites the previous values, so only the last row counts. With no
                // rows, both stay 0 and total is 0.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    people.persons = int.Parse( row["persons"].ToString() );
                    people.kids = int.Parse( row["kids"].ToString() );
                }
                conn.Close();
            }
            return people;
        }
    }
}
