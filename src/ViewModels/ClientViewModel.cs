/*
 * Reads and writes client rows through short-lived DBContext instances, handing callers
 * ClientViewModel copies that add an IsImss flag to the entity fields. Each static method opens
 * its own context and disposes it before returning, so the returned objects are detached from any
 * context. Listing and search copy every mapped column in the query projection. save turns a view
 * model back into a fresh entity and chooses between insert and update from its id.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class ClientViewModel : clients
    {
        /// <summary>
        /// True when matricula holds any non-empty text, whitespace included; it is computed on
        /// each read and never stored.
        /// </summary>
        public bool IsImss => !string.IsNullOrEmpty(matricula);
        public static List<ClientViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                // The projection runs in the database and builds ClientViewModel objects directly,
                // so the list holds copies rather than entities tracked by the context.
                return _ctx.clients.Select(c => new ClientViewModel
                {
                    id = c.id,
                    matricula = c.matricula,
                    email = c.email,
                    name = c.name,
                    enrollment = c.enrollment,
                    phone = c.phone,
                    address = c.address,
                    city = c.city,
                    postal_code = c.postal_code,
                    notes = c.notes,
                    is_blacklisted = c.is_blacklisted,
                    is_active = c.is_active,
                    created_at = c.created_at,
                    updated_at = c.updated_at
                }).ToList();
            }
        }
        public static List<ClientViewModel> search(string term)
        {
            using (DBContext _ctx = new DBContext())
            {
                // Matches clients whose name or matricula contains the term as a substring; a
                // client with a null matricula can still match on its name.
                return _ctx.clients.Where(c => 
                    c.name.Contains(term) 
                    || c.matricula.Contains(term)
                ).Select(c => new ClientViewModel
                {
                    id = c.id,
                    matricula = c.matricula,
                    email = c.email,
                    name = c.name,
                    enrollment = c.enrollment,
                    phone = c.phone,
                    address = c.address,
                    city = c.city,
                    postal_code = c.postal_code,
                    notes = c.notes,
                    is_blacklisted = c.is_blacklisted,
                    is_active = c.is_active,
                    created_at = c.created_at,
                    updated_at = c.updated_at
                }).ToList();
            }
        }
        public static ClientViewModel getById(decimal id)
        {
            using (DBContext _ctx = new DBContext())
            {
                // Find looks up by primary key; when no row has this id it returns null, and the
                // copy below then throws a NullReferenceException to the caller, since this method
                // has no catch.
                clients _client = _ctx.clients.Find(id);

                return new ClientViewModel
                {
                    id = _client.id,
                    matricula = _client.matricula,
                    email = _client.email,
                    name = _client.name,
                    enrollment = _client.enrollment,
                    phone = _client.phone,
                    address = _client.address,
                    city = _client.city,
                    postal_code = _client.postal_code,
                    notes = _client.notes,
                    is_blacklisted = _client.is_blacklisted,
                    is_active = _client.is_active,
                    created_at = _client.created_at,
                    updated_at = _client.updated_at
                };
            }
        }
        public static bool save(ClientViewModel cliente)
        {
            try
            {
                using (DBContext _ctx = new DBContext())
                {
                    clients _client = new clients()
                    {
                        id = cliente.id,
                        name = cliente.name,
                        matricula = cliente.matricula,
                        enrollment = cliente.enrollment,
                        email = cliente.email,
                        phone = cliente.phone,
                        address = cliente.address,
                        city = cliente.city,
                        postal_code = cliente.postal_code,
                        notes = cliente.notes,
                        is_blacklisted = cliente.is_blacklisted,
                        is_active = cliente.is_active,
                        created_at = cliente.created_at,
                        updated_at = cliente.updated_at
                    };
                    // An id of 0 inserts a new row; any other id, say 7, attaches the entity as
                    // Modified so SaveChanges overwrites every column of row 7, created_at
                    // included, with the view model's values.
                    if(cliente.id == 0)
                    {
                        _ctx.clients.Add(_client);
                    }
                    else
                    {
                        _ctx.Entry(_client).State = System.Data.Entity.EntityState.Modified;
                    }
                    // Any exception here or while building the entity is swallowed by the catch
                    // below and reported only as a false return.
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
