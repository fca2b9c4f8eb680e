// Stands in for RM's framework RM.Lib (namespace RM.Lib.Client), which can't be had: a plain sign-in
// that accepts the user and keeps the session's values in this process.
using System;

namespace RM.Lib.Client
{
	public static class RMSLoginClient
	{
		/// <summary>
		/// Os dois últimos parâmetros não têm significado conhecido por quem chama: não são usados.
		/// </summary>
		public static void LoginWin32(String codUsuario, String origin, String connectionString, String dbDriver,
									  String workstationID, bool option1, bool option2)
		{
			RMSSession.Context.CodUsuario = codUsuario;
			RMSSession.Context.ConnectionString = connectionString;
			RMSSession.Context.DbDriver = dbDriver;
			RMSSession.Context.WorkstationID = workstationID;
		}

		public static void GetUserInfo()
		{
		}
	}
}
