/*
 * Stand-in for ClickOnce's System.Deployment.Application.ApplicationDeployment, which Mono ships
 * empty (System.Deployment.dll has no types). Nothing here is installed by ClickOnce, so the
 * program is never network deployed, and asking for the current deployment fails as it does on
 * Windows for such a program. Only the members QuavoTec.SelfHost calls are here.
 */
using System;

namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment()
        {
        }

        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("Application identity is not set: the program was not deployed by ClickOnce."); }
        }

        public Version CurrentVersion
        {
            get { return null; }
        }

        public bool CheckForUpdate()
        {
            return false;
        }

        public bool Update()
        {
            return false;
        }
    }
}
