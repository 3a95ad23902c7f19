/*
 * Static text helpers for the data layer. ClearUpPrefix strips one name prefix, four lookup
 * methods turn a database type name into a C# type name or a System.Data.DbType, and ReplacePrefix
 * rewrites parameter markers outside quoted literals. None of them keeps state. The lookups
 * normalize the input by trimming and changing its case, and fall back to "object" or
 * DbType.Object for names they do not list. OracleDataAccess calls ReplacePrefix to turn '@name'
 * into ':name' before each command.
 */
using System;
using System.Data;

namespace EvleRen.Data
{
    /// <summary>
    /// 辅助类。
    /// </summary>
    public class SLUtility
    {
        /// <summary>
        /// 根据指定分隔符，清除文本前缀。
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="clearUpPrefixs">分隔符|组成的字符串。</param>
        /// <returns>string</returns>
        public static string ClearUpPrefix(string text, string clearUpPrefixs)
        {
            // With no prefixes, the text is returned untouched and also skips the final Trim
            // below.
            if (string.IsNullOrEmpty(clearUpPrefixs))
                return text;

            // Only the whole list is trimmed; each entry is matched as written, so in "tb_| t_"
            // the second entry includes its leading space. Blank entries are skipped.
            foreach (string prefix in clearUpPrefixs.Trim().Split('|'))
            {
                if (prefix.Trim().Length == 0)
                    continue;

                // Only the first entry found at the start is removed, and then the loop stops:
                // "tb_User" with "tb_|t_" gives "User", and "t_tb_X" with the same list gives
                // "tb_X". text must not be null here.
                if (text.IndexOf(prefix) == 0)
                {
                    text = text.Substring(prefix.Length, text.Length - prefix.Length);
                    break;
                }
            }

            // The trim runs after the removal, so "tb_ User" becomes "User".
            return text.Trim();
        }

        /// <summary>
        /// 将指定的数据库类型，转换成C#类型。
        /// </summary>
        /// <param name="dbType">数据库数据类型。</param>
        /// <param name="nullable">是否允许为空。</param>
        /// <returns>string</returns>
        public static string ConvertDataType_MSSQL_CSharp(string dbType, bool nullable)
        {
            string output;
            // Input is trimmed and lower-cased, so " INT " matches "int". Only bare names and the
            // "(max)" forms are listed; a sized name such as "varchar(50)" falls through to
            // "object".
            switch (dbType.Trim().ToLower())
            {
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "text":
                case "ntext":
                case "nvarchar(max)":
                case "varchar(max)":
				// xml maps to "string" here and to DbType.Xml in ConvertDataType_MSSQL_DBType.
				case "xml":
                    // Reference types get no "?" whatever nullable says.
                    output = "string";
                    break;
                case "bit":
                    // Value types append "?" when nullable is true: ("int", true) gives "int?" and
                    // ("int", false) gives "int".
                    output = (nullable ? "bool?" : "bool");
                    break;
                case "tinyint":
                    output = (nullable ? "byte?" : "byte");
                    break;
                case "smallint":
                    output = (nullable ? "short?" : "short");
                    break;
                case "int":
                    output = (nullable ? "int?" : "int");
                    break;
                case "bigint":
                    output = (nullable ? "long?" : "long");
                    break;
                // Only datetime and smalldatetime are listed; other date names such as "date" or
                // "datetime2" give "object".
                case "datetime":
                case "smalldatetime":
                    output = (nullable ? "DateTime?" : "DateTime");
                    break;
                case "real":
                    output = (nullable ? "Single?" : "Single");
                    break;
                case "float":
                    output = (nullable ? "double?" : "double");
                    break;
                case "decimal":
                case "money":
                case "numeric":
                case "smallmoney":
                    output = (nullable ? "decimal?" : "decimal");
                    break;
                case "image":
                case "binary":
                case "timestamp":
				case "varbinary(max)":	//sqlserver 2005
				case "varbinary":
                    // "byte[]" and "Guid" are returned without "?", so a nullable uniqueidentifier
                    // still maps to plain "Guid" even though Guid is a value type.
                    output = "byte[]";
                    break;
                case "uniqueidentifier":
                    output = "Guid";
                    break;
                default:
                    output = "object";
                    break;
            }
            return output;
        }

