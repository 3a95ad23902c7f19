/*
 * Extends the field description with form and binding metadata: display text, list, search and
 * detail flags, input lengths, check script strings, identity and key flags, and lookup binding
 * data. Binding data exists in three forms: the BindType and BindInfo pair, the public Binding
 * list and the public Binding2 object, and nothing here keeps them in step. KeyValue, TableBind
 * and A are simple string holders, and Key1ArrayList is a typed list of KeyValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvleRen.Data.Schema
{
    /// <summary>
    /// XmlType("Field") gives this derived class the XML type name Field, while its base carries
    /// FieldP, so the two types have different XML type names.
    /// </summary>
    [Serializable]
    [XmlType("Field")]
    public class Fieldex : Field
    {
        private string m_Ext1;
        private string m_Ext2;
        private string m_Ext3;
        private string m_JSCheck;
        private string m_ServerCheck;
        private bool m_Designed;
        private int m_Num;
        private string m_Desc;
        private bool m_IsAddEdit;
        private int m_MinInput;
        private bool m_IsDetail;
        private bool m_IsList;
        private bool m_IsSearch;
        private string m_Display;
        private int m_MaxLength;
        private int m_BindID;
        private bool m_IsIdentity;
        private bool m_IsPrimary;
        private int m_Ordinal;
        /// <summary>
        /// Only IsNull starts true; the other flags start false and the numbers start at zero.
        /// </summary>
        private bool m_IsNull = true;
        private string m_CSType;
        private string m_BindInfo;
        /// <summary>
        /// Both binding members are public fields set at construction, so they are non-null unless
        /// a caller assigns null.
        /// </summary>
        public List<KeyValue> Binding = new List<KeyValue>();
        public TableBind Binding2 = new TableBind();


        /// <summary>
        /// Copies the base properties from field; all extension members keep their defaults.
        /// </summary>
        public Fieldex(Field field) :base (field)
        {
        }

        public Fieldex()
        {
        }

        public int Num
        {
            get { return m_Num; }
            set { m_Num = value; }
        }

        public string Desc
        {
            get { return m_Desc; }
            set { m_Desc = value; }
        }

        public bool IsAddEdit
        {
            get { return m_IsAddEdit; }
            set { m_IsAddEdit = value; }
        }

        public bool IsDetail
        {
            get { return m_IsDetail; }
            set { m_IsDetail = value; }
        }

        public bool IsList
        {
            get { return m_IsList; }
            set { m_IsList = value; }
        }

        public bool IsSearch
        {
            get { return m_IsSearch; }
            set { m_IsSearch = value; }
        }

        public string Display
        {
            get { return m_Display; }
            set { m_Display = value; }
        }

        public int MinInput
        {
            get { return m_MinInput; }
            set { m_MinInput = value; }
        }

        public int MaxLength
        {
            get { return m_MaxLength; }
            set { m_MaxLength = value; }
        }

        /// <summary>
        /// BindType is stored in m_BindID; nothing here checks it against BindInfo.
        /// </summary>
        public int BindType
        {
            get { return m_BindID; }
            set { m_BindID = value; }
        }

        /// <summary>
        /// 绑定信息
        /// 当类型=0:静态绑定; 类型=1:动态绑定
        /// 静态格式(&lt;key,value&gt;|&lt;key,value&gt;)
        /// </summary>
        public string BindInfo
        {
            get { return m_BindInfo; }
            set { m_BindInfo = value; }
        }

        public string CSType
        {
            get { return m_CSType; }
            set { m_CSType = value; }
        }

        public bool IsIdentity
        {
            get { return m_IsIdentity; }
            set { m_IsIdentity = value; }
        }

        public bool IsPrimary
        {
            get { return m_IsPrimary; }
            set { m_IsPrimary = value; }
        }

        public int Ordinal
        {
            get { return m_Ordinal; }
            set { m_Ordinal = value; }
        }

        /// <summary>
        /// Defaults to true, so a field is nullable until set otherwise.
        /// </summary>
        public bool IsNull
        {
            get { return m_IsNull; }
            set { m_IsNull = value; }
        }

        public bool Designed
        {
            get { return m_Designed; }
            set { m_Designed = value; }
        }

        public string JSCheck
        {
            get { return m_JSCheck; }
            set { m_JSCheck = value; }
        }

        public string ServerCheck
        {
            get { return m_ServerCheck; }
            set { m_ServerCheck = value; }
        }
        /// <summary>
        /// 表1.字段名，表1.显示值，表2.字段名，表2.显示值
        /// </summary>
        public string Ext1
        {
            get { return m_Ext1; }
            set { m_Ext1 = value; }
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string Ext2
        {
            get { return m_Ext2; }
            set { m_Ext2 = value; }
        }
        /// <summary>
        /// 要查出的额外字段||运算式
        /// </summary>
        public string Ext3
        {
            get { return m_Ext3; }
            set { m_Ext3 = value; }
        }
    }

    /// <summary>
    /// Typed list of KeyValue using the same new Add and indexer pattern; it is separate from the
    /// List&lt;KeyValue&gt; in Fieldex.Binding.
    /// </summary>
    public class Key1ArrayList : System.Collections.ArrayList
    {
        public new int Add(KeyValue value)
        {
            return (base.Add(value));
        }

        public new KeyValue this[int index]
        {
            get
            {
                return ((KeyValue)(base[index]));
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
    /// A key and value string pair; the parameterless constructor leaves both null.
    /// </summary>
    [Serializable]
    public class A
    {
        private string key;
        private string _value;

        public A(){}

        public A(string key,string value)
        {
            this.key = key ;
            this._value = value ;
        }
        
        public string Key
        { 
            get { return key; }
            set { key = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// Name and value string pair with a parameterless constructor, so it can be created empty and
    /// filled later, as XML deserialization does.
    /// </summary>
    [Serializable]
    public class KeyValue
    {
        private string m_Name;
        private string m_Value;

        public KeyValue()
        { 
            
        }

        public KeyValue(string name, string value)
        {
            m_Name = name;
            m_Value = value;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    /// <summary>
    /// Three independent strings, all null after construction; each Fieldex holds one through
    /// Binding2.
    /// </summary>
    [Serializable]
    public class TableBind
    {
        private string m_Table;
        private string m_Name;
        private string m_Value;

        public TableBind()
        { 
        }

        public string Table
        {
            get { return m_Table; }
            set { m_Table = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
