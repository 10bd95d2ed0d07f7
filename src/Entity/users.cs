/*
 * The minimal user shape other entities link to: id, login name and display name.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class users
    {
        public long id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
    }
}