        /// <summary>
        /// 将指定的数据库类型，转换成数据库类型
        /// </summary>
        /// <param name="dbType">数据库数据类型。</param>
        /// <returns>DbType</returns>
        public static DbType ConvertDataType_MSSQL_DBType(string dbType)
        {
            DbType output;
            // Matched after trimming and lower-casing, over the same names as
            // ConvertDataType_MSSQL_CSharp. "text" maps to AnsiStringFixedLength, "ntext" maps to
            // StringFixedLength, and "money" and "smallmoney" both map to Currency.
            switch (dbType.Trim().ToLower())
            {
                case "bigint":
                    output = DbType.Int64;
                    break;
                case "decimal":
                case "numeric":
                    output = DbType.Decimal;
                    break;
                case "int":
                    output = DbType.Int32;
                    break;
                case "smallint":
                    output = DbType.Int16;
                    break;
                case "money":
                    output = DbType.Currency;
                    break;
                case "tinyint":
                    output = DbType.Byte;
                    break;
                case "smallmoney":
                    output = DbType.Currency;
                    break;
                case "bit":
                    output = DbType.Boolean;
                    break;
                case "float":
                    output = DbType.Double;
                    break;
                case "real":
                    output = DbType.Single;
                    break;
                case "datetime":
                    output = DbType.DateTime;
                    break;
                case "smalldatetime":
                    output = DbType.DateTime;
                    break;
                case "char":
                    output = DbType.AnsiStringFixedLength;
                    break;
                case "text":
                    output = DbType.AnsiStringFixedLength;
                    break;
                case "varchar":
                    output = DbType.AnsiString;
                    break;
                case "nchar":
                    output = DbType.StringFixedLength;
                    break;
                case "ntext":
                    output = DbType.StringFixedLength;
                    break;
                case "nvarchar":
                    output = DbType.String;
                    break;
                case "binary":
                    output = DbType.Binary;
                    break;
                case "image":
                    output = DbType.Binary;
                    break;
                case "varbinary":
                    output = DbType.Binary;
                    break;
                case "uniqueidentifier":
                    output = DbType.Guid;
                    break;
                case "nvarchar(max)":
                    output = DbType.String;
                    break;
                case "varchar(max)":
                    output = DbType.AnsiString;
                    break;
				case "xml":
                    output = DbType.Xml;
                    break;
                case "varbinary(max)":
                    output = DbType.Binary;
                    break;
                // timestamp maps to binary data, not to a date type.
                case "timestamp":
                    output = DbType.Binary;
                    break;
                default:
                    output = DbType.Object;
                    break;
            }
            return output;
        }

