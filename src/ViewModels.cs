/*
 * The setup's stages and bundle, and the interfaces and event arguments of the model and navigation.
 */
using System;

namespace Primavera.Deployment.Bootstrapper.ViewModels
{
	/// <summary>
	/// Stages in the order P6ProBA sets them; Failed takes the place of the next stage whenever a
	/// completion status is negative.
	/// </summary>
	public enum InstallationState
	{
		Detecting,
		Detected,
		Planning,
		Applying,
		Applied,
		Failed
	}

	/// <summary>
	/// Filled in P6ProBA.Run from the WixBundleName and WixBundleVersion variables.
	/// </summary>
	public class Bundle
	{
		public string Name { get; set; }

		public Version Version { get; set; }
	}
}

namespace Primavera.Deployment.Bootstrapper.ViewModels.Interfaces
{
	public interface IModel
	{
	}

	public interface INavigationService
	{
	}

	public interface IPageViewModel
	{
	}

	public interface IInteractiveApplication
	{
	}

	/// <summary>
	/// The tests read OldViewName and NewViewName on BeginNavigation, and NewViewType on
	/// EndNavigation.
	/// </summary>
	public class BootstrapperNavigationEventArgs : EventArgs
	{
		public BootstrapperNavigationEventArgs(string oldViewName, string newViewName, Type oldViewType, Type newViewType)
		{
			this.OldViewName = oldViewName;
			this.NewViewName = newViewName;
			this.NewViewType = newViewType;
		}

		public string OldViewName { get; }

		public string NewViewName { get; }

		public Type NewViewType { get; }
	}
}
