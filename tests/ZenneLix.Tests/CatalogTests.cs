/*
 * Checks the service and room catalogs against the database, then the dashboard occupancy summary
 * built from them. Services carry three prices. Rooms take their prices from a service of type
 * "Cuarto". Only active services are offered for check-ins.
 */
using System.Linq;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>Services, rooms and the dashboard's occupancy grid.</summary>
    public class CatalogTests
    {
        [Fact]
        public void ServiceIsCreatedAndEdited()
        {
            string name = Db.Unique("Toalla ");
            new Service { name = name, type = "Servicio", notes = "", cost_imss = 20, cost_tourist = 35, cost_courtesy = 0, is_active = true }.Save();
            Service service = Service.SearchByName(name).Single();
            Assert.Equal(35, service.cost_tourist);
            Assert.True(service.is_active);

            service.cost_tourist = 40;
            service.is_active = false;
            service.Save();
            Service edited = Service.GetAll().Single(s => s.id == service.id);
            Assert.Equal(40, edited.cost_tourist);
            Assert.False(edited.is_active);
            // Setting is_active to false is enough to drop the service from the check-in list.
            Assert.DoesNotContain(Service.GetCheckinServices(), s => s.id == service.id);
        }

        [Fact]
        public void ServiceSearchIgnoresAccents()
        {
            // The unaccented query still finds the accented name Depósito, while type keeps its
            // own unaccented spelling.
            Service deposit = Service.SearchByName("Deposito").First();
            Assert.Equal("Depósito", deposit.name);
            Assert.Equal("Deposito", deposit.type);
            Assert.Contains(Service.GetCheckinServices(), s => s.id == deposit.id);
        }

        [Fact]
        public void RoomIsCreatedEditedAndListedWithItsPrices()
        {
            // The room's prices come from its service, 450 for IMSS and 650 for tourists here.
            Room room = Db.NewRooms(1, costImss: 450, costTourist: 650)[0];
            Assert.Equal(450, room.service.cost_imss);
            Assert.Equal(650, room.service.cost_tourist);
            Assert.Equal("Disponible", room.status);

            Service other = Service.SearchByType("Cuarto").First(s => s.name == "Doble");
            room.floor = "8";
            room.capacity = 3;
            // Update resolves the service by this name, so renaming moves the room onto "Doble",
            // as the id check below shows.
            room.service.name = other.name;
            Assert.True(room.Update());
            Room edited = Room.GetAll().Single(r => r.id == room.id);
            Assert.Equal("8", edited.floor);
            Assert.Equal(3, edited.capacity);
            Assert.Equal(other.id, edited.service.id);
        }

        [Fact]
        public void OccupancyGridShowsAvailableOutOfTotalPerRoomType()
        {
            Room[] rooms = Db.NewRooms(3);
            // One of the three new rooms is marked occupied, leaving two free.
            Room.UpdateStatus(rooms[0].id, "Ocupado");

            var grid = Vacancy.AgruparOcupacion(DashboardOcupacion.GetToday());
            // Status reads free / total, 2 of 3 here, and the assertion keeps its trailing space.
            Assert.Equal("2 / 3 ", grid.Single(g => g.RoomType == rooms[0].service.name).Status);
        }
    }
}
