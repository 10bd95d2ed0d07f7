/*
 * Queries rooms and room-type services and saves rooms, with every static method opening and
 * disposing its own DBContext. Several methods project a single column into RoomViewModel objects
 * and leave every other field at its default. getAll and save work with full rows.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class RoomViewModel : rooms
    {
        public static List<RoomViewModel> getAllFloors()
        {
            using (DBContext _ctx = new DBContext())
            {
                // Only floor is filled, and Distinct and OrderBy run in the database on that
                // column, giving one entry per floor sorted by its text value.
                return _ctx.rooms.Select(x => new RoomViewModel()
                {
                    floor = x.floor
                }).Distinct().OrderBy(x => x.floor).ToList();
            }
        }
        public static List<RoomViewModel> getRoomsAvailableForTypeOfRoom(long id)
        {
            using (DBContext _ctx = new DBContext())
            {
                // Returns one entry per floor that has at least one room with this service_id,
                // whatever the room's status; the query sets no order for the floors.
                return _ctx.rooms.Where(x => x.service_id == id)
                    .GroupBy(x => x.floor)
                    .Select(x => new RoomViewModel()
                    {
                        floor = x.Key
                    }
                ).ToList();
            }
        }
        public static List<RoomViewModel> getRoomNumbersByFloor(string floor, long _serviceId)
        {
            using (DBContext _ctx = new DBContext())
            {
                // status is matched as a substring, so any status containing "Disponible"
                // qualifies; only room_number is filled in the results.
                return _ctx.rooms.Where(x => x.floor == floor && x.status.Contains("Disponible") && x.service_id == _serviceId)
                    .Select(x => new RoomViewModel()
                    {
                        room_number = x.room_number
                    }).ToList();
            }
        }
        public static List<RoomViewModel> getAllRoomNumbers()
        {
            using (DBContext _ctx = new DBContext())
            {
                // Room numbers are deduplicated and sorted in the database; no other field is
                // filled.
                return _ctx.rooms.Select(x => new RoomViewModel()
                {
                    room_number = x.room_number
                }).Distinct().OrderBy(x => x.room_number).ToList();
            }
        }
        public static List<RoomViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                return _ctx.rooms.Include("services").Select(
                    r => new RoomViewModel()
                    {
                        id = r.id,
                        service_id = r.service_id,
                        room_number = r.room_number,
                        floor = r.floor,
                        status = r.status,
                        capacity = r.capacity,
                        notes = r.notes,
                        is_active = r.is_active,
                        services = r.services
                    }
                ).ToList();
            }
        }
        public static List<string> getRoomTypes()
        {
            using (DBContext _ctx = new DBContext())
            {
                // Returns service names, not ids, for services whose type is exactly "Cuarto".
                return _ctx.services.Where(s => s.type == "Cuarto")
                    .Select(s => s.name).ToList();
            }
        }
        public static bool save(RoomViewModel cuarto)
        {
            try
            {
                using (DBContext _ctx = new DBContext())
                {
                    rooms _room = new rooms() {
                        id = cuarto.id,
                        service_id = cuarto.service_id,
                        room_number = cuarto.room_number,
                        floor = cuarto.floor,
                        capacity = cuarto.capacity,
                        status = cuarto.status,
                        notes = cuarto.notes,
                        is_active = cuarto.is_active
                    };
                    // An id of 0 inserts; any other id attaches the entity as Modified so
                    // SaveChanges overwrites every column of that row, and any exception becomes a
                    // false return.
                    if (cuarto.id == 0)
                    {
                        _ctx.rooms.Add(_room);
                    }
                    else
                    {
                        _ctx.Entry(_room).State = System.Data.Entity.EntityState.Modified;
                    }
                    _ctx.SaveChanges();
                }
            }
            catch {
                return false;
            }
            return true;
        }
    }
}
