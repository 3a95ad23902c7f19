using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using EvleRen.Data;
using EvleRen.Data.Schema;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// The data layer through DataAccessFactory, with PersistenceProperty set as FrmDBSet leaves it;
    /// run on SQLite and on MySQL.
    /// </summary>
    public abstract class DataAccessTests : IDisposable
    {
        protected readonly TempFolder Temp = new TempFolder();
        protected readonly IDataAccess Data;

        protected abstract DatabaseType Type { get; }
        protected abstract string ConnectionString { get; }
        protected abstract string BadConnectionString { get; }
        protected abstract string CreateCustomer { get; }
        /// <summary>
        /// The C# type of an "integer" key column.
        /// </summary>
        protected abstract string IdType { get; }

        protected DataAccessTests()
        {
            PersistenceProperty.DatabaseType = Type;
            PersistenceProperty.ConnectionString = ConnectionString;
            Data = DataAccessFactory.CreateDataAccess();
            Data.ExecuteNonQuery("drop table if exists Customer");
            Data.ExecuteNonQuery(CreateCustomer);
        }

        public void Dispose()
        {
            Temp.Dispose();
        }

        private string[] Names()
        {
            DataSet ds = Data.ExecuteDataset("select Name from Customer order by Id");
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        private void InsertNames(params string[] names)
        {
            foreach (string name in names)
            {
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add("@name", name);
                Data.ExecuteNonQuery("insert into Customer (Name) values (@name)", parameters);
            }
        }

        [Fact]
        public void Factory_GivesTheBackEndOfTheType()
        {
            Assert.Equal(Type, Data.DatabaseType);
            Assert.True(Data.IsUseful());
            // XML readers are for SQL Server and DB2 only.
            Assert.Contains("不支持", Assert.Throws<Exception>(() => Data.ExecuteXmlReader("select 1")).Message);
            PersistenceProperty.ConnectionString = BadConnectionString;
            Assert.False(DataAccessFactory.CreateDataAccess().IsUseful());
            // A back end made with a connection string of its own uses that string.
            Assert.True(((IDataAccess)Activator.CreateInstance(Data.GetType(), ConnectionString)).IsUseful());
        }

        [Fact]
        public void ExecuteNonQuery_TextParametersAndRows()
        {
            // A ':' or '@' inside a literal is kept.
            Assert.Equal(1, Data.ExecuteNonQuery("insert into Customer (Name, Note) values ('a', '10:30 a@b')"));
            Assert.Equal("10:30 a@b", Data.ExecuteScalar("select Note from Customer where Name = 'a'"));
            QueryParameterCollection parameters = new QueryParameterCollection(2);
            parameters.Add("@name", "b");
            parameters.Add(new QueryParameter(":note", "中文"));
            Assert.Equal(1, Data.ExecuteNonQuery("insert into Customer (Name, Note) values (@name, :note)", parameters));
            Assert.Equal("中文", Data.ExecuteScalar("select Note from Customer where Name = 'b'"));

            // A new row inserts its current values; an update finds the row by its original value.
            DataTable table = Data.ExecuteDataset("select Id, Name, Note from Customer order by Id", "Customer").Tables["Customer"];
            DataRow added = table.NewRow();
            added["Name"] = "c";
            added["Note"] = "new";
            SqlStruct insert = new SqlStruct("insert into Customer (Name, Note) values (@Name, @Note)",
                new[] { new ParamField("@Name", "Name"), new ParamField("@Note", "Note") });
            Assert.Equal(1, Data.ExecuteNonQuery(added, insert));

            DataRow first = table.Rows[0];
            first["Name"] = "a2";
            SqlStruct update = new SqlStruct("update Customer set Name = @Name where Name = @_Name",
                new[] { new ParamField("@Name", "Name"), new ParamField("@_Name", "Name") });
            Assert.Equal(1, Data.ExecuteNonQuery(first, update));
            Assert.Equal(new[] { "a2", "b", "c" }, Names());
        }

        [Fact]
        public void ExecuteDataset_NamedAndPaged()
        {
            InsertNames("n1", "n2", "n3", "n4", "n5");
            string sql = "select Name from Customer order by Id";
            Assert.Equal(5, Data.ExecuteDataset(sql).Tables[0].Rows.Count);
            Assert.Equal(5, Data.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows.Count);

            QueryParameterCollection parameters = new QueryParameterCollection();
            parameters.Add("@min", "n3");
            DataSet ds = Data.ExecuteDataset("select Name from Customer where Name >= @min order by Id", parameters, "Late");
            Assert.Equal(new object[] { "n3", "n4", "n5" }, ds.Tables["Late"].Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
            Assert.Same(ds, Data.ExecuteDataset(sql, ds, "All"));
            Assert.Equal(2, ds.Tables.Count);
            Assert.Equal(5, ds.Tables["All"].Rows.Count);

            DataSet page = Data.ExecuteDataset(sql, null, new DataSet(), 1, 2, "Page");
            Assert.Equal(new object[] { "n2", "n3" }, page.Tables["Page"].Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
            // Without a table name the paging is not applied.
            Assert.Equal(5, Data.ExecuteDataset(sql, null, new DataSet(), 1, 2, " ").Tables[0].Rows.Count);
        }

        [Fact]
        public void ExecuteReaderAndScalar()
        {
            InsertNames("x", "y", "y");
            QueryParameterCollection parameters = new QueryParameterCollection();
            parameters.Add(":n", "y");
            Assert.Equal(2L, Convert.ToInt64(Data.ExecuteScalar("select count(*) from Customer where Name = :n", parameters)));
            Assert.Null(Data.ExecuteScalar("select Name from Customer where Name = 'none'"));

            using (IDataReader reader = Data.ExecuteReader("select Name from Customer where Name <> @n order by Id", parameters))
            {
                Assert.True(reader.Read());
                Assert.Equal("x", reader.GetString(0));
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void SingleTransaction_CommitsAndRollsBack()
        {
            QueryParameterCollection parameters = new QueryParameterCollection();
            parameters.Add("@name", "kept");
            SingleTransaction trans = new SingleTransaction(Data);
            Assert.Equal(1, Data.ExecuteNonQuery(trans, "insert into Customer (Name) values (@name)", parameters));
            trans.Commit();
            trans.Connection.Close();

            parameters[0].Value = "dropped";
            trans = SingleTransaction.CreateTransaction(Data);
            Data.ExecuteNonQuery(trans, CommandType.Text, "insert into Customer (Name) values (@name)", parameters);
            trans.Rollback();
            trans.Connection.Close();
            Assert.Equal(new[] { "kept" }, Names());
        }

        [Fact]
        public void Schema_TablesAndColumns()
        {
            Assert.Contains("Customer", Data.GetTables().Cast<string>());
            Assert.True(Data.GetSchema("Tables").Rows.Count > 0);

            TableMember member = Data.GetColumns("Customer");
            Fieldex[] fields = member.Fields.Cast<Fieldex>().ToArray();
            Assert.Equal(3, fields.Length);
            Fieldex id = fields.Single(f => f.Name == "Id");
            Fieldex name = fields.Single(f => f.Name == "Name");
            Fieldex note = fields.Single(f => f.Name == "Note");
            Assert.True(id.IsPrimary);
            Assert.True(id.IsIdentity);
            Assert.False(name.IsIdentity);
            Assert.Equal(new[] { "Id" }, member.Keys.Cast<Key>().Select(k => k.Name).ToArray());
            Assert.False(id.Update);
            Assert.Equal(IdType, id.CSType);
            Assert.False(name.IsPrimary);
            Assert.False(name.IsNull);
            Assert.True(note.IsNull);
            Assert.Equal(50, name.Length);
            Assert.Equal("string", name.CSType);
            Assert.Equal("Customer", name.Parent);
            CheckBackEndSchema(id, fields);
        }

        protected abstract void CheckBackEndSchema(Fieldex id, Fieldex[] fields);

        [Fact]
        public void EntityCtl_BuildsAndSerializesTheEntity()
        {
            Assert.True(EntityCtl.CanConntected);
            Assert.Contains("Customer", EntityCtl.GetTables().Cast<string>());
            EntityDefinition entity = EntityCtl.BuildEntity("Customer", TableType.Main);
            Assert.Equal("Customer", entity.EntityTypeName);
            Assert.Equal("Main", entity.Tables[0].Type);
            Assert.Equal("Customer", entity.TableDefinition[0].Name);
            Assert.Equal(3, entity.TableDefinition[0].Fields.Count);

            string xml = EntityCtl.DataSerializer(entity);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", xml);
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            Assert.Equal("Customer", document.SelectSingleNode("/EntityDefinition/EntityTypeName").InnerText);
            Assert.Equal("string", document.SelectSingleNode("//Field[Name='Name']/CSType").InnerText);

            // Through an XSLT of the tests' own, over a file and over the document.
            string xslt = Temp.Write("names.xslt",
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
                "<xsl:template match='/'><names><xsl:for-each select='//Field'><n><xsl:value-of select='Name'/></n></xsl:for-each></names></xsl:template>" +
                "</xsl:stylesheet>");
            string source = Temp.Write("entity.xml", xml);
            EntityCtl.TransferToXml(source, xslt, Temp.Combine("names.xml"));
            XmlDocument names = new XmlDocument();
            names.Load(Temp.Combine("names.xml"));
            Assert.Equal(3, names.SelectNodes("/names/n").Count);
            XslTransform transform = new XslTransform();
            transform.Load(xslt);
            string text = EntityCtl.TransferToXml(document, transform);
            Assert.Contains("<n>Name</n>", text);
            Assert.Contains("<n>Note</n>", text);
        }

        [Fact]
        public void EntityCtl_GeneratesSourceCode()
        {
            Data.ExecuteNonQuery("drop table Customer");
            Data.ExecuteNonQuery("create table Customer (Id integer primary key, Name varchar(20))");
            Assert.True(EntityCtl.CanConntected);
            string xml = EntityCtl.DataSerializer(EntityCtl.BuildEntity("Customer", TableType.Main));
            ArrayList code = EntityCtl.GetSourceCode("Entity", xml, "Demo", "Demo.Customer");
            Assert.Single(code);
            string text = (string)code[0];
            Assert.Contains("namespace Demo\n{", text);
            Assert.Contains("/// Demo.Customer\n", text);
            Assert.Contains("public class Customer\n", text);
            Assert.Contains("public " + IdType + " Id { get; set; }", text);
            Assert.Contains("public string Name { get; set; }", text);
        }
    }

    public class SQLiteDataAccessTests : DataAccessTests
    {
        protected override DatabaseType Type { get { return DatabaseType.SQLite; } }
        protected override string ConnectionString { get { return "Data Source=" + Temp.Combine("test.db3"); } }
        protected override string BadConnectionString { get { return "Data Source=/nonexistent-folder/x.db3"; } }
        protected override string CreateCustomer
        {
            get { return "create table Customer (Id integer primary key autoincrement, Name varchar(50) not null, Note text)"; }
        }
        // SQLite's INTEGER is 64-bit.
        protected override string IdType { get { return "long"; } }

        protected override void CheckBackEndSchema(Fieldex id, Fieldex[] fields)
        {
            // The key goes last.
            Assert.Same(id, fields[2]);
            Assert.Empty(Data.GetDataBase());
        }
    }

    public class MySqlDataAccessTests : DataAccessTests
    {
        protected override DatabaseType Type { get { return DatabaseType.MySQL; } }
        protected override string ConnectionString
        {
            get
            {
                string conn = Environment.GetEnvironmentVariable("EVLEREN_MYSQL");
                if (string.IsNullOrEmpty(conn))
                {
                    throw new InvalidOperationException("EVLEREN_MYSQL names no MySQL server: run the tests with tests/run.sh");
                }
                return conn;
            }
        }
        protected override string BadConnectionString { get { return ConnectionString + "-wrong"; } }
        protected override string CreateCustomer
        {
            get { return "create table Customer (Id int primary key auto_increment, Name varchar(50) not null, Note text)"; }
        }
        protected override string IdType { get { return "int"; } }

        protected override void CheckBackEndSchema(Fieldex id, Fieldex[] fields)
        {
            Assert.Same(id, fields[0]);
            Assert.Contains("evleren", Data.GetDataBase().Cast<string>());

            // With the database named by DatabaseName, as GetTables lists it, only its table of
            // that name, here one that information_schema has too; a LONGTEXT's length goes past
            // Int32.
            Data.ExecuteNonQuery("drop table if exists Events");
            Data.ExecuteNonQuery("create table Events (Id int primary key, Body longtext)");
            PersistenceProperty.ConnectionString = ConnectionString.Replace("Database=evleren;", "");
            PersistenceProperty.DatabaseName = "evleren";
            try
            {
                Assert.Contains("Events", Data.GetTables().Cast<string>());
                Fieldex[] events = Data.GetColumns("Events").Fields.Cast<Fieldex>().ToArray();
                Assert.Equal(new[] { "Id", "Body" }, events.Select(f => f.Name).ToArray());
                Assert.Equal(int.MaxValue, events[1].Length);
            }
            finally
            {
                PersistenceProperty.DatabaseName = null;
            }
        }
    }
}
