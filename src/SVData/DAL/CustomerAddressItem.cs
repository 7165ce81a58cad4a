/*
 * Maps one row of the SVADR table: a customer's address, keyed by a customer number that the
 * database does not generate and the caller must set. String lengths bound the columns, for
 * example three characters for State and five for Postcode. ABN has no Column attribute, so it
 * maps by its property name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelraRel.SVData.DAL
{
    [Table("SVADR")]
    public class CustomerAddressItem
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key, Column("CUSNUM")]
        public Int16 CustomerId { get; set; }

        [Column("NAME")]
        [StringLength(40)]
        public String Name { get; set; }

        [StringLength(40), Column("STREET1")]
        public String AddressLine1 { get; set; }

        [StringLength(40), Column("STREET2")]
        public String AddressLine2 { get; set; }

        [StringLength(40), Column("SUBURB")]
        public String Suburb { get; set; }

        [StringLength(40), Column("CITY")]
        public String City { get; set; }

        [Column("STATE")]
        [StringLength(3)]
        public String State { get; set; }

        [Column("POSTCODE")]
        [StringLength(5)]
        public String Postcode { get; set; }

        [StringLength(15)]
        public String ABN { get; set; }

        [Column(TypeName = "text")]
        public String OrderWarning { get; set; }
    }
}
