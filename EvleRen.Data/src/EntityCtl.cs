/*
 * Builds entity definitions and generated source code from a live database schema. The lazily
 * created `data` object, shared by every static method, supplies the table names and the column
 * details for `BuildEntity`. The XML file `XSLT.xml` in the application directory picks one or two
 * XSLT templates per code kind. `GetSourceCode` runs each template over the caller's XML with
 * namespace and full-name attributes added. Results come back as XML strings or files whose
 * declaration is relabelled UTF-8.
 */
namespace EvleRen.Data
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Xml.XPath;
	using System.Xml.Xsl;
	using EvleRen.Data.Schema;

	/// <summary>
	/// EntityCtl 
	/// 通过数据库参数生成对语表的反向工程,是对
	/// EntityManager/EntityStruct/EntityWebCtl/EntityGenerateCtl/EntityStoreProcedureCtl
	/// 的集中管理.
	/// </summary>
	public class EntityCtl
	{
		#region 变量
		/// <summary>
		/// Shared by every static member of the class; created on first read of `data`, and
		/// replaced whenever `CanConntected` finds a working connection.
		/// </summary>
		private static IDataAccess _data;
		private static IDataAccess data
		{
			get
			{
				if (_data == null)
				{
					// Lazy creation means no connection object exists until the first call that
					// needs schema data.
					_data = DataAccessFactory.CreateDataAccess();
				}
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		#endregion

		#region CanConntected
		/// <summary>
		/// 能否连接数据库
		/// </summary>
		public static bool CanConntected
		{
			get
			{
				try
				{
					// A fresh access object is probed, so a failed probe leaves the current shared
					// instance untouched.
					IDataAccess accessObject = DataAccessFactory.CreateDataAccess();
					System.Boolean bRet = accessObject.IsUseful();
					if (bRet)
					{
						// Only a probe that succeeds replaces the shared instance, so later
						// `GetTables` and `FillEntityMember` calls use the connection just
						// checked.
						data = accessObject;
					}
					return bRet;
				}
				catch (Exception)
				{
					// Any failure, including one inside the factory, is reported as "cannot
					// connect" rather than thrown.
					return false;
				}
			}
		}
		#endregion

		#region GetTables
		/// <summary>
		/// 获取表名和ID
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetTables()
		{
			// Goes through the lazily created shared instance, so the first call here also creates
			// it.
			ArrayList al = data.GetTables();
			return al;
		}

		#endregion

		#region DataSerializer

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public static string DataSerializer(EntityDefinition entity)
		{
			try
			{
				StringWriter writer = new StringWriter();
				XmlSerializer serializer = new XmlSerializer(typeof(EntityDefinition));
				serializer.Serialize(writer, entity);
				string entityFile = writer.ToString();
				writer.Close();

				// A StringWriter is UTF-16, so the XML declaration says utf-16. The declaration is
				// relabelled so a file saved as UTF-8 declares its real encoding; the data is kept.
				entityFile = entityFile.Replace("encoding=\"utf-16\"?>", "encoding=\"utf-8\"?>");
				entityFile = entityFile.Replace("encoding=\"UTF-16\"?>", "encoding=\"UTF-8\"?>");
				return entityFile;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="sourceFileName"></param>
		/// <param name="xsltFileName"></param>
		/// <param name="destFileName"></param>
		/// <returns></returns>
		public static void TransferToXml(string sourceFileName, string xsltFileName, string destFileName)
		{
			XmlTextWriter resultTarget = null;
			try
			{
				// The writer creates or overwrites `destFileName` and writes it as UTF-8, indented
				// four spaces per level.
				resultTarget = new XmlTextWriter(destFileName, System.Text.Encoding.GetEncoding("UTF-8"));
				resultTarget.Formatting = Formatting.Indented;
				resultTarget.Indentation = 4;

				XslTransform xslt = new XslTransform();
				xslt.Load(xsltFileName);

				// The source file is loaded read-only into an `XPathDocument`; the transform gets
				// no arguments, so templates see only the source XML.
				XPathDocument doc = new XPathDocument(sourceFileName);
				xslt.Transform(doc, null, resultTarget);
				resultTarget.Close();

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (resultTarget != null)
					resultTarget.Close();
			}

		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="document"></param>
		/// <param name="xslt"></param>
		/// <returns></returns>
		public static string TransferToXml(XmlDocument document, XslTransform xslt)
		{
			try
			{
				// Transforming from the document element means the stylesheet sees that element as
				// the starting node, including any attributes set on it by `GenerateSourceCode`.
				XmlElement tableElement = document.DocumentElement;
				XPathNavigator nav = tableElement.CreateNavigator();

				StringWriter sw = new StringWriter();
				xslt.Transform(nav, null, sw);
				string retVal = sw.ToString();
				sw.Close();
			
				// Same relabelling as `DataSerializer`, because `StringWriter` output is declared
				// as UTF-16.
				retVal = retVal.Replace("encoding=\"utf-16\"?>", "encoding=\"utf-8\"?>");
				retVal = retVal.Replace("encoding=\"UTF-16\"?>", "encoding=\"UTF-8\"?>");
				return retVal;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region SelectNode 获得指定节点
		/// <summary>
		/// 代码生成配置文件,与XSLT模板一起放在程序目录下
		/// </summary>
		private const string XSLTConfigFile = "XSLT.xml";

		/// <summary>
		/// 获得指定节点
		/// </summary>
		/// <returns></returns>
		public static XmlNode SelectNode(string path)
		{
			// The configuration file is read from disk again on every call, so edits to `XSLT.xml`
			// take effect without a restart.
			string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, XSLTConfigFile);
			XmlDocument myXml = new XmlDocument();
			// With no resolver, external DTDs or entities referenced by the file are not fetched
			// while loading.
			myXml.XmlResolver = null;
			myXml.Load(filepath);
			// `SelectSingleNode` returns null when nothing matches the XPath, and callers receive
			// that null.
			XmlNode xmlnode = myXml.SelectSingleNode(path);
			return xmlnode;
		}
		#endregion

		#region 

		/// <summary>
		/// Reads the `codetype` attribute of the `//XSLT/{name}` element and collects template file
		/// names from the child whose `key` equals the element's `selectitem`. For example,
		/// `selectitem="cs"` with a child `key="cs" value="Entity"` yields "Entity.xslt". Every
		/// matching child contributes, so duplicate keys give duplicate entries.
		/// </summary>
		private static ArrayList GetXSLTPath(string name)
		{
			try
			{
				ArrayList AXSLTPath = new ArrayList();
				XmlNode typenode = SelectNode("//XSLT/" + name + "/@codetype");

				// "onepage" adds one template per matching child, built from its `value`
				// attribute.
				if (typenode.Value == "onepage")
				{
					XmlNode onepagenode = SelectNode("//XSLT/" + name);
					foreach (XmlNode node in onepagenode.ChildNodes)
					{
						if (node.Attributes["key"].Value == onepagenode.Attributes["selectitem"].Value)
						{
							AXSLTPath.Add(node.Attributes["value"].Value + ".xslt");
						}
					}
				}
				else if (typenode.Value == "twopage")
				{
					// "twopage" adds two templates per matching child, in order: first
					// `codebeforevalue`, then `codebehindvalue`.
					XmlNode twopagenode = SelectNode("//XSLT/" + name);
					foreach (XmlNode node in twopagenode.ChildNodes)
					{
						if (node.Attributes["key"].Value == twopagenode.Attributes["selectitem"].Value)
						{
							AXSLTPath.Add(node.Attributes["codebeforevalue"].Value + ".xslt");
							AXSLTPath.Add(node.Attributes["codebehindvalue"].Value + ".xslt");
						}
					}
				}
				// A `codetype` other than "onepage" or "twopage" gives an empty list, and then no
				// code is generated.
				return AXSLTPath;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// GenerateSourceCode
		/// </summary>
		/// <param name="path"></param>
		/// <param name="textbox"></param>
		/// <param name="namespacestr"></param>
		/// <param name="FullName"></param>
		/// <returns></returns>
		private static ArrayList GenerateSourceCode(ArrayList path, string textbox, string namespacestr, string FullName)
		{
			// Produces one output string per template, in the same order as `path`, so a "twopage"
			// entry yields the code-before text and then the code-behind text.
			ArrayList codes = new ArrayList();
			foreach (string xsltName in path)
			{
				XslTransform xslt = new XslTransform();
				xslt.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xsltName));

				// 命名空间和全名作为根节点的属性交给模板
				XmlDocument document = new XmlDocument();
				// The caller's XML is re-parsed for every template, so each transform starts from
				// an unmodified copy with only the two attributes below added.
				document.LoadXml(textbox);
				document.DocumentElement.SetAttribute("namespace", namespacestr);
				document.DocumentElement.SetAttribute("fullname", FullName);
				// Passing an empty `path` returns an empty list without parsing `textbox`.
				codes.Add(TransferToXml(document, xslt));
			}
			return codes;
		}

		/// <summary>
		/// 获取代码
		/// </summary>
		/// <param name="name"></param>
		/// <param name="textbox"></param>
		/// <param name="namespacestr"></param>
		/// <param name="FullName"></param>
		/// <returns></returns>
		public static ArrayList GetSourceCode(string name, string textbox, string namespacestr, string FullName)
		{
			try
			{
				// Template selection and code generation are chained; any failure in either step
				// is rethrown to the caller.
				ArrayList path = GetXSLTPath(name);
				return GenerateSourceCode(path, textbox, namespacestr, FullName);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region 添加实体方法

		/// <summary>
		/// FillEntityMember
		/// </summary>
		/// <param name="tablename"></param>
		/// <returns></returns>
		public static TableMember FillEntityMember(string tablename)
		{
			try
			{
				// Column details come from the shared data-access object, so the table name must
				// match how that database names it.
				TableMember member = data.GetColumns(tablename);
				return member;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 创建默认主实体..
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="type"></param>
		/// <returns></returns>

		public static EntityDefinition BuildEntity(string tableName, TableType type)
		{
			// Assembles a definition with exactly one `Table` and one `TableMember`, both named
			// after `tableName`.
			EntityDefinition entity = new EntityDefinition();

			TableMemberArrayList tableDef = new TableMemberArrayList();

			string tableType = null;
			// Only Child, Main and Ref are mapped; any other `TableType` value leaves the type
			// string null.
			switch (type)
			{
				case TableType.Child:
					tableType = "Child";
					break;
				case TableType.Main:
					tableType = "Main";
					break;
				case TableType.Ref:
					tableType = "Ref";
					break;
			}

			// The table entry records the name and the type string; the column data lives
			// separately in `TableDefinition`.
			Table table = new Table(tableName, tableType);

			TableArrayList tables = new TableArrayList();
			tables.Add(table);

			// The member comes from FillEntityMember and is named after tableName.
			TableMember member = FillEntityMember(tableName);
			// The name is set after the column lookup, overwriting whatever `GetColumns` put
			// there.
			member.Name = tableName;
			tableDef.Add(member);

			entity.EntityTypeName = tableName;
			entity.TableDefinition = tableDef;
			entity.Tables = tables;

			return entity;
		}

		#endregion
	}
}
