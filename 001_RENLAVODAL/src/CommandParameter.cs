/*
 * Carries one named parameter to the connection layer. The (key, value) constructor marks it
 * value-only, so the provider infers its type and it stays an input. Every typed constructor
 * chains to the five-argument one, which clears that flag so the explicit type, size and direction
 * are used. After a command runs, the connection copies output values back into Value.
 */
using System;

namespace RENLAVO.DAL
{
    public class CommandParameter
    {
        public CommandParameter(string key, object value)
        {
            this.Key = key;
            this.Value = value;
            this.DBType = System.Data.DbType.Object;
            this.Size = 0;
            this.Direction = System.Data.ParameterDirection.Input;
            this.OnlyValue = true;
        }

        /// <summary>
        /// Chains to the value-only constructor first, then overwrites its defaults; a Size of 0
        /// lets the provider pick the length.
        /// </summary>
        public CommandParameter(string key, System.Data.DbType dbType, int size, object value, System.Data.ParameterDirection direction)
            : this(key, value)
        {
            this.DBType = dbType;
            this.Size = size;
            this.Value = value;
            this.Direction = direction;
            this.OnlyValue = false;
        }

        public CommandParameter(string key, System.Data.DbType dbType, int size, object value)
            : this(key, dbType, size, value, System.Data.ParameterDirection.Input)
        { }

        public CommandParameter(string key, System.Data.DbType dbType, int size)
            : this(key, dbType, size, DBNull.Value, System.Data.ParameterDirection.Input)
        { }

        public CommandParameter(string key, System.Data.DbType dbType, System.Data.ParameterDirection direction)
            : this(key, dbType, 0, DBNull.Value, direction)
        { }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            // Has a public setter because values of non-input parameters are written back here
            // after execution.
            get;
            set;
        }

        /// <summary>
        /// 参数类型
        /// </summary>
        public System.Data.DbType DBType { get; private set; }

        /// <summary>
        /// 参数数据长度
        /// </summary>
        public int Size { get; private set; }

        public System.Data.ParameterDirection Direction
        {
            get;
            private set;
        }

        /// <summary>
        /// True only from the (key, value) constructor; the connection then uses AddWithValue and
        /// ignores DBType, Size and Direction.
        /// </summary>
        internal bool OnlyValue { get; private set; }
    }
}
