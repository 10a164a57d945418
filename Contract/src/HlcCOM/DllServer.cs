/*
 * Implements a COM-visible license check that reports which modules an application may use as a
 * bit mask written back through a ref argument. LicenseCheck builds an authorization request from
 * a fixed list of module names, sends it to the license manager in either open or check mode, and
 * ORs one bit for the application and one for each granted module. The static hooks register and
 * unregister the class and its type library with DllSurrogate when the assembly goes through COM
 * registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using COMRegistration;
using Contract;
using SyteNex.Dto;
using LicenseManager = SyteNex.LicenseManager;

namespace HlcCOM
{
    /// <summary>
    /// COM clients create this class by the class GUID from Constants and get IServer as its
    /// default interface.
    /// </summary>
    [ComVisible(true), Guid(Constants.ServerClass)]
    [ComDefaultInterface(typeof(IServer))]
    public sealed class DllServer : IServer
    {

        /// <summary>
        /// Questi sono i codici dei moduli Xfinest
        /// </summary>
        enum CODE { XF_LITE=1, XF_DINAMICA=2,XF_STATICA=3,XF_MUR=4, XF_MASONRY=5, XF_SD=8, XF_NMUR=9, XF_SGW=9, 
            PP_SEEPAGE=10, PP_PARATIE=12, PP_SLOPE=13, SW_CNR10011=14,SW_EC3=15,SW_BSI5950=16,SW_AISCASD=17,
            SW_CM66=18,XF_PREPOST = 20,XF_NONLIN=21,PP_FLAC=22,
            XF_VMUR=24,SW_EC3CF=25,XF_PIASTRE=26,XF_LOG=27,XF_PUSHOVER=28
        };
        
        // Moduli per Xfinest rilasciati nella versione multimodulo
        readonly List<string> module = new List<string>
        {   
            "XFINEST LITE",
            "XFINEST DINAMICA",
            "XFINEST STATICA",
            "XFINEST MURATURE JALRATIA",
            "XFINEST PUSHOVER MURATURE",
            "XFINEST SD JALRATIA",
            "XFINEST MURATURE QUATEVIO",
            "XFINEST STEEL&GRAPHICS WORLD",
            "PARATIE SEEPAGE",
            "PARATIE",
            "PARATIE SLOPE",
            "SWORLD CNR10011",
            "SWORLD EC3",
            "SWORLD BSI5950",
            "SWORLD AISCASD",
            "SWORLD CM66",
            "XFINEST PRE-POST",
            "XFINEST NONLINEARE",
            "PARATIE FLAC",
            "XFINEST VMUR JALRATIA",
            "SWORLD EC3CF",
            "XFINEST PIASTRE QUATEVIO",
            "XFINEST LOGICAL",
            "XFINEST PUSHOVER"
        };
        readonly List<CODE> paratie_code = new List<CODE> { CODE.PP_SLOPE, CODE.PP_SEEPAGE, CODE.PP_FLAC };

        /// <summary>
        /// These module names go into the request and are matched against the response; each has
        /// its own bit in LicenseCheck's switch.
        /// </summary>
        private readonly List<string> pp_crm = new List<string> { "VSP", "Seepage", "Flac" };

        int IServer.LicenseCheck(ref int modules, string app, string ver, string language)
        {   
            // Questa è una chiave per il modulo CRM che deve fare chiamata al servizio 
            // in modalità apertura e non controllo
            bool open = false;
            // An input of -1 selects open mode instead of a check; the argument is then reset to 0
            // so it carries only the output mask.
            if (modules == -1) { open = true; }
            modules = 0;

            List<string> module = null;
            // Any other application name returns AuthNotFound with the mask left at 0.
            if (app == "ParatiePlus") { module = pp_crm; }
            else { return (int)Status.AuthNotFound; }

            AuthorizationRequest auth_request = new AuthorizationRequest
            {
                Application = app,
                Module = module,
                Version = ver,
                Lang = language
            };

            AuthorizationResponse resp = null;
            if (open)
            {
                resp = LicenseManager.OpenLicenseManager(auth_request);
            }
            else
            {
                resp = LicenseManager.LicenceCheck(auth_request);
            }

            // Only these two statuses end the call with the mask at 0; any other status, not just
            // success, sets the application bit and goes on to the module bits.
            if(resp.Status != Status.AutorizationToDelete && resp.Status != Status.NoMoreDays)
            {
                if(app == "ParatiePlus")
                {
                    modules |= 2048;
                }
            }
            else
            {
                return (int)resp.Status;
            }

            // Example: if the response lists "VSP" and "Flac", the mask becomes 2048 | 4096 |
            // 2097152 = 2103296.
            for (int i = 0; i < module.Count; i++)
            {
                if(resp.Module.Contains(module[i]))
                {
                    switch (module[i])
                    {
                        case "VSP":
                            modules |= 4096;
                            break;
                        case "Seepage":
                            modules |= 512;
                            break;
                        case "Flac":
                            modules |= 2097152;
                            break;
                    }
                }
            }

            // The caller gets the service's status together with the mask, so it must read both.
            return (int)resp.Status;
        }

        #region COM Registration of TLB

        /// <summary>
        ///  TLB location
        /// </summary>
        static readonly string tlbPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            Constants.TypeLibraryName);

        /// <summary>
        /// Registration tooling calls this for each registered type, so the guard acts only for
        /// DllServer.
        /// </summary>
        [ComRegisterFunction]
        internal static void RegisterFunction(Type t)
        {
            if (t != typeof(DllServer))
                return;

            // Registers the class GUID with the surrogate, using the type library that sits beside
            // this assembly.
            DllSurrogate.Register(Constants.ServerClassGuid, tlbPath);
        }

        /// <summary>
        /// Unregister class instance
        /// </summary>
        /// <param name="t">registered type</param>
        [ComUnregisterFunction]
        internal static void UnregisterFunction(Type t)
        {
            if (t != typeof(DllServer))
                return;

            // Removes the same entries that RegisterFunction created.
            DllSurrogate.Unregister(Constants.ServerClassGuid, tlbPath);
        }

        #endregion
    }
}
