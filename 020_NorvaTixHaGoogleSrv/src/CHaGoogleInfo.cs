/*
 * Holds a help-file path and a text-scaling flag as public fields, with save and load methods that
 * report success as a bool and a constructor that runs Init.
 */
using System;
using System.Windows.Forms;

namespace NorvaTix.HaGoogleSrv
{
    internal class CHaGoogleInfo
    {
        public string m_sHelpFile;
        public bool m_bScaleText;

        public bool SaveData()
        {
            // Starts false so that the catch path reports failure; only the try body sets it to
            // true.
            bool blRes = false;
            try
            {
                blRes = true;
            }
            catch (Exception) { }
            finally { }

            return blRes;
        }

        public bool LoadData()
        {
            bool blRes = false;
            try
            {
                blRes = true;
            }
            catch (Exception) { }
            finally { }

            return blRes;
        }
        private void Init()
        {
        }
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CHaGoogleInfo()
        {
            Init();
        }
        #endregion
    }
}