        /// <summary>
        /// 将指定Mysql 5 数据库类型，转换成数据库类型
        /// </summary>
        /// <param name="dbType">数据库数据类型。</param>
        /// <returns>DbType</returns>
        public static DbType ConvertDataType_MySql05_DBType(string dbType)
        {
            DbType output;
            // Matched after trimming and upper-casing, so "int" and " INT " agree. Sized or
            // unsigned spellings such as "INT(11)" or "INT UNSIGNED" fall through to
            // DbType.Object.
            switch (dbType.Trim().ToUpper())
            {
                case "TINYINT":
                    output = DbType.Byte;
                    break;
                case "SMALLINT":
                    output = DbType.Int16;
                    break;
                case "MEDIUMINT":
                // MEDIUMINT and INT both map to Int32; FLOAT maps to Single and DOUBLE to Double.
                case "INT":
                    output = DbType.Int32;
                    break;
                case "BIGINT":
                    output = DbType.Int64;
                    break;
                case "FLOAT":
                    output = DbType.Single;
                    break;
                case "DOUBLE":
                    output = DbType.Double;
                    break;
                case "DECIMAL":
                    output = DbType.Decimal;
                    break;
                case "DATETIME":
                    output = DbType.DateTime;
                    break;
                case "DATE":
                    output = DbType.Date;
                    break;
                case "TIMESTAMP":
                    output = DbType.DateTime;
                    break;
                case "TIME":
                    output = DbType.Time;
                    break;
                // YEAR and Y2K both map to Int16.
                case "YEAR":
                    output = DbType.Int16;
                    break;
                case "Y2K":
                    output = DbType.Int16;
                    break;
                case "CHAR":
                    output = DbType.AnsiStringFixedLength;
                    break;
                case "VARCHAR":
                    output = DbType.AnsiString;
                    break;
                case "BINARY":
                case "VARBINARY":
                case "BLOB":
                    output = DbType.Binary;
                    break;
                case "TEXT":
                    output = DbType.AnsiStringFixedLength;
                    break;
                // ENUM maps to UInt16 and SET to Object; TIMESTAMP maps to DateTime, like
                // DATETIME.
                case "ENUM":
                    output = DbType.UInt16;
                    break;
                case "SET":
                    output = DbType.Object;
                    break;
                default:
                    output = DbType.Object;
                    break;
            }

            return output;
        }

        /// <summary>
        /// 将指定的数据库类型，转换成C#类型
        /// </summary>
        /// <param name="dbType">数据库数据类型。</param>
        /// <param name="nullable">是否允许为空。</param>
        /// <returns>string</returns>
        public static string ConvertDataType_SQLite3_CSharp(string dbType, bool nullable)
        {
            string output;
            // Matched after trimming and upper-casing, and each accepted spelling maps as listed:
            // "NUMBER" gives "long", "DEC" gives "int" and "DOUBLE" gives "decimal".
            switch (dbType.Trim().ToUpper())
            {
                case "BLOB_TEXT":
                case "CHAR":
                case "CLOB":
                case "MEMO":
                case "NCHAR":
                case "NTEXT":
                case "NVARCHAR":
                case "NVARCHAR2":
                case "TEXT":
                case "VARCHAR":
                case "VARCHAR2":
                    output = "string";
                    break;
                case "BIT":
                case "BOOL":
                case "BOOLEAN":
                    // BIT, BOOL and BOOLEAN map to bool. Value types take "?" when nullable is
                    // true, so ("INTEGER", true) gives "long?".
                    output = (nullable ? "bool?" : "bool");
                    break;
                case "TINYINT":
                    output = (nullable ? "byte?" : "byte");
                    break;
                case "SMALLINT":
                case "WORD":
                    output = (nullable ? "short?" : "short");
                    break;
                case "DEC":
                case "INT":
                    output = (nullable ? "int?" : "int");
                    break;
                case "AUTOINC":
                case "BIGINT":
                case "INTEGER":
                case "INT64":
                case "LARGEINT":
                case "NUMBER":
                    output = (nullable ? "long?" : "long");
                    break;
                case "DATE":
                case "DATETEXT":
                case "DATETIME":
                case "TIME":
                case "TIMESTAMP":
                    output = (nullable ? "DateTime?" : "DateTime");
                    break;
                // This mapping and ConvertDataType_SQLite3_DBType differ for some names:
                // "SMALLMONEY" gives "Single" here but Currency there, and "DOUBLE PRECISION"
                // gives "decimal" here but Currency there.
                case "REAL":
                case "SMALLMONEY":
                    output = (nullable ? "Single?" : "Single");
                    break;
                case "FLOAT":
                    output = (nullable ? "double?" : "double");
                    break;
                case "CURRENCY":
                case "DECIMAL":
                case "DOUBLE":
                case "DOUBLE PRECISION":
                case "MONEY":
                case "NUMERIC":
                    output = (nullable ? "decimal?" : "decimal");
                    break;
                case "GRAPHIC":
                case "BINARY":
                case "BLOB":
                case "RAW":
                case "VARBINARY":
                    // "byte[]" and "Guid" never get "?".
                    output = "byte[]";
                    break;
                case "GUID":
                    output = "Guid";
                    break;
                default:
                    output = "object";
                    break;
            }
            return output;
        }

