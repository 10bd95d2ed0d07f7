/*
 * Builds report rows for a date range and a status from the report_by_date procedure.
 * GetReportList is the only entry point. It maps each row of the first result table into a
 * ReportHistory carrying flags, room, stay dates, cost and notes.
 */
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;

namespace ZenneLix.Classes.General
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and can only be used inside this
    /// assembly.
    /// </summary>
    class ReportHistory
    {
        public string Matricula { get; set; }
        public string Name { get; set; }
        public bool IsImss { get; set; }
        public bool IsCourtesy { get; set; }
        public int RoomNumber { get; set; }
        public int Floor { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Decimal Cost { get; set; }
        public string Status { get; set; }
        public string Notes { get; set; }

        public static List<ReportHistory> GetReportList(DateTime start, DateTime end, string status)
        {
            List<ReportHistory> resultList = new List<ReportHistory>();

            using (var cnn = new MySqlConnection(Connection.GetConnectionString()))
            {
                cnn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter("report_by_date", cnn);
                dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Unlike the other loaders here, start and end are passed as DateTime values, so
                // their time of day reaches the procedure too. status is passed unchanged.
                dataAdapter.SelectCommand.Parameters.AddWithValue("_start", start);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_end", end);
                dataAdapter.SelectCommand.Parameters.AddWithValue("_status", status);

                DataSet set = new DataSet();
                dataAdapter.Fill(set);

                foreach (DataRow row in set.Tables[0].Rows)
                {
                    ReportHistory rh = new ReportHistory();
                    rh.Matricula = row["matricula"].ToString();
                    rh.Name = row["name"].ToString();
                    // Each flag is true only when its column text is exactly 1.
                    rh.IsImss = row["is_imss"].ToString() == "1";
                    rh.IsCourtesy = row["is_courtesy"].ToString() == "1";
                    rh.RoomNumber = int.Parse(row["room_number"].ToString());
                    rh.Floor = int.Parse(row["floor"].ToString());
                    rh.StartDate = DateTime.Parse(row["starts_at"].ToString());
                    rh.EndDate = DateTime.Parse(row["ends_at"].ToString());
                    // Cost is parsed as decimal under the current culture. A NULL cost throws and
                    // abandons the whole report.
                    rh.Cost = decimal.Parse(row["cost"].ToString());
                    rh.Status = row["status"].ToString();
                    rh.Notes = row["notes"].ToString();
                    resultList.Add(rh);
                }

                cnn.Close();
            }

            return resultList;

        }
    }
}
