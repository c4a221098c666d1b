/*
 * Maps database-type keys to display names, builds delimited identifiers for SQL text, and walks a
 * query result in fixed-size pages. RDBMS keeps one shared instance, built once when the type
 * initializes, whose key table and ordered name list back all the static lookups. CreateStatement
 * joins library, table and field with dots and passes each part through ExpQuadre. ExpQuadre picks
 * delimiters per RDBMSType and wraps a name only when it starts with a digit or holds a character
 * outside ASCII letters, digits and underscore. TransactionalDataSetPager reads rows page by page
 * from a SelectAndUpdateStack and hands each finished page back to that stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using BoardUtilities;
using BoardBaseClasses;

namespace BoardDBConnection
{
    public class RDBMS
    {
        /// <summary>
        /// Keys are type IDs and values are display names; each name appears once, so the reverse
        /// lookup in GetRDBMSID finds at most one key.
        /// </summary>
        private readonly Hashtable table = new Hashtable();
        /// <summary>
        /// The same names in display order, which is not key order: the entry stored under key 6
        /// sits fourth here, so a list position is not an ID and a chosen name must be mapped back
        /// with GetRDBMSID.
        /// </summary>
        private readonly List<string> values = new List<string>();
        private RDBMS()
        {
            table.Add(0, "General");
            table.Add(1, "MS SQL Server");
            table.Add(2, "MS Access");
            table.Add(6, "MS Excel");
            table.Add(3, "IBM AS400");
            table.Add(4, "Oracle");
            table.Add(7, "MySQL");
            table.Add(8, "Text Driver");
            table.Add(9, "Informix");
            table.Add(5, "SAP/NSX");
            table.Add(51, "OLEDB for OLAP");
            // The TM1 startup flag is read once, when the single instance is built, so the extra
            // entry stays fixed for the life of the process.
            if (BoardContext.Current.StartupParameters.TM1) table.Add(53, "Applix TM1");

            values.Add("General");
            values.Add("MS SQL Server");
            values.Add("MS Access");
            values.Add("MS Excel");
            values.Add("IBM AS400");
            values.Add("Oracle");
            values.Add("MySQL");
            values.Add("Text Driver");
            values.Add("Informix");
            values.Add("SAP/NSX");
            values.Add("OLEDB for OLAP");
            if(BoardContext.Current.StartupParameters.TM1) values.Add("Applix TM1");
        }
        /// <summary>
        /// Every static member reads through this one instance.
        /// </summary>
        private static readonly RDBMS instance = new RDBMS();
        public static string GetRDBMSName(int key)
        {
            // A key that is not in the table gives null, because the Hashtable indexer returns
            // null for a missing key.
            return (string) instance.table[key];
        }
        /// <summary>
        /// Matching is exact and case-sensitive; a null or unknown name gives -1.
        /// </summary>
        public static int GetRDBMSID(string name)
        {
            int x;
            if (instance.table.ContainsValue(name))
            {
                foreach (int i in instance.table.Keys)
                {
                    if (name.Equals(instance.table[i]))
                    {
                        x = i;
                        return x;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the shared list itself rather than a copy, so anything a caller adds or removes
        /// is seen by every later caller.
        /// </summary>
        public static List<string> GetValues()
        {
            return instance.values;
        }

        /// <summary>
        /// Builds lib.table.field and leaves out empty parts. With the default delimiters, lib "
        /// dbo ", table "My Table" and field "Amount" give dbo.[My Table].Amount: the space forces
        /// brackets, while plain parts stay bare. field must not be null, since it is trimmed on
        /// every path.
        /// </summary>
        public static string CreateStatement(string lib, string table, string field, RDBMSType RDBMStype)
        {
            if (lib != null) lib = lib.Trim();

            // TEXTDRIVER, and every type whose enum value is at or above OLEDBFOROLAP, gets the
            // trimmed field alone, unquoted and without lib or table; this test depends on the
            // enum's numeric order.
            if (RDBMStype == RDBMSType.TEXTDRIVER || RDBMStype >= RDBMSType.OLEDBFOROLAP) return field.Trim();
            string stat = string.Empty;
            if ((!string.IsNullOrEmpty(lib)))
                stat += ExpQuadre(lib, RDBMStype) + ".";
            if ((!string.IsNullOrEmpty(table)))
                stat += ExpQuadre(table, RDBMStype) + ".";
            return stat + ExpQuadre(field, RDBMStype);
        }

        /// <summary>
        /// Two-part form: with no library only the table is returned, quoted; with no table only
        /// the library. table is not trimmed here, but ExpQuadre trims it.
        /// </summary>
        public static string CreateStatement(string lib, string table, RDBMSType RDBMStype)
        {
            if (lib != null) lib = lib.Trim();

            if (string.IsNullOrEmpty(lib))
                return ExpQuadre(table, RDBMStype);
            else if (string.IsNullOrEmpty(table))
                return ExpQuadre(lib, RDBMStype);
            else
                return ExpQuadre(lib, RDBMStype) + "." + ExpQuadre(table, RDBMStype);
        }

        /// <summary>
        /// With the default brackets, "1Sales" becomes "[1Sales]" because it starts with a digit,
        /// and "Order Date" becomes "[Order Date]" because of the space. "Amount" stays bare, and
        /// "[x y]" comes back unchanged because it already starts and ends with the delimiters.
        /// </summary>
        public static string ExpQuadre(string wStr, RDBMSType RDBMStype)
        {
            bool IsMin = false;
            wStr = wStr.Trim();

            // These two types never get delimiters, only trimming.
            if (RDBMStype == RDBMSType.SAPNSX || RDBMStype == RDBMSType.APPLIXTM1) return wStr;

            char Ha;
            char Hc;
            switch (RDBMStype)
            {
                case RDBMSType.ORACLE:
                case RDBMSType.IBMAS400:
                    Ha = '"';
                    Hc = '"';
                    // Upper-casing happens before the wrap check and applies even when no quotes
                    // are added: "name" comes back as NAME, and "my col" as "MY COL" inside double
                    // quotes.
                    wStr = wStr.ToUpper();
                    break;
                case RDBMSType.MYSQL:
                    Ha = '`';
                    Hc = '`';
                    break;
                default:
                    Ha = '[';
                    Hc = ']';
                    break;
            }

            int Lun;
            char Wch;
            char j;
            int k;
            Lun = wStr.Length;
            // A blank name trims to empty and is returned empty.
            if (Lun == 0)
            {
                return wStr;
            }
            // Only the first and last characters are compared with the delimiters; a name with
            // just an opening delimiter goes on to the character scan, where the delimiter counts
            // as allowed.
            if ((wStr.Substring(0, 1).Equals(Ha.ToString())) && (wStr.Substring(wStr.Length - 1).Equals(Hc.ToString())))
            {
                //% Se sono gia interamente racchiuse fra quadre e...
                IsMin = false; //% ...non devo fare verifiche di sorta
            }
            else
            {
                // evita che il nome inizi con un numero.
                j = wStr.Substring(0, 1).ToCharArray()[0];
                if (j >= '0' && j <= '9')
                    IsMin = true;
                else
                    for (k = 1; k <= Lun; k++)
                    {
                        // Any character other than an ASCII digit, ASCII letter, underscore or one
                        // of the two delimiters sets IsMin and stops the scan, so a non-ASCII
                        // letter such as é also forces quoting.
                        Wch = wStr.Substring(k - 1, 1).ToCharArray()[0];

                        IsMin = true;
                        if (Wch >= '0' && Wch <= '9') IsMin = false;
                        else if (Wch.Equals(Ha) || Wch.Equals(Hc)) IsMin = false;
                        else if (Wch >= 'A' && Wch <= 'Z') IsMin = false;
                        else if (Wch >= 'a' && Wch <= 'z') IsMin = false;
                        else if (Wch == '_') IsMin = false;

                        if (IsMin)
                            break;
                    }
            }
            if (IsMin)
            {
                return (Ha + wStr + Hc); ;
            }
            else
            {
                return wStr;
            }
        }



        /// <summary>
        /// Reduces a string to ASCII letters, digits, underscore and the two delimiter characters,
        /// dropping everything else: with "[" and "]", "[Order Date]" becomes "[OrderDate]". Ha and
        /// Hc are compared with one-character substrings, so each matches only when it trims to a
        /// single character.
        /// </summary>
        public string ExpClear(string wStr, string Ha, string Hc)
        {
            wStr = wStr.Trim();
            Ha = Ha.Trim();
            Hc = Hc.Trim();
            int Lun;
            int Cnt;
            long Wch;
            string ExpClear = string.Empty;
            Lun = wStr.Length;
            for (Cnt = 1; Cnt <= Lun; Cnt++)
            {
                if (wStr.Substring(Cnt - 1, 1) == Ha ||
                    wStr.Substring(Cnt - 1, 1) == Hc)
                {
                    ExpClear += wStr.Substring(Cnt - 1, 1);
                    continue;
                }
                Wch = 0;
                Wch = wStr.Substring(Cnt - 1, 1)[0];
                if ((Wch >= 48L && Wch <= 57L) || //% Valori ASCII Numerici   0+9   
                    (Wch >= 65L && Wch <= 90L) || //% Lettere maiuscole        A+Z 
                    (Wch >= 97L && Wch <= 122L) || //% Lettere minuscole        a+z 
                    (Wch == 95L)) //% Underscore                _
                {
                    ExpClear += wStr.Substring(Cnt - 1, 1);
                }
            }
            return ExpClear;
        }


    }

    /// <summary>
    /// Holder that pairs a DataTable with a next-index string; both are fixed at construction.
    /// </summary>
    public class DataTableContainer
    {
        public DataTable Table
        {
            get { return m_dt; }
        }
        public string NextIndex
        {
            get { return m_NextIndex; }
        }

        private readonly DataTable m_dt;
        private readonly string m_NextIndex = string.Empty;
        public DataTableContainer(DataTable table, string nextIndex)
        {
            m_dt = table;
            m_NextIndex = nextIndex;
        }
    }

    /// <summary>
    /// Each page of up to m_PageSize rows is handed back through AddDataTable when the cursor reads
    /// past it, when the result ends, or on Close.
    /// </summary>
    public sealed class TransactionalDataSetPager : ITransactionalDataSetPager
    {
        private const int m_PageSize = 15000;
        private readonly RDBMSType m_RDBMSType;
        private DataTable dataTable;
        private int m_DataTableIndex;
        private readonly SelectAndUpdateStack m_Updstack;
        /// <summary>
        /// Set by the first ResetCursor; until then MoveNext and GetEmptyRow call ResetCursor
        /// themselves.
        /// </summary>
        private bool readyToGo = false;
        public TransactionalDataSetPager(DbConnection conn, DbTransaction trans, string query, byte RDBMSType, string user, string password)
        {
            // The byte is turned into an RDBMSType by parsing its decimal text; Enum.Parse accepts
            // numeric strings, so a value with no named member still parses.
            m_RDBMSType = (RDBMSType)Enum.Parse(typeof(RDBMSType), RDBMSType.ToString());
            m_Updstack = new SelectAndUpdateStack(conn, trans, query, m_PageSize, m_RDBMSType);
        }
        private DataTable GetPagedData()
        {
            return m_Updstack.GetNextDataTable();
        }
        /// <summary>
        /// The first call initializes the stack and raises the Jet engine's MaxLocksPerFile setting
        /// under the local machine registry; a failed registry write, for example without rights to
        /// that key, is ignored. Every call then resets the stack with false, rewinds the index and
        /// loads the first page.
        /// </summary>
        public void ResetCursor()
        {
            if (!readyToGo)
            {
                m_Updstack.Init();
                try
                {
                    Microsoft.Win32.RegistryKey jetkey;

                    jetkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\JET\4.0\Engines\Jet 4.0");
                    jetkey.SetValue("MaxLocksPerFile", 1000000);
                    jetkey.Close();
                }
                catch
                { }
                readyToGo = true;
            }
            m_Updstack.Reset(false);
            m_DataTableIndex = 0;
            dataTable = null;
            dataTable = GetPagedData();
        }
        public DataRow MoveNext()
        {
            if (!readyToGo)
                ResetCursor();

            // With 15001 rows, calls 1 to 15000 return rows of the first page. On call 15001 the
            // index equals 15000, so that page goes back to the stack and row 0 of the next page
            // is returned. On call 15002 index 1 is past that page's last index 0, so the page is
            // handed back and null is returned.
            if (m_DataTableIndex == m_PageSize)
            {
                m_DataTableIndex = 0;
                Update(dataTable);
                dataTable = GetPagedData();
            }
            // The cursor has passed the last row of the current page: the partly read page is
            // handed back, and null marks the end.
            if (m_DataTableIndex > dataTable.Rows.Count - 1)
            {
                Update(dataTable);
                return null;
            }

            return dataTable.Rows[m_DataTableIndex++];
        }
        private void Update(DataTable dt)
        {
            m_Updstack.AddDataTable(dt);
        }
        /// <summary>
        /// Hands back the current page, then resets the stack with false.
        /// </summary>
        public void Close()
        {
            Update(dataTable);
            m_Updstack.Reset(false);
        }
        /// <summary>
        /// Unlike Close, this resets the stack with true and does not hand back the current page.
        /// </summary>
        public void Abort()
        {
            m_Updstack.Reset(true);
        }

        public void InsertRow(DataRow dr)
        {
            m_Updstack.InsertRow(dr);
        }
        /// <summary>
        /// Runs ResetCursor first when needed, so the stack is initialized before it is asked for a
        /// row.
        /// </summary>
        public DataRow GetEmptyRow()
        {
            if (!readyToGo)
                ResetCursor();
            return m_Updstack.GetEmptyRow();
        }
    }
}
