/*
 * Holds a table name together with Fieldex and Key lists that start empty, so callers can add to
 * them at once; ColumnFieldex1 holds only a Fieldex list and is not marked Serializable.
 */
using System.Collections.Generic;


#region Using

#endregion

namespace EvleRen.Data.Schema
{

    [System.Serializable]
    public class ColumnFieldex
    {
        public string Name = string.Empty;
        /// <summary>
        /// Fieldex 字段
        /// </summary>
        public List<Fieldex> Fieldex = new List<Fieldex>();
        /// <summary>
        /// 键
        /// </summary>
        public List<Key> Keys = new List<Key>();

        public ColumnFieldex()
        {
        }

    }
    public class ColumnFieldex1
    {
        public ColumnFieldex1()
        {

        }
        public System.Collections.Generic.IList<Fieldex> Fieldex = new List<Fieldex>();


    }
}
