/*
 * Plain data holder for one operation-log record; every property just reads or writes its backing
 * field with no checks. AddOperationLog uses the same type in two roles. A header record is filled
 * with OperatingForm, OperatingType, Operator, OperatingObject and OperatingTime. Detail records
 * are filled with Field, OldValve and NewValue. Each role leaves the other role's properties at
 * their defaults.
 */
using System;
using System.Windows.Forms;

namespace FrmTemp
{
    public class OperationLogModel
    {
        /// <summary>
        /// Header fields, set once per logged operation.
        /// </summary>
        private string _OperatingForm;
        private string _OperatingType;
        private string _Operator;
        private string _OperatingObject;
        /// <summary>
        /// Detail fields; a detail record for the key column or the extra value carries only Field
        /// and NewValue, leaving OldValve null.
        /// </summary>
        private string _Field;
        private string _OldValve;
        private string _NewValue;
        /// <summary>
        /// Filled with DateTime.Now, i.e. local time, by AddOperationLog; a default DateTime means
        /// it was never set.
        /// </summary>
        private DateTime _OperatingTime;

        /// <summary>
        /// 操作界面
        /// </summary>
        public string OperatingForm
        {
            get { return _OperatingForm; }
            set { _OperatingForm = value; }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperatingType
        {
            get
            {
                return _OperatingType;
            }
            set
            {
                _OperatingType = value;
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get
            {
                return this._Operator;
            }
            set
            {
                this._Operator = value;
            }
        }

        /// <summary>
        /// 操作对象
        /// </summary>
        public string OperatingObject
        {
            get
            {
                return this._OperatingObject;
            }
            set
            {
                this._OperatingObject = value;
            }
        }

        /// <summary>
        /// 操作字段
        /// </summary>
        public string Field
        {
            get
            {
                return this._Field;
            }
            set
            {
                this._Field = value;
            }
        }

        /// <summary>
        /// 原字段值
        /// </summary>
        public string OldValve
        {
            get
            {
                return this._OldValve;
            }
            set
            {
                this._OldValve = value;
            }
        }

        /// <summary>
        /// 现字段值
        /// </summary>
        public string NewValue
        {
            get
            {
                return this._NewValue;
            }
            set
            {
                this._NewValue = value;
            }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatingTime
        {
            get
            {
                return this._OperatingTime;
            }
            set
            {
                this._OperatingTime = value;
            }
        }
    }
}
