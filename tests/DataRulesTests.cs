using System;
using System.Data;
using EvleRen.Data;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// The data layer's rules that need no server: the back ends without one, SLUtility and the parameter prefixes.
    /// </summary>
    public class DataRulesTests
    {
        [Fact]
        public void BackEndsWithoutAServer_AreNotUseful()
        {
            DatabaseType[] types = { DatabaseType.MSSQLServer, DatabaseType.Oracle, DatabaseType.OleDBSupported, DatabaseType.DB2 };
            string[] names = { "MSSqlDataAccess", "OracleDataAccess", "OLEDBDataAccess", "DB2DataAccess" };
            string[] connections =
            {
                "Persist Security Info=False;User ID=sa;Password=x;Server=127.0.0.1,1;Connect Timeout=2",
                "Data Source=orcl;User ID=scott;Password=tiger;",
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent-folder/a.mdb;User ID=Admin;Password=;",
                "Database=d;User id=u;Password=p;Server=127.0.0.1",
            };
            for (int i = 0; i < types.Length; i++)
            {
                PersistenceProperty.DatabaseType = types[i];
                PersistenceProperty.ConnectionString = connections[i];
                IDataAccess data = DataAccessFactory.CreateDataAccess();
                Assert.Equal(names[i], data.GetType().Name);
                Assert.Equal(types[i], data.DatabaseType);
                // Mono has no OLE DB: its OleDbConnection throws NotImplementedException.
                if (types[i] != DatabaseType.OleDBSupported)
                {
                    Assert.False(data.IsUseful());
                }
                Assert.False(EntityCtl.CanConntected);
            }
            // DB2's calls throw once they reach the missing server.
            Assert.ThrowsAny<Exception>(() => DataAccessFactory.CreateDataAccess().ExecuteScalar("select 1 from sysibm.sysdummy1"));
        }

        [Fact]
        public void Prefixes_FollowTheDatabaseType()
        {
            foreach (DatabaseType type in new[] { DatabaseType.MSSQLServer, DatabaseType.SQLite })
            {
                PersistenceProperty.DatabaseType = type;
                string prefix = type == DatabaseType.MSSQLServer ? "@" : ":";
                Assert.Equal(prefix + "id", new QueryParameter("@id", 1).ParameterName);
                Assert.Equal(prefix + "id", new QueryParameter(":id", 1, ParameterDirection.Output).ParameterName);
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add("@name", "a");
                Assert.Equal(prefix + "name", parameters[0].ParameterName);
                Assert.Equal("update t set a=" + prefix + "a, b='a@b 10:30' where id=" + prefix + "_id",
                    new SqlStruct("update t set a=@a, b='a@b 10:30' where id=:_id", null).SqlString);
                SqlStruct sqlStruct = new SqlStruct();
                sqlStruct.SqlString = "select * from t where id=:id";
                Assert.Equal("select * from t where id=" + prefix + "id", sqlStruct.SqlString);
                ParamField field = new ParamField(":_id", "Id:1");
                Assert.Equal(prefix + "_id", field.ParamName);
                Assert.Equal("Id:1", field.FieldName);
            }
        }

        [Fact]
        public void SLUtility_PrefixesAndTypeTables()
        {
            Assert.Equal("User", SLUtility.ClearUpPrefix("tbl_User", "tbl_|t_"));
            Assert.Equal("x", SLUtility.ClearUpPrefix("t_x ", " |t_|tbl_"));
            Assert.Equal("tbl_x", SLUtility.ClearUpPrefix("tbl_x", "x_"));
            Assert.Equal(" keep ", SLUtility.ClearUpPrefix(" keep ", null));

            Assert.Equal("string", SLUtility.ConvertDataType_MSSQL_CSharp(" NVarChar ", true));
            Assert.Equal("int?", SLUtility.ConvertDataType_MSSQL_CSharp("int", true));
            Assert.Equal("DateTime", SLUtility.ConvertDataType_MSSQL_CSharp("smalldatetime", false));
            Assert.Equal("Guid", SLUtility.ConvertDataType_MSSQL_CSharp("uniqueidentifier", true));
            Assert.Equal("object", SLUtility.ConvertDataType_MSSQL_CSharp("varchar(50)", false));
            Assert.Equal(DbType.AnsiString, SLUtility.ConvertDataType_MSSQL_DBType("varchar(max)"));
            Assert.Equal(DbType.Xml, SLUtility.ConvertDataType_MSSQL_DBType("xml"));
            Assert.Equal(DbType.Object, SLUtility.ConvertDataType_MSSQL_DBType("sql_variant"));
            Assert.Equal(DbType.Double, SLUtility.ConvertDataType_MSSQL_DBType("float"));
            Assert.Equal(DbType.Single, SLUtility.ConvertDataType_MSSQL_DBType("real"));
            Assert.Equal(DbType.DateTime, SLUtility.ConvertDataType_MSSQL_DBType("smalldatetime"));
            Assert.Equal(DbType.Currency, SLUtility.ConvertDataType_MSSQL_DBType("smallmoney"));
            Assert.Equal(DbType.Int32, SLUtility.ConvertDataType_MySql05_DBType("int"));
            Assert.Equal(DbType.UInt16, SLUtility.ConvertDataType_MySql05_DBType("enum"));
            Assert.Equal(DbType.Object, SLUtility.ConvertDataType_MySql05_DBType("INT UNSIGNED"));
            Assert.Equal(DbType.Int32, SLUtility.ConvertDataType_MySql05_DBType("mediumint"));
            Assert.Equal(DbType.DateTime, SLUtility.ConvertDataType_MySql05_DBType("timestamp"));
            Assert.Equal(DbType.Binary, SLUtility.ConvertDataType_MySql05_DBType("blob"));
            Assert.Equal("long?", SLUtility.ConvertDataType_SQLite3_CSharp("autoinc", true));
            Assert.Equal("byte[]", SLUtility.ConvertDataType_SQLite3_CSharp("BLOB", true));
            Assert.Equal("decimal", SLUtility.ConvertDataType_SQLite3_CSharp("double precision", false));
            Assert.Equal(DbType.Int64, SLUtility.ConvertDataType_SQLite3_DBType("integer"));
            Assert.Equal(DbType.DateTime, SLUtility.ConvertDataType_SQLite3_DBType("datetime"));
            Assert.Equal(DbType.Time, SLUtility.ConvertDataType_SQLite3_DBType("time"));
            Assert.Equal(DbType.Object, SLUtility.ConvertDataType_SQLite3_DBType("VARCHAR(20)"));
        }
    }
}
