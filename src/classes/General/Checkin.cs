/*
 * Represents one room stay within a reservation and moves it between the application and MySQL
 * stored procedures. Save and Update write a whole collection of stays over one open connection,
 * one procedure call per stay. Each static reader calls its own procedure and maps the first
 * result table into new Checkin objects, filling whichever Reservation, Room, User and Client
 * fields that procedure returns. Delete and cancelCheckins act by check-in id or by reservation
 * id. The computed cost, Days and Subtotal depend on reservation, starts_at and ends_at being set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;

namespace ZenneLix.Classes.General
{
    public class Checkin
    {
        /// <summary>
        /// Backing value for cost; it is kept as is even while the getter reports 0.
        /// </summary>
        private double _cost;
        public int id { get; set; }
        public DateTime starts_at { get; set; }
        public DateTime ends_at { get; set; }

        public double cost
        {
            // A courtesy reservation hides the stored cost without changing it, so clearing
            // is_courtesy brings the old value back. This needs reservation to be non-null, which
            // the constructor ensures.
            get { return reservation.is_courtesy ? 0 : _cost; }
            set { _cost = value; }
        }

        public User user { get; set; }
        public Client client { get; set; }
        public Reservation reservation { get; set; }
        public Room room { get; set; }
        public String status { get; set; }
        /// <summary>
        /// Filled only by GetTodayCheckins and GetCheckInsFromNow from the ncuartos column; neither
        /// Save nor Update sends it.
        /// </summary>
        public int nCuartos { get; set; }

        /// <summary>
        /// Fractional days: 36 hours between starts_at and ends_at gives 1.5, and an ends_at before
        /// starts_at gives a negative count.
        /// </summary>
        public double Days { get { return ends_at.Subtract(starts_at).TotalDays; } }
        /// <summary>
        /// Days times cost, falling back to the plain cost when the product is zero. Example: 2
        /// days at 500 gives 1000, while same-day dates give 0 days, so the subtotal is 500. A
        /// courtesy stay has cost 0 and yields 0 either way.
        /// </summary>
        public double Subtotal { get { return Days * cost != 0 ? Days * cost : cost; } }
        public int Persons { get; set; }
        public string notes { get; set; }

        public bool hasValetParking { get; set; }

        /// <summary>
        /// Display text for the valet-parking flag; the setter discards its value, so the flag only
        /// changes through hasValetParking.
        /// </summary>
        public string vp
        {
            get { return hasValetParking ? "Si" : "No"; }
            set { }
        }

        public int Kids { get; set; }

        /// <summary>
        /// Sent to and read from the database as a deposit count of 0 or 1.
        /// </summary>
        public bool tieneDeposito { get; set; }

        /// <summary>
        /// The nested objects are created here so that cost and the save methods do not hit null
        /// references. Object initializers in the readers run after this constructor, so any field
        /// a reader does not fill still holds these default instances with id 0.
        /// </summary>
        public Checkin()
        {
            user = new User();
            client = new Client();
            reservation = new Reservation();
            room = new Room();
        }

        /// <summary>
        /// Inserts every stay in checks with the shared notes and returns the reservation id they
        /// were attached to. A stay with its own reservation id uses it. A stay without one gets
        /// the last known id, which is 0 until one is known. Example: three stays with id 0 send 0,
        /// then 57, then 57 when the first call returns 57, and 57 is returned. An empty collection
        /// returns 0.
        /// </summary>
        public static int Save(ObservableCollection<Checkin> checks, string notes)
        {
            int last = 0;
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                foreach (var item in checks)
                {
                    var command = new MySqlDataAdapter("checkin_insert", conn)
                    {
                        SelectCommand = { CommandType = CommandType.StoredProcedure }
                    };
                    command.SelectCommand.Parameters.AddWithValue("_userID", item.user.id);
                    command.SelectCommand.Parameters.AddWithValue("_clientID", item.client.id);
                    command.SelectCommand.Parameters.AddWithValue("_isCourtesy", item.reservation.is_courtesy);
                    // The IMSS flag is taken from the client here, while Update takes it from the
                    // reservation.
                    command.SelectCommand.Parameters.AddWithValue("_isImss", item.client.isImss);
                    command.SelectCommand.Parameters.AddWithValue("_notes", notes);
                    command.SelectCommand.Parameters.AddWithValue("_roomID", item.room.id);
                    command.SelectCommand.Parameters.AddWithValue("_startsAt", item.starts_at);
                    command.SelectCommand.Parameters.AddWithValue("_endsAt", item.ends_at);
                    // cost is read through its getter, so a courtesy stay is inserted with 0.
                    command.SelectCommand.Parameters.AddWithValue("_cost", item.cost);
                    command.SelectCommand.Parameters.AddWithValue("_status", item.status);
                    command.SelectCommand.Parameters.AddWithValue("_reservationId", item.reservation.id != 0 ? item.reservation.id : last);
                    command.SelectCommand.Parameters.AddWithValue("_vp", item.hasValetParking ? 1 : 0);
                    // The boolean deposit flag becomes a count of one or zero.
                    if (item.tieneDeposito)
                    {
                        command.SelectCommand.Parameters.AddWithValue("_cantDepositos", 1);
                    }
                    else
                    {
                        command.SelectCommand.Parameters.AddWithValue("_cantDepositos", 0);
                    }
                    command.SelectCommand.Parameters.AddWithValue("_persons", item.Persons);
                    command.SelectCommand.Parameters.AddWithValue("_kids", item.Kids);

                    var dataSet = new DataSet();
                    command.Fill(dataSet);
                    // Updating last after each call lets later stays in the same collection attach
                    // to the reservation of earlier ones.
                    if (item.reservation.id != 0)
                    {
                        last = item.reservation.id;
                    }
                    else if (last == 0)
                    {
                        // Read from the first row of the first result table only when no id is
                        // known yet; the procedure must return this column in that case.
                        last = int.Parse(dataSet.Tables[0].Rows[0]["newReservationId"].ToString());
                    }
                }
                conn.Close();
            }
            return last;
        }

        /// <summary>
        /// Loads every check-in with its reservation, room, service prices, user and client. Each
        /// value passes through ToString and a Parse call, so a NULL column turns into an empty
        /// string and makes the int, double or DateTime parse throw. DateTime.Parse and
        /// double.Parse follow the current culture.
        /// </summary>
        public static List<Checkin> GetAllCheckins()
        {
            var checkins = new List<Checkin>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkins_get_all", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    Checkin checkin = new Checkin
                    {
                        id = int.Parse(r["id"].ToString()),
                        hasValetParking = Convert.ToBoolean(r["vp"]),
                        tieneDeposito = Convert.ToBoolean(r["cant_depositos"]),

                        reservation = new Reservation
                        {
                            id = int.Parse(r["reservation_id"].ToString()),
                            is_courtesy = Convert.ToBoolean(r["is_courtesy"]),
                            is_imss = Convert.ToBoolean(r["is_imss"]),
                            notes = r["notes"].ToString()
                        },

                        room = new Room
                        {
                            id = int.Parse(r["room_id"].ToString()),
                            room_number = r["room_number"].ToString(),
                            floor = r["floor"].ToString(),
                            capacity = int.Parse(r["capacity"].ToString()),
                            status = r["status"].ToString(),
                            notes = r["notesRoom"].ToString(),
                            is_active = Convert.ToBoolean(r["isActiveRoom"]),
                            service = new Service
                            {
                                name = r["NombreServicio"].ToString(),
                                cost_imss = double.Parse(r["CostoImss"].ToString()),
                                cost_tourist = double.Parse(r["CostoTurista"].ToString()),
                                cost_courtesy = double.Parse(r["CostoCortesia"].ToString())
                            }
                        },

                        starts_at = DateTime.Parse(r["starts_at"].ToString()),
                        ends_at = DateTime.Parse(r["ends_at"].ToString()),
                        cost = double.Parse(r["cost"].ToString()),

                        user = new User
                        {
                            id = int.Parse(r["user_id"].ToString()),
                            name = r["userName"].ToString()
                        },

                        client = new Client
                        {
                            id = int.Parse(r["client_id"].ToString()),
                            name = r["name"].ToString(),
                            matricula = r["matricula"].ToString(),

                        },

                        status = r["CheckinStatus"].ToString(),
                        Persons = int.Parse(r["persons"].ToString()),
                        Kids = int.Parse(r["kids"].ToString())
                    };
                    checkins.Add(checkin);
                }
                conn.Close();
            }

            return checkins;
        }

        /// <summary>
        /// Today's arrivals. The reservation id comes from the folio column and the cost from
        /// costo. Room and user keep the constructor's empty objects.
        /// </summary>
        public static List<Checkin> GetTodayCheckins()
        {
            var checkins = new List<Checkin>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkins_get_today_checkins", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    Checkin checkin = new Checkin
                    {
                        reservation = new Reservation
                        {
                            id = int.Parse(r["folio"].ToString()),
                            is_courtesy = Convert.ToBoolean(r["is_courtesy"]),
                            createdAt = DateTime.Parse(r["createdDate"].ToString())
                        },

                        starts_at = DateTime.Parse(r["Entrada"].ToString()),
                        ends_at = DateTime.Parse(r["Salida"].ToString()),
                        client = new Client
                        {
                            id = int.Parse(r["clientId"].ToString()),
                            name = r["Nombre"].ToString(),
                            matricula = r["matricula"].ToString()
                        },
                        nCuartos = int.Parse(r["ncuartos"].ToString()),
                        cost = double.Parse(r["costo"].ToString()),

                        status = r["CheckinStatus"].ToString(),
                        hasValetParking = Convert.ToBoolean(r["vp"]),
                        tieneDeposito = Convert.ToBoolean(r["cant_depositos"]),
                        Persons = int.Parse(r["persons"].ToString()),
                        Kids = int.Parse(r["kids"].ToString())
                    };
                    checkins.Add(checkin);
                }
                conn.Close();
            }

            return checkins;
        }

        /// <summary>
        /// Same shape as GetTodayCheckins, but no cost or creation date is read, so cost reports 0
        /// for every returned stay.
        /// </summary>
        public static List<Checkin> GetCheckInsFromNow()
        {
            var checkins = new List<Checkin>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkins_get_checkins_from_now", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    Checkin checkin = new Checkin
                    {
                        reservation = new Reservation
                        {
                            id = int.Parse(r["folio"].ToString()),
                            is_courtesy = Convert.ToBoolean(r["is_courtesy"])
                        },

                        starts_at = DateTime.Parse(r["Entrada"].ToString()),
                        ends_at = DateTime.Parse(r["Salida"].ToString()),
                        client = new Client
                        {
                            id = int.Parse(r["clientId"].ToString()),
                            name = r["Nombre"].ToString(),
                            matricula = r["matricula"].ToString()
                        },
                        nCuartos = int.Parse(r["ncuartos"].ToString()),
                        status = r["CheckinStatus"].ToString(),
                        hasValetParking = Convert.ToBoolean(r["vp"]),
                        tieneDeposito = Convert.ToBoolean(r["cant_depositos"]),
                        Persons = int.Parse(r["persons"].ToString()),
                        Kids = int.Parse(r["kids"].ToString())
                    };
                    checkins.Add(checkin);
                }
                conn.Close();
            }

            return checkins;
        }

        /// <summary>
        /// Returns today's stays with room, service prices, user and client, like GetAllCheckins.
        /// Notes, valet parking, deposit, persons and kids are not read and keep their defaults.
        /// </summary>
        public static List<Checkin> GetTodayRoomServiceCheckins()
        {
            var checkins = new List<Checkin>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkins_get_today", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    Checkin checkin = new Checkin
                    {
                        id = int.Parse(r["id"].ToString()),
                        reservation = new Reservation
                        {
                            id = int.Parse(r["reservation_id"].ToString()),
                            is_courtesy = Convert.ToBoolean(r["is_courtesy"]),
                            is_imss = Convert.ToBoolean(r["is_imss"])
                        },

                        room = new Room
                        {
                            id = int.Parse(r["room_id"].ToString()),
                            room_number = r["room_number"].ToString(),
                            floor = r["floor"].ToString(),
                            capacity = int.Parse(r["capacity"].ToString()),
                            status = r["status"].ToString(),
                            notes = r["notesRoom"].ToString(),
                            is_active = Convert.ToBoolean(r["isActiveRoom"]),
                            service = new Service
                            {
                                name = r["NombreServicio"].ToString(),
                                cost_imss = double.Parse(r["CostoImss"].ToString()),
                                cost_tourist = double.Parse(r["CostoTurista"].ToString()),
                                cost_courtesy = double.Parse(r["CostoCortesia"].ToString())
                            }
                        },

                        starts_at = DateTime.Parse(r["starts_at"].ToString()),
                        ends_at = DateTime.Parse(r["ends_at"].ToString()),
                        cost = double.Parse(r["cost"].ToString()),

                        user = new User
                        {
                            id = int.Parse(r["user_id"].ToString()),
                            name = r["userName"].ToString()
                        },

                        client = new Client
                        {
                            id = int.Parse(r["client_id"].ToString()),
                            name = r["name"].ToString(),
                            matricula = r["matricula"].ToString()
                        },

                        status = r["CheckinStatus"].ToString()
                    };
                    checkins.Add(checkin);
                }
                conn.Close();
            }

            return checkins;
        }

        /// <summary>
        /// Updates each stay by its check-in id with the shared notes. Only users, clients, flags,
        /// reservation, room, dates, cost and status are sent, so valet parking, deposit, persons
        /// and kids stay as stored. cost goes through its getter, so a courtesy stay writes 0.
        /// </summary>
        public static void Update(ObservableCollection<Checkin> checks, string notes)
        {
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                foreach (var item in checks)
                {
                    var command = new MySqlCommand("checkins_update", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    command.Parameters.AddWithValue("_userId", item.user.id);
                    command.Parameters.AddWithValue("_clientID", item.client.id);
                    command.Parameters.AddWithValue("_isCourtesy", item.reservation.is_courtesy);
                    command.Parameters.AddWithValue("_isImss", item.reservation.is_imss);
                    command.Parameters.AddWithValue("_notes", notes);
                    command.Parameters.AddWithValue("_reservationID", item.reservation.id);
                    command.Parameters.AddWithValue("_roomID", item.room.id);
                    command.Parameters.AddWithValue("_startsAT", item.starts_at);
                    command.Parameters.AddWithValue("_endsAT", item.ends_at);
                    command.Parameters.AddWithValue("_cost", item.cost);
                    command.Parameters.AddWithValue("_status", item.status);
                    command.Parameters.AddWithValue("_checkinID", item.id);
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Sends this object's id to the delete procedure; an instance built without an id sends 0.
        /// </summary>
        public void Delete()
        {
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlCommand("checkins_delete_checkin", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddWithValue("_id", id);
                command.ExecuteNonQuery();
                conn.Close();
            }
        }


        /// <summary>
        /// Uses this procedure's own column names, such as CheckInId and RoomNumber. The room's
        /// service only gets a name, so its prices stay at their defaults.
        /// </summary>
        public static List<Checkin> getActiveCheckins()
        {
            var activeCheckins = new List<Checkin>();

            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlDataAdapter("checkins_get_active", conn)
                {
                    SelectCommand = { CommandType = CommandType.StoredProcedure }
                };
                var dataSet = new DataSet();
                command.Fill(dataSet);
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    Checkin checkin = new Checkin
                    {
                        id = int.Parse(r["CheckInId"].ToString()),
                        starts_at = DateTime.Parse(r["StartsAt"].ToString()),
                        ends_at = DateTime.Parse(r["EndsAt"].ToString()),
                        cost = double.Parse(r["Cost"].ToString()),
                        status = r["Status"].ToString(),
                        Persons = int.Parse(r["persons"].ToString()),
                        Kids = int.Parse(r["kids"].ToString()),

                        reservation = new Reservation
                        {
                            id = int.Parse(r["ReservationId"].ToString()),
                            is_courtesy = Convert.ToBoolean(r["IsCourtesy"]),
                            is_imss = Convert.ToBoolean(r["isImss"]),
                            notes = r["ReservationNotes"].ToString()
                        },

                        client = new Client
                        {
                            id = int.Parse(r["ClientId"].ToString()),
                            name = r["ClientName"].ToString(),
                            matricula = r["matricula"].ToString()
                        },

                        room = new Room
                        {
                            id = int.Parse(r["RoomId"].ToString()),
                            room_number = r["RoomNumber"].ToString(),
                            floor = r["RoomFloor"].ToString(),
                            service = new Service
                            {
                                name = r["ServiceName"].ToString()
                            }
                        }
                    };
                    activeCheckins.Add(checkin);
                }
                conn.Close();
            }

            return activeCheckins;
        }

        /// <summary>
        /// Passes the reservation id to checkins_cancel in one call; no Checkin objects in memory
        /// are loaded or changed.
        /// </summary>
        public static void cancelCheckins(int reservationId)
        {
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlCommand("checkins_cancel", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddWithValue("_reservationId", reservationId);
                command.ExecuteNonQuery();
                conn.Close();
            }
        }
    }
}
