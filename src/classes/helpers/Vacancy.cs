/*
 * Combines a check-in with its client, reservation, room and service so that room occupancy can be
 * shown and changed. GetRoomOccupancy reads one Vacancy per row of room_get_occupancy for a date
 * range. Update moves that check-in to another room by number through checkin_update_room.
 * AgruparOcupacion turns the per-status counts from DashboardOcupacion.GetToday into one
 * "available / total" text per active room type.
 */
using MySql.Data.MySqlClient;
using ZenneLix.Classes.General;
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZenneLix.Classes.helpers
{
    internal class Vacancy
    {
        public Client client { get; set; }
        public Reservation reservation { get; set; }
        public Checkin checkin { get; set; }
        public Service service { get; set; }
        public Room room { get; set; }

        /// <summary>
        /// A freshly constructed Vacancy has no null parts. GetRoomOccupancy still replaces each
        /// part with a new object before filling it.
        /// </summary>
        public Vacancy()
        {
            client = new Client();
            reservation = new Reservation();
            checkin = new Checkin();
            service = new Service();
            room = new Room();
        }

        public static List<Vacancy> GetRoomOccupancy(DateTime? starts, DateTime? ends)
        {
            List<Vacancy> value = new List<Vacancy>();

            // Both missing bounds default to midnight today, so a call with two nulls passes the
            // same instant as start and end.
            if (starts == null)
            {
                starts = DateTime.Today;
            }

            if (ends == null)
            {
                ends = DateTime.Today;
            }

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                // No Open call is made because Fill opens and closes the connection itself.
                MySqlDataAdapter adaptador = new MySqlDataAdapter("room_get_occupancy", conn);
                adaptador.SelectCommand.CommandType = CommandType.StoredProcedure;
                adaptador.SelectCommand.Parameters.AddWithValue("_starts_at", starts);
                adaptador.SelectCommand.Parameters.AddWithValue("_ends_at", ends);
                DataSet ds = new DataSet();
                adaptador.Fill(ds);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    Vacancy item = new Vacancy();

                    item.reservation = new Reservation();
                    // Every id column goes through int.Parse, so a row with any NULL id throws
                    // FormatException and no list is returned.
                    item.reservation.id = int.Parse(row["reservation_id"].ToString());
                    item.reservation.is_courtesy = row["is_courtesy"].ToString() == "1";

                    item.client = new Client();
                    item.client.id = int.Parse(row["client_id"].ToString());
                    item.client.name = row["client_name"].ToString();

                    item.checkin = new Checkin();
                    item.checkin.id = int.Parse(row["checkin_id"].ToString());
                    item.checkin.starts_at = Convert.ToDateTime(row["starts_at"]);
                    item.checkin.ends_at = Convert.ToDateTime(row["ends_at"]);

                    item.room = new Room();
                    item.room.id = int.Parse(row["room_id"].ToString());
                    item.room.room_number = row["room_number"].ToString();
                    item.room.floor = row["floor"].ToString();
                    item.room.status = row["room_status"].ToString();

                    item.service = new Service();
                    item.service.id = int.Parse(row["service_id"].ToString());
                    item.service.name = row["service_name"].ToString();

                    value.Add(item);
                }
            }

            return value;
        }

        /// <summary>
        /// Sends only checkin.id and the given room number text. checkin.id must therefore be set,
        /// as it is on objects from GetRoomOccupancy.
        /// </summary>
        public void Update(string roomNumber)
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                MySqlCommand consult = new MySqlCommand("checkin_update_room", conn) { CommandType = CommandType.StoredProcedure };
                consult.Parameters.AddWithValue("_checkin_id", this.checkin.id);
                consult.Parameters.AddWithValue("_room_number", roomNumber);
                consult.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Pairs the counts per room type. For each active service of type "Cuarto", it adds a
        /// "Disponible" entry followed by an "Ocupado" entry. It then emits one OccupancyByType per
        /// pair, whose Status reads "available / available+occupied". Example: 3 rooms Disponible
        /// and 2 Ocupado for a type give "3 / 5 " with a trailing space, and a type with no rows
        /// gives "0 / 0 ".
        /// </summary>
        public static List<OccupancyByType> AgruparOcupacion(List<DashboardOcupacion> ocupacionDB)
        {
            List<OccupancyByType> occupancies = new List<OccupancyByType>();
            // anterior holds the first entry of the current pair; it starts with an empty RoomType
            // so that the first entry opens a pair.
            DashboardOcupacion anterior = new DashboardOcupacion() { RoomType = "", Status = "" };
            List<DashboardOcupacion> ocupacionRooms = new List<DashboardOcupacion>();

            foreach (Service occ in Service.GetAll().Where(s => s.type == "Cuarto" && s.is_active).ToList())
            {
                //Se agregan a la lista todos los tipos de habitacion.
                DashboardOcupacion disponible = new DashboardOcupacion();
                disponible.Status = "Disponible";
                disponible.RoomType = occ.name;
                // FirstOrDefault yields 0 when the procedure returned no row for this type and
                // status.
                disponible.Count = ocupacionDB
                                    .Where(o => o.Status == "Disponible" && o.RoomType == occ.name)
                                    .Select(s => s.Count).FirstOrDefault();
                ocupacionRooms.Add(disponible);

                DashboardOcupacion ocupado = new DashboardOcupacion();
                ocupado.Status = "Ocupado";
                ocupado.RoomType = occ.name;
                ocupado.Count = ocupacionDB
                                    .Where(o => o.Status == "Ocupado" && o.RoomType == occ.name)
                                    .Select(s => s.Count).FirstOrDefault();
                ocupacionRooms.Add(ocupado);
            }

            foreach (DashboardOcupacion ocupacion in ocupacionRooms)
            {
                OccupancyByType oc = new OccupancyByType();

                // A matching type means this is the "Ocupado" entry right after its "Disponible"
                // partner, so the pair is complete and one result is added.
                if (ocupacion.RoomType == anterior.RoomType)
                {
                    oc.RoomType = ocupacion.RoomType;
                    oc.Status = string.Format("{0} / {1} ", anterior.Count, anterior.Count + ocupacion.Count);
                    occupancies.Add(oc);
                }
                else
                {
                    oc.RoomType = ocupacion.RoomType;
                    // oc is not added here; only storing this entry in anterior matters for the
                    // next pass.
                    oc.Status = ocupacion.Count.ToString();
                    anterior = ocupacion;
                }
            }
            return occupancies;
        }
    }
}
