/*
 * Declares plain data holders that describe an entity's mapping: its tables, table members with
 * keys, fields and joins, joined entities and parent-child relations, plus one typed ArrayList
 * subclass for each element type. Each holder is a set of get/set properties with no logic, and
 * every collection member starts as null until a caller assigns it. The typed lists add a typed
 * Add and a typed indexer over ArrayList. Field carries XML serialization attributes that give it
 * the XML type name FieldP and write Visible as an attribute.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace EvleRen.Data.Schema
{
    /// <summary>
    /// All five members start null; the TableDefinition property is backed by m_MemberDefinition.
    /// </summary>
    public sealed class EntityDefinition
    {
        private string m_EntityTypeName;
        private TableArrayList m_Tables;
        private TableMemberArrayList m_MemberDefinition;
        private JoinedEntityArrayList m_JoinedEntitys;
        private RelationArrayList m_Relationships;

        public string EntityTypeName
        {
            get { return m_EntityTypeName; }
            set { m_EntityTypeName = value; }
        }

        public JoinedEntityArrayList JoinedEntitys
        {
            get { return this.m_JoinedEntitys; }
            set { m_JoinedEntitys = value; }
        }

        public RelationArrayList Relationships
        {
            get { return m_Relationships; }
            set { m_Relationships = value; }
        }

        public TableMemberArrayList TableDefinition
        {
            get { return m_MemberDefinition; }
            set { m_MemberDefinition = value; }
        }

        public TableArrayList Tables
        {
            get { return m_Tables; }
            set { m_Tables = value; }
        }
    }

    /// <summary>
    /// Name is a public field while keys, fields and joins are properties; the parameterless
    /// constructor leaves all four null.
    /// </summary>
    public class TableMember
    {
        public string Name;

        private KeyArrayList m_Keys;
        private FieldArrayList m_Fields;
        private JoinedTableArrayList m_Joins;

        public TableMember()
        {
        }

        /// <summary>
        /// Sets Keys and Fields only; Joins and Name stay null.
        /// </summary>
        public TableMember(KeyArrayList keys, FieldArrayList fields, Table member)
        {
            this.Keys = keys;
            this.Fields = fields;
        }

        public KeyArrayList Keys
        {
            get { return m_Keys; }
            set { m_Keys = value; }
        }

        public FieldArrayList Fields
        {
            get { return m_Fields; }
            set { m_Fields = value; }
        }

        public JoinedTableArrayList Joins
        {
            get { return m_Joins; }
            set { m_Joins = value; }
        }
    }

    /// <summary>
    /// Typed wrapper: Add and the indexer hide the ArrayList members with new, so they apply only
    /// when the variable's static type is this class. Through an ArrayList reference any object can
    /// still be added, and a wrong element then fails with InvalidCastException in the typed
    /// getter.
    /// </summary>
    public class TableMemberArrayList : System.Collections.ArrayList
    {
        public new int Add(TableMember value)
        {
            return (base.Add(value));
        }

        public new TableMember this[int index]
        {
            get
            {
                return ((TableMember)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Overridden only to return the base count unchanged.
        /// </summary>
        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

    /// <summary>
    /// A table name paired with a type string; neither is checked.
    /// </summary>
    public class Table
    {
        private string m_Name;
        private string m_Type;

        public Table()
        {
        }

        public Table(string name, string type)
        {
            this.Name = name;
            this.Type = type;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
    }


    public class TableArrayList : System.Collections.ArrayList
    {
        public new int Add(Table value)
        {
            return (base.Add(value));
        }

        public new Table this[int index]
        {
            get
            {
                return ((Table)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

   
    /// <summary>
    /// Same typed-list pattern, for Key elements.
    /// </summary>
    public class KeyArrayList : System.Collections.ArrayList
    {
        public new int Add(Key value)
        {
            return (base.Add(value));
        }

        public new Key this[int index]
        {
            get
            {
                return ((Key)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

    /// <summary>
    /// Visible, Insert and Update default to true and Formula to an empty string; the public
    /// parameterless constructor is what XmlSerializer needs to deserialize it.
    /// </summary>
    [Serializable]
    [XmlType(TypeName="FieldP")]
    public class Field
    {
        private string m_Name;
        private string m_Parent;
        private string m_DataType;
        private int m_Length;
        private string m_DefaultValue;
        /// <summary>
        /// Defaults to true, so a field built without settings counts as visible, insertable and
        /// updatable.
        /// </summary>
        private bool m_Visible = true;
        private bool m_Insert = true;
        private bool m_Update = true;
        private string m_Formula = string.Empty;

        /// <summary>
        /// Copies each property value into the new object and only reads the source; a null field
        /// throws NullReferenceException.
        /// </summary>
        public Field(Field field)
        {
            this.DataType = field.DataType;
            this.DefaultValue = field.DefaultValue;
            this.Formula = field.Formula;
            this.Insert = field.Insert;
            this.Length = field.Length;
            this.Name = field.Name;
            this.Parent = field.Parent;
            this.Update = field.Update;
            this.Visible = field.Visible;
            this.Parent = field.Parent;
        }

        public Field()
        {
            
        }

        /// <summary>
        /// Sets name, data type and length; the other members keep their defaults.
        /// </summary>
        public Field(string name, string dataType, int length)
        {
            this.Name = name;
            this.DataType = dataType;
            this.Length = length;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public string DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        public int Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        public string DefaultValue
        {
            get { return m_DefaultValue; }
            set { m_DefaultValue = value; }
        }

        /// <summary>
        /// Serialized as an XML attribute rather than a child element.
        /// </summary>
        [XmlAttribute]
        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public bool Insert
        {
            get { return m_Insert; }
            set { m_Insert = value; }
        }

        public bool Update
        {
            get { return m_Update; }
            set { m_Update = value; }
        }

        public string Formula
        {
            get { return m_Formula; }
            set { m_Formula = value; }
        }
    }

    /// <summary>
    /// Holds Fieldex, the derived field type, rather than Field, so a plain Field stored through
    /// the base ArrayList fails the cast in the typed indexer.
    /// </summary>
    public class FieldArrayList : System.Collections.ArrayList
    {
        public new int Add(Fieldex value)
        {
            return (base.Add(value));
        }

        public new Fieldex this[int index]
        {
            get
            {
                return ((Fieldex)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

    /// <summary>
    /// Three strings naming the joined table, the joined field and the parent field; the
    /// constructor writes the backing fields directly.
    /// </summary>
    public class JoinedTable
    {
        private string m_TableName;
        private string m_JoinedField;
        private string m_ParentField;

        public JoinedTable()
        {
        }

        public JoinedTable(string tablename, string joinedfield, string parentfield)
        {
            m_TableName = tablename;
            m_JoinedField = joinedfield;
            m_ParentField = parentfield;
        }

        public string TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        public string JoinedField
        {
            get { return m_JoinedField; }
            set { m_JoinedField = value; }
        }

        public string ParentField
        {
            get { return m_ParentField; }
            set { m_ParentField = value; }
        }
    }

    public class JoinedTableArrayList : System.Collections.ArrayList
    {
        public new int Add(JoinedTable value)
        {
            return (base.Add(value));
        }

        public new JoinedTable this[int index]
        {
            get
            {
                return ((JoinedTable)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

    /// <summary>
    /// Four strings pairing a parent with its primary key and a child with its foreign key; the
    /// constructor goes through the setters, which store values as given.
    /// </summary>
    public class Relation
    {
        private string m_Parent;
        private string m_PrimaryKey;
        private string m_Child;
        private string m_ForeignKey;

        public Relation()
        {
        }

        public Relation(string parent, string primarykey, string child, string foreignkey)
        {
            this.Parent = parent;
            this.PrimaryKey = primarykey;
            this.Child = child;
            this.ForeignKey = foreignkey;
        }

        public string Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public string PrimaryKey
        {
            get { return m_PrimaryKey; }
            set { m_PrimaryKey = value; }
        }

        public string Child
        {
            get { return m_Child; }
            set { m_Child = value; }
        }

        public string ForeignKey
        {
            get { return m_ForeignKey; }
            set { m_ForeignKey = value; }
        }
    }

    public class RelationArrayList : System.Collections.ArrayList
    {
        public new int Add(Relation value)
        {
            return (base.Add(value));
        }

        public new Relation this[int index]
        {
            get
            {
                return ((Relation)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }

    /// <summary>
    /// A name and a cascade string; Cascade is free text rather than an enum, so any value is
    /// accepted.
    /// </summary>
    public class JoinedEntity
    {
        private string m_Name;
        private string m_Cascade;

        public JoinedEntity()
        {
        }

        public JoinedEntity(string name, string cascade)
        {
            m_Name = name;
            m_Cascade = cascade;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Cascade
        {
            get { return m_Cascade; }
            set { m_Cascade = value; }
        }
    }

    /// <summary>
    /// Unlike the other typed lists, this one also has a capacity constructor that presizes the
    /// underlying ArrayList.
    /// </summary>
    public class JoinedEntityArrayList : System.Collections.ArrayList
    {
        public JoinedEntityArrayList()
        {
        }

        /// <summary>
        /// capacity goes to ArrayList(int), which throws for a negative value.
        /// </summary>
        public JoinedEntityArrayList(int capacity)
            : base(capacity)
        {
        }

        public new JoinedEntity this[int index]
        {
            get
            {
                return ((JoinedEntity)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }

        public new int Add(JoinedEntity value)
        {
            return (base.Add(value));
        }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
    }
}
