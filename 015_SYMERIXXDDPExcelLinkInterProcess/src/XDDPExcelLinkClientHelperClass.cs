using MelleMex;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    public class XDDPExcelLinkClientHelperClass : ClientHelperClass
    {
        private static XDDPExcelLinkClientHelperClass _instance;

        protected XDDPExcelLinkClientHelperClass()
        {
        }

        /// <summary>
        /// Creates the shared instance on first call; every later call returns that same object.
        /// </summary>
        public static XDDPExcelLinkClientHelperClass GetInstance()
        {
            if (_instance == null)
            {
                _instance = new XDDPExcelLinkClientHelperClass();
            }
            return _instance;
        }
    }
}
