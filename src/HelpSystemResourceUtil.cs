/*
 * Loads a localized string library for a given language and returns strings from it by resource
 * ID, or empty strings when it could not be loaded.
 */
using System;

namespace HelpSystem
{
    class HelpSystemResourceUtil
    {
        /// <summary>
        /// Static field: each constructor call replaces it for every caller, and GetString reads it
        /// without needing an instance.
        /// </summary>
        protected static ZwRibbonBase.IResource mHelpSystemResDll;

        public HelpSystemResourceUtil(string sLang)
        {
            try
            {
                ZwRibbonBase.ZwWpfHelp.m_ResCenter.SetResourceFilesDirectory(sLang);
                mHelpSystemResDll = ZwRibbonBase.ZwWpfHelp.m_ResCenter.CreateResourceLibrary("EvdeRaRes.dll", true, "EvdeRaRes");
            }
            catch (Exception)
            {
                // Any load failure leaves the library unset, so GetString returns empty strings
                // from then on.
                mHelpSystemResDll = null;
            }
           
        }
        #region 根据帮助系统资源ID，处理帮助系统资源文字（C#调用dll）

      
        public static string GetString(string sResId)
        {
            //返回
            string sResStr = string.Empty;
            if (mHelpSystemResDll != null)
            {
                sResStr = mHelpSystemResDll.getResourceString(sResId);
            }
            // A null result from the library is turned into an empty string, so callers always get
            // a non-null string.
            if (string.IsNullOrEmpty(sResStr))
            {
                sResStr = "";
            }
            return sResStr;
        }
        #endregion
    }
}
