/*
 * Contract for the license and trial checks; it imports AppAuthentication's AuthResult and
 * AuthMode enums statically.
 */
using System;
using static SyleLio.AppAuthentication;

namespace SyleLio.Interface
{
    public interface IAppAuthentication
    {
        AuthResult AuthenticationWeb(String authCode = null, bool changeComputer = false);
        bool EnableTrialMode();
        DateTime GetTrialLimitDate();
        bool AppAuth { get; }
        bool AuthDev { get; }
        AuthMode AppAuthMode { get; }
        AuthResult AppAuthResult { get; }
    }
}