        /// <summary>
        /// 将指定的数据库类型，转换成数据库类型C#
        /// </summary>
        /// <param name="dbType">数据库数据类型。</param>
        /// <returns>DbType</returns>
        public static DbType ConvertDataType_SQLite3_DBType(string dbType)
        {
            DbType output;
            // Matched after trimming and upper-casing; unlisted names, including BIT, give
            // DbType.Object. TIME alone gets DbType.Time, and the other date names give DateTime.
            switch (dbType.Trim().ToUpper())
            {
                case "AUTOINC":
                case "BIGINT":
                case "INT64":
                case "LARGEINT":
                case "NUMBER":
                case "INTEGER":
                    output = DbType.Int64;
                    break;
                case "DECIMAL":
                case "DOUBLE":
                case "NUMERIC":
                    output = DbType.Decimal;
                    break;
                case "DEC":
                case "INT":
                    output = DbType.Int32;
                    break;
                case "SMALLINT":
                case "WORD":
                    output = DbType.Int16;
                    break;
                case "DOUBLE PRECISION":
                case "MONEY":
                case "SMALLMONEY":
                    output = DbType.Currency;
                    break;
                case "TINYINT":
                    output = DbType.Byte;
                    break;
                case "FLOAT":
                case "REAL":
                    output = DbType.Single;
                    break;
                case "BOOL":
                case "BOOLEAN":
                    output = DbType.Boolean;
                    break;
                case "CURRENCY":
                    output = DbType.Currency;
                    break;
                case "TIME":
                    output = DbType.Time;
                    break;
                case "TIMESTAMP":
                case "DATE":
                case "DATETEXT":
                case "DATETIME":
                    output = DbType.DateTime;
                    break;
                case "CHAR":
                case "TEXT":
                case "BLOB_TEXT":
                case "CLOB":
                case "MEMO":
                    // The fixed and long text names map to AnsiStringFixedLength; NTEXT, NVARCHAR
                    // and NVARCHAR2 map to String, while NCHAR maps to StringFixedLength.
                    output = DbType.AnsiStringFixedLength;
                    break;
                case "NTEXT":
                case "NVARCHAR":
                case "NVARCHAR2":
                    output = DbType.String;
                    break;
                case "VARCHAR":
                case "VARCHAR2":
                    output = DbType.AnsiString;
                    break;
                case "NCHAR":
                    output = DbType.StringFixedLength;
                    break;
                case "BINARY":
                case "BLOB":
                case "GRAPHIC":
                case "RAW":
                case "VARBINARY":
                    output = DbType.Binary;
                    break;
                case "GUID":
                    output = DbType.Guid;
                    break;
                default:
                    output = DbType.Object;
                    break;
            }
            return output;
        }

        /// <summary>
        /// 替换SQL语句中的参数前缀，单引号字符串常量中的字符不变。
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="oldPrefix">原前缀</param>
        /// <param name="newPrefix">新前缀</param>
        /// <returns>string</returns>
        internal static string ReplacePrefix(string sql, char oldPrefix, char newPrefix)
        {
            // sql must not be null; the callers in OracleDataAccess test for null first. The scan
            // flips quoted at every single quote, and a doubled quote inside a literal flips
            // twice, so "s='it''s @x'" keeps its '@' while "id=@id" becomes "id=:id".
            char[] chars = sql.ToCharArray();
            bool quoted = false;
            for (int i = 0; i < chars.Length; i++)
            {
                // Only single quotes count: an '@' inside a double-quoted identifier or a comment
                // is replaced too, and an unclosed quote protects the rest of the string.
                if (chars[i] == '\'')
                    quoted = !quoted;
                else if (!quoted && chars[i] == oldPrefix)
                    chars[i] = newPrefix;
            }
            // The length is unchanged, because each replacement swaps one char for one char.
            return new string(chars);
        }
    }
}
