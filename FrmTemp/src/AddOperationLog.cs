/*
 * Compares an old and a new DataTable row by row and turns the differences into operation-log
 * records, which it hands to subscribers of the AddOpLogs event rather than storing them. Rows are
 * paired through one key column. Each old row yields one event call carrying a header record
 * (operator, form code, type, object, time) plus a list of detail records. Field names come from
 * the word-code mapping list passed to the constructor, looked up under the bound control's Name,
 * with the grid header or column name as fallback. The detail list passed to handlers is cleared
 * right after each call, so a handler must copy anything it keeps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
namespace FrmTemp
{
    /// <summary>
    /// 记录操作日志
    /// </summary>
    public class AddOperationLog
    {
        /// <summary>
        /// Its Name is the FormName key for every word-code lookup made through GetWordCode.
        /// </summary>
        private Control ctl;
        private string UserName;//操作员
        /// <summary>
        /// Handlers get the detail records first and the header record second; the list is the same
        /// instance that is cleared once the handlers return.
        /// </summary>
        public delegate void AddOperationLogsEventArgs(List<OperationLogModel> listopear, OperationLogModel operationLog);
        public event AddOperationLogsEventArgs AddOpLogs;

        /// <summary>
        /// Replaced by the constructor argument, which may be null; GetWordCode then returns empty
        /// for every lookup.
        /// </summary>
        private List<WordLangMappingModel> _listWordLangMapping = new List<WordLangMappingModel>();

        public AddOperationLog(string _UserName, Control _ctl, List<WordLangMappingModel> listWordLangMapping)
        {
            try
            {
                UserName = _UserName;
                ctl = _ctl;
                // The caller's list is kept by reference, so later changes to it show up in
                // lookups.
                _listWordLangMapping = listWordLangMapping;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 对比数据并记录日志(更新时调用)
        /// </summary>
        /// <param name="olddt">旧数据</param>
        /// <param name="dt">新数据</param>
        /// <param name="dgv">新数据对应的表格</param>
        /// <param name="OpObjiect">操作对象依据的列名称</param>
        public void AddtOperationLog(DataTable olddt, DataTable dt, DataGridView dgv, string OpFormCode, string OpObjiect, string Value = null, string ValueCode = null)
        {
            try
            {
                List<OperationLogModel> listopear = new List<OperationLogModel>();//操作日志内容
                foreach (DataRow oldrw in olddt.Rows)
                {
                    bool flag = true;
                    OperationLogModel operationLog = new OperationLogModel();
                    // An empty user name is logged as "default"; a null one stays null, because
                    // null differs from the empty string.
                    operationLog.Operator = (this.UserName != "" ? this.UserName : "default");
                    operationLog.OperatingForm = OpFormCode;//操作界面编号
                    operationLog.OperatingObject = oldrw[OpObjiect].ToString();//操作对象
                    operationLog.OperatingTime = DateTime.Now;
                    // Builds a DataTable.Select filter such as Code= 'A''B' for key A'B: single
                    // quotes are doubled so the value stays one string literal. New rows whose key
                    // matches no old row are never visited, so they produce no record.
                    DataRow[] rw = dt.Select(dt.Columns[OpObjiect].ColumnName + "= '" + oldrw[OpObjiect].ToString().Replace("'", "''") + "'");//根据对比的列中的值（没有对应的旧值，则视为修改后的值）在新数据集中查找对应的行
                    // At least one new row with the same key counts as an update (W1231); none
                    // counts as a deletion (W1230).
                    if (rw.Count() > 0)//修改
                    {
                        operationLog.OperatingType = "W1231";//修改操作编码
                        foreach (DataRow nrw in rw)
                        {
                            // Columns are matched by position, so olddt must have the same column
                            // order as dt and at least as many columns.
                            for (int i = 0; i < nrw.ItemArray.Count(); i++)
                            {
                                // Only columns shown in the grid and editable there are compared;
                                // absent or read-only grid columns never produce a detail record.
                                if (dgv.Columns.Contains(dt.Columns[i].ColumnName) &&
                                    !dgv.Columns[dt.Columns[i].ColumnName].ReadOnly)
                                {
                                    if (oldrw[i].ToString() != nrw[i].ToString())
                                    {
                                        OperationLogModel oleper = new OperationLogModel();
                                        // flag is reset per old row, so the optional
                                        // Value/ValueCode record and the key-column record are
                                        // written once, before the first changed field, even when
                                        // several new rows match.
                                        if (flag)
                                        {
                                            if (Value != null)
                                            {
                                                oleper.Field = ValueCode;
                                                oleper.NewValue = Value;
                                                listopear.Add(oleper);
                                            }
                                            oleper = new OperationLogModel();
                                            string objectWordCode = GetWordCode(ctl.Name, dt.Columns[OpObjiect].ColumnName);
                                            oleper.Field = string.IsNullOrEmpty(objectWordCode) ? dt.Columns[OpObjiect].ColumnName : objectWordCode;
                                            oleper.NewValue = oldrw[OpObjiect].ToString();
                                            listopear.Add(oleper);
                                            flag = false;
                                        }
                                        oleper = new OperationLogModel();
                                        string fieldWordCode = GetWordCode(ctl.Name, dt.Columns[i].ColumnName);
                                        oleper.Field = string.IsNullOrEmpty(fieldWordCode) ? dgv.Columns[dt.Columns[i].ColumnName].HeaderText : fieldWordCode;//操作字段：为对应表格的列HeaderText
                                        // Numeric text accepted by isFloat is reformatted through
                                        // decimal to drop trailing zeros, e.g. "12.500" becomes
                                        // "12.5" and "007" becomes "7"; empty text is logged as
                                        // "0".
                                        oleper.OldValve = isFloat(oldrw[i].ToString()) ? Convert.ToDecimal(oldrw[i].ToString()).ToString("0.############################") : oldrw[i].ToString() != "" ? oldrw[i].ToString() : "0";
                                        oleper.NewValue = isFloat(nrw[i].ToString()) ? Convert.ToDecimal(nrw[i].ToString()).ToString("0.############################") : nrw[i].ToString() != "" ? nrw[i].ToString() : "0";
                                        listopear.Add(oleper);
                                    }
                                }
                            }
                        }
                        // Raised for every matched old row, even when no field differed and the
                        // list is empty.
                        AddOpLogs?.Invoke(listopear, operationLog);
                        listopear.Clear();
                    }
                    else//删除
                    {
                        OperationLogModel oleper = new OperationLogModel();
                        // Unlike the update path, there is no fallback to the column name here, so
                        // Field is empty when no word code is mapped.
                        oleper.Field = GetWordCode(ctl.Name, dt.Columns[OpObjiect].ColumnName);
                        oleper.NewValue = oldrw[OpObjiect].ToString();
                        listopear.Add(oleper);
                        operationLog.OperatingType = "W1230";//删除操作编码
                        AddOpLogs?.Invoke(listopear, operationLog);
                        listopear.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="OperatingForm">操作界面</param>
        /// <param name="OperatingType">操作类型</param>
        /// <param name="OperatingObject">操作对象</param>
        public void AddOperationLogs(string OperatingForm, string OperatingType, string OperatingObject, List<OperationLogModel> listOper)
        {
            try
            {
                OperationLogModel operationLog = new OperationLogModel();
                // Unlike AddtOperationLog, no "default" substitution is made for an empty user
                // name.
                operationLog.Operator = UserName;
                operationLog.OperatingForm = OperatingForm;
                operationLog.OperatingType = OperatingType;
                operationLog.OperatingObject = OperatingObject;
                operationLog.OperatingTime = DateTime.Now;
                AddOpLogs?.Invoke(listOper, operationLog);
                // Clears the caller's own list after the handlers run, so it can be refilled for
                // the next call.
                listOper.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the WordCode of the first entry whose FormName and ControlName both match
        /// exactly, or an empty string when the list is null or nothing matches.
        /// </summary>
        private string GetWordCode(string formName, string ControlName)
        {
            try
            {
                if (_listWordLangMapping != null)
                {
                    WordLangMappingModel wmm = _listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                    if (wmm != null)
                    {
                        return wmm.WordCode;
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
                else
                {
                    return String.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///  数值型字符串验证（可以是小数，整数）
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool isFloat(string validateString)
        {
            // Accepts unsigned digits with an optional fractional part after one dot, e.g. " 3.50
            // " once trimmed; signs, exponents and a leading or trailing dot do not match.
            Regex regex = new Regex("^\\d+(\\.\\d+)?$");
            return regex.IsMatch(validateString.Trim());
        }
    }
}
