// Stands in for RM's Win32 program (Delphi, not here), which loads SOF004 through COM: it gives
// SofintInterop an MDI frame of its own, signs in with SyncContext, then calls SofintInterop's methods
// from standard input, one a line: the method's name, then its own arguments separated by tabs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace SOF004.Example
{
	public static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the thread that creates its windows.
		/// </summary>
		[STAThread]
		public static void Main(String[] args)
		{
			Form frame = new Form();
			frame.Text = "RM";
			frame.IsMdiContainer = true;
			frame.Show();

			//  What the host fills in itself: command line (connStr, codUsuario, contextStr) and MDI frame
			Dictionary<String, object> host = new Dictionary<String, object>();
			host["productName"] = "RM";
			host["mdiHandle"] = frame.Handle.ToInt32();
			host["mdiLeft"] = frame.ClientRectangle.Left;
			host["mdiTop"] = frame.ClientRectangle.Top;
			host["mdiWidth"] = frame.ClientRectangle.Width;
			host["mdiHeight"] = frame.ClientRectangle.Height;
			host["connStr"] = args[0];
			host["codUsuario"] = args[1];
			host["contextStr"] = args[2];

			SofintInterop interop = new SofintInterop();
			interop.SyncContext(frame.Handle.ToInt32(), args[0], args[1], args[2]);

			String line;
			while ((line = Console.ReadLine()) != null)
			{
				String[] fields = line.Split('\t');
				try
				{
					// An unknown name gives null, so the next line throws and the message is
					// printed below. An overloaded name throws AmbiguousMatchException.
					MethodInfo method = typeof(SofintInterop).GetMethod(fields[0]);
					List<object> values = new List<object>();
					int next = 1;
					foreach (ParameterInfo parameter in method.GetParameters())
					{
						// Host values fill the parameters of the same name. Only the remaining
						// parameters take the line's fields, in order.
						if (host.ContainsKey(parameter.Name))
						{
							values.Add(host[parameter.Name]);
						}
						else
						{
							//  An empty field comes as null, as Delphi's empty WideString does
							String field = next < fields.Length ? fields[next] : "";
							next++;
							// Invoke passes a zero-initialized value for null, so an empty field
							// for an int parameter gives 0.
							values.Add(field == "" ? null : Convert.ChangeType(field, parameter.ParameterType));
						}
					}
					object result = method.Invoke(interop, values.ToArray());
					if (method.ReturnType != typeof(void))
					{
						Console.WriteLine(result);
					}
				}
				catch (TargetInvocationException e)
				{
					// Print the exception the called method threw, not the reflection wrapper
					// around it.
					Console.WriteLine(e.InnerException.Message);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}

			// More than one open form means an action window is still up. Only then run the
			// message loop, until the frame closes.
			if (Application.OpenForms.Count > 1)
			{
				Application.Run(frame);
			}
		}
	}
}
