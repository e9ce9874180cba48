/*
 * The bootstrapper application that Burn starts: through a Model it detects, plans, applies and quits.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Primavera.Deployment.Bootstrapper.ViewModels;
using Primavera.Deployment.Bootstrapper.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;

[assembly: BootstrapperApplication(typeof(P6ProBootstrapperApplication.P6ProBA))]

namespace P6ProBootstrapperApplication
{
	/// <summary>
	/// Drives Burn by chaining each stage's completion event to the next stage, then quits with the
	/// status of the last stage.
	/// </summary>
	public class P6ProBA : BootstrapperApplication, IInteractiveApplication
	{
		/// <summary>
		/// Status of the last completed stage, passed to Engine.Quit as the exit code; it is 0
		/// until a stage completes.
		/// </summary>
		public int Result { get; private set; }

		public bool HasRelatedBundle => this.RelatedBundleDictionary.Count > 0;

		public Dictionary<string, Version> RelatedBundleDictionary { get; } = new Dictionary<string, Version>();

		public bool IsDowngrade { get; private set; }

		public InstallationState State { get; private set; }

		public LaunchAction PlannedAction { get; private set; }

		/// <summary>
		/// Returned for every related bundle during planning; the default Absent asks the engine to
		/// remove each one.
		/// </summary>
		public RequestState RelatedBundleAction { get; set; } = RequestState.Absent;

		public Bundle BundleData { get; private set; }

		public void InvokePlan(LaunchAction action)
		{
			// State is set before Engine.Plan because an engine that raises PlanComplete inside
			// the call would otherwise have its Applying overwritten with Planning.
			this.PlannedAction = action;
			this.State = InstallationState.Planning;
			this.Engine.Plan(action);
		}

		public void CloseBootstrapperApplication()
		{
			this._closed.Set();
		}

		protected override void Run()
		{
			this.BundleData = new Bundle { Name = this.Engine.StringVariables["WixBundleName"], Version = this.Engine.VersionVariables["WixBundleVersion"] };
			Model model = new Model(this);
			this.DetectRelatedBundle += (sender, e) =>
			{
				this.RelatedBundleDictionary[e.ProductCode] = e.Version;
				// Stays true once any related bundle is reported as a downgrade.
				this.IsDowngrade |= e.Operation == RelatedOperation.Downgrade;
			};
			this.DetectComplete += (sender, e) => this.Finish(e.Status, InstallationState.Detected, () => model.InvokePlan(model.Command.Action));
			this.PlanRelatedBundle += (sender, e) => e.State = this.RelatedBundleAction;
			this.PlanComplete += (sender, e) => this.Finish(e.Status, InstallationState.Applying, () => this.Engine.Apply(IntPtr.Zero));
			this.ApplyComplete += (sender, e) => this.Finish(e.Status, InstallationState.Applied, model.CloseBootstrapperApplication);
			this.State = InstallationState.Detecting;
			this.Engine.Detect();
			// Waits for CloseBootstrapperApplication, which is reached after ApplyComplete or
			// after any stage that fails.
			this._closed.WaitOne();
			this.Engine.Quit(this.Result);
		}

		// Takes a stage's status as the result, then takes the next step, or closes on a failure.
		private void Finish(int status, InstallationState next, Action step)
		{
			this.Result = status;
			// A negative status is a failed HRESULT: for example, unchecked((int)0x80070005) is
			// below zero, so State becomes Failed, the application closes, and Quit gets that
			// code.
			this.State = status < 0 ? InstallationState.Failed : next;
			(status < 0 ? this.CloseBootstrapperApplication : step)();
		}

		/// <summary>
		/// Manual-reset, so a Set that comes before the WaitOne in Run is not lost.
		/// </summary>
		private ManualResetEvent _closed = new ManualResetEvent(false);
	}
}
