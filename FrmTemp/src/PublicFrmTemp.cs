/*
 * Supplies the shared behavior of template forms: opening a Redis server and databases, and
 * loading the form/control to word-code mapping from XML. It also hides context-menu items the
 * user may not use, translates control texts, and decrypts DES-encrypted Base64 strings. A typical
 * sequence is LoadFormWordMapping for the list and GetRedisDB15 for a database, then
 * SetFormLanguage with the form, a language key, that list and that database. SetFormLanguage
 * stores the form in FrmControl, which SetAuth, ChgLang and ChgStripLang all read, so none of them
 * works before it has been called. Translation goes in two steps: the mapping list gives a word
 * code, then a Redis hash keyed by language gives the text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Reflection;
using ComponentParts;
using StackExchange.Redis;
using RedisOperation;

namespace FrmTemp
{
    /// <summary>
    /// 窗体类代码的标准部分
    /// </summary>
    public class PublicFrmTemp : IFormManageCompose
    {
        /// <summary>
        /// Fixed 8-byte initialization vector for Decrypt; DES works on 8-byte blocks, and
        /// decryption only succeeds with the same vector the data was encrypted with.
        /// </summary>
        private byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };//向量    
        /// <summary>
        /// 创建redis服务包
        /// </summary>
        /// <param name="redisConns">连接字符串</param>
        /// <param name="redisIP">ip地址</param>
        /// <returns></returns>
        public virtual RedisServer CreateRedisServer(string redisConns, string redisIP)
        {
            try
            {
                // The port is fixed at 6379, the usual Redis port; both strings are passed on
                // unchanged.
                return new RedisServer(redisConns, redisIP, 6379);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取 redis数据库 15
        /// </summary>
        /// <param name="redis"></param>
        /// <returns></returns>
        public virtual RedisDatabaseEx GetRedisDB15(RedisServer redis)
        {
            try
            {
                // Database index 15; the translation lookups read from whichever database is
                // passed in as rhdb15.
                return redis.GetDataBase(15);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取 redis数据库 14
        /// </summary>
        /// <param name="redis"></param>
        /// <returns></returns>
        public virtual RedisDatabaseEx GetRedisDB14(RedisServer redis)
        {
            try
            {
                // Same as GetRedisDB15 but with index 14; nothing in this class reads from it.
                return redis.GetDataBase(14);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 加载Form多国语言映射表
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public List<WordLangMappingModel> LoadFormWordMapping(string path)
        {
            try
            {
                List<WordLangMappingModel> listFormWordMapping = new List<WordLangMappingModel>();
                // The path is joined with a backslash, so path should not end with one; a missing
                // file yields an empty list rather than an exception.
                string xmlpath = path + @"\MultiLanguageXML\FormWordLanguageMapping.xml";
                if (File.Exists(xmlpath))
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(xmlpath);
                    // Expected layout: a Root element whose children are form elements with a Name
                    // attribute, each holding control elements with ControlName and WordCode
                    // attributes; element names below Root are not checked. A missing Root or
                    // attribute throws NullReferenceException.
                    XmlNode root = xdoc.SelectSingleNode("Root");
                    listFormWordMapping.Clear();
                    // Each control element becomes one entry, e.g. form Name FrmA with ControlName
                    // btnOk and WordCode W001 gives (FrmA, btnOk, W001); duplicates are kept, and
                    // lookups use the first.
                    foreach (XmlNode form in root.ChildNodes)
                    {
                        foreach (XmlNode control in form.ChildNodes)
                        {
                            WordLangMappingModel wlmm = new WordLangMappingModel();
                            wlmm.FormName = form.Attributes["Name"].Value;
                            wlmm.ControlName = control.Attributes["ControlName"].Value;
                            wlmm.WordCode = control.Attributes["WordCode"].Value;
                            listFormWordMapping.Add(wlmm);
                        }
                    }
                }
                return listFormWordMapping;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Form being processed; set by SetFormLanguage and read by SetAuth, ChgLang and
        /// ChgStripLang.
        /// </summary>
        Control FrmControl;
        /// <summary>
        /// 组件获取到窗体对象及能操作的菜单列表
        /// </summary>
        /// <param name="control"></param>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, RedisDatabaseEx rhdb15)
        {
            try
            {
                FrmControl = control;
                // Authorization runs before translation, and only when FrmAutoList is not null; a
                // null list leaves every menu item as it is.
                if (FrmAutoList != null) SetAuth();
                SetLanguage(control, language, listWordLangMapping, rhdb15);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 菜单权限控制
        /// </summary>
        protected void SetAuth()
        {
            try
            {
                // Reflects over the form's non-public instance fields, where designer-generated
                // menus are held; fields are chosen by type name, so only fields whose type is
                // named exactly ContextMenuStrip are checked.
                FieldInfo[] fields = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < fields.Length; i++)
                {
                    // 获取Form窗体菜单
                    switch (fields[i].FieldType.Name)
                    {
                        case "ContextMenuStrip":
                            ContextMenuStrip cms = (ContextMenuStrip)fields[i].GetValue(FrmControl);
                            // Only top-level items are checked; sub-menu items keep their
                            // visibility. A ContextMenuStrip field that is still null throws
                            // NullReferenceException.
                            foreach (ToolStripItem tsi in cms.Items)
                            {
                                // Items with no Tag or a blank Tag are left untouched; otherwise
                                // the trimmed Tag must equal an entry of FrmAutoList exactly, case
                                // included. Example: Tag " Add " with entries {"Add"} shows the
                                // item, while entries {"add"} hide it.
                                if (tsi.Tag != null && tsi.Tag.ToString().Trim() != "")
                                {
                                    bool flag = false;
                                    foreach (string s in FrmAutoList)
                                    {
                                        if (s == tsi.Tag.ToString().Trim())
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                    tsi.Visible = flag;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// 设置窗体的语种翻译
        /// </summary>
        /// <param name="ctrl"></param>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, RedisDatabaseEx rhdb15)
        {
            try
            {
                // Controls are translated first, then the menus and status bars found through
                // reflection.
                ChgLang(ctrl, language, listWordLangMapping, rhdb15);
                ChgStripLang(language, listWordLangMapping, rhdb15);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 改变窗体对象及子对象语言翻译
        /// </summary>
        /// <param name="ctl"></param>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, RedisDatabaseEx rhdb15)
        {
            string cName = string.Empty;
            string ctValue = string.Empty;

            // The form's name, not the name of the control's parent, is the FormName key at every
            // depth of the recursion.
            string formCtlName = FrmControl.Name;

            //窗体标题
            cName = ctl.Name;
            ctValue = GetWordTextByFormControlName(formCtlName, cName, language, listWordLangMapping, rhdb15);
            // Stored text holds line breaks as the literal characters backslash, r, backslash, n,
            // which are replaced with a real line break; an empty result keeps the current text.
            ctl.Text = string.IsNullOrEmpty(ctValue) ? ctl.Text : ctValue.Replace("\\r\\n", "\r\n");

            //泛型大类           
            foreach (Control item in ctl.Controls)
            {
                // Types are compared exactly, so subclasses of Label, Button, DataGridView or
                // CheckBox skip these branches; DataGridView columns are translated only here,
                // keyed by column Name, into HeaderText.
                if (item.GetType() == typeof(Label))
                {
                    cName = item.Name;
                    ctValue = GetWordTextByFormControlName(formCtlName, cName, language, listWordLangMapping, rhdb15);
                    if (!string.IsNullOrEmpty(ctValue))
                    {
                        ctValue = ctValue.Replace("\\r\\n", "\r\n");
                        item.Text = ctValue;
                    }

                }
                else if (item.GetType() == typeof(Button))
                {
                    cName = item.Name;
                    ctValue = GetWordTextByFormControlName(formCtlName, cName, language, listWordLangMapping, rhdb15);
                    if (!string.IsNullOrEmpty(ctValue))
                    {
                        ctValue = ctValue.Replace("\\r\\n", "\r\n");
                        item.Text = ctValue;
                    }
                }
                else if (item.GetType() == typeof(DataGridView))
                {
                    //dgv
                    foreach (DataGridViewColumn dgvColumn in ((DataGridView)item).Columns)
                    {
                        cName = dgvColumn.Name;
                        ctValue = GetWordTextByFormControlName(formCtlName, cName, language, listWordLangMapping, rhdb15);
                        if (!string.IsNullOrEmpty(ctValue))
                        {
                            ctValue = ctValue.Replace("\\r\\n", "\r\n");
                            dgvColumn.HeaderText = ctValue;
                        }
                    }
                }
                else if (item.GetType() == typeof(CheckBox))
                {
                    cName = item.Name;
                    ctValue = GetWordTextByFormControlName(formCtlName, cName, language, listWordLangMapping, rhdb15);
                    if (!string.IsNullOrEmpty(ctValue))
                    {
                        ctValue = ctValue.Replace("\\r\\n", "\r\n");
                        item.Text = ctValue;
                    }
                }
                // The recursive call also runs the title step above on the child itself, so any
                // control type with a mapping entry gets its Text replaced, not just the listed
                // types, and nested children are reached at every depth.
                ChgLang(item, language, listWordLangMapping, rhdb15);
            }
        }
        /// <summary>
        /// 改变右键菜单及状态栏语言翻译
        /// </summary>
        private void ChgStripLang(string language, List<WordLangMappingModel> listWordLangMapping, RedisDatabaseEx rhdb15)
        {
            // Same reflection scan as SetAuth: ContextMenuStrip and StatusStrip fields are matched
            // by exact type name.
            FieldInfo[] fields = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            string dbValue;
            for (int i = 0; i < fields.Length; i++)
            {
                // 获取Form窗体菜单和主状态栏
                switch (fields[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip cms = (ContextMenuStrip)fields[i].GetValue(FrmControl);
                        // Top-level menu items only, each keyed by the item's Name under the
                        // form's name.
                        foreach (ToolStripItem tsi in cms.Items)
                        {
                            dbValue = GetWordTextByFormControlName(FrmControl.Name, tsi.Name, language, listWordLangMapping, rhdb15);
                            if (!string.IsNullOrEmpty(dbValue))
                            {
                                tsi.Text = dbValue.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statStrip = (StatusStrip)fields[i].GetValue(FrmControl);
                        foreach (object item in statStrip.Items)
                        {
                            // Only items exactly of type ToolStripStatusLabel are translated, and
                            // their text gets no line-break conversion.
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel tssLabel = (ToolStripStatusLabel)item;
                                dbValue = GetWordTextByFormControlName(FrmControl.Name, tssLabel.Name, language, listWordLangMapping, rhdb15);
                                tssLabel.Text = string.IsNullOrEmpty(dbValue) ? tssLabel.Text : dbValue;
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// 通过Form名称及其内含控件名称获取单词的文本
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="ControlName"></param>
        /// <returns></returns>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, RedisDatabaseEx rhdb15)
        {
            try
            {
                // Returns empty when the list is null, the form/control pair has no entry, or no
                // database is given; callers then keep the existing text.
                if (listWordLangMapping != null)
                {
                    WordLangMappingModel wmm = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                    if (wmm != null)
                    {
                        if (rhdb15 != null)
                        {
                            // Reads field WordCode from the Redis hash named by language, e.g.
                            // language "en" and code W001 read field W001 of hash en; a missing
                            // field gives a null string, which callers treat like empty.
                            return rhdb15.RedisDatabase.HashGet(language, wmm.WordCode);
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
        /// 解密
        /// </summary>
        /// <param name="Key">秘钥</param>
        /// <param name="DecryptStr">解密字符串</param>
        /// <returns></returns>
        public string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // The key is the UTF-8 bytes of Key's first 8 characters; a Key shorter than 8
                // characters throws ArgumentOutOfRangeException, and non-ASCII characters give
                // more than 8 bytes, which DES rejects.
                byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));   //建立加密对象的密钥和偏移量
                byte[] rgbIV = IV;
                // DecryptStr must be Base64; other text throws FormatException.
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();      //实例DES加密类 
                MemoryStream mStream = new MemoryStream();                 //实例内存流    
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);    //实例加密流 
                cStream.Write(inputByteArray, 0, inputByteArray.Length);    //解密   
                // Decrypts the last block and removes its padding; a wrong key, a wrong vector or
                // damaged input usually fails here with a CryptographicException.
                cStream.FlushFinalBlock();
                // The plaintext bytes are read back as UTF-8.
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region 获取插拨件版本号
        /// <summary>
        /// 获取插拔件当前程序的路径
        /// </summary>
        private string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI of the assembly. Its path part is unescaped, for example
                // %20 back to a space, before the directory is taken, giving the folder that
                // CodeBase points to.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        #endregion
    }
}
