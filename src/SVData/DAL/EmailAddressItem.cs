/*
 * Maps one row of the SVEML table. CUSNUM is the only key and is set by the caller, so the model
 * allows one email row per customer. The flags are nullable booleans.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelraRel.SVData.DAL
{
    [Table("SVEML")]
    public class EmailAddressItem
    {
        [Column("CUSNUM")]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Int16 CustomerId { get; set; }

        [Column("EMAILTO")]
        [StringLength(128)]
        public String EmailTo { get; set; }

        [Column("ACTIVE")]
        public bool? Active { get; set; }

        [Column("BROADCAST")]
        public bool? Broadcast { get; set; }

        [Column("WEBACCESS")]
        public bool? WebAccess { get; set; }

        [Column("ORDERNOTIFY")]
        public bool? OrderNotify { get; set; }
    }
}
