/*
 * Reads and saves service rows, each call through its own DBContext. The list methods copy every
 * column into ServiceViewModel objects, while getServiceById returns the plain entity. save is an
 * instance method that writes the object's own fields back as an insert or an update chosen by its
 * id.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    class ServiceViewModel : services
    {
        public static List<ServiceViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                return _ctx.services
                    .Select(
                        s => new ServiceViewModel
                        {
                            id = s.id,
                            name = s.name,
                            type = s.type,
                            notes = s.notes,
                            cost_imss = s.cost_imss,
                            cost_tourist = s.cost_tourist,
                            cost_courtesy = s.cost_courtesy,
                            is_active= s.is_active  ,
                            created_at = s.created_at,
                            updated_at = s.updated_at
                        }
                    ).ToList();
            }
        }
        /// <summary>
        /// Filters on exact type equality and copies the same columns as getAll.
        /// </summary>
        public static List<ServiceViewModel> getByType(string type)
        {
            using (DBContext _ctx = new DBContext())
            {
                return _ctx.services.Where(s => s.type == type)
                    .Select(
                        s => new ServiceViewModel
                        {
                            id = s.id,
                            name = s.name,
                            type = s.type,
                            notes = s.notes,
                            cost_imss = s.cost_imss,
                            cost_tourist = s.cost_tourist,
                            cost_courtesy = s.cost_courtesy,
                            is_active = s.is_active,
                            created_at = s.created_at,
                            updated_at = s.updated_at
                        }
                    ).ToList();
            }
        }
        public static List<string> getServiceTypes()
        {
            using (DBContext _ctx = new DBContext())
            {
                // Returns each distinct type once, in no order the query fixes.
                return _ctx.services
                    .Select(
                        s => s.type
                    ).Distinct().ToList();
            }
        }   
        public static services getServiceById(decimal id) {
            using (DBContext _ctx = new DBContext())
            {
                // Single throws when no service has this id or when more than one does, so callers
                // get an exception rather than null.
                return _ctx.services
                    .Single( s => s.id == id);
            }
        }
        public bool save()
        {
            try
            {
                using (DBContext _ctx = new DBContext()) {
                    // created_at is copied from this object, while updated_at is always set to the
                    // current local time.
                    services _service = new services()
                    {
                        id = this.id,
                        name = this.name,
                        type = this.type,
                        notes = this.notes,
                        cost_imss = this.cost_imss,
                        cost_tourist = this.cost_tourist,
                        cost_courtesy = this.cost_courtesy,
                        is_active = this.is_active,
                        created_at = this.created_at,
                        updated_at = DateTime.Now,
                    };
                    // An id of 0 inserts; any other id attaches the entity as Modified,
                    // overwriting every column of that row.
                    if (this.id == 0)
                    {
                        _ctx.services.Add(_service);
                    }
                    else
                    {
                        _ctx.Entry(_service).State = System.Data.Entity.EntityState.Modified;
                    }
                    
                    _ctx.SaveChanges();
                    return true;
                }
            }
            catch(System.Data.Entity.Validation.DbEntityValidationException) {
                return false;
            }
        }
    }
}
