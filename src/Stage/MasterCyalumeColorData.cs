using System.Collections;

namespace Stage
{
    /// <summary>
    /// Cyalume colours (cyalume_color). Its table is schemaless: it holds the CSV in one text
    /// column, so from the database it is built only through CreateFromSchemalessTable.
    /// </summary>
    public class MasterCyalumeColorData : AbstractMasterData
    {
        public const string TABLE_NAME = "cyalume_color";

        private ArrayList _rows;

        public MasterCyalumeColorData(ArrayList list)
            : base(list)
        {
            _rows = list;
        }

        /// <summary>
        /// Null when the table has no row.
        /// </summary>
        public static MasterCyalumeColorData CreateFromSchemalessTable(AbstractMasterDatabase db)
        {
            MasterCyalumeColorData ret = null;
            using (Sqlite3Plugin.Query query = db.Query("SELECT `raw` FROM `cyalume_color`"))
            {
                if (query.Step())
                {
                    ret = new MasterCyalumeColorData(Cute.Utility.ConvertCSV(query.GetText(0), true));
                }
            }
            return ret;
        }
    }
}
