/*
 * Wraps a Burn bootstrapper application and exposes its command, engine and setup state to the
 * screens. Most members cast the wrapped object to P6ProBA with "as" and forward the call, so they
 * need it to be a P6ProBA; otherwise the cast yields null and the access throws.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Primavera.Deployment.Bootstrapper.ViewModels;
using Primavera.Deployment.Bootstrapper.ViewModels.Interfaces;
using System;
using System.Collections.Generic;

namespace P6ProBootstrapperApplication
{
	public class Model : IModel
	{
		public BootstrapperApplication Bootstrapper
		{
			get
			{
				return this._bootstrapper;
			}
			private set
			{
				this._bootstrapper = value;
			}
		}

		/// <summary>
		/// Returns null when the wrapped application does not implement IInteractiveApplication.
		/// </summary>
		public IInteractiveApplication InteractiveBootstrapperApplication
		{
			get
			{
				return this._bootstrapper as IInteractiveApplication;
			}
		}

		/// <summary>
		/// A null argument is stored without logging, but every member other than
		/// InteractiveBootstrapperApplication dereferences the stored application and then throws.
		/// </summary>
		public Model(BootstrapperApplication aBootstrapper)
		{
			if (aBootstrapper != null)
			{
				aBootstrapper.Engine.Log(LogLevel.Verbose, "Bootstrapper is not null");
			}
			this._bootstrapper = aBootstrapper;
		}

		public Command Command
		{
			get
			{
				return this.Bootstrapper.Command;
			}
		}

		public int Result
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).Result;
			}
		}

		public Engine Engine
		{
			get
			{
				return this.Bootstrapper.Engine;
			}
		}

		public bool HasRelatedBundle
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).HasRelatedBundle;
			}
		}

		public Dictionary<string, Version> RelatedBundleDictionary
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).RelatedBundleDictionary;
			}
		}

		public bool IsDowngrade
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).IsDowngrade;
			}
		}

		public InstallationState State
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).State;
			}
		}

		public LaunchAction PlannedAction
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).PlannedAction;
			}
		}

		public RequestState RelatedBundleAction
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).RelatedBundleAction;
			}
			// Writes through to the P6ProBA instance, so a screen's choice for related bundles is
			// held by the bootstrapper application rather than here.
			set
			{
				(this.Bootstrapper as P6ProBA).RelatedBundleAction = value;
			}
		}

		public Bundle BundleData
		{
			get
			{
				return (this.Bootstrapper as P6ProBA).BundleData;
			}
		}

		public void InvokePlan(LaunchAction LaunchAction)
		{
			(this.Bootstrapper as P6ProBA).InvokePlan(LaunchAction);
		}

		public void CloseBootstrapperApplication()
		{
			(this.Bootstrapper as P6ProBA).CloseBootstrapperApplication();
		}

		private BootstrapperApplication _bootstrapper;
	}
}
