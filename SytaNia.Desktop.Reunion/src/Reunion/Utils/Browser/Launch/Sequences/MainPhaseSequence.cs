using System;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch.Sequences
{
    /// <summary>
    /// Phase sequence responsible for main browser session setup:
    /// - Navigation to target URL
    /// - Authentication
    /// - App shell injection
    /// - POS ready check
    /// - Browser messaging
    /// - App shell bridge injection
    /// 
    /// Skipped entirely when DevTools is disabled.
    /// </summary>
    public class MainPhaseSequence : IPhaseSequence
    {
        /// <summary>
        /// The phases run in order, and each one depends on the state left by the one before it.
        /// Login needs the loaded target page, and the bridge is injected only after POS is ready
        /// and messaging is on.
        /// </summary>
        public Task<PhaseResult> ExecuteAsync(PhaseExecutor phaseExecutor)
        {
            // With DevTools disabled the navigation, auth, injection and bridge phases cannot run.
            if (phaseExecutor.GetSession()?.StartupConfig?.DisableDevTools ?? false)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix +
                    "DevTools disabled — skipping main phase (navigate, auth, inject, POS detection, bridge)");
                // Returns success, so the steps that follow are not halted when the main phase is
                // skipped.
                return Task.FromResult(PhaseResult.Successful());
            }

            var devTools = phaseExecutor.CreateDevToolsExecutor();
            var navigation = phaseExecutor.CreateNavigationExecutor();
            var authentication = phaseExecutor.CreateAuthenticationExecutor();

            var phases = new Func<Task<PhaseResult>>[]
            {
                // Main session setup
                navigation.NavigateToTargetUrlAsync,
                authentication.AutomateLoginAsync,
                navigation.InjectInAppShellAsync,
                navigation.WaitForPosReadyAsync,
                devTools.EnableBrowserMessagingAsync,

                navigation.InjectAppShellBridgeAsync,
            };

            return phaseExecutor.ExecutePhasesSequentiallyAsync(phases);
        }
    }
}
