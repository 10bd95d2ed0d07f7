/*
 * Drives stays through their life against the database: saving a folio of one or more rooms,
 * paying a reservation on arrival, cancelling, checking out, adding extra services, moving a stay
 * to another room, and the dashboard counts. Stay builds a Checkin the way the check-in screen
 * does. Save wraps a set of them in one new Reservation and returns the folio number, which the
 * tests use to find their own rows among whatever else is stored. Room status in the rooms table
 * changes as stays are paid, checked out or moved, and the tests check it after each step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>Check-in, reservations, check-out, extra services, occupancy and the dashboard.</summary>
    public class StayTests
    {
        /// <summary>
        /// Read once for the class, so every test and helper here uses the same date.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        /// <summary>A room on a folio as the check-in screen adds it; rooms of one new folio share one Reservation.</summary>
        private static Checkin Stay(Client client, Room room, Reservation reservation, DateTime start, DateTime end, string status, bool deposit = false)
        {
            // User 1 is the seeded administrator. The price follows the client, IMSS price when
            // isImss and tourist price otherwise. Each stay books 2 persons and 1 kid, which the
            // dashboard people count relies on.
            return new Checkin
            {
                starts_at = start,
                ends_at = end,
                user = new User { id = 1 },
                client = client,
                reservation = reservation,
                room = room,
                cost = client.isImss ? room.service.cost_imss : room.service.cost_tourist,
                status = status,
                tieneDeposito = deposit,
                Persons = 2,
                Kids = 1
            };
        }

        private static int Save(string status, DateTime start, DateTime end, Client client, params Room[] rooms)
        {
            var reservation = new Reservation();
            // Only the first room gets the deposit because the flag is r == rooms[0]; all rooms
            // share the one Reservation, so they land on one folio.
            var stays = new ObservableCollection<Checkin>(rooms.Select(r => Stay(client, r, reservation, start, end, status, r == rooms[0])));
            return Checkin.Save(stays, "Notas del folio");
        }

        private static string RoomStatus(Room room)
        {
            // Reads the room fresh from the database, since the Room objects a test holds keep
            // their old status.
            return Room.GetAll().Single(r => r.id == room.id).status;
        }

        [Fact]
        public void PaidCheckInOfTwoRoomsSharesOneFolioAndKeepsTheDeposit()
        {
            Client client = Db.NewClient();
            Room[] rooms = Db.NewRooms(2);
            int folio = Save("Pagado", Today, Today.AddDays(2), client, rooms);

            var stays = Checkin.GetAllCheckins().Where(c => c.reservation.id == folio).ToList();
            Assert.Equal(rooms.Select(r => r.id), stays.Select(c => c.room.id));
            Assert.Equal("Notas del folio", stays[0].reservation.notes);
            Checkin today = Checkin.GetTodayCheckins().Single(c => c.reservation.id == folio);
            // GetTodayCheckins gives one row per folio, and nCuartos counts its rooms.
            Assert.Equal(2, today.nCuartos);
            Assert.Equal(1200, today.cost);
            Assert.Equal(Today, Reservation.GetCreatedAt(folio).Date);
            Assert.All(rooms, r => Assert.Equal("Ocupado", RoomStatus(r)));
            // The deposit sits on the first stay only, so the second stay reports 0.
            Assert.Equal(500, Checkout.GetCheckinDepositById(stays[0].id));
            Assert.Equal(0, Checkout.GetCheckinDepositById(stays[1].id));
            Assert.Equal(1200, stays[0].Subtotal);
            // The deposit is charged once, not per night.
            Assert.Equal(500, Service.SearchByReservationId(stays[0]).Single(s => s.name == "Depósito").subtotal);
        }

        [Fact]
        public void CourtesyStayCostsNothingAndItsDepositTakesTheCourtesyPrice()
        {
            Client client = Db.NewClient();
            Room room = Db.NewRooms(1)[0];
            // is_courtesy on the shared Reservation makes every stay in the folio free.
            var reservation = new Reservation { is_courtesy = true };
            int folio = Checkin.Save(new ObservableCollection<Checkin> { Stay(client, room, reservation, Today, Today.AddDays(1), "Pagado", true) }, "");

            Checkin stay = Checkin.GetAllCheckins().Single(c => c.reservation.id == folio);
            Assert.True(stay.reservation.is_courtesy);
            // Stay set the tourist price, yet the saved cost is 0, so Save replaces the price for
            // a courtesy folio.
            Assert.Equal(0, stay.cost);
            Assert.Equal(0, Checkout.GetCheckinDepositById(stay.id));
        }

        [Fact]
        public void ReservationIsPaidOnArrivalAndAnotherIsCancelled()
        {
            Client client = Db.NewClient("IMSS-77");
            Room[] rooms = Db.NewRooms(2);
            // A future reservation shows in GetCheckInsFromNow but not among today's check-ins,
            // and it leaves the room Disponible.
            int folio = Save("Reservado", Today.AddDays(3), Today.AddDays(5), client, rooms[0]);
            Assert.Equal("Reservado", Checkin.GetCheckInsFromNow().Single(c => c.reservation.id == folio).status);
            Assert.DoesNotContain(Checkin.GetTodayCheckins(), c => c.reservation.id == folio);
            Assert.Equal("Disponible", RoomStatus(rooms[0]));

            // On arrival the screen loads the folio, moves its dates and pays it.
            var stays = new ObservableCollection<Checkin>(Checkin.GetAllCheckins().Where(c => c.reservation.id == folio));
            // A client created with an IMSS matricula yields a reservation flagged is_imss.
            Assert.True(stays[0].reservation.is_imss);
            stays[0].starts_at = Today;
            stays[0].ends_at = Today.AddDays(1);
            stays[0].status = "Pagado";
            // Update saves the edited stays with new folio notes, and paying turns the room
            // Ocupado.
            Checkin.Update(stays, "Pagado al llegar");
            Checkin paid = Checkin.GetTodayCheckins().Single(c => c.reservation.id == folio);
            Assert.Equal("Pagado", paid.status);
            // 400 is the cost for the single night after the dates moved to today and tomorrow.
            Assert.Equal(400, paid.cost);
            Assert.Equal("Ocupado", RoomStatus(rooms[0]));

            int other = Save("Reservado", Today.AddDays(1), Today.AddDays(2), client, rooms[1]);
            // cancelCheckins works by folio number and keeps the rows, now Cancelado, out of the
            // upcoming list.
            Checkin.cancelCheckins(other);
            Assert.DoesNotContain(Checkin.GetCheckInsFromNow(), c => c.reservation.id == other);
            Assert.Equal("Cancelado", Checkin.GetAllCheckins().Single(c => c.reservation.id == other).status);
        }

        [Fact]
        public void CheckOutEndsTheStayAndTheReportFindsItFinished()
        {
            Client client = Db.NewClient("IMSS-31");
            Room room = Db.NewRooms(1)[0];
            // A paid stay that ends today is what GetTodayCheckOuts picks up.
            Save("Pagado", Today.AddDays(-1), Today, client, room);

            Checkout leaving = Checkout.GetTodayCheckOuts().Single(c => c.RoomId == room.id);
            Assert.Contains(Checkout.GetActiveCheckIns(), c => c.CheckInId == leaving.CheckInId);
            // RoomNumber is numeric, so the room's text number is parsed before comparing.
            Assert.Equal(int.Parse(room.room_number), leaving.RoomNumber);
            Assert.Equal(client.name, leaving.ClientName);
            Assert.Equal("IMSS-31", leaving.Matricula);

            // Notes starts empty here, so the stored note is just the appended text with its
            // leading comma.
            leaving.Notes = $"{leaving.Notes}, revisión de salida por Revisor.";
            // UpdateStatus ends the stay, which drops it from both the active and today's checkout
            // lists; freeing the room is a separate call.
            leaving.UpdateStatus();
            Room.UpdateStatus(leaving.RoomId, "Disponible");

            Assert.DoesNotContain(Checkout.GetActiveCheckIns(), c => c.CheckInId == leaving.CheckInId);
            Assert.DoesNotContain(Checkout.GetTodayCheckOuts(), c => c.CheckInId == leaving.CheckInId);
            // The last argument filters by status: "%%" lets every status through, while "Pagado"
            // leaves out the finished stay.
            ReportHistory row = ReportHistory.GetReportList(Today.AddDays(-1), Today, "%%").Single(r => r.Name == client.name);
            Assert.Equal("Terminado", row.Status);
            // EndDate is today, the stay's planned end.
            Assert.Equal(Today, row.EndDate);
            Assert.Equal(", revisión de salida por Revisor.", row.Notes);
            Assert.DoesNotContain(ReportHistory.GetReportList(Today.AddDays(-1), Today, "Pagado"), r => r.Name == client.name);
        }

        [Fact]
        public void ExtraServiceIsAddedUpdatedAndItsLentItemReturned()
        {
            Client client = Db.NewClient();
            Room room = Db.NewRooms(1)[0];
            int folio = Save("Pagado", Today.AddDays(-2), Today.AddDays(1), client, room);
            Checkin stay = Checkin.GetAllCheckins().Single(c => c.reservation.id == folio);

            // Plancha comes from the services offered to check-ins and is then given dates,
            // quantity and price before it is attached.
            Service iron = Service.GetCheckinServices().Single(s => s.name == "Plancha");
            iron.starts_at = Today.AddDays(-1);
            iron.ends_at = Today;
            iron.quantity = 1;
            // currentCost takes the tourist price for this line.
            iron.currentCost = iron.cost_tourist;
            Assert.True(iron.InsertCheckinService(stay.id, "Prestado"));
            iron.quantity = 3;
            // Raising quantity to 3 changes the same line rather than adding one; the Single below
            // would fail on a second line.
            Assert.True(iron.UpdateCheckinService(stay.id, "Prestado"));

            Service line = Service.SearchByCheckinId(stay).Single(s => s.id == iron.id);
            Assert.Equal(3, line.quantity);
            Assert.Equal("Servicio", line.type);
            // The subtotal follows the updated quantity of 3, not the inserted 1.
            Assert.Equal(150, line.subtotal);
            Assert.Contains(Service.SearchByReservationId(stay), s => s.id == iron.id);

            // The lent item, ending today, appears on today's dashboard with its status and room
            // number.
            DashboardCheckoutServicios due = DashboardCheckoutServicios.GetToday().Single(s => s.CheckInId == stay.id);
            Assert.Equal("Prestado", due.Status);
            Assert.Equal(int.Parse(room.room_number), due.RoomNumber);
            due.Status = "Entregado";
            // UpdateServiceStatus writes Status back, so reading the list again shows Entregado.
            due.UpdateServiceStatus();
            Assert.Equal("Entregado", DashboardCheckoutServicios.GetToday().Single(s => s.CheckInId == stay.id).Status);
        }

        [Fact]
        public void OccupancyShowsEachRoomAndAStayMovesToAFreeRoom()
        {
            Client client = Db.NewClient();
            Room[] rooms = Db.NewRooms(3);
            Save("Pagado", Today, Today.AddDays(2), client, rooms[0]);
            Save("Reservado", Today.AddDays(1), Today.AddDays(3), client, rooms[1]);

            // Today to tomorrow overlaps the paid stay and the reservation that starts tomorrow.
            var occupancy = Vacancy.GetRoomOccupancy(Today, Today.AddDays(1));
            Vacancy paid = occupancy.Single(v => v.room.id == rooms[0].id);
            // Vacancy reports "Ocupada", while the rooms table uses "Ocupado".
            Assert.Equal("Ocupada", paid.room.status);
            Assert.Equal(client.name, paid.client.name);
            // Checked with Contains, so the status only has to include Reservado.
            Assert.Contains("Reservado", occupancy.Single(v => v.room.id == rooms[1].id).room.status);
            Vacancy free = occupancy.Single(v => v.room.id == rooms[2].id);
            Assert.Equal("Disponible", free.room.status);
            // A free room still gets a checkin object, with id 0 rather than null.
            Assert.Equal(0, free.checkin.id);
            // From day 3 on, the paid stay, which ended on day 2, no longer holds rooms[0].
            Assert.Equal("Disponible", Vacancy.GetRoomOccupancy(Today.AddDays(3), Today.AddDays(4)).Single(v => v.room.id == rooms[0].id).room.status);

            // Update moves the stay to the room with that number, freeing the old room and
            // occupying the new one.
            paid.Update(rooms[2].room_number);
            Assert.Equal("Disponible", RoomStatus(rooms[0]));
            Assert.Equal("Ocupado", RoomStatus(rooms[2]));
            // With null dates the moved stay is still found, now on rooms[2].
            Assert.Equal(paid.checkin.id, Vacancy.GetRoomOccupancy(null, null).Single(v => v.room.id == rooms[2].id).checkin.id);

            // For today to two days ahead, rooms[0] is free since its stay moved, rooms[1] is
            // reserved from tomorrow and rooms[2] holds the moved stay.
            var available = Room.GetAllAvailable(Today, Today.AddDays(2)).Select(r => r.id).ToList();
            Assert.Contains(rooms[0].id, available);
            Assert.DoesNotContain(rooms[1].id, available);
            Assert.DoesNotContain(rooms[2].id, available);
            // With no end the range is the start day, when the reserved room is still free.
            Assert.Contains(rooms[1].id, Room.GetAllAvailable(Today, null).Select(r => r.id));
        }

        [Fact]
        public void DashboardCountsArrivalsDeparturesAndPeopleInTheHouse()
        {
            Client client = Db.NewClient();
            Room[] rooms = Db.NewRooms(3);
            // Taken before saving, so only the change is asserted.
            int people = DashboardPeopleCount.getPeopleCount().total;

            int arriving = Save("Pagado", Today, Today.AddDays(1), client, rooms[0], rooms[1]);
            int leaving = Save("Pagado", Today.AddDays(-1), Today, client, rooms[2]);
            // rooms[2] takes both the stay ending today and a reservation starting tomorrow, which
            // do not overlap.
            int later = Save("Reservado", Today.AddDays(1), Today.AddDays(2), client, rooms[2]);

            DashboardEntradas arrival = DashboardEntradas.GetToday().Single(e => e.ReservationId == arriving);
            // RoomCount counts rooms per folio: two for the arriving folio, one for the departing
            // one.
            Assert.Equal(2, arrival.RoomCount);
            Assert.Equal("Pagado", arrival.Status);
            Assert.Equal(client.name, arrival.ClientName);
            Assert.DoesNotContain(DashboardEntradas.GetToday(), e => e.ReservationId == later);
            Assert.Equal(1, DashboardSalidas.GetToday().Single(s => s.ReservationId == leaving).RoomCount);
            // Each stay books 2 persons and 1 kid, so 9 is three stays: the two arriving rooms and
            // the one leaving today; tomorrow's reservation does not count.
            Assert.Equal(people + 9, DashboardPeopleCount.getPeopleCount().total);
        }
    }
}
