/*
 * Acts as a COM-facing bridge that lets a host program run library actions, SQL queries and
 * methods found by reflection, passing connection string, user code and context string on most
 * calls. EnsureContextSyncronized compares these with the values remembered from the last sync and
 * logs in again only when something changed or the session is no longer authenticated. Types are
 * resolved by name, either through RMSBroker or by loading an assembly file, and cached by
 * upper-cased type name when CreateClassInstance keeps an instance for later ExecuteMethod calls.
 * Forms opened through RMSApplication.ShowForm are reparented into the host window whose handle
 * and bounds Execute receives.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Reflection;

using RM.Lib;
using RM.Lib.Data;
using RM.Lib.WinForms;
using RM.Lib.Client;
using SOF004.Properties;

namespace SOF004
{
	/// <summary>
	/// COM clients create this class through its public parameterless constructor, which also hooks
	/// the assembly resolver.
	/// </summary>
	[ComVisible(true)]
	public class SofintInterop
	{
		#region Win32 Imports

		/// <summary>
		/// Used by ShowForm to embed a form in the host window, and by FormClosed to detach it
		/// again.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SetParent(IntPtr clientHandle, IntPtr parentHandle);

		/// <summary>
		/// Returns keyboard focus to the host window after an embedded form closes.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SetFocus(IntPtr handle);
		#endregion

		#region Private classes

		/// <summary>
		/// A cache entry holding the resolved Type, the assembly path that was used, and an
		/// optional instance that ExecuteMethod reuses until DisposeClassInstance clears it.
		/// </summary>
		private class RMSInteropClassInfo
		{
			private String _assemblyName;
			/// <summary>
			/// Null means ExecuteMethod creates a temporary object on each call and disposes it
			/// afterwards.
			/// </summary>
			private object _instance;
			private Type _type;

			public RMSInteropClassInfo()
			{ }

			public RMSInteropClassInfo(Type pType, String pAssemblyName)
				: this()
			{
				Type = pType;
				AssemblyName = pAssemblyName;
			}

			public string AssemblyName
			{
				get { return _assemblyName; }
				set { _assemblyName = value; }
			}
			public object Instance
			{
				get { return _instance; }
				set { _instance = value; }
			}
			public Type Type
			{
				get { return _type; }
				set { _type = value; }
			}
			#region read only props

			/// <summary>
			/// This is the simple name without namespace, upper-cased: "A.B.Foo" gives "FOO".
			/// </summary>
			public string TypeName
			{
				get { return Type.Name.ToUpper(); }
			}
			#endregion
		}

		private Form testeform;
		#endregion

		#region private fields

		/// <summary>
		/// The host window handle and bounds are set by Execute or SyncContext and read by ShowForm
		/// and FormClosed.
		/// </summary>
		private IntPtr _mdiHandle;
		private int _mdiWidth;
		private int _mdiHeight;
		private int _mdiLeft;
		private int _mdiTop;
		private RM.Lib.Data.DbServices DBS;
		/// <summary>
		/// Keeps ShowForm from being assigned to RMSApplication.ShowForm again on later Execute
		/// calls.
		/// </summary>
		private bool _handleFormSeted = false;
		/// <summary>
		/// These three start as null, so the first call with non-null arguments always syncs the
		/// context.
		/// </summary>
		private string LastCodUsuario = null;
		private string LastConnStr = null;
		private string LastContextStr = null;
		/// <summary>
		/// Keys are upper-cased full type names, so lookups ignore case. Only CreateClassInstance
		/// adds entries, and DisposeClassInstance removes them.
		/// </summary>
		private Dictionary<string, RMSInteropClassInfo> TypeNameCacheList = new Dictionary<string, RMSInteropClassInfo>();
		#endregion

		#region Constructors

		public SofintInterop()
		{
			// The handler is added once per instance, so each new SofintInterop adds another
			// resolver to the AppDomain.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			Application.EnableVisualStyles();
			new XmlSerializer(typeof(System.SerializableAttribute));
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Calls DoSyncContext directly rather than EnsureContextSyncronized, so the context is
		/// synced on every call.
		/// </summary>
		public bool CheckEmergencyKey(String connStr, String codUsuario, String contextStr)
		{
			DoSyncContext(connStr, codUsuario, contextStr);
			return RMSEmergencyKey.CheckEmergencyKey();
		}

		/// <summary>
		/// Sets the product name before syncing, then returns the integer result of
		/// RMSInitialKey.CheckStartPsw.
		/// </summary>
		public int CheckStartPsw(String productName, String connStr, string codUsuario, String contextStr)
		{
			RMSApplication.ProductName = productName;
			DoSyncContext(connStr, codUsuario, contextStr);
			return RMSInitialKey.CheckStartPsw();
		}

		/// <summary>
		/// Removes every ';'-separated segment that begins with PROVIDER (any case) and joins the
		/// rest with ';'. For example, "Provider=X;Data Source=s;Initial Catalog=d" becomes "Data
		/// Source=s;Initial Catalog=d".
		/// </summary>
		static private String ConvertToADONET(String connStrWin32)
		{
			StringBuilder result = new StringBuilder();
			String[] args = connStrWin32.Split(new char[] { ';' });
			for (int i = 0; i < args.Length; i++)
			{
				if (!args[i].ToUpper().StartsWith("PROVIDER"))
				{
					if (result.Length > 0)
					{
						result.Append(";");
					}
					result.Append(args[i]);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Resolves the type with caching enabled and stores a new instance in the cache entry.
		/// With no assembly name the broker creates the object from the type name; otherwise the
		/// default constructor is used through Activator.
		/// </summary>
		public void CreateClassInstance(String productName, String connStr, String codUsuario, String contextStr,
										String assemblyName, String fullTypeName)
		{
			RMSApplication.ProductName = productName;
			EnsureContextSyncronized(connStr, codUsuario, contextStr);

			RMSInteropClassInfo classCache = InternalGetType(fullTypeName, ref assemblyName, true);

			// InternalGetType adds only found types to the cache, so a null Type here means
			// nothing was cached.
			if (classCache.Type == null)
			{
				throw new Exception(String.Format(Resources.SLibOTipo0NaoFoiEncontradoNoAssembly, fullTypeName));
			}

			if (String.IsNullOrEmpty(assemblyName))
			{
				classCache.Instance = RMSBroker.CreateLocalObject(fullTypeName);
			}
			else
			{
				classCache.Instance = Activator.CreateInstance(classCache.Type);
			}
		}

		/// <summary>
		/// Called when the runtime cannot find an assembly. It uses the LibPath app setting if
		/// present, otherwise a guessed folder next to this DLL. Returning null lets the load fail
		/// as usual.
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			//  Try to get Lib path from .config file 
			String libPath = null;
			NameValueCollection AppSettingsAll = ConfigurationManager.AppSettings;
			if (AppSettingsAll != null && AppSettingsAll.Count > 0)
			{
				libPath = AppSettingsAll["LibPath"];
			}

			//  If unable to get from .config, try to guess:
			//  .../RM.NET
			//  .../Host/Sof004.DLL
			//  or
			//  .../Bin/RM.NET
			//  .../Bin/Sof004.DLL
			if (String.IsNullOrEmpty(libPath))
			{
				String thisDllPath = this.GetType().Assembly.Location;
				// For a DLL in ...\Host, this gives ...\RM.NET, a sibling folder of Host.
				libPath = "..\\RM.NET";

				String thisDllDir = System.IO.Path.GetDirectoryName(thisDllPath);
				libPath = System.IO.Path.Combine(thisDllDir, libPath);

				//  RM.NET directory not found, go a level upper
				if (!System.IO.Directory.Exists(libPath))
				{
					// Combining with "." falls back to the DLL's own folder.
					libPath = ".";
					libPath = System.IO.Path.Combine(thisDllDir, libPath);
				}
			}

			//  Try to search on a DLL in Lib directory
			String tempDllPath = GetAssemblyDir(args.Name, libPath);
			if (!String.IsNullOrEmpty(tempDllPath))
			{
				return Assembly.LoadFrom(tempDllPath);
			}

			return null;
		}

		/// <summary>
		/// The lookup does not add to the cache. The cache entry is removed even when the type was
		/// not found, and removing a missing key does nothing.
		/// </summary>
		public void DisposeClassInstance(String productName, String connStr, String codUsuario, String contextStr,
										 String assemblyName, String fullTypeName)
		{
			RMSApplication.ProductName = productName;
			EnsureContextSyncronized(connStr, codUsuario, contextStr);
			RMSInteropClassInfo classCache = InternalGetType(fullTypeName, ref assemblyName, false);

			if (classCache.Type != null && classCache.Instance != null)
			{
				if (classCache.Instance is IDisposable)
				{
					(classCache.Instance as IDisposable).Dispose();
				}
				classCache.Instance = null;
			}

			TypeNameCacheList.Remove(fullTypeName.ToUpper());
		}

		/// <summary>
		/// A SocketException is traced and answered by calling RMSBroker.StartHost, then swallowed,
		/// so the caller goes on without an error. In that case RMSSession.mdiHandle is not
		/// updated.
		/// </summary>
		private void DoSyncContext(string connStr, string codUsuario, string contextStr)
		{
			try
			{
				SyncContextSt(connStr, codUsuario, contextStr);
				RMSSession.mdiHandle = _mdiHandle;
			}
			catch (System.Net.Sockets.SocketException sckEx)
			{
				System.Diagnostics.Trace.Write(sckEx.Message);
				System.Diagnostics.Trace.Write("Host.exe será re-iniciado.");
				RMSBroker.StartHost();
			}
		}

		private void EnsureContextSyncronized(string connStr, string codUsuario, string contextStr)
		{
			// A re-sync happens if any argument differs from the last sync, if the session's user
			// differs from codUsuario, or if the session is no longer authenticated.
			if (connStr != LastConnStr || codUsuario != LastCodUsuario ||
				(RMSSession.Context != null && RMSSession.Context.CodUsuario != codUsuario) ||
				contextStr != LastContextStr ||
				!RMSContextManager.IsAuthenticated())
			{
				DoSyncContext(connStr, codUsuario, contextStr);

				// These are stored even when DoSyncContext swallowed a socket error, so an
				// identical next call will not retry unless authentication is missing.
				LastConnStr = connStr;
				LastCodUsuario = codUsuario;
				LastContextStr = contextStr;
			}
		}

		/// <summary>
		/// The parameters string is split on ';' into separate values. This method does not sync
		/// the context. The single result table is returned as XML without schema.
		/// </summary>
		public String ExecSQL(String sql, int codColigada, String codSistema, String codUsuario, String parameters)
		{
			IRMSConsSQLExecServer service = RMSBroker.CreateServer<IRMSConsSQLExecServer>("RMSConsSQLExecServer");
			DataSet result = new DataSet();

			if (!string.IsNullOrEmpty(parameters))
			{
				result.Tables.Add(service.ExecSQL(sql, codColigada, codSistema, codUsuario, parameters.Split(new char[] { ';' })));
			}
			else
			{
				result.Tables.Add(service.ExecSQL(sql, codColigada, codSistema, codUsuario, new object[] { }));
			}

			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);

			result.WriteXml(sw, XmlWriteMode.IgnoreSchema);

			return sb.ToString();

		}

		/// <summary>
		/// Stores the host window geometry, registers ShowForm once, syncs the context and runs the
		/// named action. RMSAbortException is swallowed silently, and any other error is wrapped in
		/// RMSApplicationException.
		/// </summary>
		public void Execute(String productName, int mdiHandle, int mdiLeft, int mdiTop, int mdiWidth, int mdiHeight,
							String connStr, String codUsuario, String contextStr,
							String actionName, String actionParams)
		{
			try
			{
				RMSApplication.ProductName = productName;
				if (!_handleFormSeted)
				{
					RMSApplication.ShowForm = new ShowFormHandler(ShowForm);
					_handleFormSeted = true;
				}
				_mdiHandle = new IntPtr(mdiHandle);
				_mdiLeft = mdiLeft;
				_mdiTop = mdiTop;
				_mdiWidth = mdiWidth;
				_mdiHeight = mdiHeight;
				EnsureContextSyncronized(connStr, codUsuario, contextStr);

				// When there are no parameters, the overload that takes only the action name is
				// used.
				if (String.IsNullOrEmpty(actionParams))
				{
					RMSApplication.Execute(actionName);
				}
				else
				{
					RMSApplication.Execute(actionName, actionParams);
				}
			}
			catch (Exception e)
			{
				if (!(e is RMSAbortException))
				{
					throw new RMSApplicationException(RMSException.GetExceptionText(e), e);
				}
			}
		}

		/// <summary>
		/// Resolves the type, picks a target object, chooses a public method whose parameters
		/// accept the ';'-separated values, converts them and invokes it. The result comes back as
		/// a string, and "" is returned when the call was aborted.
		/// </summary>
		public string ExecuteMethod(string productName, String connStr, String codUsuario, String contextStr,
										String assemblyName, String fullTypeName,
										String methodName, String methodParameters)
		{
			try
			{
				RMSApplication.ProductName = productName;
				EnsureContextSyncronized(connStr, codUsuario, contextStr);
				//  Search method...
				RMSInteropClassInfo classCache = InternalGetType(fullTypeName, ref assemblyName, false);

				if (classCache.Type == null)
				{
					throw new Exception(String.Format(Resources.SLibOTipo0NaoFoiEncontradoNoAssembly, fullTypeName));
				}

				// A cached instance from CreateClassInstance is preferred. Otherwise a temporary
				// object is created, and the finally block disposes it.
				object targetObject = null;
				if (classCache.Instance != null)
				{
					targetObject = classCache.Instance;
				}
				else
				{
					if (String.IsNullOrEmpty(assemblyName))
					{
						targetObject = RMSBroker.CreateLocalObject(fullTypeName);
					}
					else
					{
						targetObject = Activator.CreateInstance(classCache.Type);
					}
				}

				try
				{
					MethodInfo mi = GetMethod(classCache, methodName, methodParameters);

					if (mi == null)
					{
						throw new Exception(String.Format(Resources.SLibOMetodo0NaoFoiEncontradoNaClasse, methodName));
					}

					List<object> paramList = new List<object>();
					ParameterInfo[] miParamList = mi.GetParameters();
					// Null means zero values, but an empty string splits into one empty value,
					// which only matches a one-parameter method.
					string[] paramValues = methodParameters == null ? new string[] { } : methodParameters.Split(new char[] { ';' });

					if (miParamList.Length != paramValues.Length)
					{
						throw new Exception(String.Format(Resources.SLibONumeroDeParametrosInformadosEDiferenteDoNumeroDeParametrosDoMetodo0, methodName));
					}

					//  Convert parameter values to correct types
					List<String> errList = new List<string>();
					// Each value is converted with Convert.ChangeType. Failures are collected
					// rather than thrown, so every invalid parameter is reported in one message.
					for (int i = 0; i < miParamList.Length; i++)
					{
						try
						{
							paramList.Add(Convert.ChangeType(paramValues[i], miParamList[i].ParameterType));
						}
						catch
						{
							errList.Add(String.Format(Resources.SLibOValorInformadoDoParametros0NaoEValido, miParamList[i].Name));
						}
					}

					if (errList.Count == 0)
					{
						// When the method returns null, Convert.ToString gives "".
						return Convert.ToString(mi.Invoke(targetObject, paramList.ToArray()));
					}
					else
					{
						// The message starts with the header text, followed by one line per
						// invalid parameter.
						StringBuilder sb = new StringBuilder(Resources.SLibUmOuMaisValoresDeParametrosInformadosNaoSaoValidos);
						foreach (String s in errList)
						{
							sb.AppendLine();
							sb.Append(s);
						}
						throw new Exception(sb.ToString());
					}
				}
				finally
				{
					//  Se não existe uma instância no cache para o tipo OBJECT, então, dispose & destroy ele!
					if (classCache.Instance == null && targetObject != null && targetObject is IDisposable)
					{
						(targetObject as IDisposable).Dispose();
					}
				}
			}
			catch (Exception e)
			{
				// An RMSAbortException falls through to the final return of "".
				if (!(e is RMSAbortException))
				{
					throw new RMSApplicationException(RMSException.GetExceptionText(e), e);
				}
			}
			return "";
		}

		public void ExecuteScripts(String codUsuario)
		{
		}

		/// <summary>
		/// Detaches the closed form from the host window and gives focus back to it.
		/// </summary>
		private void FormClosed(object sender, FormClosedEventArgs e)
		{
			Form form = (Form)sender;
			SetParent(form.Handle, IntPtr.Zero);
			SetFocus(_mdiHandle);
		}

		/// <summary>
		/// Strips everything from the first comma on and appends ".dll" if missing. It then
		/// searches the top level of searchPath, and after that either Custom with all its
		/// subfolders or, only when Custom does not exist, the top level of Bin. It returns the
		/// first match, or "" if nothing is found or a folder disappears during the search.
		/// </summary>
		private String GetAssemblyDir(String assemblyName, String searchPath)
		{
			//  assemblyName may be passes whith version info
			//  e.g. RM.Lib.Data, Version=9.47.127.2, Culture=neutral, PublicKeyToken=null
			//  remove version info and culture info for dll search
			String assemblyNameBase = assemblyName;
			int indexFind = assemblyName.IndexOf(",");
			if (indexFind > -1)
			{
				assemblyNameBase = assemblyName.Substring(0, indexFind);
			}


			if (!assemblyNameBase.ToLower().EndsWith(".dll"))
				assemblyNameBase += ".dll";

			String[] assemblies = null;
			try
			{
				if (Directory.Exists(searchPath))
				{
					//  Search first level
					assemblies = Directory.GetFiles(searchPath, assemblyNameBase, SearchOption.TopDirectoryOnly);
					if (assemblies.Length > 0)
					{
						return assemblies[0];
					}
					else
					{
						//  search on Custom dir (with all subfolders)
						//  Check for Custom dir (no Locais or Webs)
						if (Directory.Exists(searchPath + "\\Custom"))
						{
							// When Custom exists, Bin is never searched, even if Custom has no
							// match.
							searchPath = searchPath + "\\Custom";
							assemblies = Directory.GetFiles(searchPath, assemblyNameBase, SearchOption.AllDirectories);
							if (assemblies.Length > 0)
							{
								return assemblies[0];
							}
						}
						else if (Directory.Exists(searchPath + "\\Bin"))  // search only in Bin dir      
						{
							searchPath = searchPath + "\\Bin";
							assemblies = Directory.GetFiles(searchPath, assemblyNameBase, SearchOption.TopDirectoryOnly);
							if (assemblies.Length > 0)
							{
								return assemblies[0];
							}
						}
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
			}
			return "";
		}

		public string GetExtSecurity(String tabela, bool prefixTable, int codColigada, bool allowGlobal,
										 String codSistema, String codUsuario)
		{
			String extSecurity = RMSBroker.CreateServer<IRMSSecurityUtilsServer>("RMSSecurityUtilsServer").
											GetExtSecurity(tabela, prefixTable, codColigada, allowGlobal,codSistema, codUsuario);
			if (!String.IsNullOrEmpty(extSecurity))
			{
				// Only a non-empty result is wrapped in parentheses; null or empty is returned
				// unchanged.
				extSecurity = "(" + extSecurity + ")";
			}
			return extSecurity;
		}

		/// <summary>
		/// Takes the public instance and static methods whose name matches exactly
		/// (case-sensitive). It keeps those with the same parameter count whose every value
		/// converts to the parameter type, and returns the first survivor or null. When overloads
		/// compete, such as "5" fitting both int and string, the order from GetMethods decides, and
		/// that order is not guaranteed.
		/// </summary>
		private MethodInfo GetMethod(RMSInteropClassInfo classCache, String methodName, String methodParameters)
		{
			MethodInfo retMi = null;

			MethodInfo[] miList = Array.FindAll<MethodInfo>(classCache.Type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public),
															delegate(MethodInfo item) { return item.Name.Equals(methodName); });

			//  filtra a lista de methodos com mesmo nome para encontrar um que bata com os parâmetros
			if (miList.Length > 0)
			{
				string[] paramValues = methodParameters == null ? new string[] { } : methodParameters.Split(new char[] { ';' });

				miList = Array.FindAll<MethodInfo>(miList,
					delegate(MethodInfo item)
					{
						ParameterInfo[] miParamList = item.GetParameters();

						bool sameParameterQtd = paramValues.Length.Equals(miParamList.Length);
						bool valuesOk = false;
						if (sameParameterQtd)
						{
							//  retorna true se não tem parametros
							if (paramValues.Length == 0)
								return true;

							//  Verify if all parameters can be converted to method type
							for (int i = 0; i < miParamList.Length; i++)
							{
								try
								{
									Convert.ChangeType(paramValues[i], miParamList[i].ParameterType);
									valuesOk = true;
								}
								catch
								{
									valuesOk = false;
									break;
								}
							}
						}
						return (sameParameterQtd && valuesOk);
					});

				if (miList.Length > 0)
					retMi = miList[0];
			}

			return retMi;
		}

		public static string GetWorkStationID()
		{
			return RMSUtils.GetWorkStationID();
		}

		public void Idle()
		{
			RMSApplication.DoIdle();
		}

		/// <summary>
		/// On a cache hit, returns the entry and overwrites assemblyName with the cached path. On a
		/// miss, an empty name resolves through the broker, and a bare file name is first located
		/// under ActionsPath. A type that is not found leaves Type null, and such entries are never
		/// cached.
		/// </summary>
		private RMSInteropClassInfo InternalGetType(string typeName, ref string assemblyName, bool addToCache)
		{
			if (!TypeNameCacheList.ContainsKey(typeName.ToUpper()))
			{
				Type classType = null;
				if (String.IsNullOrEmpty(assemblyName))
				{
					classType = RMSBroker.GetObjectType(typeName);
				}
				else
				{
					if (!assemblyName.Contains(Convert.ToString(Path.DirectorySeparatorChar)))
					{
						assemblyName = RMSBroker.GetAssemblyDir(assemblyName, RMSBroker.Params.ActionsPath);
					}
					classType = Assembly.LoadFrom(assemblyName).GetType(typeName);
				}

				RMSInteropClassInfo classCache = new RMSInteropClassInfo(classType, assemblyName);

				if (addToCache)
				{
					if (classType != null && !TypeNameCacheList.ContainsKey(typeName.ToUpper()))
					{
						TypeNameCacheList.Add(typeName.ToUpper(), classCache);
					}
				}

				return classCache;
			}
			else
			{
				assemblyName = TypeNameCacheList[typeName.ToUpper()].AssemblyName;
				return TypeNameCacheList[typeName.ToUpper()];
			}
		}

		/// <summary>
		/// Looks only in ..\RM.NET beside this DLL. When nothing is found, it shows a message box
		/// unless the requested name contains "resource".
		/// </summary>
		private Assembly NOVO_CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			String libPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location), @"..\RM.NET");

			String tempDllPath = GetAssemblyDir(args.Name, libPath);
			if (String.IsNullOrEmpty(tempDllPath) && args.Name.IndexOf("resource", StringComparison.InvariantCultureIgnoreCase) <= -1)
			{
				MessageBox.Show(String.Format(Resources.SLibValidDllNaoEncontrada, libPath, args.Name));
				return null;
			}

			return Assembly.LoadFrom(tempDllPath);
		}

		/// <summary>
		/// Exibe o formulário dependendo do campo "WindowStyle" da ação de menu
		/// </summary>
		private void ShowForm(Form form)
		{
			// The form is embedded in the host window when no form is active or its Tag is
			// "MDIParent". Otherwise it opens as a dialog if the active form is modal, or as a
			// normal window.
			if ((Form.ActiveForm == null) || (string.Compare(Convert.ToString(form.Tag), "MDIParent") == 0))
			{
				form.TopMost = false;
				form.SetBounds(_mdiLeft, _mdiTop, _mdiWidth, _mdiHeight);
				SetParent(form.Handle, _mdiHandle);

				form.Icon = null;

				// Once closed, the form is unparented and focus returns to the host.
				form.FormClosed += new FormClosedEventHandler(FormClosed);

				form.Show();
			}
			else if (Form.ActiveForm.Modal)
			{
				form.ShowDialog();
			}
			else
			{
				form.Show();
			}
		}

		/// <summary>
		/// Sets the session window handle before syncing, so it is in place even when no re-sync is
		/// needed.
		/// </summary>
		public void SyncContext(int mdiHandle, String connStr, String codUsuario, String contextStr)
		{
			_mdiHandle = new IntPtr(mdiHandle);
			RMSSession.mdiHandle = _mdiHandle;
			EnsureContextSyncronized(connStr, codUsuario, contextStr);
		}

		public static void SyncContextSt(String connStr, String codUsuario, String contextStr)
		{
			String adoConnStr = ConvertToADONET(connStr);
			// For example, "Data Source=s;Initial Catalog=d" selects the SQL driver; a string
			// without "initial catalog" selects the Oracle driver.
			String dbDriver = adoConnStr.ToLower().IndexOf("initial catalog") >= 0 ? "RM.Lib.Data.SqlDriver" : "RM.Lib.Data.OracleDriver";
			String workstationID = GetWorkStationID();

			// Context values are applied both before and after login, with the flag false and then
			// true.
			RMSSession.Context.SynchronizeValues(contextStr, false);

			RMSLoginClient.LoginWin32(codUsuario, "win32", adoConnStr, dbDriver, workstationID, false, true);

			RMSSession.Context.SynchronizeValues(contextStr, true);
			RMSLoginClient.GetUserInfo();
		}
		#endregion
	}
}
