/*
 * Reads settings rows by name and updates a single setting's value, each call using its own
 * DBContext. Lookups copy every column into SettingViewModel objects, and saveSetting changes only
 * value on the stored row.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class SettingViewModel : settings
    {
        public static List<SettingViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                return _ctx.settings.Select(s => new SettingViewModel
                {
                    id = s.id,
                    field_name = s.field_name,
                    field_description = s.field_description,
                    default_value = s.default_value,
                    value = s.value,
                    is_active = s.is_active,
                    updated_at = s.updated_at
                }).ToList();
            }
        }
        public static List<SettingViewModel> getOptions(string option)
        {
            using (DBContext _ctx = new DBContext())
            {
                // field_name is matched as a substring, so one option can return several settings.
                return _ctx.settings.Where(s => s.field_name.Contains(option)).Select(s => new SettingViewModel {
                    id = s.id,
                    field_name = s.field_name,
                    field_description = s.field_description,
                    default_value = s.default_value,
                    value = s.value,
                    is_active = s.is_active,
                    updated_at = s.updated_at
                }).ToList();
            }
        }
        public static SettingViewModel getValue(string option) 
        {
            using (DBContext _ctx = new DBContext())
            {
                // Exact name match; returns null when no setting has this name, and the first row
                // the database yields when several do.
                return _ctx.settings.Where(s => s.field_name == option).Select(s => new SettingViewModel
                {
                    id = s.id,
                    field_name = s.field_name,
                    field_description = s.field_description,
                    default_value = s.default_value,
                    value = s.value,
                    is_active = s.is_active,
                    updated_at = s.updated_at
                }).FirstOrDefault();
            }
        }
        public static bool saveSetting(long id, String value) 
        {
            try
            {
                using (DBContext _ctx = new DBContext())
                {
                    // When no row has this id, Find returns null and the assignment below throws;
                    // the catch turns that, like any save error, into false.
                    settings setting = _ctx.settings.Find(id);
                    setting.value = value;
                    // Only value is marked changed, so SaveChanges updates that column and does
                    // not set updated_at.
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
