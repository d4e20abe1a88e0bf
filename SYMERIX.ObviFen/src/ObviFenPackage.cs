using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using EnvDTE80;
using SYMERIX.Common;
using SYMERIX.VSLinkDataProc;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassFinder;
using SYMERIX.EAGUIDLinkInterProcess;

namespace SYMERIX.ObviFen
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from
    /// the Package class that provides the implementation
    /// of the IVsPackage interface and uses
    /// the registration attributes
    /// defined in the framework to register itself and its components with
    /// the shell.
    /// </para>
    /// </remarks>
    // This attribute tells the registration utility (regpkg.exe) that this class
    // needs to be registered as package.
    [PackageRegistrationAttribute(UseManagedResourcesOnly = true)]
    // This attribute is used to register the informations needed to show this package
    // in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    // Package 自動読み込み設定
    // Ref. http://msdn.microsoft.com/ja-jp/library/bb166441.aspx
    // Ref. https://connect.microsoft.com/VisualStudio/feedback/details/560089/wrong-guid-requested:-iid-0000012c-no-a-add-swreferences-panel

    // 情報：http://msdn.microsoft.com/ja-jp/library/bb166441.aspx
    [ProvideAutoLoad(UIContextGuids80.NoSolution)]
    // Package GUID
    [Guid(GuidList.guidObviFenPkgString)]
    public sealed class ObviFenPackage : VSAddinPKGPackageBase
    {
        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public ObviFenPackage()
        {
        }
        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            // The base Initialize registers every menu and toolbar command; it must run first so
            // the command service is available when the derived package adds anything of its own.
            base.Initialize();
        }

        /// <summary>
        /// The base Dispose stops the link server and unregisters the channel before the package is
        /// torn down, so an override must keep calling it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

    }
}
