/*
 * Supplies the COM application object with its initialization data: the license file path and key
 * file path given at construction are handed back through License and LicenseKey, along with a
 * fixed application name.
 */
using System;
using TToolsCOMLib;

namespace BraveLix
{
    // implement the SelvatroTools application entry point
    class AppInit : IAppInit
    {
        private string LicPath;
        private string KeyPath;
        /// <summary>
        /// Paths are stored as given; nothing here checks that either file exists.
        /// </summary>
        public AppInit(string lic_path , string key_path)
        {
            LicPath = lic_path;
            KeyPath = key_path;
        }

        #region IAppInit Members

        // IAppInit Interface Methods/Properties
        public string AppDir
        {
            get { throw new NotImplementedException(); }
        }
        public string AppName
        {
            get { return "MAGNET Tools"; }
        }
        public object AppVer
        {
            get { throw new NotImplementedException(); }
        }
        public object Language
        {
            get { throw new NotImplementedException(); }
        }
        public object License
        {
            get { return LicPath; }
        }
        public object LicenseKey
        {
            get { return KeyPath; }
        }

        /// <summary>
        /// These explicit members return the same stored paths as the public License and LicenseKey
        /// properties.
        /// </summary>
        object IAppInit.License
        {
            get { return License; }
        }

        object IAppInit.LicenseKey
        {
            get { return LicenseKey; }
        }

        object IAppInit.Language
        {
            get { return Language; }
        }

        object IAppInit.AppVer
        {
            get { return AppVer; }
        }

        #endregion
    }
}
