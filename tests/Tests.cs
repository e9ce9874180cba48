/*
 * Tests of navigation, and of setups run by the stand-in Burn and read through Model.
 */
using Burn;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using P6ProBootstrapperApplication;
using Primavera.Deployment.Bootstrapper.ViewModels;
using Primavera.Deployment.Bootstrapper.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
	public class Tests
	{
		/// <summary>
		/// Empty page types, registered only so that navigation has view types to report.
		/// </summary>
		private class First : IPageViewModel
		{
		}

		private class Second : IPageViewModel
		{
		}

		[Fact]
		public void NavigatesAndRejectsEmptyHistoryAndDuplicateNames()
		{
			NavigationService navigation = new NavigationService();
			navigation.Register<First>("first");
			navigation.Register<Second>("second");
			List<string> seen = new List<string>();
			navigation.BeginNavigation += (sender, e) => seen.Add(e.OldViewName + ">" + e.NewViewName);
			navigation.EndNavigation += (sender, e) => seen.Add(e.NewViewType.Name);
			navigation.NavigateTo("first");
			navigation.NavigateTo<Second>();
			navigation.NavigateBackwards();
			// The first NavigateTo has no old view name, so it gives ">first". Each move adds a
			// Begin entry and then an End entry, and going back from second returns to first.
			Assert.Equal(new[] { ">first", "First", "first>second", "Second", "second>first", "First" }, seen);
			// After that single step back the history is empty, so another step back throws.
			Assert.Throws<InvalidOperationException>(() => navigation.NavigateBackwards());
			// A name that is already registered is rejected, even for a different page type.
			Assert.Throws<ArgumentException>(() => navigation.Register<Second>("first"));
		}

		private static BurnEngine Load(string related, out Model model)
		{
			// The arguments are the launch action, bundle name and bundle version, then one
			// related bundle given as id=version.
			BurnEngine burn = new BurnEngine(new[] { "Install", "Demo Suite", "2.0.0.0", related });
			model = new Model((BootstrapperApplication)burn.Application);
			return burn;
		}

		[Fact]
		public void InstallRemovesAnEarlierBundle()
		{
			BurnEngine burn = Load("earlier=1.5.0.0", out Model model);
			Assert.Equal(0, burn.Run());
			Assert.Equal(new object[] { true, new Version(1, 5, 0, 0), false, LaunchAction.Install, InstallationState.Applied, "Demo Suite", new Version(2, 0, 0, 0), 0 }, new object[] { model.HasRelatedBundle, model.RelatedBundleDictionary["earlier"], model.IsDowngrade, model.PlannedAction, model.State, model.BundleData.Name, model.BundleData.Version, model.Result });
			Assert.Empty(burn.RelatedBundles);
		}

		[Fact]
		public void PlansTheRelatedBundleActionChosenThroughModel()
		{
			BurnEngine burn = Load("earlier=1.5.0.0", out Model model);
			// None overrides the Absent that the engine proposes for an earlier version, so Apply
			// removes nothing.
			model.RelatedBundleAction = RequestState.None;
			burn.Run();
			Assert.NotEmpty(burn.RelatedBundles);
		}
	}
}
