/*
 * Maps one row of the SVWEBCOMLOG change log, whose AUTOID key the database assigns. CreateNewItem
 * stamps the local time and stores the change type as its integer value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelraRel.SVData.DAL
{
    [TableAttribute("SVWEBCOMLOG")]
    public class WebComLogItem
    {
        /// <summary>
        /// Stored as integers by position (CT_New 0, CT_Update 1, CT_Error 2), so reordering the
        /// members changes the meaning of existing rows.
        /// </summary>
        public enum WebComItemChangeType { CT_New, CT_Update, CT_Error };

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key, Column("AUTOID")]
        public int AUTOID { get; set; }

        [Column("CHANGETIME")]
        public DateTime ChangeTime { get; set; }

        [Column("CHANGETYPE")]
        public int ChangeType { get; set; }

        [Column("ID0")]
        public int Id0 { get; set; }

        [Column("ID1")]
        public int Id1 { get; set; }

        [StringLength(255)]
        [Column("DETAILTEXT")]
        public String DetailText { get; set; }


        public static WebComLogItem CreateNewItem(int id0, int id1, String detailText, WebComItemChangeType changeType)
        {
                return new WebComLogItem
                {
                    ChangeTime = DateTime.Now,
                    ChangeType = (int)changeType,
                    Id0 = id0,
                    Id1 = id1,
                    DetailText = detailText
                };
        }
    }
}
