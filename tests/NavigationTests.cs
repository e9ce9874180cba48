/*
 * Tests of NavigationService: moves by name, by type and backwards, and its error paths.
 */
using P6ProBootstrapperApplication;
using Primavera.Deployment.Bootstrapper.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
	public class NavigationTests
	{
		private class First : IPageViewModel
		{
		}

		private class Second : IPageViewModel
		{
		}

		private class Navigation : NavigationService
		{
			public string Current
			{
				get
				{
					return this._currentViewName;
				}
			}
		}

		[Fact]
		public void NavigatesByNameByTypeAndBackwards()
		{
			Navigation navigation = new Navigation();
			navigation.Register<First>("first");
			navigation.Register<Second>("second");
			List<string> seen = new List<string>();
			navigation.BeginNavigation += (sender, e) => seen.Add("begin " + navigation.Current + ">" + e.NewViewName);
			navigation.EndNavigation += (sender, e) => seen.Add("end " + navigation.Current + " " + e.OldViewType?.Name + ">" + e.NewViewType.Name);
			navigation.NavigateTo("first");
			navigation.NavigateTo<Second>();
			navigation.NavigateBackwards();
			Assert.Equal(new[] { "begin >first", "end first >First", "begin first>second", "end second First>Second", "begin second>first", "end first Second>First" }, seen);
		}

		[Fact]
		public void RejectsDuplicatesUnknownNamesAndEmptyHistory()
		{
			NavigationService navigation = new NavigationService();
			navigation.Register<First>("first");
			Assert.Throws<ArgumentException>(() => navigation.Register<Second>("first"));
			Assert.Throws<InvalidOperationException>(() => navigation.NavigateTo("second"));
			navigation.NavigateTo("first");
			Assert.Throws<InvalidOperationException>(() => navigation.NavigateBackwards());
		}
	}
}
