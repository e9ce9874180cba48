/*
 * A stand-in for the Burn engine: loads the application as Burn does and runs its setup on the related
 * bundles given as id=version. Engine calls run the method of the same name here.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;

namespace Burn
{
	public class BurnEngine : RealProxy
	{
		public BurnEngine(string[] args) : base(typeof(IBootstrapperEngine))
		{
			this._name = args[1];
			this._version = Version.Parse(args[2]);
			this.RelatedBundles = args.Skip(3).Select(x => x.Split('=')).ToDictionary(x => x[0], x => Version.Parse(x[1]));
			object command = new Command();
			typeof(Command).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, Enum.Parse(typeof(LaunchAction), args[0]));
			Command launch = (Command)command;
			this.Application = new BootstrapperApplicationFactory().Create((IBootstrapperEngine)this.GetTransparentProxy(), ref launch);
		}

		public static int Main(string[] args)
		{
			return new BurnEngine(args).Run();
		}

		public Dictionary<string, Version> RelatedBundles { get; }

		public IBootstrapperApplication Application { get; }

		public int Run()
		{
			this.Application.OnStartup();
			this._quit.WaitOne();
			this.Application.OnShutdown();
			return this._exitCode;
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			object[] args = call.Args;
			object result = this.GetType().GetMethod(call.MethodName).Invoke(this, args);
			return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
		}

		public void Log(LogLevel level, string wzMessage)
		{
			Console.WriteLine("{0}: {1}", level, wzMessage);
		}

		// Serves WixBundleName; the length needed counts the null.
		public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
		{
			// This stub gives the bundle name for any variable name, unlike Burn, which returns
			// the value of the named variable.
			int needed = this._name.Length + 1;
			if (pcchValue < needed)
			{
				pcchValue = needed;
				return unchecked((int)0x800700EA);
			}
			Marshal.Copy((this._name + "\0").ToCharArray(), 0, wzValue, needed);
			pcchValue = this._name.Length;
			return 0;
		}

		public int GetVariableVersion(string wzVariable, out long pqwValue)
		{
			// This stub likewise gives the bundle version for any variable name.
			pqwValue = Engine.VersionToLong(this._version);
			return 0;
		}

		public void Detect(IntPtr hwndParent)
		{
			foreach (KeyValuePair<string, Version> bundle in this.RelatedBundles)
			{
				// Every related bundle is reported here with RelationType.Upgrade, where Burn
				// reports the relation it actually found.
				this.Application.OnDetectRelatedBundle(bundle.Key, RelationType.Upgrade, string.Empty, false, Engine.VersionToLong(bundle.Value), bundle.Value > this._version ? RelatedOperation.Downgrade : bundle.Value < this._version ? RelatedOperation.MajorUpgrade : RelatedOperation.None);
			}
			this.Application.OnDetectComplete(0);
		}

		public void Plan(LaunchAction action)
		{
			foreach (string id in this.RelatedBundles.Keys)
			{
				RequestState state = this.RelatedBundles[id] < this._version ? RequestState.Absent : RequestState.None;
				this.Application.OnPlanRelatedBundle(id, ref state);
				if (state == RequestState.Absent)
				{
					this._removals.Add(id);
				}
				Console.WriteLine("Planned {0}: {1}", id, state);
			}
			this.Application.OnPlanComplete(0);
		}

		public void Apply(IntPtr hwndParent)
		{
			// Nothing is installed here: Apply only drops the bundles that were planned Absent,
			// where Burn carries out the plan.
			foreach (string id in this._removals)
			{
				this.RelatedBundles.Remove(id);
				Console.WriteLine("Removed {0}", id);
			}
			this.Application.OnApplyComplete(0, ApplyRestart.None);
		}

		public void Quit(int dwExitCode)
		{
			this._exitCode = dwExitCode;
			this._quit.Set();
		}

		private string _name;

		private Version _version;

		private List<string> _removals = new List<string>();

		private int _exitCode;

		private ManualResetEvent _quit = new ManualResetEvent(false);
	}
}
