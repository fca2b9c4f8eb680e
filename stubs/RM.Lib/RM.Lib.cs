// Stands in for RM's framework RM.Lib (namespace RM.Lib), which can't be had: only the members that
// SOF004 calls. Sign-in keeps the session in this process; the licence checks always refuse.
using System;
using System.IO;
using System.Text;

namespace RM.Lib
{
	#region Session

	public class RMSContext
	{
		public String CodUsuario { get; set; }
		public String ConnectionString { get; set; }
		public String DbDriver { get; set; }
		public String WorkstationID { get; set; }
		public String ContextStr { get; set; }

		public void SynchronizeValues(String contextStr, bool afterLogin)
		{
			ContextStr = contextStr;
		}
	}

	public static class RMSSession
	{
		public static IntPtr mdiHandle;
		public static RMSContext Context = new RMSContext();
	}

	public static class RMSContextManager
	{
		public static bool IsAuthenticated()
		{
			return !String.IsNullOrEmpty(RMSSession.Context.CodUsuario);
		}
	}
	#endregion

	#region Licence checks (no key here: they always refuse)

	public static class RMSEmergencyKey
	{
		public static bool CheckEmergencyKey()
		{
			return false;
		}
	}

	public static class RMSInitialKey
	{
		public static int CheckStartPsw()
		{
			return -1;
		}
	}
	#endregion

	#region Broker

	public class RMSParams
	{
		public String ActionsPath
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}

	public static class RMSBroker
	{
		public static readonly RMSParams Params = new RMSParams();

		/// <summary>
		/// Os servidores desta biblioteca rodam no próprio processo: cria a classe de mesmo nome.
		/// </summary>
		public static T CreateServer<T>(String serverName)
		{
			Type serverType = Array.Find(typeof(RMSBroker).Assembly.GetTypes(), delegate(Type item) { return item.Name == serverName; });
			return (T)Activator.CreateInstance(serverType);
		}

		public static Type GetObjectType(String typeName)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type objectType = assembly.GetType(typeName);
				if (objectType != null)
				{
					return objectType;
				}
			}
			return null;
		}

		public static object CreateLocalObject(String typeName)
		{
			return Activator.CreateInstance(GetObjectType(typeName));
		}

		public static String GetAssemblyDir(String assemblyName, String path)
		{
			if (!assemblyName.ToLower().EndsWith(".dll"))
			{
				assemblyName += ".dll";
			}
			return Path.Combine(path, assemblyName);
		}

		public static void StartHost()
		{
		}
	}
	#endregion

	#region Utilities and exceptions

	public static class RMSUtils
	{
		public static String GetWorkStationID()
		{
			return Environment.MachineName;
		}
	}

	public static class RMSException
	{
		public static String GetExceptionText(Exception e)
		{
			StringBuilder text = new StringBuilder(e.Message);
			for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
			{
				text.AppendLine();
				text.Append(inner.Message);
			}
			return text.ToString();
		}
	}

	public class RMSApplicationException : Exception
	{
		public RMSApplicationException(String message, Exception innerException)
			: base(message, innerException)
		{ }
	}

	public class RMSAbortException : Exception
	{ }
	#endregion

	#region Security server

	public interface IRMSSecurityUtilsServer
	{
		String GetExtSecurity(String tabela, bool prefixTable, int codColigada, bool allowGlobal, String codSistema, String codUsuario);
	}

	public class RMSSecurityUtilsServer : IRMSSecurityUtilsServer
	{
		/// <summary>
		/// Filtro de coligada: nenhum para a coligada 0, a coligada global (0) junto quando allowGlobal.
		/// </summary>
		public String GetExtSecurity(String tabela, bool prefixTable, int codColigada, bool allowGlobal, String codSistema, String codUsuario)
		{
			if (codColigada == 0)
			{
				return "";
			}
			String column = prefixTable ? tabela + ".CODCOLIGADA" : "CODCOLIGADA";
			return allowGlobal ? String.Format("{0} IN (0, {1})", column, codColigada) : String.Format("{0} = {1}", column, codColigada);
		}
	}
	#endregion
}
