using System;
using System.Xml.Serialization;

namespace EvleRen.Data.Schema
{
    [Serializable]
    public class Key
    {
        private string m_Name;

        /// <summary>
        /// Leaves the name null until it is assigned.
        /// </summary>
        public Key()
        {
        }

        /// <summary>
        /// Stores the name through the Name property, so any string, including null, is kept as
        /// given.
        /// </summary>
        public Key(string name)
        {
            this.Name = name;
        }

        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }
    }
}
