/*
 * Holds page view model types registered by unique name, the current page, and a stack of earlier
 * pages. Pages must be registered before any NavigateTo call finds them. Each move raises
 * BeginNavigation, switches the current page, then raises EndNavigation with the same arguments.
 */
using Primavera.Deployment.Bootstrapper.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace P6ProBootstrapperApplication
{
	public class NavigationService : INavigationService
	{
		public NavigationService()
		{
		}

		public void NavigateTo(string Name)
		{
			// First throws InvalidOperationException when no page was registered under this name.
			this.DoNavigation(this._vmDict.First(x => x.Key == Name), true);
		}

		public void Register<PageViewModel>(string Name) where PageViewModel : IPageViewModel
		{
			if (this._vmDict.ContainsKey(Name))
			{
				throw new ArgumentException(string.Format("ViewModelName {0} already registered", Name));
			}
			this._vmDict.Add(Name, typeof(PageViewModel));
		}

		protected virtual void OnNavigationEvent(EventHandler<BootstrapperNavigationEventArgs> handler, BootstrapperNavigationEventArgs e)
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public event EventHandler<BootstrapperNavigationEventArgs> BeginNavigation;

		public event EventHandler<BootstrapperNavigationEventArgs> EndNavigation;

		public void NavigateTo<PageViewModel>() where PageViewModel : IPageViewModel
		{
			// When one type is registered under several names, the first pair the dictionary
			// enumerates is used.
			this.DoNavigation(this._vmDict.First(x => x.Value == typeof(PageViewModel)), true);
		}

		private void DoNavigation(KeyValuePair<string, Type> newPage, bool AddToHistory = true)
		{
			// The first navigation has an empty current name, so nothing is pushed. Going A, B, C
			// pushes A then B.
			if (!string.IsNullOrEmpty(this._currentViewName) && this._currentViewType != null && AddToHistory)
			{
				this._history.Push(new KeyValuePair<string, Type>(this._currentViewName, this._currentViewType));
			}
			BootstrapperNavigationEventArgs e = new BootstrapperNavigationEventArgs(this._currentViewName, newPage.Key, this._currentViewType, newPage.Value);
			this.OnNavigationEvent(this.BeginNavigation, e);
			// Begin handlers see the old current page; End handlers run after the switch.
			this._currentViewName = newPage.Key;
			this._currentViewType = newPage.Value;
			this.OnNavigationEvent(this.EndNavigation, e);
		}

		public void NavigateBackwards()
		{
			// Stack.Pop throws InvalidOperationException on empty history. Returning from C to B
			// pops B and pushes nothing, leaving A on the stack.
			this.DoNavigation(this._history.Pop(), false);
		}

		protected string _currentViewName = string.Empty;

		protected Type _currentViewType;

		protected Dictionary<string, Type> _vmDict = new Dictionary<string, Type>();

		protected Stack<KeyValuePair<string, Type>> _history = new Stack<KeyValuePair<string, Type>>();
	}
}
